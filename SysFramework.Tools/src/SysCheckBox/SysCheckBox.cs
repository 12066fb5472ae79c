using System.Windows.Forms;

namespace SysFramework.Tools.SysCheckBox
{
    /// <summary>
    /// The framework's check box; behaves as a standard Windows Forms CheckBox.
    /// </summary>
    public class SysCheckBox : CheckBox
    {
    }
}
