/*
 * Shared helpers for a mail preview window. The static MessageClass holds the error logger that
 * the other classes write to, a resource fetcher and a placeholder image that is built lazily.
 * ResourceFetcher looks up localized strings in the language held by ResourceMapper, which reads
 * it from the "Language" app setting. It falls back to the requested key when no text comes back.
 * HighlightTokens colors search hits in a rich text box: it collects hit ranges on a cleaned copy
 * of the text, then restores the original text and reapplies those ranges.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using IO = System.IO;
using System.Configuration;
using System.Text;
using System.Data.SqlClient;
using System.Security.Permissions;
using Tarro.Windows.Forms;
using TarroRichTextBox = Tarro.Windows.Forms.RichTextBox;
using SearchMode = PrinoVex.ISearch.ISearch.SearchMode;



namespace SelriVel.UI.MailPreview
{
    #region MessageClass

    /// <summary>
    /// Field initializers run on first use of the class, so the logger and resource fetcher exist
    /// before any member is read.
    /// </summary>
    static class MessageClass
    {
        #region variables
        internal static bool UseTag = true;
        internal static string CLASS_NAME = "MessageClass";
        internal static string CompanyName = "ExampleSoft", AppName = "Mail Preview";
        internal static bool obj_isCopyDone = true;
        #endregion
        #region objects
        /// <summary>
        /// Constructing this instance also assigns the static ResourceFetcher.LocalManager, which
        /// every fetcher shares.
        /// </summary>
        public static ResourceFetcher m_resourceFetcher = new ResourceFetcher();
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");

        private static byte[] NoPreviewAvailableArr = null;
        /// <summary>
        /// The PNG conversion runs on the first read and is cached. If it yields null, the field
        /// stays null and the next read tries again.
        /// </summary>
        internal static byte[] NoPreviewAvailableBytes
        {
            get
            {
                if (NoPreviewAvailableArr == null)
                {
                    NoPreviewAvailableArr = imageToByteArray(Properties.Resources.no_preview_available, System.Drawing.Imaging.ImageFormat.Png);
                }
                return NoPreviewAvailableArr;
            }
        }
        #endregion
        #region strings
        /// <summary>
        /// The path points to an Images subfolder in the directory that holds the executing
        /// assembly.
        /// </summary>
        internal static string str_Image_NoPreviewAvailableFilePath =
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Images\\NoPreviewAvailable.gif";
        #endregion
        #region methods

        /// <summary>
        /// Keeps the image's own raw format when it is one of the listed formats and uses
        /// DefaultFormat otherwise. A null image returns null, and any exception is logged and also
        /// returns null.
        /// </summary>
        private static byte[] imageToByteArray(System.Drawing.Image imageIn, System.Drawing.Imaging.ImageFormat DefaultFormat)
        {
            try
            {
                if (imageIn != null)
                {
                    MemoryStream ms = new MemoryStream();
                    if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                    {
                        imageIn.Save(ms, imageIn.RawFormat);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Emf);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Exif))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Exif);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Icon);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Tiff);
                    else
                        imageIn.Save(ms, DefaultFormat);
                    // ToArray copies only the written bytes, not the stream's whole internal
                    // buffer.
                    return ms.ToArray();
                }
                return null;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(MessageClass.CLASS_NAME, "imageToByteArray", ex);
            }
            return null;
        }

        /// <summary>
        /// IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, so this reports the bitness
        /// of the running process.
        /// </summary>
        internal static bool is64BitBuild()
        {
            bool is64Bit = false;
            try
            {
                if (IntPtr.Size == 4)
                    is64Bit = false;
                else
                    is64Bit = true;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(MessageClass.CLASS_NAME, "is64BitMachine", ex);
            }
            return is64Bit;
        }
        #endregion
    }
    #endregion

    #region ResourceMapper
    class ResourceMapper
    {

        #region properties
        /// <summary>
        /// Read once when the type is initialized, and null if the key is absent. The setter
        /// changes the language for all later lookups in both GetString methods.
        /// </summary>
        private static string str_SelectedLanguage = System.Configuration.ConfigurationManager.AppSettings["Language"];
        public static String SelectedLanguage
        {
            get
            {
                return str_SelectedLanguage;
            }
            set
            {
                str_SelectedLanguage = value;

            }
        }

        #endregion
    }
    #endregion

    #region ResourceFetcher
    class ResourceFetcher
    {
        #region variables
        private string CLASS_NAME;
        #endregion
        #region objects
        public static SYSLocalLibrary.ClassResourceManager LocalManager;
        #endregion		
        #region methods
        /// <summary>
        /// LocalManager is static, so each new fetcher replaces the manager used by every other
        /// instance.
        /// </summary>
        public ResourceFetcher()
        {
            CLASS_NAME = "ResourceFetcher";
            LocalManager = null;
            // The base name repeats the namespace with a dot between, giving
            // SelriVel.UI.MailPreview.SelriVel.UI.MailPreview.
            LocalManager = new SYSLocalLibrary.ClassResourceManager(this.GetType().Namespace + "." + this.GetType().Namespace,
                this.GetType().Assembly);

        }
        /// <summary>
        /// Returns the localized text for p_name in the selected language. A null or empty result
        /// returns p_name itself, so a missing entry shows the key text.
        /// </summary>
        public string GetString(string p_name)
        {

            string res = LocalManager.GetString(p_name, ResourceMapper.SelectedLanguage);
            if (string.IsNullOrEmpty(res))
                return p_name;
            else
                return res;

        }

        /// <summary>
        /// Maps p_name through tryGetFieldValue before the lookup. On a null or empty result it
        /// returns the original p_name, not the mapped value.
        /// </summary>
        public string GetStringValue(string p_name)
        {

            string res = LocalManager.GetString(tryGetFieldValue(p_name), ResourceMapper.SelectedLanguage);
            if (string.IsNullOrEmpty(res))
                return p_name;
            else
                return res;
        }

        /// <summary>
        /// Resolves a field of ResourceMapper by name and returns its value as a string. It returns
        /// an empty string when no field matches or when reflection throws, and the exception is
        /// logged. Being virtual, subclasses can replace the mapping.
        /// </summary>
        protected virtual string tryGetFieldValue(string p_fieldName)
        {
            ResourceMapper objMapper = null;
            string stringValue = string.Empty;
            try
            {
                objMapper = new ResourceMapper();
                // GetField with no binding flags matches public instance or static fields by exact
                // case.
                FieldInfo field = objMapper.GetType().GetField(p_fieldName);
                if (null != field
                    && string.Equals(p_fieldName, field.Name, StringComparison.OrdinalIgnoreCase))
                {
                    stringValue = Convert.ToString(field.GetValue(objMapper));
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, "tryGetFieldValue", ex);
            }
            finally
            {
                objMapper = null;
            }
            return stringValue;
        }
        #endregion
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Keeps the system renderer's look but overrides the border step with an empty body, so no
    /// tool strip border is drawn.
    /// </summary>
    public class MySR : ToolStripSystemRenderer
    {
        public MySR()
        { }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        { }
    }
    public class Helper
    {
        /// <summary>
        /// P/Invoke declaration. CharSet.Auto selects the Unicode entry point on current Windows,
        /// and psfi is filled by the native call.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern int SHGetFileInfo
        (
            string pszPath,
            int dwFileAttributes,
            out SHFILEINFO psfi,
            uint cbfileInfo,
            SHGFI uFlags
        );

        /// <summary>
        /// Sequential layout mirrors the native structure. The fixed 260 and 80 character buffers
        /// must match its display-name and type-name sizes for marshaling to work.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;

            /// <summary>
            /// Sets every field to zero or empty, whatever the argument.
            /// </summary>
            public SHFILEINFO(bool b)
            {
                hIcon = IntPtr.Zero;
                iIcon = 0;
                dwAttributes = 0;
                szDisplayName = "";
                szTypeName = "";
            }
        };
    }
    #endregion
    #region HighlightTokens
    /// <summary>
    /// One search term with its highlight color, regex template, search mode and optional field
    /// name. It is marked serializable so token lists can be persisted or copied.
    /// </summary>
    [Serializable]
    public class HighlightTokens
    {
        public string value;
        public string FieldName;
        public System.Drawing.Color objColor;
        public RegularExpressionTemplate objRegexTemplate = RegularExpressionTemplate.None;
        public SearchMode objSearchMode = SearchMode.GeneralSearch;
        public System.Drawing.Color[] colorHighlightSequence = new System.Drawing.Color[] { System.Drawing.Color.Yellow, System.Drawing.Color.LightGreen, System.Drawing.Color.Orange, System.Drawing.Color.LightCyan };

        public HighlightTokens()
        {
        }
        public HighlightTokens(string p_strValue, System.Drawing.Color p_objColor)
        {
            this.value = p_strValue;
            this.objColor = p_objColor;
        }
        public HighlightTokens(string p_strValue, System.Drawing.Color p_objColor, RegularExpressionTemplate p_RegexTemplate, SearchMode p_SearchMode)
        {
            this.value = p_strValue;
            this.objColor = p_objColor;
            this.objRegexTemplate = p_RegexTemplate;
            this.objSearchMode = p_SearchMode;
        }
        /// <summary>
        /// Chains to the four-argument constructor, then adds the field name.
        /// </summary>
        public HighlightTokens(string p_strValue, string p_FieldName, System.Drawing.Color p_objColor, RegularExpressionTemplate p_RegexTemplate, SearchMode p_SearchMode)
            : this(p_strValue, p_objColor, p_RegexTemplate, p_SearchMode)
        {
            this.FieldName = p_FieldName;
        }
        /// <summary>
        /// Loads p_Value into the box and, when tokens are given, colors every token found. Hits
        /// are collected into ranges against a cleaned copy of plain text. The original text is
        /// then restored and the same ranges are reapplied. This works because the cleaning swaps
        /// characters one for one, so offsets still line up.
        /// </summary>
        public void HighLightRichTextBox(ref TarroRichTextBox p_objRichTextBox, String p_Value, HighlightTokens[] tokens, bool blIsRTFScript)
        {
            try
            {
                // The box stays hidden while its text is replaced and highlighted. It is made
                // visible again at the end and in the catch block, so it never stays hidden after
                // an error.
                p_objRichTextBox.Visible = false;
                if (blIsRTFScript)
                    p_objRichTextBox.Rtf = p_Value;
                else
                    p_objRichTextBox.Text = p_Value;
                int ColorIndex = 0;
                p_objRichTextBox.DeselectAll();
                p_objRichTextBox.ScrollToStart();
                if (tokens != null && tokens.Length > 0)
                {
                    if (blIsRTFScript)
                        p_objRichTextBox.Rtf = p_Value;
                    else
                    {
                        p_objRichTextBox.Text = removeSpecialChars_forStandardAnalyzer(p_Value);
                    }
                    List<SelectionIndex> ranges = new List<SelectionIndex>();
                    for (int tokenindex = 0; tokenindex < tokens.Length; tokenindex++)
                    {
                        // Strips surrounding double quotes from phrase tokens, so a quoted "red
                        // car" becomes red car.
                        string strHit = tokens[tokenindex].value.Trim('"');
                        // A case-insensitive containment check skips tokens that never occur in
                        // the text.
                        if (p_objRichTextBox.Text.ToLower().Trim(' ').Contains(strHit.ToLower().Trim(' ')))
                        {
                            if (ColorIndex >= this.colorHighlightSequence.Length)
                                ColorIndex = 0;
                            // Each hit uses the token's own color, and the ranges list is passed
                            // by reference so matches from all tokens accumulate.
                            p_objRichTextBox.Highlight(strHit, tokens[tokenindex].objColor, false, false, ref ranges, true);
                        }
                    }
                    // Clears the background colors from the first pass, reloads the unmodified
                    // value and reapplies the collected ranges.
                    if (blIsRTFScript)
                    {
                        p_objRichTextBox.SelectionBackColor = System.Drawing.Color.White;
                        p_objRichTextBox.ClearBackColor(true);
                        p_objRichTextBox.Rtf = p_Value;
                        p_objRichTextBox.Highlight(ranges);
                    }
                    else if (!blIsRTFScript)
                    {
                        p_objRichTextBox.SelectionBackColor = System.Drawing.Color.White;
                        p_objRichTextBox.ClearBackColor(true);
                        p_objRichTextBox.Text = p_Value;
                        p_objRichTextBox.Highlight(ranges);
                    }
                    ranges = null;
                }
                else
                {
                    // With no tokens, any earlier highlight backgrounds are cleared.
                    p_objRichTextBox.ClearBackColor(true);
                }
                p_objRichTextBox.Visible = true;
            }
            catch (Exception ex)
            {
                p_objRichTextBox.Visible = true;
                MessageClass.m_objLogFile.LogError("HighlightTokens", "HighLightRichTextBox", ex);
            }
        }
        /// <summary>
        /// Replaces each listed character with a space, one for one, so the length and every
        /// character offset stay the same. For example, "a+b(c)" becomes "a b c ".
        /// </summary>
        private String removeSpecialChars_forStandardAnalyzer(String p_strText)
        {
            string strRet = string.Empty;
            char[] arrSpecialChars = new char[] { '\\', '+', '-', '!', '(', ')', ':', '^', '[', ']', '{', '}', '~', '*', '?', '#', '.' };
            try
            {
                strRet = p_strText;
                foreach (char chSpecial in arrSpecialChars)
                {
                    try
                    {
                        strRet = strRet.Replace(chSpecial, ' ');
                    }
                    catch (Exception)
                    { }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError("HighlightTokens", "removeSpecialChars_forStandardAnalyzer", ex);
            }
            finally
            {
                arrSpecialChars = null;
            }
            return strRet;
        }
    }
    #endregion
}
