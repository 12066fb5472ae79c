using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysGroupBox
{
    /// <summary>
    /// The framework's group box; a standard Windows Forms GroupBox with the GroupBoxBorderColor setting of the designer.
    /// </summary>
    public class SysGroupBox : GroupBox
    {
        public Color GroupBoxBorderColor { get; set; }
    }
}
