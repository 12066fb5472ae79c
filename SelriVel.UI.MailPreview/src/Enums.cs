using System;

namespace SelriVel.UI.MailPreview
{
    public enum RegularExpressionTemplate
    {
        None
    }

    /// <summary>
    /// The uFlags of Helper.SHGetFileInfo, marshalled as the native 32-bit UINT.
    /// </summary>
    [Flags]
    public enum SHGFI : uint
    {
    }
}
