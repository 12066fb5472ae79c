/*
 * Tool strip renderer that keeps the system look but draws no border.
 */
using System.Windows.Forms;

namespace SysFramework.Widgets.SysMessagingPreviewList.Contacts
{
    public class MySR : ToolStripSystemRenderer
    {
        public MySR() : base()
        {
        }

        /// <summary>
        /// Not calling the base method is what leaves the border undrawn.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
