using System.Windows.Forms;

namespace SysFramework.Tools
{
    /// <summary>
    /// The buttons an alert offers.
    /// </summary>
    public enum Choice
    {
        OK = MessageBoxButtons.OK
    }

    /// <summary>
    /// The icon an alert shows.
    /// </summary>
    public enum IconType
    {
        Error = MessageBoxIcon.Error,
        Stop = MessageBoxIcon.Stop
    }

    public static class SysUtil
    {
        /// <summary>
        /// Shows a message box with the given caption, text, buttons and icon, and returns the button the user chose.
        /// </summary>
        public static DialogResult ShowAlert(string p_strCaption, string p_strText, Choice p_enmChoice, IconType p_enmIcon)
        {
            return MessageBox.Show(p_strText, p_strCaption, (MessageBoxButtons)p_enmChoice, (MessageBoxIcon)p_enmIcon);
        }
    }
}
