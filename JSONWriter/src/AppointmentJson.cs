/*
 * Exports one appointment item as a JSON object and saves its attachments next to it. SaveCalendar
 * drives the work. It builds the target path from the destination folder and a cleaned file name,
 * lets GetShortFilePathIfExceedsLongPath make that path free and short enough, and builds the text
 * with getAppointmentJson. It then passes the text to writeFileToDisk and finally calls
 * saveAttachmentToDisk. In single-JSON mode the items of a folder go into one file named after
 * that folder, and each write appends another object to the array in that file. The shared Helper
 * supplies the field list, name cleaning, free-name generation and body conversion, and two events
 * tell subscribers when a path was moved to a short folder or when the disk is full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.IO;
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;

namespace JSONWriter
{
    /// <summary>
    /// Holds no per-item state, only the helper and the event subscribers, so each SaveCalendar
    /// call works from its parameters alone.
    /// </summary>
    class AppointmentJson
    {
        /// <summary>
        /// Raised by GetShortFilePathIfExceedsLongPath when an over-long path is moved under the
        /// issue folder of ShortFolderPath; the info carries the path before the move and the
        /// folder it was moved to, not the new file path.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        public event ExportFileNameChanged eExportFileNameChanged;

        /// <summary>
        /// Supplies the appointment field list and the name, body and attachment helpers used by
        /// every step; it is set once by the constructor and is dereferenced without a null check.
        /// </summary>
        Helper m_objHelper = null;

        /// <summary>
        /// Raised through raiseEvent when writing the JSON or an attachment fails with a disk-full
        /// error; the failing call then returns false without trying again.
        /// </summary>
        public delegate void ExportDriveFull();
        public event ExportDriveFull eExportDriveFull;

        public AppointmentJson(Helper p_objHelper)
        {
            m_objHelper = p_objHelper;
        }

        /// <summary>
        /// Saves appointment to formatted file
        /// </summary>
        /// <returns>Returns true if saved else false</returns>
        internal bool SaveCalendar(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            // Returns only writeFileToDisk's result, so a failed attachment does not change it.
            // When f_diskFullInfo is false, both writers skip their loops, nothing is written and
            // false is returned.
            bool blnReturnValue = false;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string strAppointmentContent = string.Empty;
            bool isFileExceedsChangeFileName = false;
            string strFromNameAsSubject = null;

            try
            {
                strFromNameAsSubject = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                // The folder's trailing backslashes are trimmed so exactly one separator joins
                // folder and name, e.g. "D:\Out\" and a cleaned name "Review" give
                // "D:\Out\Review.json".
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + @"\" + strFromNameAsSubject + ".json";
                strAppointmentContent = getAppointmentJson(p_objParams);
                // Runs before the write, so an existing file is not overwritten and a path over
                // 242 characters is shortened; it may raise eExportFileNameChanged.
                isFileExceedsChangeFileName = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);

                // Single-file mode replaces any path chosen above with one shared file named after
                // the destination folder itself, e.g. "D:\Out\Calendar\" gives
                // "D:\Out\Calendar\Calendar.json".
                if (p_objParams.ExportIntoSingleJSON)
                {
                    SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + @"\" + System.IO.Path.GetFileName(p_objParams.DestinationFolderPath.TrimEnd('\\')) + ".json";
                }

                blnReturnValue = writeFileToDisk(SavedFilePath, f_diskFullInfo, strAppointmentContent, p_objParams);
                // Attachments go to a folder named after the saved file, without its extension. In
                // single-file mode all items therefore share one attachment folder, where a name
                // already taken is saved as name(n).
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception exp)
            {
                // Any failure before or during the write, including a build error passed on by
                // getAppointmentJson, ends here with false; SavedFilePath keeps whatever value it
                // had reached.
                Message.m_objLogger.Error("AppointmentJson->SaveCalendar :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return blnReturnValue;
        }

        /// <summary>
        /// Builds an object whose keys are field names ending in a colon, e.g. "Subject:", and
        /// whose values are all strings from ToString. The item must be an AppointmentItem;
        /// otherwise the cast gives null and the first GetType call throws.
        /// </summary>
        private string getAppointmentJson(CreateParams p_objParams)
        {
            string strFunctionName = "getAppointmentJson";
            StringBuilder sbResultContent = null;
            string strFieldName = string.Empty;
            object objData = null;
            AppointmentItem objAppointmentItem = null;
            PropertyInfo[] arProperty = null;
            // Stays true until the first non-null body field is met in list order; that field
            // alone supplies the body, so the list order decides which of HTMLBody, RTFBody and
            // Body wins.
            bool blnIsBodySet = true;
            string strBodyContent = null;

            try
            {
                try
                {
                    objAppointmentItem = p_objParams.objGenericMsgItem as AppointmentItem;
                    arProperty = objAppointmentItem.GetType().GetProperties();
                    sbResultContent = new StringBuilder();
                    List<string> lstFields = new List<string>();

                    // Fields are written in the order of the helper's appointment field list. A
                    // name that is not a property gives a null value, so no field is written for it.
                    foreach (string strCurrent in m_objHelper.m_ObjAppointmentList)
                    {
                        strFieldName = strCurrent;
                        try
                        {
                            // A name with no matching property makes GetProperty return null, so
                            // the GetValue call throws and is caught below.
                            objData = objAppointmentItem.GetType().GetProperty(strFieldName).GetValue(objAppointmentItem, null);
                        }
                        catch (Exception)
                        {
                            objData = null;
                        }

                        if (strFieldName == "HTMLBody" && objData != null && blnIsBodySet)
                        {
                            // HTML and RTF bodies are turned into text by the helper, which is
                            // given the temp folder and the matching file extension.
                            strBodyContent = m_objHelper.getHtmlBodyToTxtFormat(objData.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension);
                            blnIsBodySet = false;
                        }
                        if (strFieldName == "RTFBody" && objData != null && blnIsBodySet)
                        {
                            strBodyContent = m_objHelper.getHtmlBodyToTxtFormat(objData.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension);
                            blnIsBodySet = false;
                        }
                        if (strFieldName == "Body" && objData != null && blnIsBodySet)
                        {
                            strBodyContent = objData.ToString();
                            blnIsBodySet = false;
                        }
                        // The names come from the generic item's own attachment list, not from the
                        // reflected value, so this field is written whenever attachments exist,
                        // even if the property lookup failed.
                        if (strFieldName == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        {
                            addJsonField(lstFields, "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem));
                        }
                        if (objData != null && strFieldName != "HTMLBody" && strFieldName != "RTFBody" && strFieldName != "Body" && strFieldName != "Attachments")
                        {
                            // The sender address goes under the key "From:" instead of its
                            // property name, and importance is mapped through the helper; a null
                            // result from the helper is dropped by addJsonField.
                            if (strFieldName == "SenderEmailAddress")
                            {
                                addJsonField(lstFields, "From:", objData.ToString());
                            }
                            else if (strFieldName == "Importance")
                            {
                                addJsonField(lstFields, strFieldName + ConcatenateColon(), m_objHelper.getImportance(objData.ToString()));
                            }
                            else
                            {
                                addJsonField(lstFields, strFieldName + ConcatenateColon(), objData.ToString());
                            }
                        }
                    }

                    // The body is added after every other field, whatever its place in the list.
                    if (strBodyContent != null)
                    {
                        addJsonField(lstFields, "Body" + ConcatenateColon(), m_objHelper.NormalizeBody(strBodyContent));
                    }

                    // Each field goes on its own line, indented two spaces, with a comma after
                    // every field but the last; with no fields the result is just the two brace
                    // lines.
                    sbResultContent.AppendLine("{");
                    for (int i = 0; i < lstFields.Count; i++)
                    {
                        string comma = i < lstFields.Count - 1 ? "," : string.Empty;
                        sbResultContent.Append("  ").Append(lstFields[i]).Append(comma).AppendLine();
                    }
                    sbResultContent.Append("}");
                }
                catch (Exception exp)
                {
                    // Logged here and passed on, so the caller sees the failure as well.
                    Message.m_objLogger.Error("AppointmentJson->" + strFunctionName + " :: ", exp);
                    Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                    throw;
                }
            }
            finally
            {
                arProperty = null;
            }
            // A failure while building the content was passed on above, so SaveCalendar's handler
            // reports the item as not saved instead of writing part of it.
            return sbResultContent.ToString();
        }

        /// <summary>
        /// Supplies the colon that ends each key name.
        /// </summary>
        private string ConcatenateColon()
        {
            return ":";
        }

        /// <summary>
        /// Adds one "key": "value" entry with both parts escaped. A null value adds nothing, while
        /// an empty string still adds the key with an empty value.
        /// </summary>
        private static void addJsonField(List<string> p_fields, string p_name, string p_value)
        {
            if (p_value == null)
            {
                return;
            }
            p_fields.Add("\"" + escapeJsonString(p_name) + "\": \"" + escapeJsonString(p_value) + "\"");
        }

        private static string escapeJsonString(string p_value)
        {
            if (p_value == null)
            {
                return string.Empty;
            }

            // Reserves a little room beyond the input length for escapes; the builder grows if
            // more is needed.
            StringBuilder sbEscaped = new StringBuilder(p_value.Length + 16);
            for (int i = 0; i < p_value.Length; i++)
            {
                char chrCurrent = p_value[i];
                switch (chrCurrent)
                {
                    case '\\':
                        sbEscaped.Append("\\\\");
                        // continue skips the generic check below, so a handled character is
                        // written only once.
                        continue;
                    case '"':
                        sbEscaped.Append("\\\"");
                        continue;
                    case '\b':
                        sbEscaped.Append("\\b");
                        continue;
                    case '\f':
                        sbEscaped.Append("\\f");
                        continue;
                    case '\n':
                        sbEscaped.Append("\\n");
                        continue;
                    case '\r':
                        sbEscaped.Append("\\r");
                        continue;
                    case '\t':
                        sbEscaped.Append("\\t");
                        continue;
                }

                if (chrCurrent < ' ')
                {
                    sbEscaped.Append("\\u").Append(((int)chrCurrent).ToString("x4"));
                }
                else
                {
                    sbEscaped.Append(chrCurrent);
                }
            }
            return sbEscaped.ToString();
        }

        /// <summary>
        /// Every path through the loop ends in a break, so it runs at most once; when
        /// p_diskFullInfo is false the disk is not touched and false is returned.
        /// </summary>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strAppointmentContent, CreateParams p_objParams)
        {
            bool blnReturnValue = false;
            while (p_diskFullInfo)
            {
                try
                {
                    if (p_objParams != null && p_objParams.ExportIntoSingleJSON)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(SavedFilePath));
                        // A missing or zero-length file starts a new array that holds just this
                        // object.
                        if (!File.Exists(SavedFilePath) || new FileInfo(SavedFilePath).Length == 0L)
                        {
                            using (FileStream objStream = new FileStream(SavedFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                            {
                                using (StreamWriter objWriter = new StreamWriter(objStream))
                                {
                                    objWriter.WriteLine("[");
                                    objWriter.WriteLine(p_strAppointmentContent);
                                    objWriter.WriteLine("]");
                                }
                            }
                        }
                        else
                        {
                            using (FileStream objStream = new FileStream(SavedFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                            {
                                // Scans backwards over whitespace bytes to the last meaningful
                                // byte, so the newline left by the previous write does not hide
                                // the closing bracket.
                                long lngPosition = objStream.Length - 1L;
                                int intLastByte = -1;
                                while (lngPosition >= 0L)
                                {
                                    objStream.Seek(lngPosition, SeekOrigin.Begin);
                                    intLastByte = objStream.ReadByte();
                                    if (intLastByte == -1)
                                    {
                                        break;
                                    }
                                    if (!char.IsWhiteSpace((char)intLastByte))
                                    {
                                        break;
                                    }
                                    lngPosition--;
                                }

                                // The bracket and any whitespace after it are cut off, and the new
                                // object is appended after a comma before the array is closed
                                // again. For example, "[", one object and "]", each on its own
                                // line, is cut to "[" and the object, then gets ",", the new
                                // object and "]", giving two elements.
                                if (intLastByte == ']')
                                {
                                    objStream.SetLength(lngPosition);
                                    objStream.Seek(lngPosition, SeekOrigin.Begin);
                                    using (StreamWriter objWriter = new StreamWriter(objStream))
                                    {
                                        objWriter.WriteLine(",");
                                        objWriter.WriteLine(p_strAppointmentContent);
                                        objWriter.WriteLine("]");
                                    }
                                }
                                else
                                {
                                    // When the last meaningful byte is not ']', or the file holds
                                    // only whitespace, the old content is discarded and a new
                                    // single-object array is written over it.
                                    objStream.SetLength(0L);
                                    using (StreamWriter objWriter = new StreamWriter(objStream))
                                    {
                                        objWriter.WriteLine("[");
                                        objWriter.WriteLine(p_strAppointmentContent);
                                        objWriter.WriteLine("]");
                                    }
                                }
                            }
                        }
                        // Single-file mode ends here and never reaches the plain overwrite below.
                        blnReturnValue = true;
                        break;
                    }

                    string strDirectory = Path.GetDirectoryName(SavedFilePath);
                    if (!Directory.Exists(strDirectory))
                    {
                        Directory.CreateDirectory(strDirectory);
                    }
                    // Outside single-file mode the file is created or overwritten with exactly
                    // this one object.
                    File.WriteAllText(SavedFilePath, p_strAppointmentContent);
                    blnReturnValue = true;
                }
                catch (Exception exp)
                {
                    Message.m_objLogger.Error("AppointmentJson->writeFileToDisk :: ", exp);
                    Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                    // Disk-full is recognised by the error code; any other failure is logged and
                    // raises no event.
                    if (WriterFiles.IsDiskFull(exp))
                    {
                        raiseEvent();
                        blnReturnValue = false;
                        break;
                    }
                    // Any other error leaves the loop through the break after the catch, again
                    // returning false.
                    blnReturnValue = false;
                }
                break;
            }
            return blnReturnValue;
        }

        /// <summary>
        /// Attachment files go to the folder named after the saved file without its extension, e.g.
        /// "D:\Out\Review.json" gives "D:\Out\Review". With no attachments it returns true without
        /// creating that folder. Like writeFileToDisk, its loop runs at most once and does nothing
        /// when p_blDiskFullInfo is false.
        /// </summary>
        public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string strFunctionName = "saveAttachmentToDisk";
            FileStream objFileStream = null;
            bool blnReturnValue = false;
            try
            {
                string strFileName = Path.GetFileNameWithoutExtension(p_savePath);
                string strDirectory = Path.GetDirectoryName(p_savePath);
                string strAttachmentFolder = string.Concat(strDirectory, Path.DirectorySeparatorChar.ToString(), strFileName);

                while (p_blDiskFullInfo)
                {
                    try
                    {
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            if (!Directory.Exists(strAttachmentFolder))
                            {
                                Directory.CreateDirectory(strAttachmentFolder);
                            }
                            foreach (Attachment objAttachment in p_GenericMessageItem.Attachments)
                            {
                                // Names that come out empty, blank or made only of dots are
                                // skipped, so no file is created for them.
                                string strAttachmentFileName = getAttachmentFileName(objAttachment.FileName);
                                if (strAttachmentFileName == null)
                                {
                                    continue;
                                }
                                string strAttachmentPath = m_objHelper.CreateNewFileIfFileExistAlready(string.Concat(strAttachmentFolder, Path.DirectorySeparatorChar.ToString(), strAttachmentFileName));
                                // Only embedded messages whose full runtime type name is the Mail
                                // class are converted. An empty extension or .eml gives an EML
                                // file and .msg gives an MSG file. An embedded mail with any other
                                // extension writes nothing.
                                if (objAttachment.IsEmbeded && objAttachment.EmbeddedMessage != null && objAttachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator objMailManipulator = new MailManipulator();
                                    if (string.IsNullOrEmpty(objAttachment.Extension) || objAttachment.Extension.ToLower() == ".eml")
                                    {
                                        Mail objMail = (Mail)objAttachment.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToEml(ref objMail, strAttachmentPath, strAttachmentPath);
                                    }
                                    else if (string.IsNullOrEmpty(objAttachment.Extension) || objAttachment.Extension.ToLower() == ".msg")
                                    {
                                        Mail objMail = (Mail)objAttachment.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToMsg(ref objMail, strAttachmentPath, strAttachmentPath);
                                    }
                                    objMailManipulator = null;
                                }
                                else
                                {
                                    // A name already taken in the folder was made free as name(n)
                                    // above. An attachment with no byte array still leaves an empty
                                    // file behind.
                                    using (objFileStream = new FileStream(strAttachmentPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                    {
                                        if (objAttachment.AsArray != null)
                                        {
                                            objFileStream.Write(objAttachment.AsArray, 0, objAttachment.AsArray.Length);
                                        }
                                    }
                                }
                            }
                        }
                        blnReturnValue = true;
                        break;
                    }
                    catch (Exception exp)
                    {
                        // A failing attachment ends the loop, so later attachments of the item are
                        // not written, while files already written stay in place.
                        Message.m_objLogger.Error("AppointmentJson->" + strFunctionName + " :: ", exp);
                        Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                        if (WriterFiles.IsDiskFull(exp))
                        {
                            raiseEvent();
                            blnReturnValue = false;
                            break;
                        }
                        blnReturnValue = false;
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                // Catches failures while building the folder path, before the inner loop starts.
                blnReturnValue = false;
                Message.m_objLogger.Error("AppointmentJson->" + strFunctionName + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return blnReturnValue;
        }

        /// <summary>
        /// Keeps only the last path segment, e.g. "C:\tmp\report.pdf" gives "report.pdf", and null
        /// gives an empty name. Returns null when nothing is left after trimming spaces and then
        /// dots, e.g. ".." or " . ".
        /// </summary>
        private static string getAttachmentFileName(string p_fileName)
        {
            string strName = Path.GetFileName(p_fileName ?? string.Empty);
            if (strName.Trim().Trim('.').Length == 0)
            {
                return null;
            }
            return strName;
        }

        /// <summary>
        /// Calls the drive-full subscribers, if any; with none attached the condition is only
        /// logged.
        /// </summary>
        private void raiseEvent()
        {
            if (eExportDriveFull != null)
            {
                eExportDriveFull();
            }
        }

        /// <summary>
        /// Composite format with two left-aligned columns of widths 12 and 46, e.g. a label "From:"
        /// is padded with spaces to 12 characters before the value.
        /// </summary>
        private static string getFormattedValue()
        {
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// Makes the destination path free and, when it is over 242 characters, rebuilds it in a
        /// shorter folder with a trimmed file name, handing the result back through
        /// DestinationFilePath. Returns true only when the path, after being made free, was over
        /// the limit. An empty path is left as it is.
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool blnExceeds = false;
            string strNewPath = DestinationFilePath;
            string strFileName = null;
            string strExtension = null;
            try
            {
                if (!string.IsNullOrEmpty(strNewPath))
                {
                    if (File.Exists(strNewPath))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strNewPath);
                        strNewPath = DestinationFilePath;
                    }
                    // Splits at the last backslash and the last dot. A name with no dot makes
                    // Substring throw, which is ignored, leaving the whole name and a null
                    // extension.
                    strFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        strFileName = strFileName.Substring(0, strFileName.LastIndexOf('.'));
                        strExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    {
                    }

                    if (DestinationFilePath.Length > 242)
                    {
                        blnExceeds = true;
                    }

                    if (blnExceeds)
                    {
                        // With no short folder the file stays in its own folder and only its name
                        // is trimmed. Otherwise it moves to the issue folder under
                        // ShortFolderPath, which is created when absent.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        else
                        {
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName);
                            }
                            ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                            ExportFileInfo objFileInfo = new ExportFileInfo();
                            objFileInfo.OriginalFileName = strNewPath;
                            objFileInfo.ChangedFileName = ShortFolderPath;
                            if (eExportFileNameChanged != null)
                            {
                                eExportFileNameChanged(objFileInfo);
                            }
                        }

                        // The limit covers folder, separator and name without the extension. For
                        // example, a 230-character folder and a 20-character name give 251
                        // characters; the loop drops one character at a time until the name has
                        // 11, giving exactly 242. It stops at one character even if the path is
                        // still too long.
                        strNewPath = ShortFolderPath.TrimEnd('\\') + @"\" + strFileName;
                        int intNameLength = strFileName.Length;
                        if (strNewPath.Length > 242)
                        {
                            while (strNewPath.Length > 242)
                            {
                                if (intNameLength == 1)
                                {
                                    break;
                                }
                                strNewPath = ShortFolderPath.TrimEnd('\\') + @"\" + strFileName.Substring(0, intNameLength - 1);
                                intNameLength--;
                            }
                        }
                        else
                        {
                            DestinationFilePath = strNewPath + strExtension;
                        }

                        // The extension is added back after trimming, so the final path can exceed
                        // 242 by its length; a path already taken is replaced by the helper's free
                        // name.
                        string strCandidatePath = strNewPath + strExtension;
                        if (File.Exists(strCandidatePath))
                        {
                            strCandidatePath = m_objHelper.CreateNewFileIfFileExistAlready(strCandidatePath);
                            strNewPath = strCandidatePath;
                        }
                        else
                        {
                            strNewPath += strExtension;
                        }
                    }
                    else
                    {
                        strNewPath = DestinationFilePath;
                    }
                }
                // Hands the chosen path back; an exception above skips this, leaving whatever
                // value DestinationFilePath had already received.
                DestinationFilePath = strNewPath;
            }
            catch (Exception exp)
            {
                // Errors are only logged, and the caller still gets the flag as far as it had been
                // set.
                Message.m_objLogger.Error("AppointmentJson->GetShortFilePathIfExceedsLongPath :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return blnExceeds;
        }
    }
}
