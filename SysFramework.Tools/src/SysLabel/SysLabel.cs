using System.Windows.Forms;

namespace SysFramework.Tools.SysLabel
{
    /// <summary>
    /// The framework's label; a standard Windows Forms Label with the Movable setting of the designer.
    /// </summary>
    public class SysLabel : Label
    {
        public bool Movable { get; set; }
    }
}
