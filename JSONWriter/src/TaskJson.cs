/*
 * Serializes a task item into a flat JSON object of string fields and writes it to disk, either as
 * its own .json file or appended to one JSON array per folder, then saves the task's attachments
 * into a folder named after the JSON file. SaveTask drives the flow: it cleans the file name,
 * builds the JSON with getTasksFormattedJson, adjusts over-long or taken paths with
 * GetShortFilePathIfExceedsLongPath, writes with writeFileToDisk and then calls
 * saveAttachmentToDisk. The shared Helper supplies the list of fields to export, body conversion
 * and unique file names. A full disk raises eExportDriveFull, and moving a long path into the
 * issue folder raises eExportFileNameChanged.
 */
using TORTEZA.SysMessagingItems;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using TORTEZA.Writer;

namespace JSONWriter
{
    /// <summary>
    /// Keeps no per-task state: each SaveTask call works only from its parameters and the shared
    /// helper, so one instance can export many tasks in turn.
    /// </summary>
    class TaskJson
    {
        #region "Variable Declaration"
        /// <summary>
        /// Prefix for every log entry written by this class, followed by the method name.
        /// </summary>
        private string CLASS_NAME = "TaskJson";

        #region "Events"
        /// <summary>
        /// Raised from GetShortFilePathIfExceedsLongPath when a path over the length limit is moved
        /// into the issue folder under a given short folder path.
        /// </summary>
        public delegate void ExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_ObjFileInfo);
        public event ExportFileNameChanged eExportFileNameChanged;

        #endregion "Events"

        /// <summary>
        /// delegate to notify drive is full.
        /// </summary>
        public delegate void ExportDriveFull();

        /// <summary>
        /// event to notify drive is full.
        /// </summary>
        public event ExportDriveFull eExportDriveFull;


        /// <summary>
        /// Set once by the constructor and used by every save step; with a null helper, SaveTask
        /// logs the exception and returns false.
        /// </summary>
        Helper m_objHelper = null;


        #endregion "Variable Declaration"

        #region "Constructor"
        /// <summary>
        /// Constructor for task item to members
        /// </summary>
        public TaskJson(Helper p_objHelper)
        {
            m_objHelper = p_objHelper;
        }

        #endregion "Constructor"

