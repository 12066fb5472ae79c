/*
 * Exports a note item as one JSON object and writes the note's attachments into a folder beside
 * it. SaveNote drives the work: it cleans the file name, builds the JSON text by reading the
 * note's properties through reflection in the order the helper's list gives, adjusts the target
 * path for existing files and over-long paths, then writes the note file and its attachments. In
 * single-file mode each note is added as an element of one array file named after the destination
 * folder, instead of getting a file of its own. A full disk raises eExportDriveFull, and moving an
 * over-long path into the short folder raises eExportFileNameChanged. Other errors are logged and
 * not thrown to the caller. The helper passed to the constructor is used by every step.
 */
namespace JSONWriter
{
    using System;
    using System.Text;
    using System.IO;
    using System.Reflection;
    using System.Collections.Generic;
    using TORTEZA.SysMessagingItems;
    using TORTEZA.Writer;
    using TORTEZA.MessagingHelper;

    /// <summary>
    /// Following class contains all methods for processing Note item into JSON format.
    /// </summary>
    internal class StickyNotesJson
    {
        /// <summary>
        /// Provides class namespace.
        /// </summary>
        private string CLASS_NAME;

        /// <summary>
        /// helper class objetc
        /// </summary>
        private Helper m_objHelper;

        /// <summary>
        /// Overloaded constructor
        /// </summary>
        /// <param name="p_objHelper">Helper object</param>
        public StickyNotesJson(Helper p_objHelper)
        {
            // CLASS_NAME prefixes the error log messages, as in "StickyNotesJson->SaveNote :: ".
            CLASS_NAME = "StickyNotesJson";
            m_objHelper = null;
            // With a null helper, SaveNote throws at its first helper call, logs the error and
            // returns false.
            m_objHelper = p_objHelper;
        }

