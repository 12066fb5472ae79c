using System.Drawing;

namespace SelriVel.UI.MailPreview.Properties
{
    /// <summary>
    /// The images this assembly offers.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// A blank placeholder: the product's own image is not part of the sources.
        /// </summary>
        internal static Bitmap no_preview_available
        {
            get
            {
                return new Bitmap(32, 32);
            }
        }
    }
}
