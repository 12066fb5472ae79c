/*
 * Exports one contact item as JSON text, either to its own .json file or as one more element of a
 * shared array file, and saves the item's attachments into a folder beside that file. SaveContact
 * drives the flow. It cleans the file name, builds the JSON with getContatcsFormattedJson, adjusts
 * the path through GetShortFilePathIfExceedsLongPath, then calls writeFileToDisk and
 * saveAttachmentToDisk in that order. The property list, body conversion and unique file names all
 * come from the Helper given to the constructor. Errors are logged and turned into false results,
 * while disk-full failures and redirected paths are also reported to listeners through the two
 * events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using TORTEZA.Writer;

namespace JSONWriter
{
    /// <summary>
    /// Keeps no per-contact state between calls, so one instance can save many contacts in turn; in
    /// single-file mode those calls append to the same array file.
    /// </summary>
    class ContactJson
    {

        /// <summary>
        /// Prefix for every log line this class writes, in the form ContactJson-&gt;MethodName.
        /// </summary>
        public string CLASS_NAME = "ContactJson";

        public delegate void ExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_ObjFileInfo);
        /// <summary>
        /// Raised only from GetShortFilePathIfExceedsLongPath when a path over 242 characters is
        /// redirected into a short folder. ChangedFileName then holds that folder, not a full file
        /// path.
        /// </summary>
        public event ExportFileNameChanged eExportFileNameChanged;

        public delegate void ExportDriveFull();
        /// <summary>
        /// Raised through raiseEvent when a write fails with an exception that
        /// WriterFiles.IsDiskFull accepts.
        /// </summary>
        public event ExportDriveFull eExportDriveFull;
        /// <summary>
        /// Supplies the property list, file-name cleaning, unique names, body conversion and
        /// attachment names used throughout.
        /// </summary>
        private Helper m_objHelper = null;

        public ContactJson(Helper p_objHelper)
        {
            // Nothing is checked here, so a null helper first fails inside SaveContact, where the
            // error is logged and false is returned.
            m_objHelper = p_objHelper;
        }

        /// <summary>
        /// The result is writeFileToDisk's result alone; the attachment outcome does not change it.
        /// When f_diskFullInfo is false nothing is written and false comes back. FileNameChanged
        /// stays false on every path of this method.
        /// </summary>
        internal bool SaveContact(TORTEZA.Writer.CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            string strMethodName = "SaveContact";
            bool res = false;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string strContactsContent = string.Empty;
            bool blShortFolderPathCreated = false;
            string newFileName = string.Empty;

            try
            {
                newFileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                // TrimEnd keeps the separator from doubling, so folder "C:\out\" and name "John"
                // both give "C:\out\John.json".
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + '\\' + newFileName + ".json";


                // The JSON is built before any disk access, so an item that is not a contact
                // throws here and nothing is written.
                strContactsContent = getContatcsFormattedJson(p_objParams);

                // May swap the path for a unique name when the file already exists, or for a
                // shorter one when it is over 242 characters.
                blShortFolderPathCreated = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                if (p_objParams.ExportIntoSingleJSON)
                {
                    // Single-file mode replaces the adjusted path with one file named after the
                    // folder's last segment, so "C:\out\Contacts" gives
                    // "C:\out\Contacts\Contacts.json" for every contact saved there. Any folder
                    // creation or event from the step above has still happened.
                    SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + Path.GetFileName(p_objParams.DestinationFolderPath.TrimEnd('\\')) + ".json";
                }
                res = writeFileToDisk(SavedFilePath, f_diskFullInfo, strContactsContent, p_objParams);
                // Uses the final path, so in single-file mode the attachments of all contacts
                // share one folder, such as "C:\out\Contacts\Contacts".
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception exp)
            {
                // This also catches the exception rethrown while building the JSON, and the method
                // then returns false.
                Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Returns the contact as one JSON object whose values are all strings. If the item is not
        /// a ContactItem, the exception is logged and passed on, so no part of the object is written.
        /// </summary>
        private string getContatcsFormattedJson(TORTEZA.Writer.CreateParams p_objParams)
        {
            string strMethodName = "getContatcsFormattedJson";
            StringBuilder sbFieldsOfContact = null;
            string strValueName = string.Empty;
            object objPropertyValue = null;
            TORTEZA.SysMessagingItems.ContactItem objContactItem = null;
            PropertyInfo[] arrProperties = null;
            bool blBodyProperty = true;
            string strBodyContent = null;

            try
            {
                objContactItem = p_objParams.objGenericMsgItem as TORTEZA.SysMessagingItems.ContactItem;
                arrProperties = objContactItem.GetType().GetProperties();
                sbFieldsOfContact = new StringBuilder();

                List<string> jsonFields = new List<string>();
                // Fields come out in the helper list's order, and a name listed twice gives two
                // entries.
                foreach (string strValueOfContact in m_objHelper.m_ObjContactList)
                {
                    strValueName = strValueOfContact;
                    try
                    {
                        // A name in the list that has no matching property makes GetProperty
                        // return null, and the resulting exception leaves a null value here.
                        objPropertyValue = objContactItem.GetType().GetProperty(strValueName).GetValue(objContactItem);
                    }
                    catch (Exception exp)
                    {
                        objPropertyValue = null;
                    }
                    // The first of HTMLBody, RTFBody and Body in list order that has a value
                    // becomes the body, and the flag blocks the rest. With the list order Body
                    // then HTMLBody, a non-null Body wins even when HTMLBody is set.
                    if ((strValueName == "HTMLBody") && (objPropertyValue != null) && blBodyProperty)
                    {
                        // HTML and RTF bodies are turned into plain text by the helper, which is
                        // given the temporary storage folder and the matching file extension.
                        strBodyContent = m_objHelper.getHtmlBodyToTxtFormat(objPropertyValue.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension);
                        blBodyProperty = false;
                    }
                    if ((strValueName == "RTFBody") && objPropertyValue != null && blBodyProperty)
                    {
                        strBodyContent = m_objHelper.getHtmlBodyToTxtFormat(objPropertyValue.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension);
                        blBodyProperty = false;
                    }
                    if ((strValueName == "Body" && objPropertyValue != null) && blBodyProperty)
                    {
                        strBodyContent = objPropertyValue.ToString();
                        blBodyProperty = false;
                    }

                    // The Attachments field reads the generic item's attachment collection, not
                    // the reflected value, and is added only when at least one attachment exists.
                    if (strValueName == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null &&
                        p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        addJsonField(jsonFields, "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem));

                    // Any other property with a value becomes a field holding its ToString text.
                    // Keys keep a trailing colon, as in "FullName:".
                    if ((objPropertyValue != null) && (strValueName != "HTMLBody") && (strValueName != "RTFBody") && (strValueName != "Body") && (strValueName != "Attachments"))
                    {
                        // The sender address is written under the key "From:" instead of its
                        // property name.
                        if (strValueName == "SenderEmailAddress")
                            addJsonField(jsonFields, "From:", objPropertyValue.ToString());
                        else
                            addJsonField(jsonFields, strValueName + ConcatenateColon(), objPropertyValue.ToString());
                    }
                }

                // The body is always added last, whatever its place in the list, and only after
                // the helper has normalized it.
                if (strBodyContent != null)
                    addJsonField(jsonFields, "Body" + ConcatenateColon(), m_objHelper.NormalizeBody(strBodyContent));

                // Each field goes on its own line with a two-space indent, and all but the last
                // get a comma. With no fields the result is just "{", a line break and "}".
                sbFieldsOfContact.AppendLine("{");
                for (int i = 0; i < jsonFields.Count; i++)
                {
                    string strOptionalComma = (i < jsonFields.Count - 1) ? "," : string.Empty;
                    sbFieldsOfContact.Append("  ").Append(jsonFields[i]).Append(strOptionalComma).AppendLine();
                }
                sbFieldsOfContact.Append("}");
            }
            catch (Exception exp)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                // Rethrowing makes SaveContact skip the write, so no partial object reaches the
                // disk.
                throw;
            }
            finally
            {

                arrProperties = null;
            }
            // There is no trailing line break; the writers add one with WriteLine.
            return sbFieldsOfContact.ToString();
        }

        private string ConcatenateColon()
        {
            return ":";
        }

        private static void addJsonField(List<string> p_fields, string p_name, string p_value)
        {
            // A null value drops the whole field, so no key is ever written without a value. Both
            // the key and the value are escaped.
            if (p_value == null)
                return;

            p_fields.Add("\"" + escapeJsonString(p_name) + "\": \"" + escapeJsonString(p_value) + "\"");
        }

        private static string escapeJsonString(string p_value)
        {
            if (p_value == null)
                return string.Empty;

            // Backslash, quote and the five named control characters become their two-character
            // JSON escapes, so a tab becomes backslash followed by t.
            StringBuilder sbLocal = new StringBuilder(p_value.Length + 16);
            foreach (char cCurrent in p_value)
            {
                switch (cCurrent)
                {
                    case '\\':
                        sbLocal.Append("\\\\");
                        break;
                    case '\"':
                        sbLocal.Append("\\\"");
                        break;
                    case '\b':
                        sbLocal.Append("\\b");
                        break;
                    case '\f':
                        sbLocal.Append("\\f");
                        break;
                    case '\n':
                        sbLocal.Append("\\n");
                        break;
                    case '\r':
                        sbLocal.Append("\\r");
                        break;
                    case '\t':
                        sbLocal.Append("\\t");
                        break;
                    default:
                        if (cCurrent < ' ')
                            sbLocal.Append("\\u").Append(((int)cCurrent).ToString("x4"));
                        else
                            sbLocal.Append(cCurrent);
                        break;
                }
            }

            return sbLocal.ToString();
        }

        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strContactsContent, TORTEZA.Writer.CreateParams p_objParams)
        {
            bool blFileWriteResult = false;

            // The loop body runs at most once, because every path ends in a break. It only guards
            // on p_diskFullInfo: when that is false, nothing is written and false is returned.
            while (p_diskFullInfo)
            {
                try
                {
                    // A null parameter object is treated as per-file mode.
                    if (p_objParams?.ExportIntoSingleJSON == true)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(SavedFilePath));

                        // A missing or zero-length file starts a fresh array holding just this
                        // contact.
                        if (!File.Exists(SavedFilePath) || new FileInfo(SavedFilePath).Length == 0)
                        {
                            using (FileStream objFileNew = new FileStream(SavedFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                            {
                                using (StreamWriter writerNew = new StreamWriter(objFileNew))
                                {
                                    writerNew.WriteLine("[");
                                    writerNew.WriteLine(p_strContactsContent);
                                    writerNew.WriteLine("]");
                                }
                            }
                        }
                        else
                        {
                            using (FileStream objFileExisting = new FileStream(SavedFilePath, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
                            {
                                long originalLength = objFileExisting.Length;
                                long scan = originalLength - 1;
                                int lastNonWhitespaceByte = -1;

                                // Walks back from the end over whitespace bytes. Reading single
                                // bytes as chars is enough here, because whitespace and ']' are
                                // single-byte in the UTF-8 text StreamWriter produces.
                                while (scan >= 0)
                                {
                                    objFileExisting.Seek(scan, SeekOrigin.Begin);
                                    lastNonWhitespaceByte = objFileExisting.ReadByte();

                                    if (lastNonWhitespaceByte == -1)
                                        break;

                                    if (!char.IsWhiteSpace((char)lastNonWhitespaceByte))
                                        break;

                                    scan--;
                                }

                                // For a file ending "}\r\n]\r\n", the scan stops on ']'. Cutting
                                // the length to that position leaves "}\r\n", and the new element
                                // then follows after a comma line.
                                if (lastNonWhitespaceByte == ']')
                                {
                                    // Normal existing file: truncate closing bracket and append next record.
                                    objFileExisting.SetLength(scan);
                                    objFileExisting.Seek(scan, SeekOrigin.Begin);
                                    using (StreamWriter writerExisting = new StreamWriter(objFileExisting))
                                    {
                                        writerExisting.WriteLine(",");
                                        writerExisting.WriteLine(p_strContactsContent);
                                        writerExisting.WriteLine("]");
                                    }
                                }
                                else
                                {
                                    // Existing file is empty/malformed: normalize to valid single-array JSON.
                                    objFileExisting.SetLength(0);
                                    // Everything the file held before, including earlier contacts,
                                    // is dropped here; the file then holds only this contact. A
                                    // file made only of whitespace also lands here.
                                    using (StreamWriter writerExisting = new StreamWriter(objFileExisting))
                                    {
                                        writerExisting.WriteLine("[");
                                        writerExisting.WriteLine(p_strContactsContent);
                                        writerExisting.WriteLine("]");
                                    }
                                }
                            }
                        }

                        blFileWriteResult = true;
                        // Leaving here skips the per-file write below.
                        break;
                    }

                    string strFileDirectory = Path.GetDirectoryName(SavedFilePath);
                    if (!Directory.Exists(strFileDirectory))
                        Directory.CreateDirectory(strFileDirectory);

                    // WriteAllText replaces any existing file, but
                    // GetShortFilePathIfExceedsLongPath has already moved to a unique name if the
                    // file existed.
                    File.WriteAllText(SavedFilePath, p_strContactsContent);
                    blFileWriteResult = true;
                }
                catch (System.Exception ex)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->writeFileToDisk :: ", ex);
                    Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                    // Disk-full is detected by the error code. Listeners
                    // are told through eExportDriveFull. Any other error just returns false.
                    if (WriterFiles.IsDiskFull(ex))
                    {
                        raiseEvent();
                        blFileWriteResult = false;
                        break;
                    }
                    else
                    {
                        blFileWriteResult = false;
                    }
                }
                // Errors that are not disk-full also end the loop here, so nothing is retried.
                break;
            }

            return blFileWriteResult;
        }

        /// <summary>
        /// Attachments go into a folder named after the JSON file, so "C:\out\John.json" gives
        /// "C:\out\John". The method returns true when there are no attachments, and the folder is
        /// not created then. It returns false when p_blDiskFullInfo is false.
        /// </summary>
        public bool saveAttachmentToDisk(string p_savePath, TORTEZA.SysMessagingItems.GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string strMethodName = "saveAttachmentToDisk";
            FileStream fileStrm = null;
            bool blIsAttachmentSaved = false;
            try
            {
                string strFileName = Path.GetFileNameWithoutExtension(p_savePath);
                string strFileDirectory = Path.GetDirectoryName(p_savePath);

                string strAttchmentFolderPath = strFileDirectory + Path.DirectorySeparatorChar + strFileName;
                // Runs at most once; every branch below breaks.
                while (p_blDiskFullInfo)
                {
                    try
                    {
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            if (!Directory.Exists(strAttchmentFolderPath))
                                Directory.CreateDirectory(strAttchmentFolderPath);

                            foreach (TORTEZA.SysMessagingItems.Attachment attachment in p_GenericMessageItem.Attachments)
                            {
                                // GetFileName drops any folder part of the stored name, so every
                                // file lands directly in the attachment folder.
                                // An attachment without a name is skipped, and a name already taken
                                // in the folder is saved as name(n).
                                string strAtchFileName = Path.GetFileName(attachment.FileName);
                                if (string.IsNullOrEmpty(strAtchFileName))
                                    continue;
                                string strAtchFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strAttchmentFolderPath + Path.DirectorySeparatorChar + strAtchFileName);

                                // An embedded mail is recognized by the exact runtime type name
                                // and converted to a message file instead of written as raw bytes.
                                if (attachment.IsEmbeded
                                    && attachment.EmbeddedMessage != null
                                    && attachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    TORTEZA.MessagingHelper.MailManipulator objMailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                                    // The extension check ignores case. An empty extension or
                                    // ".eml" gives an EML file and ".msg" gives an MSG file. Any
                                    // other extension writes no file for that attachment.
                                    if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".eml")
                                    {
                                        TORTEZA.SysMessagingItems.Mail objMail = (TORTEZA.SysMessagingItems.Mail)attachment.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToEml(ref objMail, strAtchFilePath, strAtchFilePath);
                                    }
                                    else if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".msg")
                                    {
                                        TORTEZA.SysMessagingItems.Mail objMail = (TORTEZA.SysMessagingItems.Mail)attachment.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToMsg(ref objMail, strAtchFilePath, strAtchFilePath);
                                    }
                                    objMailManipulator = null;
                                }
                                else
                                {
                                    // FileMode.Create truncates a file that exists. A null AsArray
                                    // leaves an empty file behind.
                                    using (fileStrm = new System.IO.FileStream(strAtchFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                    {
                                        if (attachment.AsArray != null)
                                            fileStrm.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                    }
                                }
                            }
                        }
                        blIsAttachmentSaved = true;
                        break;
                    }
                    catch (System.Exception ex)
                    {
                        Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", ex);
                        Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                        // Both branches leave the loop, and only a disk-full error also notifies
                        // listeners.
                        if (WriterFiles.IsDiskFull(ex))
                        {
                            raiseEvent();
                            blIsAttachmentSaved = false;
                            break;
                        }
                        else
                        {
                            blIsAttachmentSaved = false;
                            break;
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                // Reached for errors that happen before the inner try, such as a path that Path
                // cannot split.
                blIsAttachmentSaved = false;
                Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return blIsAttachmentSaved;
        }

        private void raiseEvent()
        {
            // With no subscribers nothing happens.
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// To get formatted string for each field value
        /// </summary>
        /// <returns></returns>
        private static string getFormattedValue()
        {
            // Composite format that left-aligns its first argument in 12 characters and its second
            // in 46, so "Name" is padded with eight spaces, followed by one space and then the
            // padded value.
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// Returns flag denoting whether the path exceeds long path or not
        /// In case of exceeding long path it contructs short path and return that file path in the out parameter
        /// </summary>
        /// <param name="ShortFolderPath">logic uses the destination folder if this variable is empty or null</param>
        /// <param name="DestinationFilePath">in case path exceeds long path len242, new path is returned for file</param>
        /// <returns></returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // Becomes true only when the path, after any unique renaming, is longer than 242
            // characters, even if trimming cannot bring it under that limit.
            bool res = false;
            string strNewDestnFilePath = DestinationFilePath;
            string strFileName = null;
            string strFileExt = null;
            try
            {
                if (!string.IsNullOrEmpty(strNewDestnFilePath))
                {
                    if (System.IO.File.Exists(strNewDestnFilePath))
                    {
                        // A unique name is chosen first, so the length test below sees the renamed
                        // path.
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strNewDestnFilePath);
                        strNewDestnFilePath = DestinationFilePath;
                    }

                    strFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        // When the name has no dot, Substring(0, -1) throws and the catch leaves
                        // the name whole and the extension null. Nothing is appended later in that
                        // case.
                        strFileName = strFileName.Substring(0, strFileName.LastIndexOf('.'));
                        strFileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception exp)
                    {

                    }
                    // The limit counts the whole path, extension included.
                    if (DestinationFilePath.Length > 242)
                        res = true;
                    if (res)
                    {
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // Otherwise the file is moved into the IssueFileFolderName subfolder
                            // of ShortFolderPath, which is created when missing. Both branches
                            // raise the event with the old full path and the new folder.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + '\\' + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + '\\' + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + '\\' + Message.IssueFileFolderName;
                                TORTEZA.Writer.ExportFileInfo objExportInfo = new TORTEZA.Writer.ExportFileInfo();
                                objExportInfo.OriginalFileName = strNewDestnFilePath;
                                objExportInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objExportInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + '\\' + Message.IssueFileFolderName;
                                TORTEZA.Writer.ExportFileInfo objExportInfo = new TORTEZA.Writer.ExportFileInfo();
                                objExportInfo.OriginalFileName = strNewDestnFilePath;
                                objExportInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objExportInfo);
                            }
                        }

                        // The extension is left off while the length is checked and trimmed.
                        strNewDestnFilePath = ShortFolderPath.TrimEnd('\\') + '\\' + strFileName;

                        int fileNameLen = strFileName.Length;
                        if (strNewDestnFilePath.Length > 242)
                        {
                            // Drops one character from the end of the name per pass. A
                            // 230-character folder plus separator and a 20-character name gives
                            // 251, so the name is cut to 11 characters and the path reaches 242;
                            // adding ".json" then makes it 247.
                            while (strNewDestnFilePath.Length > 242)
                            {
                                // Stops at one character, so the path can stay longer than 242.
                                if (fileNameLen == 1)
                                {
                                    break;
                                }
                                strNewDestnFilePath = ShortFolderPath.TrimEnd('\\') + '\\' + strFileName.Substring(0, fileNameLen - 1);
                                fileNameLen--;
                            }
                        }
                        else
                            DestinationFilePath = strNewDestnFilePath + strFileExt;

                        // The extension goes back on, and the name is checked again because the
                        // target folder may already hold a file with that name.
                        string strTemp = strNewDestnFilePath + strFileExt;
                        if (System.IO.File.Exists(strTemp))
                        {
                            strTemp = m_objHelper.CreateNewFileIfFileExistAlready(strTemp);
                            strNewDestnFilePath = strTemp;
                        }
                        else
                            strNewDestnFilePath = strNewDestnFilePath + strFileExt;
                    }
                    else
                    {
                        strNewDestnFilePath = DestinationFilePath;
                    }
                }
                // When the limit was not exceeded, this is the path from the start, or the unique
                // name when the file already existed.
                DestinationFilePath = strNewDestnFilePath;
            }
            catch (Exception exp)
            {
                // After an exception, DestinationFilePath keeps whatever was last assigned,
                // possibly the unique name, and res keeps the value it had then.
                Message.m_objLogger.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return res;
        }

    }

}
