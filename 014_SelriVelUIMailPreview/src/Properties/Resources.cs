using System.Drawing;

namespace SelriVel.UI.MailPreview.Properties
{
    /// <summary>
    /// The images embedded in this assembly.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// A new Bitmap on each call; GDI+ reads from the resource stream, so the stream stays open with it.
        /// </summary>
        internal static Bitmap no_preview_available
        {
            get
            {
                return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("SelriVel.UI.MailPreview.Properties.no_preview_available.png"));
            }
        }
    }
}
