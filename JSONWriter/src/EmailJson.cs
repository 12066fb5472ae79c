/*
 * Turns a mail message into a small JSON object of header fields and a plain-text body, writes it
 * to disk, and copies its attachments into a folder beside it. SaveMail drives the path: it cleans
 * the names, builds the JSON text, passes the target path through
 * GetShortFilePathIfExceedsLongPath to keep it within the length limit and off existing files,
 * writes it with writeFileToDisk and then calls saveAttachmentToDisk. In single-file mode each
 * call appends its object to one JSON array named after the destination folder instead of writing
 * its own file. Disk-full failures raise eExportDriveFull, and a long path redirected under
 * ShortFolderPath raises eExportFileNameChanged. The Helper given to the constructor supplies name
 * cleaning, unique names and body conversion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TORTEZA;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace JSONWriter
{
    class EmailJson
    {
        #region Events

        /// <summary>
        /// Carries the original destination path and the folder it was redirected to when a path
        /// over the length limit is moved under ShortFolderPath.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        public event ExportFileNameChanged eExportFileNameChanged;

        /// <summary>
        /// Raised through raiseEvent when the JSON write or an attachment write fails with a
        /// disk-full error; both steps report on their own, so one mail can raise it twice.
        /// </summary>
        public delegate void ExportDriveFull();
        public event ExportDriveFull eExportDriveFull;
        #endregion
        /// <summary>
        /// Used by every method here for name cleaning, unique file names and body conversion, and
        /// it is never null-checked, so the constructor needs a real instance.
        /// </summary>
        private Helper m_objHelper = null;
        #region Constructor

        public EmailJson(Helper p_objHelper)
        {
            m_objHelper = null;
            m_objHelper = p_objHelper;
        }

        #endregion

        /// <summary>
        /// Returns only whether the JSON write succeeded; the attachment result is not folded in,
        /// and any exception is logged and gives false. f_diskFullInfo gates both write loops: when
        /// it is false, nothing is written and the call returns false.
        /// </summary>
        internal bool SaveMail(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool returnValue = false;
            SavedFilePath = null;
            FileNameChanged = false;
            var fileName = String.Empty;
            var jsonFilePath = String.Empty;
            var SaveFileName = string.Empty;
            var fileNameChanged = false;
            string strJsonContent = string.Empty;
            try
            {
                SaveFileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                p_objParams.DestinationFolderPath = m_objHelper.RemoveInvalidCharsFromFilePath(p_objParams.DestinationFolderPath);

                // Example: folder "C:\out\" and name "Hello" give "C:\out\Hello.json"; TrimEnd
                // stops a doubled separator.
                jsonFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + SaveFileName + ".json";
                // The content is built before any path work, so a mail that fails to convert
                // leaves nothing on disk and raises no path event.
                strJsonContent = generateEmailJsonWithMailObject(p_objParams, f_diskFullInfo);
                // May swap the path for a unique or shortened one and raise
                // eExportFileNameChanged.
                fileNameChanged = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref jsonFilePath, p_objParams.ExportIntoSingleJSON);
                if (p_objParams.ExportIntoSingleJSON)
                {
                    // In single-file mode the per-mail path is replaced by one shared file named
                    // after the destination folder, e.g. "C:\out\Batch" gives
                    // "C:\out\Batch\Batch.json"; any folder creation or event from the shortening
                    // step has already happened.
                    jsonFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + System.IO.Path.GetFileName(p_objParams.DestinationFolderPath.TrimEnd('\\')) + ".json";
                }
                returnValue = writeFileToDisk(jsonFilePath, f_diskFullInfo, strJsonContent, p_objParams);
                SavedFilePath = jsonFilePath;
                // Attachments go to a folder named after the JSON file, so in single-file mode
                // every mail's attachments share one folder and only the unique-name step keeps
                // them apart.
                saveAttachmentToDisk(jsonFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("EmailJson->SaveMail :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Writes each attachment into a folder beside p_savePath named after it without its
        /// extension, e.g. "C:\out\mail.json" gives "C:\out\mail". The while loop runs at most once
        /// and only when p_blDiskFullInfo is true; its catch sits outside the foreach, so one
        /// failing attachment stops all the ones after it. Returns true only when the loop ran and
        /// every attachment was handled without an exception.
        /// </summary>
        public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string strMethod = "saveAttachmentToDisk";
            FileStream fs = null;
            bool returnvalue = false;
            try
            {
                #region Attachment Section

                var fileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(p_savePath);
                var filepathonly = System.IO.Path.GetDirectoryName(p_savePath);
                var attachmentFolderPath = filepathonly + System.IO.Path.DirectorySeparatorChar + fileNameWithoutExt;

                while (p_blDiskFullInfo)
                {
                    try
                    {
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            foreach (Attachment attach in p_GenericMessageItem.Attachments)
                            {
                                var attachFileName = getAttachmentFileName(attach.FileName);
                                // Empty names, or names that clean down to nothing or to only dots
                                // and spaces, are skipped rather than written as a bare folder path.
                                if (attachFileName == null)
                                    continue;
                                // The folder is created only inside the branches that write, so a
                                // mail whose attachments have no bytes does not get one.
                                var fullPath = m_objHelper.CreateNewFileIfFileExistAlready(attachmentFolderPath + System.IO.Path.DirectorySeparatorChar + attachFileName);
                                // Embedded messages are recognised by their runtime type name and
                                // saved as a mail file rather than raw bytes; an embedded mail
                                // whose extension is neither empty, ".eml" nor ".msg" is not
                                // written at all.
                                if (attach.IsEmbeded && attach.EmbeddedMessage != null && attach.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    if (!System.IO.Directory.Exists(attachmentFolderPath))
                                        System.IO.Directory.CreateDirectory(attachmentFolderPath);
                                    var objMailManipulator = new MailManipulator();
                                    // The extension is compared after ToLower, so ".EML" matches
                                    // too, and an empty extension always takes this EML branch.
                                    if (string.IsNullOrEmpty(attach.Extension) || attach.Extension.ToLower() == ".eml")
                                    {
                                        Mail tortezaMail = (Mail)attach.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToEml(ref tortezaMail, fullPath, fullPath);
                                    }
                                    else if (string.IsNullOrEmpty(attach.Extension) || attach.Extension.ToLower() == ".msg")
                                    {
                                        if (!System.IO.Directory.Exists(attachmentFolderPath))
                                            System.IO.Directory.CreateDirectory(attachmentFolderPath);
                                        Mail tortezaMail = (Mail)attach.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToMsg(ref tortezaMail, fullPath, fullPath);
                                    }
                                    objMailManipulator = null;
                                }
                                else
                                {
                                    // Plain attachments with no byte array are skipped without a
                                    // log entry.
                                    if (attach.AsArray != null)
                                    {
                                        if (!System.IO.Directory.Exists(attachmentFolderPath))
                                            System.IO.Directory.CreateDirectory(attachmentFolderPath);
                                        // A name already taken in the folder was made free as
                                        // name(n) above, so duplicate names are all kept.
                                        using (fs = new FileStream(fullPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                        {
                                            fs.Write(attach.AsArray, 0, attach.AsArray.Length);
                                        }
                                    }
                                }
                            }
                        }
                        returnvalue = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.m_objLogger.Error("EmailJson->" + strMethod + " :: ", ex);
                        Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                        // The disk-full case is recognised by its error code, and listeners are
                        // told before the loop ends; other failures are logged and return false.
                        if (WriterFiles.IsDiskFull(ex))
                        {
                            raiseEvent();
                            returnvalue = false;
                            break;
                        }
                        returnvalue = false;
                        break;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Reached only for errors outside the per-attachment loop, such as building the
                // folder path from p_savePath.
                returnvalue = false;
                Message.m_objLogger.Error("EmailJson->" + strMethod + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return returnvalue;
        }

        /// <summary>
        /// Keeps only the segment after the last slash of either kind, so docs/a\report.pdf gives
        /// report.pdf; a name with no slash is kept whole because LastIndexOfAny returns -1 and the
        /// start index becomes 0.
        /// </summary>
        private string getAttachmentFileName(string p_fileName)
        {
            if (String.IsNullOrEmpty(p_fileName))
                return null;
            var name = p_fileName.Substring(p_fileName.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            name = m_objHelper.RemoveInvalidCharsFromFileName(name);
            if (String.IsNullOrEmpty(name) || name.Trim().Trim('.').Length == 0)
                return null;
            return name;
        }

        #region JSON Generation Methods
        /// <summary>
        /// Builds one JSON object whose keys keep their trailing colon, e.g. "Subject:": "Hi", with
        /// the fields in a fixed order. If the item is not a Mail, itemMail is null: the sender
        /// read fails inside its own catch, the next read throws into the outer catch, which logs
        /// and rethrows, so SaveMail writes nothing.
        /// </summary>
        private string generateEmailJsonWithMailObject(CreateParams p_CreateParam, bool p_DiskFullInfo)
        {
            StringBuilder strMailDoc = null;
            Mail itemMail = null;
            try
            {
                itemMail = p_CreateParam.objGenericMsgItem as Mail;
                strMailDoc = new StringBuilder();
                var keyValues = new List<string>();
                try
                {
                    // Only this field has its own empty catch, so a failure reading the sender
                    // drops just the From entry.
                    if (!string.IsNullOrEmpty(itemMail.SenderEmailAddress))
                        addJsonField(keyValues, "From:", itemMail.SenderName + " <" + itemMail.SenderEmailAddress + ">");
                }
                catch (Exception)
                {
                }
                if (!string.IsNullOrEmpty(itemMail.SentOn.ToString()))
                    addJsonField(keyValues, "SentOn:", itemMail.SentOn.ToString());
                if (!string.IsNullOrEmpty(itemMail.To))
                    addJsonField(keyValues, "To:", itemMail.To);
                if (!string.IsNullOrEmpty(itemMail.CC))
                    addJsonField(keyValues, "Cc:", itemMail.CC);
                if (!string.IsNullOrEmpty(itemMail.BCC))
                    addJsonField(keyValues, "Bcc:", itemMail.BCC);
                if (!string.IsNullOrEmpty(itemMail.Subject))
                    addJsonField(keyValues, "Subject:", itemMail.Subject);
                if (!string.IsNullOrEmpty(itemMail.Importance.ToString()))
                    addJsonField(keyValues, "Importance:", m_objHelper.getImportance(itemMail.Importance.ToString()));
                // All attachment names go into one field as a single string built by the helper.
                if (p_CreateParam.objGenericMsgItem.Attachments != null && p_CreateParam.objGenericMsgItem.Attachments.Count > 0)
                    addJsonField(keyValues, "Attachments:", m_objHelper.getAttchmentName(p_CreateParam.objGenericMsgItem));

                // Body precedence: HTML first, RTF only when HTML is empty, plain Body only when
                // both are empty; HTML and RTF are turned into text by the helper using the temp
                // folder.
                string body = string.Empty;
                if (!string.IsNullOrEmpty(itemMail.HTMLBody))
                    body = m_objHelper.getHtmlBodyToTxtFormat(itemMail.HTMLBody, p_CreateParam.TempStorageFolderPath, Message.HtmlFileExtension);
                if (string.IsNullOrEmpty(itemMail.HTMLBody) && !string.IsNullOrEmpty(itemMail.RTFBody))
                    body = m_objHelper.getHtmlBodyToTxtFormat(itemMail.RTFBody, p_CreateParam.TempStorageFolderPath, Message.RtfFileExtension);
                if (string.IsNullOrEmpty(itemMail.HTMLBody) && string.IsNullOrEmpty(itemMail.RTFBody) && !string.IsNullOrEmpty(itemMail.Body))
                    body = itemMail.Body;
                // NormalizeBody runs on whichever source was picked.
                if (!string.IsNullOrEmpty(body))
                    addJsonField(keyValues, "Body:", m_objHelper.NormalizeBody(body));

                // With pairs A and B the lines are "{", "  A,", "  B" and "}"; with no fields the
                // object is just "{" and "}" on two lines.
                strMailDoc.AppendLine("{");
                for (int i = 0; i < keyValues.Count; i++)
                {
                    var ending = i < keyValues.Count - 1 ? "," : String.Empty;
                    strMailDoc.Append("  ").Append(keyValues[i]).Append(ending).AppendLine();
                }
                strMailDoc.Append("}");
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("EmailJson->generateEmailJsonWithMailObject :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                throw;
            }
            return strMailDoc.ToString();
        }

        /// <summary>
        /// Skips null or empty values, so a key never appears with an empty string; name and value
        /// are both escaped, so quotes or line breaks in mail data stay inside the JSON string.
        /// </summary>
        private static void addJsonField(List<string> p_fields, string p_name, string p_value)
        {
            if (String.IsNullOrEmpty(p_value))
                return;
            p_fields.Add("\"" + escapeJsonString(p_name) + "\": \"" + escapeJsonString(p_value) + "\"");
        }

        private static string escapeJsonString(string p_value)
        {
            if (p_value == null)
                return String.Empty;
            var sb = new StringBuilder(p_value.Length + 16);
            foreach (char characterValue in p_value)
            {
                switch (characterValue)
                {
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '"':
                        sb.Append("\\\"");
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    default:
                        if (characterValue < 32)
                            sb.Append("\\u").Append(((int)characterValue).ToString("x4"));
                        else
                            sb.Append(characterValue);
                        break;
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Write to Disk Methods

        /// <summary>
        /// The while loop runs once, and only when p_diskFullInfo is true; otherwise nothing is
        /// written and false is returned. In single-file mode the file holds a JSON array and each
        /// call adds one object to it; in per-mail mode the file is overwritten whole.
        /// </summary>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strMailContent, CreateParams p_objParams)
        {
            bool returnvalue = false;
            while (p_diskFullInfo)
            {
                try
                {
                    if (p_objParams != null && p_objParams.ExportIntoSingleJSON)
                    {
                        var outputDir = System.IO.Path.GetDirectoryName(SavedFilePath);
                        // CreateDirectory does nothing when the folder already exists.
                        System.IO.Directory.CreateDirectory(outputDir);

                        // A missing or zero-length file starts a fresh array holding only this
                        // object.
                        if (!System.IO.File.Exists(SavedFilePath) || new System.IO.FileInfo(SavedFilePath).Length == 0)
                        {
                            using (FileStream fs = new FileStream(SavedFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                            {
                                using (StreamWriter sw = new StreamWriter(fs))
                                {
                                    sw.WriteLine("[");
                                    sw.WriteLine(p_strMailContent);
                                    sw.WriteLine("]");
                                }
                            }
                        }
                        else
                        {
                            // Scans back from the last byte past trailing whitespace to find the
                            // array's closing bracket.
                            using (FileStream appendStream = new FileStream(SavedFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                            {
                                long fileLength = appendStream.Length;
                                long index = fileLength - 1;
                                int byteValue = -1;

                                while (index >= 0)
                                {
                                    appendStream.Seek(index, SeekOrigin.Begin);
                                    byteValue = appendStream.ReadByte();
                                    if (byteValue == -1)
                                    {
                                        break;
                                    }
                                    // Bytes are tested one at a time as chars, which matches the
                                    // ASCII whitespace and bracket this writer itself emits.
                                    if (!Char.IsWhiteSpace((char)byteValue))
                                    {
                                        break;
                                    }
                                    index--;
                                }

                                // Example: a file ending "]\r\n" with length L finds ']' at L-3;
                                // truncating there removes the bracket and line break, and the
                                // writes add ",", the new object and a fresh "]".
                                if (byteValue == ']')
                                {
                                    appendStream.SetLength(index);
                                    appendStream.Seek(index, SeekOrigin.Begin);
                                    using (StreamWriter sw = new StreamWriter(appendStream))
                                    {
                                        sw.WriteLine(",");
                                        sw.WriteLine(p_strMailContent);
                                        sw.WriteLine("]");
                                    }
                                }
                                else
                                {
                                    // If the last non-space byte is not ']', or the file is all
                                    // whitespace, the old content is discarded and a new array is
                                    // started.
                                    appendStream.SetLength(0);
                                    using (StreamWriter sw = new StreamWriter(appendStream))
                                    {
                                        sw.WriteLine("[");
                                        sw.WriteLine(p_strMailContent);
                                        sw.WriteLine("]");
                                    }
                                }
                            }
                        }

                        returnvalue = true;
                    }
                    else
                    {
                        var outputDir = System.IO.Path.GetDirectoryName(SavedFilePath);
                        if (!System.IO.Directory.Exists(outputDir))
                            System.IO.Directory.CreateDirectory(outputDir);
                        // Overwrites any file at this path; a free name was already chosen by the
                        // path step.
                        System.IO.File.WriteAllText(SavedFilePath, p_strMailContent);
                        returnvalue = true;
                    }
                }
                catch (Exception ex)
                {
                    Message.m_objLogger.Error("EmailJson->writeFileToDisk :: ", ex);
                    Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                    // Disk-full is detected by its error code and reported to listeners. Every
                    // other error is only logged and returns false.
                    if (WriterFiles.IsDiskFull(ex))
                    {
                        raiseEvent();
                        returnvalue = false;
                        break;
                    }
                    returnvalue = false;
                }
                // Leaves the loop after a single attempt, whether it succeeded or not.
                break;
            }
            return returnvalue;
        }

        #endregion

        /// <summary>
        /// Invokes eExportDriveFull only when a handler is attached.
        /// </summary>
        private void raiseEvent()
        {
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// Composite format string: first argument left-aligned in 12 characters, second in 46;
        /// e.g. "To:" is padded with nine spaces.
        /// </summary>
        private static String getFormattedValue()
        {
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// Rewrites DestinationFilePath in place and returns true only when the path, after any
        /// rename for an existing file, is longer than 242 characters. An over-long path is moved
        /// into its own folder when ShortFolderPath is empty, or into the issue subfolder of
        /// ShortFolderPath otherwise, and the base name is cut until the path without extension
        /// fits. An exception is logged and the return value so far is kept.
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath, bool ExportIntoSingleJSON)
        {
            bool returnValue = false;
            string tmpDestinationFilePath = DestinationFilePath;
            string fileName = null;
            string ext = null;
            try
            {
                if (!string.IsNullOrEmpty(tmpDestinationFilePath))
                {
                    if(System.IO.File.Exists(tmpDestinationFilePath))
                    {
                        // An existing file is first swapped for a free name from the helper, and
                        // the length check uses that new path.
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(tmpDestinationFilePath);
                        tmpDestinationFilePath = DestinationFilePath;
                    }
                    fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        // With no dot, Substring gets -1 and throws; the empty catch then leaves
                        // fileName whole and ext null, so nothing is appended later. Otherwise ext
                        // keeps its leading dot, e.g. ".json".
                        fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
                        ext = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception) { }
                    if (DestinationFilePath.Length > 242)
                        returnValue = true;
                    if (returnValue)
                    {
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // Both branches point ShortFolderPath at the issue subfolder and
                            // report the original path and that folder, not the final file name,
                            // through eExportFileNameChanged; they differ only in creating the
                            // folder first.
                            if (!System.IO.Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                System.IO.Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = tmpDestinationFilePath;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = tmpDestinationFilePath;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if(eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);
                            }
                        }

                        tmpDestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + fileName;

                        // Example: a 230-character folder and a 20-character name give 251
                        // characters, so nine are cut to reach 242; adding ".json" then gives 247,
                        // since the limit is checked without the extension. The loop stops at a
                        // one-character name even if the path is still too long.
                        int len = fileName.Length;

                        if (tmpDestinationFilePath.Length > 242)
                        {
                            while (tmpDestinationFilePath.Length > 242)
                            {
                                if (len == 1)
                                    break;
                                tmpDestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + fileName.Substring(0, len - 1);
                                len -= 1;
                            }
                        }
                        else
                            DestinationFilePath = tmpDestinationFilePath + ext;

                        var filepath = tmpDestinationFilePath + ext;

                        // In single-file mode an existing file is kept as the target, so later
                        // writes can append to it.
                        if (System.IO.File.Exists(filepath) && !ExportIntoSingleJSON)
                        {
                            filepath = m_objHelper.CreateNewFileIfFileExistAlready(filepath);
                            tmpDestinationFilePath = filepath;
                        }
                        else
                            tmpDestinationFilePath += ext;

                    }
                    else
                    {                        
                        // Paths within the limit come back as they are, apart from any rename for
                        // an existing file.
                        tmpDestinationFilePath = DestinationFilePath;
                    }
                }
                // A path that was empty on entry is passed back unchanged.
                DestinationFilePath = tmpDestinationFilePath;
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("EmailJson->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return returnValue;

        }
    }
}
