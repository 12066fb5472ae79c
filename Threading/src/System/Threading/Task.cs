using System;

namespace System.Threading
{
    internal class Task
    {
        private Func<Microsoft.Identity.Client.AuthenticationResult> function;
        
        /// <summary>
        /// Only holds the function; the constructor never invokes it.
        /// </summary>
        public Task(Func<Microsoft.Identity.Client.AuthenticationResult> function)
        {
            this.function = function;
        }
    }
}