        /// <summary>
        /// This function will initiate the save process for Sticky Notes.
        /// </summary>
        /// <param name="p_objParams">Holds all paramaters for creating the note file(including file name),
        /// such as source item object, destination folder path, 
        /// file name with and without extrension, etc.</param>
        /// <returns>returns a boolean status for the save process.</returns>
        internal bool SaveNote(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            // The result reflects only the note file write. The attachment result from
            // saveAttachmentToDisk is not taken into account, and SavedFilePath keeps whatever
            // path was reached before an exception.
            bool blIsSaved = false;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string strNoteContent = string.Empty;
            bool bIsPathTooLong = false;
            string strFileName = string.Empty;
            try
            {
                // Example: with folder C:\out and cleaned name Note1 the path becomes
                // C:\out\Note1.json. TrimEnd keeps a trailing backslash on the folder from
                // doubling the separator.
                strFileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') +
                                @"\" + strFileName + ".json";

                // The text is built before the path is adjusted. An exception here, for example
                // when the item is not a NoteItem, skips all writing and SaveNote returns false.
                strNoteContent = getNotesFormattedJson(p_objParams);

                // This call may replace SavedFilePath with another path when that file already
                // exists, or with a shortened path when it is longer than 242 characters.
                bIsPathTooLong = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                if (p_objParams.ExportIntoSingleJSON)
                {
                    // In single-file mode the adjusted path is replaced, so every note goes into
                    // one array file named after the destination folder. For example, C:\out\Notes
                    // gives C:\out\Notes\Notes.json.
                    SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + @"\" + Path.GetFileName(p_objParams.DestinationFolderPath.TrimEnd('\\')) + ".json";
                }
                // f_diskFullInfo must be true for anything to be written. With false, both writers
                // return false without touching the disk.
                blIsSaved = writeFileToDisk(SavedFilePath, f_diskFullInfo, strNoteContent, p_objParams);
                // Attachments go into a folder named after SavedFilePath without its extension, so
                // in single-file mode all notes share one attachment folder.
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->SaveNote :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blIsSaved;
        }

        /// <summary>
        /// This function will build the JSON text for the note item.
        /// </summary>
        /// <param name="p_objParams">Holds the note item and temporary storage path.</param>
        /// <returns>this function will return the note as a JSON object string</returns>
        private string getNotesFormattedJson(CreateParams p_objParams)
        {
            string strFuncName = "getNotesFormattedJson";
            StringBuilder sbText = null;
            string strPropName = string.Empty;
            object objValue = null;
            NoteItem itmNote = null;
            PropertyInfo[] propInfos = null;
            bool bExportFirstBody = true;
            // strBody holds the first non-null body found. If it is still null at the end, no Body
            // field is written.
            string strBody = null;
            try
            {
                // Any item that is not a NoteItem makes itmNote null, so the next call throws, and
                // the error is logged and rethrown below.
                itmNote = p_objParams.objGenericMsgItem as NoteItem;

                //Fetching all properties from note item object!!
                propInfos = itmNote.GetType().GetProperties();

                sbText = new StringBuilder();
                // Each entry is a finished "key": "value" pair. The pairs are joined only after
                // all properties are read, so commas can go between them.
                List<string> jsonFields = new List<string>();
                // Note properties must be written in same sequence as given in outlook object model except body!!
                foreach (string strNoteProperty in m_objHelper.m_ObjNotesList)
                {
                    // The helper's list decides both which properties appear and in what order. A
                    // name listed twice is read and written twice.
                    strPropName = strNoteProperty;
                    try
                    {
                        // Unknown or failing property names are ignored; objValue is then null,
                        // so nothing is written under this name.
                        objValue = itmNote.GetType().GetProperty(strPropName).GetValue(itmNote);
                    }
                    catch (Exception)
                    {
                        // GetProperty returns null for an unknown name, so the GetValue call
                        // throws and lands here.
                        objValue = null;
                    }

                    //For writing only raw body to disk(formatting info will be ignored!!)
                    if (strPropName == "HTMLBody" && objValue != null && bExportFirstBody)
                    {
                        // Only the first non-null body property in list order is used. If HTMLBody
                        // comes first, the helper converts it using the temporary storage folder.
                        // Later RTFBody or Body values are then skipped, because bExportFirstBody
                        // is false and the else-if below excludes them.
                        strBody = m_objHelper.getHtmlBodyToTxtFormat(objValue.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension);
                        bExportFirstBody = false;
                        continue;
                    }
                    //For writing only raw body to disk(formatting info will be ignored!!)
                    if (strPropName == "RTFBody" && objValue != null && bExportFirstBody)
                    {
                        // The RTF body goes through the same helper method, with the RTF
                        // extension.
                        strBody = m_objHelper.getHtmlBodyToTxtFormat(objValue.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension);
                        bExportFirstBody = false;
                        continue;
                    }

                    //For writing only raw body to disk(formatting info will be ignored!!)
                    if (strPropName == "Body" && objValue != null && bExportFirstBody)
                    {
                        // A plain Body is taken as it is. Normalizing happens once, when the field
                        // is added below.
                        strBody = objValue.ToString();
                        bExportFirstBody = false;
                        continue;
                    }

                    // Attachments are checked on the item itself, not on objValue. The field holds
                    // the helper's attachment names and is written even when reading the property
                    // by name failed. With no attachments it is left out.
                    if (strPropName == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        addJsonField(jsonFields, "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem));
                    else if (objValue != null && strPropName != "HTMLBody" && strPropName != "RTFBody" && strPropName != "Body" && strPropName != "Attachments")
                    {
                        // SenderEmailAddress is written under the key From. Every other key is the
                        // property name with a colon, so Subject "Hi" becomes "Subject:": "Hi".
                        if (strPropName == "SenderEmailAddress")
                        {
                            addJsonField(jsonFields, "From:", objValue.ToString());
                        }
                        else
                        {
                            addJsonField(jsonFields, strPropName + ConcatenateColon(), objValue.ToString());
                        }
                    }
                }

                // Body is always the last field, whatever its place in the list. If the chosen
                // body conversion returned null, no Body field is written.
                if (strBody != null)
                {
                    addJsonField(jsonFields, "Body" + ConcatenateColon(), m_objHelper.NormalizeBody(strBody));
                }

                // The output is an opening brace line, one field per line indented by two spaces
                // with a comma after all but the last, and a closing brace with no line break. No
                // fields gives just the two brace lines.
                sbText.AppendLine("{");
                for (int fieldIndex = 0; fieldIndex < jsonFields.Count; fieldIndex++)
                {
                    string comma = fieldIndex < jsonFields.Count - 1 ? "," : string.Empty;
                    sbText.Append("  ").Append(jsonFields[fieldIndex]).Append(comma).AppendLine();
                }
                sbText.Append("}");
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFuncName + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                throw;
            }
            finally
            {
                propInfos = null;
            }

            // An exception while building is passed on, and SaveNote's catch then logs it and
            // writes no part of the note.
            return sbText.ToString();
        }

        /// <summary>
        /// Supplies the colon that ends each property key.
        /// </summary>
        private string ConcatenateColon()
        {
            return ":";
        }

        /// <summary>
        /// A null value drops the field entirely instead of writing an empty string.
        /// </summary>
        private static void addJsonField(List<string> p_fields, string p_name, string p_value)
        {
            if (p_value == null)
            {
                return;
            }

            // Both key and value are escaped, so a quote or line break inside a note stays inside
            // its string literal.
            p_fields.Add("\"" + escapeJsonString(p_name) + "\": \"" + escapeJsonString(p_value) + "\"");
        }
        private static string escapeJsonString(string p_value)
        {
            if (p_value == null)
            {
                return string.Empty;
            }

            // A capacity of the length plus 16 leaves room for a few escapes before the buffer
            // grows.
            StringBuilder escaped = new StringBuilder(p_value.Length + 16);
            foreach (char character in p_value)
            {
                switch (character)
                {
                    case '\\':
                        escaped.Append("\\\\");
                        break;
                    case '"':
                        escaped.Append("\\\"");
                        break;
                    case '\b':
                        escaped.Append("\\b");
                        break;
                    case '\f':
                        escaped.Append("\\f");
                        break;
                    case '\n':
                        escaped.Append("\\n");
                        break;
                    case '\r':
                        escaped.Append("\\r");
                        break;
                    case '\t':
                        escaped.Append("\\t");
                        break;
                    default:
                        if (character < 32)
                        {
                            escaped.Append("\\u").Append(((int)character).ToString("x4"));
                        }
                        else
                        {
                            escaped.Append(character);
                        }
                        break;
                }
            }

            return escaped.ToString();
        }

        /// <summary>
        /// This function will write File to Disk
        /// </summary>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_diskFullInfo"></param>
        /// <param name="p_strNoteContent"></param>
        /// <param name="p_objParams"></param>
        /// <returns>returns a boolean status, true if file written successfully.</returns>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strNoteContent, CreateParams p_objParams)
        {
            bool blIsWritten = false;
            // The loop body runs at most once, because every path ends in a break. With
            // p_diskFullInfo false, nothing is written and false is returned.
            while (p_diskFullInfo)
            {

                try
                {
                    // Single-file mode keeps one JSON array in the file and adds this note as a
                    // new element.
                    if (p_objParams != null && p_objParams.ExportIntoSingleJSON)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(SavedFilePath));

                        // A missing or zero-length file starts a new array holding just this note.
                        if (!File.Exists(SavedFilePath) || new FileInfo(SavedFilePath).Length == 0)
                        {
                            using (FileStream fileStream = new FileStream(SavedFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                            {
                                using (StreamWriter strmWriter = new StreamWriter(fileStream))
                                {
                                    strmWriter.WriteLine("[");
                                    strmWriter.WriteLine(p_strNoteContent);
                                    strmWriter.WriteLine("]");
                                }
                            }
                        }
                        else
                        {
                            // The file is opened for read and write, so the end of the array can
                            // be found and extended without rewriting earlier notes.
                            using (FileStream fileStream = new FileStream(SavedFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                            {
                                long length = fileStream.Length;
                                // The scan goes backward from the last byte over whitespace to
                                // find the last meaningful byte. For a file ending in "]" plus a
                                // line break, it stops at the ']'.
                                long position = length - 1;
                                int lastByte = -1;

                                while (position >= 0)
                                {
                                    // Each step reads one byte and casts it to char, so the test
                                    // treats each byte as one character.
                                    fileStream.Seek(position, SeekOrigin.Begin);
                                    lastByte = fileStream.ReadByte();
                                    if (lastByte == -1)
                                    {
                                        break;
                                    }

                                    if (!char.IsWhiteSpace((char)lastByte))
                                    {
                                        break;
                                    }
                                    position--;
                                }

                                // If the file ends in ']', it is cut at that position, removing
                                // the ']' and anything after it. The new note is then written
                                // after a comma, with a new closing ']'.
                                if (lastByte == ']')
                                {
                                    fileStream.SetLength(position);
                                    fileStream.Seek(position, SeekOrigin.Begin);
                                    using (StreamWriter strmWriter = new StreamWriter(fileStream))
                                    {
                                        strmWriter.WriteLine(",");
                                        strmWriter.WriteLine(p_strNoteContent);
                                        strmWriter.WriteLine("]");
                                    }
                                }
                                else
                                {
                                    // Any other ending, including a file of only whitespace,
                                    // empties the file and writes a fresh array with only this
                                    // note, so earlier content is lost.
                                    fileStream.SetLength(0);
                                    using (StreamWriter strmWriter = new StreamWriter(fileStream))
                                    {
                                        strmWriter.WriteLine("[");
                                        strmWriter.WriteLine(p_strNoteContent);
                                        strmWriter.WriteLine("]");
                                    }
                                }
                            }
                        }
                        blIsWritten = true;
                        break;
                    }

                    // In per-note mode the folder is created if needed, and the file is written,
                    // replacing any existing content.
                    var fileFolderPath = Path.GetDirectoryName(SavedFilePath);
                    if (!Directory.Exists(fileFolderPath)) Directory.CreateDirectory(fileFolderPath);
                    File.WriteAllText(SavedFilePath, p_strNoteContent);
                    blIsWritten = true;
                }
                catch(Exception ex)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->writeFileToDisk :: ", ex);
                    Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                    // A full disk is found by its error code. The
                    // drive-full event is raised only in that case, and other failures just return
                    // false.
                    if (WriterFiles.IsDiskFull(ex))
                    {
                        // Handlers of eExportDriveFull are told about the full disk. This break
                        // and the one at the end of the loop both leave with false.
                        raiseEvent();
                        blIsWritten = false;
                        break;
                    }
                    else
                    {
                        blIsWritten = false;
                    }
                    
                }
                break;
            }
            return blIsWritten;
        }

        /// <summary>
        /// This function will save all attachments in the data item to disk.
        /// </summary>
        /// <param name="p_savePath">Absolute File Path</param>
        /// <param name="p_GenericMessageItem">Message Item Object</param>
        public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string strFuncName = "saveAttachmentToDisk";
            FileStream fstAttachment = null;
            bool blStatus = false;
            try
            {
                string strFileName = Path.GetFileNameWithoutExtension(p_savePath);
                // For example, C:\out\Note1.json gives the attachment folder C:\out\Note1.
                string _strAttachFolder = Path.GetDirectoryName(p_savePath) + Path.DirectorySeparatorChar + strFileName;

                // Like writeFileToDisk, the loop runs at most once, and with p_blDiskFullInfo
                // false it writes nothing and returns false.
                while (p_blDiskFullInfo)
                {
                    try
                    {
                        //Creating Attachments folder
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            // The folder is created only when there is at least one attachment.
                            if (!Directory.Exists(_strAttachFolder))
                                Directory.CreateDirectory(_strAttachFolder);

                            foreach (Attachment itmAttachment in p_GenericMessageItem.Attachments)
                            {
                                // Only the last segment after '\', '/' or ':' is kept, so an
                                // attachment name cannot point outside the attachment folder. An
                                // empty name is skipped, and a name already taken is saved as name(n).
                                string strAttachmentFileName = getAttachmentFileName(itmAttachment.FileName);
                                if (string.IsNullOrEmpty(strAttachmentFileName))
                                    continue;
                                string filepath = m_objHelper.CreateNewFileIfFileExistAlready(_strAttachFolder + Path.DirectorySeparatorChar + strAttachmentFileName);
                                // An embedded mail is recognised by its runtime type name and is
                                // written as a converted message, not as raw bytes.
                                if (itmAttachment.IsEmbeded && itmAttachment.EmbeddedMessage != null && itmAttachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator convert = new MailManipulator();
                                    // An empty extension or .eml gives EML output, and .msg gives
                                    // MSG output. For any other extension on an embedded mail this
                                    // branch converts nothing, though the unique path was already
                                    // chosen.
                                    if (string.IsNullOrEmpty(itmAttachment.Extension) || itmAttachment.Extension.ToLower() == ".eml")
                                    {
                                        Mail itmMail = (Mail)itmAttachment.EmbeddedMessage;
                                        convert.convertEmailItemToEml(ref itmMail, filepath, filepath);
                                    }
                                    else if (string.IsNullOrEmpty(itmAttachment.Extension) || itmAttachment.Extension.ToLower() == ".msg")
                                    {
                                        Mail mail = (Mail)itmAttachment.EmbeddedMessage;
                                        convert.convertEmailItemToMsg(ref mail, filepath, filepath);
                                    }
                                    convert = null;
                                }
                                else
                                {
                                    // An attachment with null data leaves an empty file.
                                    using (fstAttachment = new FileStream(filepath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                    {
                                        // The data is written in one call from the attachment's
                                        // byte array.
                                        if (itmAttachment.AsArray != null)
                                            fstAttachment.Write(itmAttachment.AsArray, 0, itmAttachment.AsArray.Length);
                                    }
                                }
                            }
                        }
                        // The result is also true when the item has no attachments.
                        blStatus = true;
                        break;
                    }
                    catch (Exception exp)
                    {
                        Message.m_objLogger.Error(CLASS_NAME + "->" + strFuncName + " :: ", exp);
                        Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                        // Any error stops the remaining attachments. Only a disk-full error also
                        // raises eExportDriveFull.
                        if (WriterFiles.IsDiskFull(exp))
                        {
                            raiseEvent();
                            blStatus = false;
                            break;
                        }
                        else
                        {
                            blStatus = false;
                            break;
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                // This catches failures outside the loop, such as deriving the folder from
                // p_savePath.
                blStatus = false;
                Message.m_objLogger.Error(CLASS_NAME + "->" + strFuncName + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return blStatus;
        }


        private void raiseEvent()
        {
            // The drive-full event is invoked only when a handler is attached.
            if (eExportDriveFull != null) eExportDriveFull();
        }

        private static string getAttachmentFileName(string p_fileName)
        {
            if (string.IsNullOrEmpty(p_fileName))
            {
                return p_fileName;
            }

            // Example: "C:\tmp\report.pdf" gives "report.pdf" and "../x.txt" gives "x.txt". "dir/"
            // gives an empty name, which the caller skips.
            int index = p_fileName.LastIndexOfAny(new[] { '\\', '/', ':' });
            return index >= 0 ? p_fileName.Substring(index + 1) : p_fileName;
        }
        /// <summary>
        /// This function will return to format string
        /// </summary>
        /// <returns>string fresult</returns>
        private static string getFormattedValue()
        {
            // A composite format with two left-aligned columns padded to 12 and 46 characters, so
            // "Subject" fills 12 characters before the separating space.
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// Windows XP does not support long path for write/create a file operation. In that case first check DestinationFilePath exceeds the maximum length, then
        /// change the folder path with the short folder path,
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // The return value tells whether the path was over 242 characters. DestinationFilePath
            // receives the final path unless an exception occurs.
            bool isDestinationFileNameLengthExceeds = false;
            string strDestinationFile = DestinationFilePath;

            string destinationFileName = null;
            string destinationFileExtension = null;
            try
            {
                if (!string.IsNullOrEmpty(strDestinationFile))
                {
                    // An existing file at the target is not overwritten here: the helper supplies
                    // another path, and the rest of the method works on that.
                    if (File.Exists(strDestinationFile))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strDestinationFile);
                        strDestinationFile = DestinationFilePath;
                    }
                    // The name part comes after the last backslash, so C:\out\Note1.json gives
                    // Note1.json.
                    destinationFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);

                    try
                    {
                        // With no dot in the name, LastIndexOf returns -1 and Substring throws.
                        // The catch then keeps the whole name and leaves the extension null, so no
                        // extension is appended later.
                        destinationFileName = destinationFileName.Substring(0, destinationFileName.LastIndexOf('.'));
                        destinationFileExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    {

                    }

                    // The 242 cutoff is checked against the whole path, extension included.
                    if (DestinationFilePath.Length > 242)
                    {
                        isDestinationFileNameLengthExceeds = true;
                    }

                    if (isDestinationFileNameLengthExceeds)
                    {
                        // Without a short folder, the file stays in its own folder and only the
                        // name is shortened.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // With a short folder, the file moves to its issue subfolder, which is
                            // created on first use. eExportFileNameChanged reports the original
                            // path, with the new folder path (not a file name) as ChangedFileName.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                ExportFileInfo objINfo = new ExportFileInfo();
                                objINfo.OriginalFileName = strDestinationFile;
                                objINfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null) eExportFileNameChanged(objINfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                ExportFileInfo objINfo = new ExportFileInfo();
                                objINfo.OriginalFileName = strDestinationFile;
                                objINfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null) eExportFileNameChanged(objINfo);
                            }
                        }

                        // ###### Remove the extension from the DestinationFile name
                        strDestinationFile = ShortFolderPath.TrimEnd('\\') + @"\" + destinationFileName;
                        // Worked example: a 230-character folder and a 20-character name give 230
                        // + 1 + 20 = 251, over 242. Each pass drops one character until the name
                        // is 11 (230 + 1 + 11 = 242). This limit covers the path without
                        // extension, so .json adds five more. If only one character remains, the
                        // loop stops even above the limit.
                        int textLength = destinationFileName.Length;
                        if (strDestinationFile.Length > 242)
                        {
                            while (strDestinationFile.Length > 242)
                            {
                                if (textLength == 1)
                                {
                                    break;
                                }
                                else
                                {
                                    strDestinationFile = ShortFolderPath.TrimEnd('\\') + @"\" + destinationFileName.Substring(0, (textLength - 1));
                                    textLength--;
                                }
                            }
                        }
                        else
                            DestinationFilePath = strDestinationFile + destinationFileExtension;


                        // The shortened path plus extension is checked again, so a clash after
                        // shortening gets another path from the helper.
                        string strCandidatePath = strDestinationFile + destinationFileExtension;
                        if (File.Exists(strCandidatePath))
                        {
                            strCandidatePath = m_objHelper.CreateNewFileIfFileExistAlready(strCandidatePath);
                            strDestinationFile = strCandidatePath;
                        }
                        else
                            strDestinationFile = strDestinationFile + destinationFileExtension;
                    }
                    else
                    {
                        // Paths within the limit keep the possibly renamed path unchanged.
                        strDestinationFile = DestinationFilePath;
                    }
                }
                // For an empty input this writes back the same empty string.
                DestinationFilePath = strDestinationFile;
            }
            catch (Exception exp)
            {
                // An exception leaves DestinationFilePath at its last assigned value, which may
                // already be the renamed path.
                Message.m_objLogger.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return isDestinationFileNameLengthExceeds;
        }


        public delegate void ExportDriveFull();
        /// <summary>
        /// Raised through raiseEvent when a note or attachment write fails because the disk is
        /// full.
        /// </summary>
        public event ExportDriveFull eExportDriveFull;

        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        /// <summary>
        /// Raised by GetShortFilePathIfExceedsLongPath when an over-long path is moved into the
        /// short folder's issue subfolder.
        /// </summary>
        public event ExportFileNameChanged eExportFileNameChanged;
    }
}
