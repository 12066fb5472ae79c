using System;

namespace System.Threading
{
    internal class Task
    {
        private Func<Microsoft.Identity.Client.AuthenticationResult> p;
        
        public Task(Func<Microsoft.Identity.Client.AuthenticationResult> p)
        {
            this.p = p;
        }
    }
}
