/*
 * Subclasses the Windows Forms Button without adding any behavior of its own.
 */
using System.Windows.Forms;

namespace SysFramework.Tools.SysButton
{
    public class SysButton : Button
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this empty constructor into callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SysButton()
        {
        }
    }
}