        #region "Public Methods"
        /// <summary>
        /// Save Task to disk.
        /// </summary>
        /// <param name="p_objParams"> export parameters holding the task item</param>
        /// <param name="SavedFilePath"> path of the written file</param>
        /// <param name="FileNameChanged"> whether the file name was changed</param>
        /// <param name="f_diskFullInfo"> should exporting continue if disk is full</param>
        /// <returns>true on sucess</returns>
        internal bool SaveTask(TORTEZA.Writer.CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool blnIsSaved = false;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string taskContent = string.Empty; ;
            bool blnIsFilePathModified = false;
            string strDestinationFileNameWithoutExtension = string.Empty;

            try
            {
                //Remove all invalid chars from file name
                strDestinationFileNameWithoutExtension = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                // Builds the per-task path from the cleaned name, e.g. folder C:\Out\ and name
                // Task 1 give C:\Out\Task 1.json; trimming trailing backslashes first avoids a
                // doubled separator.
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + strDestinationFileNameWithoutExtension + ".json";

                // The content is built once and used in either file mode.
                taskContent = getTasksFormattedJson(p_objParams);
                // May replace SavedFilePath with a unique or shortened name, and may create the
                // issue folder and raise eExportFileNameChanged.
                blnIsFilePathModified = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);

                if (p_objParams.ExportIntoSingleJSON)
                {
                    // In single-file mode every task in a folder shares one file named after that
                    // folder, e.g. C:\Out\Tasks gives C:\Out\Tasks\Tasks.json, replacing the path
                    // computed above.
                    SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\"+ System.IO.Path.GetFileName(p_objParams.DestinationFolderPath.TrimEnd('\\')) + ".json";
                }

                // Only this result decides the return value; attachments are still saved when this
                // write fails, and their outcome is not reported.
                blnIsSaved = writeFileToDisk(SavedFilePath, f_diskFullInfo, taskContent, p_objParams);
                saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);

            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->SaveTask :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            // False after any exception; SavedFilePath may already hold the computed path even
            // then.
            return blnIsSaved;
        }


        /// <summary>
        /// Generates a formatted string representation of the task's properties.
        /// </summary>
        /// <param name="p_objParams">Object containing the task information and formatting options.</param>
        /// <returns>A string representation of the task's properties.</returns>
        private string getTasksFormattedJson(TORTEZA.Writer.CreateParams p_objParams)
        {
            string methodBase = "getTasksFormattedJson";

            StringBuilder jsonBuilder = null;
            string strPropertyName = string.Empty;
            object objectValue = null;
            TaskItem taskItem = null;
            PropertyInfo[] objectPropertyList = null;
            bool exportBody = true;
            string taskBody = null;

            try
            {
                // A message that is not a TaskItem makes the cast give null, so the next line
                // throws and the exception is passed on.
                taskItem = p_objParams.objGenericMsgItem as TaskItem;                
                objectPropertyList = taskItem.GetType().GetProperties();                
                jsonBuilder = new StringBuilder();
                List<string> jsonFields = new List<string>();
                //From the Objectpropertylist only take properties selected by user in options
                foreach (string strItem in m_objHelper.m_ObjTaskList)
                {

                    // Fields come out in the order of the helper's task list, not the order of the
                    // class's properties; a non-body name listed twice is written twice.
                    strPropertyName = strItem;
                    try
                    {
                        // A name with no matching public property makes GetProperty return null
                        // and this call throw; the catch turns that, and any getter failure, into
                        // a null value so the field is skipped.
                        objectValue = taskItem.GetType().GetProperty(strPropertyName).GetValue(taskItem);
                    }
                    catch (Exception)
                    {
                        objectValue = null;
                    }

                    // Only the first non-null body field in list order is used, since exportBody
                    // goes false after it; e.g. with HTMLBody listed before Body and both set, the
                    // HTML converted to text wins and Body is ignored.
                    if (strPropertyName == "HTMLBody" && objectValue != null && exportBody)
                    {
                        taskBody = m_objHelper.getHtmlBodyToTxtFormat(objectValue.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension);
                        exportBody = false;
                    }
                    if (strPropertyName == "RTFBody" && objectValue != null && exportBody)
                    {
                        taskBody = m_objHelper.getHtmlBodyToTxtFormat(objectValue.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension);
                        exportBody = false;
                    }
                    if (strPropertyName == "Body" && objectValue != null && exportBody)
                    {
                        taskBody = objectValue.ToString();
                        exportBody = false;
                    }
                    // Attachments come from the message item rather than reflection and are
                    // written only when at least one exists; the value is whatever name text the
                    // helper builds.
                    if (strPropertyName == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        addJsonField(jsonFields, "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem));
                    // Body fields and Attachments were handled above, so they are excluded here;
                    // every other non-null value is written as its ToString text.
                    if (objectValue != null && strPropertyName != "HTMLBody" && strPropertyName != "RTFBody" && strPropertyName != "Body" && strPropertyName != "Attachments")
                    {
                        // Keys carry a trailing colon, e.g. property Subject with value He said
                        // "hi" becomes "Subject:": "He said \"hi\"".
                        if (strPropertyName == "SenderEmailAddress") //format the message
                            addJsonField(jsonFields, "From:", objectValue.ToString());
                        else if (strPropertyName == "Priority")
                            addJsonField(jsonFields, strPropertyName + ConcatenateColon(), m_objHelper.getPriority(objectValue.ToString()));
                        else
                            addJsonField(jsonFields, strPropertyName + ConcatenateColon(), objectValue.ToString());
                    }
                }
                // The body is added last, after all other fields, whatever its position in the
                // list, and the helper normalizes it first.
                if (taskBody != null) addJsonField(jsonFields, "Body" + ConcatenateColon(), m_objHelper.NormalizeBody(taskBody));
                // Each field sits on its own indented line with a comma after all but the last, so
                // the object closes without a trailing comma.
                jsonBuilder.AppendLine("{");
                for (int index = 0; index < jsonFields.Count; index++)
                {
                    string separator = index < jsonFields.Count - 1 ? "," : string.Empty;
                    jsonBuilder.Append("  ").Append(jsonFields[index]).Append(separator).AppendLine();
                }
                jsonBuilder.Append("}");
             

            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + methodBase + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                throw;
            }
            finally
            {
                objectPropertyList = null;
            }

            // An exception while building is passed on to SaveTask, so no part of the task is
            // written.
            return jsonBuilder.ToString();
        }

        /// <summary>
        /// Concatenate Colon
        /// </summary>
        /// <returns>a colon</returns>
        private string ConcatenateColon()
        {
            return ":";
        }

        /// <summary>
        /// Adds a JSON property in a stable order.
        /// </summary>
        private static void addJsonField(List<string> p_fields, string p_name, string p_value)
        {
            // A null value adds no field at all rather than an empty string, so a missing helper
            // result leaves the key out.
            if (p_value == null) return;
            // Both key and value are escaped, and every value is written as a JSON string, numbers
            // and dates included.
            p_fields.Add("\"" + escapeJsonString(p_name) + "\": \"" + escapeJsonString(p_value) + "\"");
        }

        /// <summary>
        /// Escapes a string according to JSON specification.
        /// </summary>
        private static string escapeJsonString(string p_value)
        {
            // Null yields an empty string.
            if (p_value == null) return string.Empty;

            // Leaves 16 spare characters for escape sequences before the builder has to grow.
            StringBuilder escapedValue = new StringBuilder(p_value.Length + 16);
            foreach (char currentChar in p_value)
            {
                switch (currentChar)
                {
                    case '\\':
                        escapedValue.Append("\\\\");
                        break;
                    case '"':
                        escapedValue.Append("\\\"");
                        break;
                    case '\b':
                        escapedValue.Append("\\b");
                        break;
                    case '\f':
                        escapedValue.Append("\\f");
                        break;
                    case '\n':
                        escapedValue.Append("\\n");
                        break;
                    case '\r':
                        escapedValue.Append("\\r");
                        break;
                    case '\t':
                        escapedValue.Append("\\t");
                        break;
                    default:
                        if (currentChar < ' ')
                            escapedValue.Append("\\u").Append(((int)currentChar).ToString("x4"));
                        else
                            escapedValue.Append(currentChar);
                        break;
                }
            }

            return escapedValue.ToString();
        }

        /// <summary>
        /// To write JSON content to the disk.
        /// </summary>
        /// <param name="SavedFilePath">Final destination file with extension.json.</param>
        /// <param name="p_diskFullInfo">Should exporting continue if disk is full.</param>
        /// <param name="p_strTaskContent">JSON content to be written to the file.</param>
        /// <param name="p_objParams">Object containing export information.</param>
        /// <returns>True if the file write is successful; otherwise, false.</returns>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strTaskContent, TORTEZA.Writer.CreateParams p_objParams)
        {
            bool blnIsWritten = false;
            // The body runs at most once, since every path ends in a break; when p_diskFullInfo is
            // false nothing is written and false is returned.
            while (p_diskFullInfo)
            {
                try
                {
                    // Null parameters count as per-task mode.
                    if (p_objParams?.ExportIntoSingleJSON == true)
                    {
                        // Creates the folder if needed; CreateDirectory does nothing when it
                        // already exists.
                        Directory.CreateDirectory(Path.GetDirectoryName(SavedFilePath));
                        // A missing or zero-length file starts a new array holding this task as
                        // its only element.
                        if (!File.Exists(SavedFilePath) || new FileInfo(SavedFilePath).Length == 0)
                        {
                            using (FileStream savedStream = new FileStream(SavedFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                            using (StreamWriter sw = new StreamWriter(savedStream))
                            {
                                sw.WriteLine("[");
                                sw.WriteLine(p_strTaskContent);
                                sw.WriteLine("]");
                            }
                        }
                        else
                        {
                            // An existing file is treated as an array: the loop below scans
                            // backward from the last byte, skipping whitespace, to find the last
                            // meaningful byte.
                            using (FileStream savedStream = new FileStream(SavedFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                            {
                                long fileLength = savedStream.Length;
                                long position = fileLength - 1;
                                int currentByte = -1;
                                while (position >= 0)
                                {
                                    savedStream.Seek(position, SeekOrigin.Begin);
                                    currentByte = savedStream.ReadByte();
                                    if (currentByte == -1)
                                    {
                                        break;
                                    }
                                    // Each byte is cast to char on its own, so this recognises
                                    // single-byte whitespace such as spaces, tabs and line breaks.
                                    if (!char.IsWhiteSpace((char)currentByte))
                                    {
                                        break;
                                    }
                                    position--;
                                }

                                // 0x5D is the closing bracket. Example: a file ending in }, a line
                                // break, ] and a line break has its ] at position p; cutting the
                                // length to p drops the bracket and what follows, and the writer
                                // adds a comma line, the new object and a new closing bracket.
                                if (currentByte == 0x5D)
                                {
                                    savedStream.SetLength(position);
                                    savedStream.Seek(position, SeekOrigin.Begin);
                                    using (StreamWriter sw = new StreamWriter(savedStream))
                                    {
                                        sw.WriteLine(",");
                                        sw.WriteLine(p_strTaskContent);
                                        sw.WriteLine("]");
                                    }
                                }
                                else
                                {
                                    // When the last non-whitespace byte is not a closing bracket,
                                    // or the file holds only whitespace, the whole file is
                                    // replaced by a new array with just this task, and the old
                                    // content is lost.
                                    savedStream.SetLength(0);
                                    using (StreamWriter sw = new StreamWriter(savedStream))
                                    {
                                        sw.WriteLine("[");
                                        sw.WriteLine(p_strTaskContent);
                                        sw.WriteLine("]");
                                    }
                                }
                            }
                        }

                        // The break skips the per-task write below.
                        blnIsWritten = true;
                        break;
                    }
                    string dirPath = Path.GetDirectoryName(SavedFilePath);
                    if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);
                    // Per-task mode: WriteAllText replaces any existing file with this content,
                    // encoded as UTF-8.
                    File.WriteAllText(SavedFilePath, p_strTaskContent);
                    blnIsWritten = true;
                }
                catch (Exception exDiskFull)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->writeFileToDisk :: ", exDiskFull);
                    Message.m_objLogger.Error("StackTrace :: " + exDiskFull.StackTrace);
                    // A full disk is recognised by its error code; any other
                    // failure just returns false without raising the event.
                    if (WriterFiles.IsDiskFull(exDiskFull))
                    {
                        // Listeners are told the drive is full; the write is not retried.
                        raiseEvent();
                        blnIsWritten = false;
                        break;
                    }
                    else
                    {
                        // Other failures only log and return false; the break after the catch ends
                        // the loop.
                        blnIsWritten = false;
                    }
                }
                break;
            }
            return blnIsWritten;
        }

        /// <summary>
        /// method to save all attachment to disk
        /// </summary>
        /// <param name="p_savePath"> destination path</param>
        /// <param name="p_GenericMessageItem"> generic message item</param>
        /// <param name="p_blDiskFullInfo">is disk is out of space</param>
        /// <returns>true if save</returns>
        public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
        {
            string methodBase = "saveAttachmentToDisk";
            FileStream fsDestination = null;
            bool blnIsSaved = false;
            try
            {
                // Attachments go to a folder beside the JSON file and named after it, e.g.
                // C:\Out\Task 1.json gives C:\Out\Task 1; in single-file mode all tasks of a
                // folder share that one attachment folder.
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(p_savePath);
                string directoryName = Path.GetDirectoryName(p_savePath);
                string attachmentFolderPath = directoryName + Path.DirectorySeparatorChar + fileNameWithoutExtension;
                // Runs at most once; a false p_blDiskFullInfo skips saving and returns false.
                while (p_blDiskFullInfo)
                {
                    try
                    {
                        // With no attachments no folder is created and the method still returns
                        // true.
                        if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
                        {
                            if (!Directory.Exists(attachmentFolderPath))
                                Directory.CreateDirectory(attachmentFolderPath);

                            foreach (Attachment attachment in p_GenericMessageItem.Attachments)
                            {
                                // An attachment without a name is skipped, and a name already taken
                                // in the folder is saved as name(n).
                                string strFileName = Path.GetFileName(attachment.FileName);
                                if (string.IsNullOrEmpty(strFileName))
                                    continue;
                                string destination = m_objHelper.CreateNewFileIfFileExistAlready(attachmentFolderPath + Path.DirectorySeparatorChar + strFileName);
                                // Only an embedded item whose runtime type is exactly the Mail
                                // type is converted; other embedded items fall through to the raw
                                // byte write.
                                if (attachment.IsEmbeded && attachment.EmbeddedMessage != null && attachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    TORTEZA.MessagingHelper.MailManipulator manipulator = new TORTEZA.MessagingHelper.MailManipulator();
                                    // An empty extension or .eml gives an EML file and .msg gives
                                    // an MSG file; an embedded mail with any other extension gets
                                    // no file from this branch.
                                    if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".eml")
                                    {
                                        Mail embeddedMessage = (Mail)attachment.EmbeddedMessage;
                                        manipulator.convertEmailItemToEml(ref embeddedMessage, destination, destination);
                                    }
                                    else if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".msg")
                                    {
                                        Mail embeddedMessage = (Mail)attachment.EmbeddedMessage;
                                        manipulator.convertEmailItemToMsg(ref embeddedMessage, destination, destination);
                                    }
                                }
                                else
                                {
                                    // FileMode.Create overwrites any file at the destination; an
                                    // attachment with no byte array leaves an empty file.
                                    using (fsDestination = new FileStream(destination, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                                    {
                                        if (attachment.AsArray != null)
                                            fsDestination.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                    }
                                }
                            }
                        }
                        blnIsSaved = true;
                        break;
                    }
                    catch (Exception exp)
                    {
                        Message.m_objLogger.Error(CLASS_NAME + "->" + methodBase + " :: ", exp);
                        Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                        // Either way the loop ends at the first failing attachment, so later
                        // attachments are not saved; a full disk also raises eExportDriveFull.
                        if (WriterFiles.IsDiskFull(exp))
                        {
                            raiseEvent();
                            blnIsSaved = false;
                            break;
                        }
                        else
                        {
                            blnIsSaved = false;
                            break;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Reached by failures outside the loop, such as errors while building the folder
                // path, which return false without the disk-full check.
                blnIsSaved = false;
                Message.m_objLogger.Error(CLASS_NAME + "->" + methodBase + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blnIsSaved;
        }

        /// <summary>
        /// To raise disk full event.
        /// </summary>
        private void raiseEvent()
        {
            // Checks for subscribers first, since invoking an event with none would throw.
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// To get Formatted value of sender or recipients
        /// </summary>
        /// <returns>sender or recepients</returns>
        private static string getFormattedValue()
        {
            // Composite format that left-aligns the first argument in 12 characters and the second
            // in 46.
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// Shorten file path if long
        /// </summary>
        /// <param name="ShortFolderPath">folder used for shortened file paths</param>
        /// <param name="DestinationFilePath">destination file path, updated in place</param>
        /// <returns>true if the file path was too long</returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool blnIsFilePathModified = false;
            string destFilePath = DestinationFilePath;
            string fileNameWithoutExtension = null;
            string fileExtension = null;
            try
            {
                // An empty path is left as is and reported as not modified.
                if (!string.IsNullOrEmpty(destFilePath))
                {
                    if (File.Exists(destFilePath))     // If file already exist, create a Unique file name
                    {
                        // The unique name replaces the path before the length check, so the
                        // measured length includes any suffix the helper adds.
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(destFilePath);
                        destFilePath = DestinationFilePath;
                    }

                    // Takes the text after the last backslash, which at this point still includes
                    // the extension.
                    fileNameWithoutExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        // If the name has no dot, LastIndexOf gives -1 and Substring throws; the
                        // empty catch keeps the full name and a null extension, which adds nothing
                        // when appended.
                        fileNameWithoutExtension = fileNameWithoutExtension.Substring(0, fileNameWithoutExtension.LastIndexOf('.'));
                        fileExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    {
                    }

                    // Only paths longer than 242 characters are moved: a 250-character path is
                    // shortened, a 242-character one is kept.
                    if (DestinationFilePath.Length > 242)
                        blnIsFilePathModified = true;

                    if (blnIsFilePathModified)
                    {
                        // Without a short folder the file stays in its own folder, only its name
                        // is cut, and no event is raised.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // If short file path name folder does not Exist create a directory and notify user.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                // Both branches point to the issue folder and raise the event;
                                // ChangedFileName receives that folder, not the final file path.
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                TORTEZA.Writer.ExportFileInfo objExportFileInfo = new TORTEZA.Writer.ExportFileInfo();
                                objExportFileInfo.OriginalFileName = destFilePath;
                                objExportFileInfo.ChangedFileName = ShortFolderPath;
                                // Notify Export text file has been changed due to path modification.
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objExportFileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                TORTEZA.Writer.ExportFileInfo objExportFileInfo = new TORTEZA.Writer.ExportFileInfo();
                                objExportFileInfo.OriginalFileName = destFilePath;
                                objExportFileInfo.ChangedFileName = ShortFolderPath;
                                // Notify Export text file has been changed due to path modification.
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objExportFileInfo);
                            }
                        }

                        // Reduce Longfilename to maximum possible. The extension is being added after this file name in the last step.
                        destFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + fileNameWithoutExtension;
                        // Cuts one character per pass until folder plus name fits in 242, stopping
                        // at one character. Example: a 200-character folder, a backslash and a
                        // 60-character name make 261, so 19 passes leave a 41-character name, and
                        // the extension is added on top.
                        int initialLongFileNameLength = fileNameWithoutExtension.Length;
                        if (destFilePath.Length > 242)
                        {
                            while (destFilePath.Length > 242)
                            {
                                if (initialLongFileNameLength == 1) // hard break if cannot shorten filename anymore
                                    break;
                                destFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + fileNameWithoutExtension.Substring(0, initialLongFileNameLength - 1);
                                initialLongFileNameLength--;
                            }
                        }
                        else
                            DestinationFilePath = destFilePath + fileExtension;

                        string filePath = destFilePath + fileExtension;     // Same file exists twice
                        if (File.Exists(filePath))
                        {
                            // If the shortened name is taken, the helper supplies a unique one
                            // from the full path, extension included.
                            filePath = m_objHelper.CreateNewFileIfFileExistAlready(filePath);
                            destFilePath = filePath;
                        }
                        else
                            destFilePath = destFilePath + fileExtension;
                    }
                    else
                    {
                        destFilePath = DestinationFilePath;
                    }
                }

                // Written back even when nothing was shortened, so the caller always receives the
                // unique name chosen above.
                DestinationFilePath = destFilePath;
            }
            catch (Exception ex)
            {
                // On failure the flag and any path already written back are returned as they
                // stand.
                Message.m_objLogger.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return blnIsFilePathModified;
        }
        #endregion "Public Methods"
    }
}
