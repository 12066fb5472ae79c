/*
 * Turns mail items into the names and text a JSON writer needs. File names go through WriterFiles,
 * while folder paths go through a fixed list of characters Windows refuses. Numeric importance and
 * priority values become their enum names. Bodies become plain text: HTML through regular
 * expressions, and RTF through a small token scanner that follows group nesting. The property
 * lists fix, for each item kind, which properties are written and in what order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace JSONWriter
{
    /// <summary>
    /// Shared by the item savers of one writer: file and folder name cleaning, free file names,
    /// the value mappings, body text and the item properties each kind writes, in order.
    /// </summary>
    internal class Helper
    {
        #region Property Lists
        // The body is written last whatever its place here; the first body form found is used.
        internal readonly List<string> m_ObjContactList = new List<string> { "Subject", "SenderEmailAddress", "Attachments", "HTMLBody", "RTFBody", "Body" };
        /// <summary>
        /// Appointments and tasks add Importance or Priority after the sender, notes have no sender
        /// address, and contacts and journals share one list.
        /// </summary>
        internal readonly List<string> m_ObjAppointmentList = new List<string> { "Subject", "SenderEmailAddress", "Importance", "Attachments", "HTMLBody", "RTFBody", "Body" };
        internal readonly List<string> m_ObjTaskList = new List<string> { "Subject", "SenderEmailAddress", "Priority", "Attachments", "HTMLBody", "RTFBody", "Body" };
        internal readonly List<string> m_ObjJournalList = new List<string> { "Subject", "SenderEmailAddress", "Attachments", "HTMLBody", "RTFBody", "Body" };
        internal readonly List<string> m_ObjNotesList = new List<string> { "Subject", "Attachments", "HTMLBody", "RTFBody", "Body" };
        #endregion

        #region Declarations
        // Characters Windows refuses in a path; it keeps its separators and drive colon.
        private static readonly char[] m_arrInvalidPathChars = "<>\"|?*".ToCharArray().Concat(Enumerable.Range(0, 32).Select(i => (char)i)).ToArray();
        #endregion

        #region Names and Paths
        /// <summary>
        /// File names follow the shared WriterFiles rules, while RemoveInvalidCharsFromFilePath
        /// below uses this class's own character list.
        /// </summary>
        internal string RemoveInvalidCharsFromFileName(string p_strFileName)
        {
            return WriterFiles.RemoveInvalidCharsFromFileName(p_strFileName);
        }

        internal string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            if (string.IsNullOrEmpty(p_strFilePath))
                return p_strFilePath;
            // Each listed character is dropped rather than replaced, so "C:\Mail\a?b" becomes
            // "C:\Mail\ab"; backslash, slash and colon survive. Null or empty input comes back as
            // given.
            return new string(p_strFilePath.Where(c => Array.IndexOf(m_arrInvalidPathChars, c) < 0).ToArray());
        }

        internal string CreateNewFileIfFileExistAlready(string p_strFilePath)
        {
            // Delegates to WriterFiles; the path it returns is the one to write to.
            return WriterFiles.CreateNewFileIfFileExistAlready(p_strFilePath);
        }
        #endregion

        #region Values
        /// <summary>"0", "1" or "2" gives Low, Medium or High; any other value stays as it is.</summary>
        internal string getImportance(string p_strImportance)
        {
            int iValue;
            // Input that is not an integer (null included), or an integer with no Importance
            // member, comes back unchanged.
            return int.TryParse(p_strImportance, out iValue) && Enum.IsDefined(typeof(Importance), iValue) ? ((Importance)iValue).ToString() : p_strImportance;
        }

        internal string getPriority(string p_strPriority)
        {
            int iValue;
            // Maps the same way as getImportance, against Priority: a defined numeric value gives
            // the member's name, and anything else, null included, comes back as given.
            return int.TryParse(p_strPriority, out iValue) && Enum.IsDefined(typeof(Priority), iValue) ? ((Priority)iValue).ToString() : p_strPriority;
        }

        /// <summary>The item's attachment names, separated by "; ".</summary>
        internal string getAttchmentName(GenericMessageItem p_objItem)
        {
            if (p_objItem == null || p_objItem.Attachments == null)
                return string.Empty;
            // Attachments with a null or empty FileName are skipped, so no empty entries appear:
            // "a.pdf", "" and "b.txt" give "a.pdf; b.txt". A null item or attachment list gives an
            // empty string.
            return string.Join("; ", p_objItem.Attachments.Where(a => !string.IsNullOrEmpty(a.FileName)).Select(a => a.FileName));
        }
        #endregion

        #region Body
        /// <summary>
        /// The text of an HTML (".html") or RTF (".rtf") body.
        /// </summary>
        internal string getHtmlBodyToTxtFormat(string p_strBody, string p_strTempFolderPath, string p_strExtension)
        {
            if (string.IsNullOrEmpty(p_strBody))
                return p_strBody;
            // Only the RTF extension picks the RTF scanner; every other extension is treated as
            // HTML. A null or empty body comes back as given.
            return p_strExtension == Message.RtfFileExtension ? RtfToText(p_strBody) : HtmlToText(p_strBody);
        }

        /// <summary>Line ends as "\n", blank lines collapsed to one, outer white space trimmed.</summary>
        internal string NormalizeBody(string p_strBody)
        {
            if (string.IsNullOrEmpty(p_strBody))
                return p_strBody;
            // All line-end styles become "\n" first, so the patterns below see one kind. Example
            // "a \r\n\r\n\r\nb": it becomes "a \n\n\nb", then "a\n\n\nb" once trailing blanks go,
            // then "a\n\nb" once runs of three or more breaks are cut.
            string strBody = p_strBody.Replace("\r\n", "\n").Replace('\r', '\n');
            strBody = Regex.Replace(strBody, @"[ \t]+\n", "\n");
            strBody = Regex.Replace(strBody, @"\n{3,}", "\n\n");
            return strBody.Trim();
        }

        private static string HtmlToText(string p_strHtml)
        {
            // Script, style and head elements go with their content, which is not body text;
            // Singleline lets a block span several lines.
            string strText = Regex.Replace(p_strHtml, @"<(script|style|head)\b.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            strText = Regex.Replace(strText, @"<!--.*?-->", string.Empty, RegexOptions.Singleline);
            // White space is collapsed before line-break tags become "\n". The source's own line
            // breaks therefore vanish, and only br and closing block tags end lines.
            strText = Regex.Replace(strText, @"\s+", " ");
            strText = Regex.Replace(strText, @"<br\s*/?>|</(p|div|tr|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            // Tags are stripped before entities are decoded, so an encoded "&lt;b&gt;" survives as
            // the text "<b>" instead of being removed as a tag.
            strText = Regex.Replace(strText, @"<[^>]*>", string.Empty);
            return WebUtility.HtmlDecode(strText);
        }

        /// <summary>
        /// The text of an RTF document: groups of fonts, colours, styles, pictures and other
        /// destinations are skipped, \par and \line end a line, \'hh and \uN give their characters.
        /// </summary>
        private static string RtfToText(string p_strRtf)
        {
            StringBuilder sbText = new StringBuilder();
            Stack<bool> stkSkip = new Stack<bool>();
            bool bSkip = false;
            int iUnicodeSkip = 0;
            // Each match is one token: a control word with an optional signed number, whose one
            // following space is consumed as its delimiter; a \'hh escape; a control symbol; a
            // brace; a run of raw line breaks, which is dropped because RTF marks lines with \par;
            // or any other single character, which is text.
            Match objMatch = Regex.Match(p_strRtf, @"\\([a-z]{1,32})(-?\d{1,10})? ?|\\'([0-9a-fA-F]{2})|\\([^a-z])|([{}])|[\r\n]+|(.)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            for (; objMatch.Success; objMatch = objMatch.NextMatch())
            {
                string strWord = objMatch.Groups[1].Value, strBrace = objMatch.Groups[5].Value;
                // Each "{" saves the skip state and each "}" restores it, so skipping begun inside
                // a group ends when that group closes. A "}" with nothing saved keeps the current
                // state.
                if (strBrace == "{")
                    stkSkip.Push(bSkip);
                else if (strBrace == "}")
                    bSkip = stkSkip.Count > 0 ? stkSkip.Pop() : bSkip;
                else if (objMatch.Groups[4].Success)
                {
                    string strSymbol = objMatch.Groups[4].Value;
                    // "\*" marks an ignorable destination, which is skipped to the end of its
                    // group.
                    if (strSymbol == "*")
                        bSkip = true;
                    else if (!bSkip && (strSymbol == "\\" || strSymbol == "{" || strSymbol == "}"))
                        sbText.Append(strSymbol);
                    else if (!bSkip && strSymbol == "~")
                        sbText.Append('\u00A0');
                }
                else if (strWord.Length > 0)
                {
                    switch (strWord.ToLower())
                    {
                        // These destinations hold no body text, so their whole group is skipped.
                        case "fonttbl": case "colortbl": case "stylesheet": case "info": case "pict": case "header": case "footer": case "listtable": case "listoverridetable":
                            bSkip = true;
                            break;
                        case "par": case "line":
                            if (!bSkip) sbText.Append('\n');
                            break;
                        case "tab":
                            if (!bSkip) sbText.Append('\t');
                            break;
                        case "u":
                            if (!bSkip) sbText.Append((char)(int.Parse(objMatch.Groups[2].Value) & 0xFFFF));
                            iUnicodeSkip = 1;
                            continue;
                    }
                }
                else if (objMatch.Groups[3].Success)
                {
                    if (iUnicodeSkip == 0 && !bSkip)
                        sbText.Append(Encoding.GetEncoding(1252).GetString(new[] { Convert.ToByte(objMatch.Groups[3].Value, 16) }));
                }
                else if (objMatch.Groups[6].Success && !bSkip && iUnicodeSkip == 0)
                    sbText.Append(objMatch.Groups[6].Value);
                iUnicodeSkip = 0;
            }
            return sbText.ToString();
        }
        #endregion
    }
}
