/*
 * Draws tool strips in the standard system style, but with the border-drawing step replaced by an
 * empty override.
 */
using System.Windows.Forms;

using System.Security.Principal;

namespace SysPreviewControls.UserControls.Journal {
    public class MySystemRenderer : ToolStripSystemRenderer {
        public MySystemRenderer() : base() { }
        /// <summary>
        /// Leaving out the base call is what stops the system renderer from drawing its border.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
            // нет обводок у панельки
        }
    }
}
