/*
 * Exports messaging items (mail, appointments, contacts, journal entries, notes and tasks) as JSON
 * files, and mirrors mailbox folder paths as directories under a destination root. AddFolder
 * splits a backslash-separated folder path and builds it one segment at a time through
 * CreateFolder. AddItem picks a JSON converter from the item's runtime type name and relays that
 * converter's drive-full and file-name-changed events through this writer's own events. It saves
 * the item, retrying once when DiskFullContinue is set, then packs the outcome into an ItemInfo
 * and raises success or failure. The destination root and one Helper instance are set in the
 * constructor and shared by every later call.
 */
using log4net;
using log4net.Config;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using System;

using System.Diagnostics;
using System.IO;
using TORTEZA.Writer.SysWriterCommon;

namespace JSONWriter
{
    /// <summary>
    /// AddItem reports each recognised item both through its bool return value and through the
    /// success or failure events declared below.
    /// </summary>
    internal class JSONWriter : TORTEZA.Writer.IWriter
    {
        /// <summary>
        /// Static, so every instance shares this one logger; the methods in this class write their
        /// errors through Message.m_objLogger rather than through this field.
        /// </summary>
        internal static ILog m_objLogger = LogManager.GetLogger("JsonWriter");

        // for writer version tracking
        private Guid m_WriterId;

        /// <summary>
        /// Raised through RaiseOnExportDriveFull whenever a converter created in AddItem reports a
        /// full drive; a handler that sets DiskFullContinue here makes AddItem retry the failed
        /// save.
        /// </summary>
        public event ExportDriveFull OnExportDriveFull;

        #region Eventhandlers
        #region OnExportFailure
        /// <summary>
        /// Raised once per AddItem call for a recognised item type when the final save result is
        /// false, carrying the ItemInfo built for that item.
        /// </summary>
        public event ExportFailure OnExportFailure;
        #endregion

        #region OnExportSuccess
        /// <summary>
        /// Raised once per AddItem call for a recognised item type when the final save result is
        /// true.
        /// </summary>
        public event ExportSuccess OnExportSuccess;
        #endregion

        #region OnExportFileNameChanged
        /// <summary>
        /// Relays each converter's ExportFileInfo notification unchanged to the host.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;
        #endregion
        #endregion

        #region Member Variable
        /// <summary>
        /// Root that AddFolder builds under, copied from CreateWriterParams.p_strPath; if it is
        /// null, AddFolder throws at TrimEnd, its inner catch logs the error, and it returns false.
        /// </summary>
        public string m_DestinationFolderPath;

        /// <summary>
        /// One instance is used by AddFolder to clean segment names and is handed to every JSON
        /// converter that AddItem creates.
        /// </summary>
        private Helper m_objHelper;

        /// <summary>
        /// Kept as given; the code here reads only its p_strPath, and only once in the constructor.
        /// </summary>
        internal CreateWriterParams m_objCreateParam;
        #endregion

        #region Constructor
        /// <summary>
        /// Reads p_ObjCreateParam.p_strPath, so a null argument throws here, and JSONWriterFactory
        /// then catches it and returns null. XmlConfigurator.Configure loads the log4net settings
        /// from the application configuration on each construction, and a fresh Guid gives each
        /// instance its own writer ID.
        /// </summary>
        public JSONWriter(CreateWriterParams p_ObjCreateParam)
        {
            m_DestinationFolderPath = null;
            m_objHelper = null;
            m_objCreateParam = null;

            XmlConfigurator.Configure();
            m_WriterId = Guid.NewGuid();

            this.m_objCreateParam = p_ObjCreateParam;
            this.m_DestinationFolderPath = p_ObjCreateParam.p_strPath;
            this.m_objHelper = new Helper();
        }
        #endregion
        // ---------------------------------------------------------------------------------------

        #region Method Implementation
        /// <summary>
        /// Creates a folder.If the folder creation fails,the item pertaining to the folder 
        /// is stored in parent/ undetermined folder.
        /// </summary>
        /// <param name="p_objFolder">Folder as input parameter which is to be created </param>
        /// <returns>bool based on truth of folder creation.true on successfull execution of
        ///  the method and false otherwise.</returns>
        public bool AddFolder(Folder p_objFolder)
        {
            string f_strMethodName = "AddFolder";
            // Stays false when the folder is null or its path is empty, or when setup throws
            // before the first segment is reached.
            bool f_blFolderCreated = false;
            string[] f_arrFolderPath = null;
            string f_strFolderName = null;
            try
            {
                if (p_objFolder == null)
                {
                    Message.m_objLogger.Error("JsonWriter->" + f_strMethodName + " :: " +
                        Message.Folder_Object_Is_Null);
                    return false;
                }
                try
                {
                    if (!String.IsNullOrEmpty(p_objFolder.m_folderPath))
                    {
                        // Leading and trailing backslashes are dropped before splitting, so a path
                        // like \Inbox\Sub\ yields just the segments Inbox and Sub, with no empty
                        // segment at either end.
                        f_strFolderName = p_objFolder.m_folderPath.Trim(new char[] { '\\' });

                        f_arrFolderPath = f_strFolderName.Split(new char[] { '\\' });

                        // Example: the root D:\Export\ is trimmed to D:\Export, and CreateFolder
                        // then adds one backslash per segment, giving D:\Export\Inbox and then
                        // D:\Export\Inbox\Sub.
                        String f_strFolderPath = m_DestinationFolderPath;
                        f_strFolderPath = f_strFolderPath.TrimEnd('\\');

                        #region *****Appending folderPath with filename*****
                        String[] pathArray = m_DestinationFolderPath.Split('\\');
                        // The test uses the untrimmed root: D:\Export\ splits into three pieces
                        // and D:\ into two, so neither gets a separator here; only a root with no
                        // backslash at all, such as D:, has the platform separator appended.
                        if (pathArray.Length == 1)
                        {
                            f_strFolderPath += Path.DirectorySeparatorChar;
                        }
                        #endregion
                        for (int i = 0; i < f_arrFolderPath.Length; i++)
                        {
                            try
                            {
                                // Each segment is stripped of characters not allowed in file names
                                // before it is joined, so the directory name on disk can differ
                                // from the mailbox folder name.
                                string f_strFolderToBeCreated = m_objHelper.RemoveInvalidCharsFromFileName(f_arrFolderPath[i]);

                                // If CreateFolder fails it returns null, and the segments below it
                                // are not made, so none lands relative to the working directory;
                                // the return value then is false.
                                f_strFolderPath = CreateFolder(f_strFolderPath, f_strFolderToBeCreated,
                                      out f_blFolderCreated);
                                if (f_strFolderPath == null)
                                    break;
                            }
                            catch (Exception)
                            {
                                // An exception here skips only this segment, and f_strFolderPath
                                // keeps its previous value, so the next segment is created one
                                // level higher than it would otherwise have been.
                                Message.m_objLogger.Error("JsonWriter->" + f_strMethodName + " :: " +
                                   Message.ErrMsg_FolderCreation_Failed);
                            }
                        }
                    }
                    else
                    {
                        // A null or empty m_folderPath is logged and the method returns false
                        // without touching the disk.
                        Message.m_objLogger.Error("JsonWriter->" + f_strMethodName + " :: " +
                            Message.ErrMsg_FolderPath_Is_Null);
                    }
                }
                catch (Exception ex)
                {
                    Message.m_objLogger.Error("JsonWriter->" + f_strMethodName + " :: " + ex.Message);
                }
            }
            catch (Exception f_objEx)
            {
                Message.m_objLogger.Error("JsonWriter->" + f_strMethodName + " :: "
                    + f_objEx.Message);
                Message.m_objLogger.Error("StackTrace :: " + f_objEx.Message);
            }
            finally
            {
                // Clearing these locals drops only this method's own references; the caller's
                // Folder object is unaffected.
                p_objFolder = null;
                f_arrFolderPath = null;
                f_strFolderName = null;
            }
            // The result comes from the last segment reached.
            return f_blFolderCreated;
        }

        /// <summary>
        /// Create a Folder at the given path
        /// </summary>
        /// <param name="PathToCreateFolderIn">Path of the folder</param>
        /// <param name="FolderName">Name of the Folder</param>
        /// <param name="FolderCreated">Return value whether folder is created or not</param>
        /// <returns>Final folder path</returns>
        internal string CreateFolder(string PathToCreateFolderIn, string FolderName, out bool FolderCreated)
        {
            // Null is returned only when an exception occurs; every path that does not throw
            // returns the joined path.
            string result = null;
            FolderCreated = false;

            try
            {
                // Joins with a literal backslash; for example, D:\Export and Inbox give
                // D:\Export\Inbox.
                string PathToCreateFolder = PathToCreateFolderIn + "\\" + FolderName;
                // Folders are created only when the full path is under 245 characters. A path that
                // already exists or is too long still returns the path; FolderCreated is true only
                // when the folder is there.
                if ((!Directory.Exists(PathToCreateFolder)) && (PathToCreateFolder.Length < 245))
                {
                    Directory.CreateDirectory(PathToCreateFolder);
                    result = PathToCreateFolder;
                    FolderCreated = true;
                }
                else
                {
                    result = PathToCreateFolder;
                    // When a path is too long, AddFolder carries on with it, so every deeper
                    // segment is also too long and also reports false unless it already exists.
                    FolderCreated = Directory.Exists(PathToCreateFolder);
                }
            }
            catch (Exception e)
            {
                // Directory.CreateDirectory can throw for invalid names, denied access or I/O
                // errors; FolderCreated then stays false.
                Message.m_objLogger.Error("JsonWriter->CreateFolder :: ", e);
                Message.m_objLogger.Error("StackTrace :: " + e.StackTrace);
            }
            finally
            {
                PathToCreateFolderIn = null;
                FolderName = null;
            }
            return result;
        }

        /// <summary>
        /// Calls the modules of each type of GenericItem to 
        /// save an item given its type
        /// </summary>
        /// <param name="p_objFolder">The name of the folder in [Data]\[ReaderID]\Treepath Folder structure.</param>
        /// <param name="p_objParams">The CreateParams instance containing the path, filename, Mail object.</param>
        /// <returns>bool indicating if the item was saved successfully or not</returns>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            string strFilePath = null;
            string OriginalFilePath = null;
            // Assigned by whichever Save call runs last; its value is passed on and ends up in
            // ItemInfo.FileNameChanged.
            bool blItemCreated;
            bool blItemSaved = false;
            ItemInfo objItemInfo = null;
            EmailJson objMailJson = null;
            AppointmentJson objAppointmentJson;
            ContactJson objContactJson;
            JournalJson objJournalJson;
            StickyNotesJson objStickyNoteJson;
            TaskJson objTaskJson;
            // The continue-after-full-disk flag is read once here and passed to the first save. The
            // retry reads the property again, so a change made in the drive-full event handler
            // both allows the retry and is the flag that the retry is passed.
            bool DiskFullStatus = DiskFullContinue;
            try
            {
                // Dispatch uses the lower-cased full runtime type name, so only these exact
                // classes match; a subclass of one of them has a different name and falls through
                // to default.
                string strItemType = p_objParams.objGenericMsgItem.GetType().ToString().ToLower();
                switch (strItemType)
                {
                    // Each case follows the same order: compute the intended path, subscribe to
                    // the converter's events, save, retry once, unsubscribe, then report.
                    // Subscribing before the first save lets a drive-full event reach the host,
                    // whose handler can set DiskFullContinue in time for the retry check.
                    case "torteza.sysmessagingitems.mail":
                        {
                            // OriginalFilePath is null going in, so it stays null unless the
                            // params carry both a destination folder and a file name.
                            OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);
                            objMailJson = new EmailJson(m_objHelper);
                            objMailJson.eExportFileNameChanged +=
                                new EmailJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            objMailJson.eExportDriveFull +=
                                new EmailJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);

                            blItemSaved = objMailJson.SaveMail(p_objParams, out strFilePath,
                                out blItemCreated, DiskFullStatus);

                            if (!blItemSaved)
                            {
                                // Any failed save, not only one caused by a full drive, is retried
                                // once if DiskFullContinue is true at this point; the retry
                                // overwrites strFilePath and blItemCreated, and its result is
                                // final.
                                if (DiskFullContinue)
                                    blItemSaved = objMailJson.SaveMail(p_objParams, out strFilePath,
                                    out blItemCreated, DiskFullContinue);
                            }
                            // Removing a newly created delegate works because delegates with the
                            // same target and method compare equal.
                            objMailJson.eExportFileNameChanged -=
                                  new EmailJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            objMailJson.eExportDriveFull -=
                            new EmailJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objMailJson = null;

                            // The ItemInfo is built after unsubscribing, and the report then
                            // raises success or failure depending on the final save result.
                            objItemInfo = getItemInfoValue(p_objParams,
                                    strFilePath, blItemCreated, OriginalFilePath);

                            passObjectwithSuccessOrFailureReport(objItemInfo, blItemSaved);
                        }
                        break;

                    // Same sequence as for mail, using SaveCalendar; getItemInfoValue records the
                    // item as ItemType.Calendar.
                    case "torteza.sysmessagingitems.appointmentitem":
                        {
                            OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);
                            objAppointmentJson = new AppointmentJson(m_objHelper);
                            objAppointmentJson.eExportDriveFull += new AppointmentJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objAppointmentJson.eExportFileNameChanged += new AppointmentJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            blItemSaved = objAppointmentJson.
                                SaveCalendar(p_objParams, out strFilePath, out blItemCreated, DiskFullStatus);

                            if (!blItemSaved)
                            {
                                if (DiskFullContinue)
                                    blItemSaved = objAppointmentJson.
                                    SaveCalendar(p_objParams, out strFilePath, out blItemCreated, DiskFullContinue);
                            }

                            objAppointmentJson.eExportDriveFull -= new AppointmentJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objAppointmentJson.eExportFileNameChanged -= new AppointmentJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            objAppointmentJson = null;

                            objItemInfo = getItemInfoValue(p_objParams,
                                strFilePath, blItemCreated, OriginalFilePath);

                            passObjectwithSuccessOrFailureReport(objItemInfo, blItemSaved);
                        }
                        break;

                    // Same sequence using SaveContact; the resulting ItemInfo carries only the
                    // common fields, with no hashes.
                    case "torteza.sysmessagingitems.contactitem":
                        {
                            OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);
                            objContactJson = new ContactJson(m_objHelper);
                            objContactJson.eExportDriveFull += new ContactJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objContactJson.eExportFileNameChanged += new ContactJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            blItemSaved = objContactJson.
                                SaveContact(p_objParams, out strFilePath, out blItemCreated, DiskFullStatus);

                            if (!blItemSaved)
                            {
                                if (DiskFullContinue)
                                    blItemSaved = objContactJson.
                                    SaveContact(p_objParams, out strFilePath, out blItemCreated, DiskFullContinue);
                            }

                            objContactJson.eExportDriveFull -= new ContactJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objContactJson.eExportFileNameChanged -= new ContactJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            objContactJson = null;

                            objItemInfo = getItemInfoValue(p_objParams,
                                 strFilePath, blItemCreated, OriginalFilePath);
                            passObjectwithSuccessOrFailureReport(objItemInfo, blItemSaved);
                        }
                        break;

                    // Same sequence using SaveJournal.
                    case "torteza.sysmessagingitems.journalitem":
                        {
                            OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);
                            objJournalJson = new JournalJson(m_objHelper);
                            objJournalJson.eExportDriveFull += new JournalJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objJournalJson.eExportFileNameChanged += new JournalJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            blItemSaved = objJournalJson.
                                SaveJournal(p_objParams, out strFilePath, out blItemCreated, DiskFullStatus);

                            if (!blItemSaved)
                            {
                                if (DiskFullContinue)
                                    blItemSaved = objJournalJson.
                                    SaveJournal(p_objParams, out strFilePath, out blItemCreated, DiskFullContinue);
                            }
                            objJournalJson.eExportDriveFull -= new JournalJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objJournalJson.eExportFileNameChanged -= new JournalJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            objJournalJson = null;

                            objItemInfo = getItemInfoValue(p_objParams,
                               strFilePath, blItemCreated, OriginalFilePath);
                            passObjectwithSuccessOrFailureReport(objItemInfo, blItemSaved);
                        }
                        break;

                    // Same sequence using SaveNote on a StickyNotesJson converter.
                    case "torteza.sysmessagingitems.noteitem":
                        {
                            OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);
                            objStickyNoteJson = new StickyNotesJson(m_objHelper);
                            objStickyNoteJson.eExportDriveFull += new StickyNotesJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objStickyNoteJson.eExportFileNameChanged += new StickyNotesJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            blItemSaved = objStickyNoteJson.
                                SaveNote(p_objParams, out strFilePath, out blItemCreated, DiskFullStatus);

                            if (!blItemSaved)
                            {
                                if (DiskFullContinue)
                                    blItemSaved = objStickyNoteJson.
                                    SaveNote(p_objParams, out strFilePath, out blItemCreated, DiskFullContinue);
                            }
                            objStickyNoteJson.eExportDriveFull -= new StickyNotesJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objStickyNoteJson.eExportFileNameChanged -= new StickyNotesJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            objStickyNoteJson = null;

                            objItemInfo = getItemInfoValue(p_objParams,
                                strFilePath, blItemCreated, OriginalFilePath);
                            passObjectwithSuccessOrFailureReport(objItemInfo, blItemSaved);
                        }
                        break;

                    // Same sequence using SaveTask.
                    case "torteza.sysmessagingitems.taskitem":
                        {
                            OriginalFilePath = getOriginalDestPath(p_objParams, OriginalFilePath);
                            objTaskJson = new TaskJson(m_objHelper);
                            objTaskJson.eExportDriveFull += new TaskJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objTaskJson.eExportFileNameChanged += new TaskJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            blItemSaved = objTaskJson.
                                SaveTask(p_objParams, out strFilePath, out blItemCreated, DiskFullStatus);

                            if (!blItemSaved)
                            {
                                if (DiskFullContinue)
                                    blItemSaved = objTaskJson.
                                    SaveTask(p_objParams, out strFilePath, out blItemCreated, DiskFullContinue);
                            }
                            objTaskJson.eExportDriveFull -= new TaskJson.ExportDriveFull(f_objMailToJson_eExportDriveFull);
                            objTaskJson.eExportFileNameChanged -= new TaskJson.ExportFileNameChanged(f_objMailToJson_eExportFileNameChanged);
                            objTaskJson = null;

                            objItemInfo = getItemInfoValue(p_objParams,
                              strFilePath, blItemCreated, OriginalFilePath);
                            passObjectwithSuccessOrFailureReport(objItemInfo, blItemSaved);
                        }
                        break;

                    // An unrecognised item type returns false and raises neither success nor
                    // failure, so the host learns of it only from the return value and the log.
                    default:
                        blItemSaved = false;
                        Message.m_objLogger.Error("JsonWriter->Add :: ErrMsg_Invalid_GenericItem");
                        break;
                }

            }
            catch (Exception f_objEx)
            {
                // A throw above, such as from a null p_objParams or item, is logged and the method
                // returns blItemSaved as it stood at that point, which is false if the throw came
                // before a save.
                Message.m_objLogger.Error("JsonWriter->Add :: ", f_objEx);
                Message.m_objLogger.Error("StackTrace :: " + f_objEx.StackTrace);
            }
            return blItemSaved;
        }

        /// <summary>
        /// Handles drive-full events from every converter type, not only mail, and forwards them to
        /// this writer's OnExportDriveFull.
        /// </summary>
        private void f_objMailToJson_eExportDriveFull()
        {
            RaiseOnExportDriveFull();
        }

        /// <summary>
        /// Used for all six converter types; it passes the ExportFileInfo straight through to
        /// onExportFileNameChanged.
        /// </summary>
        private void f_objMailToJson_eExportFileNameChanged(ExportFileInfo p_ObjFileInfo)
        {
            RaiseOnFileNameChanged(p_ObjFileInfo);
        }

        /// <summary>
        /// Exceptions thrown by the host's event handlers are caught and logged here, so a failing
        /// handler cannot change AddItem's return value.
        /// </summary>
        private void passObjectwithSuccessOrFailureReport(ItemInfo f_ObjInfo, bool itemCreated)
        {
            try
            {
                if (itemCreated)
                    RaiseOnExportSuccess(f_ObjInfo);
                else
                    RaiseOnExportFailure(f_ObjInfo);
            }
            catch (Exception f_objException)
            {
                Message.m_objLogger.Error("JsonWriter->passObjectwithSuccessOrFailureReport :: ", f_objException);
                Message.m_objLogger.Error("StackTrace :: " + f_objException.StackTrace);
            }
        }

        /// <summary>
        /// Example: the folder D:\Out\ and the name msg1 give D:\Out\msg1.json, because the
        /// trailing backslash is trimmed so only one separator is used. The extension is .json for
        /// every item type, and if either part is empty the incoming value is returned unchanged.
        /// </summary>
        private static string getOriginalDestPath(CreateParams p_objParams, string OriginalFilePath)
        {
            //To pass new filename and path to exportreport.
            try
            {
                if ((p_objParams != null)
                && (!(String.IsNullOrEmpty(p_objParams.DestinationFolderPath)))
                && (!(String.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))))
                    OriginalFilePath =
                        p_objParams.DestinationFolderPath.TrimEnd('\\') +
                        "\\"
                        + p_objParams.DestinationFileNameWithoutExtension + ".json";
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("JsonWriter->getOriginalDestPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }

            return OriginalFilePath;
        }

        /// <summary>
        /// The fields set depend on the type. Mail and appointments also carry MD5, SHA1 and
        /// ExportedEntryID, and mail alone carries EmlPath; contacts, journal entries, notes and
        /// tasks get only the common fields. An unmatched type gives an empty ItemInfo, and a throw
        /// returns the partly filled object rather than null.
        /// </summary>
        private ItemInfo getItemInfoValue(CreateParams p_objParams,
                           string SavedFilePath, bool FileNameChanged, string OriginalFilePath)
        {
            ItemInfo objItemInfo = null;
            Mail objMail = null;
            AppointmentItem objAppointmentItem = null;
            ContactItem objContactItem = null;
            JournalItem objJournalItem = null;
            NoteItem objNoteItem = null;
            TaskItem objTaskItem = null;

            try
            {
                objItemInfo = new ItemInfo();

                switch (p_objParams.objGenericMsgItem.GetType().ToString().ToLower())
                {
                    case "torteza.sysmessagingitems.mail":
                        objMail = (Mail)p_objParams.objGenericMsgItem;

                        objItemInfo.Subject = objMail.Subject;
                        objItemInfo.Type = TORTEZA.Writer.ItemType.Mail;
                        objItemInfo.EmlPath = objMail.m_strEMLFilePath;
                        objItemInfo.SavedFilePath = SavedFilePath;
                        // The reader ID is read through the mail ID's folder and mailbox IDs; a
                        // null anywhere in that chain throws, is caught below, and leaves the
                        // later fields unset.
                        objItemInfo.ReaderID = objMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        objItemInfo.FileNameChanged = FileNameChanged;
                        objItemInfo.OriginalFilePath = OriginalFilePath;
                        objItemInfo.MD5 = objMail.MD5;
                        objItemInfo.SHA1 = objMail.SHA1;
                        objItemInfo.ExportedEntryID = objMail.m_objMailID.GetUniqueID();
                        break;

                    case "torteza.sysmessagingitems.appointmentitem":
                        {
                            objAppointmentItem = (AppointmentItem)p_objParams.objGenericMsgItem;
                            objItemInfo.Subject = objAppointmentItem.Subject;
                            objItemInfo.Type = TORTEZA.Writer.ItemType.Calendar;
                            objItemInfo.SavedFilePath = SavedFilePath;
                            objItemInfo.ReaderID = objAppointmentItem.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                            objItemInfo.FileNameChanged = FileNameChanged;
                            objItemInfo.OriginalFilePath = OriginalFilePath;
                            objItemInfo.MD5 = objAppointmentItem.MD5;
                            objItemInfo.SHA1 = objAppointmentItem.SHA1;
                            objItemInfo.ExportedEntryID = objAppointmentItem.Appointment_ID.GetUniqueID();
                            break;
                        }

                    case "torteza.sysmessagingitems.contactitem":
                        {
                            objContactItem = (ContactItem)p_objParams.objGenericMsgItem;
                            objItemInfo.Subject = objContactItem.Subject;
                            objItemInfo.Type = TORTEZA.Writer.ItemType.Contact;
                            objItemInfo.SavedFilePath = SavedFilePath;
                            objItemInfo.ReaderID = objContactItem.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                            objItemInfo.FileNameChanged = FileNameChanged;
                            objItemInfo.OriginalFilePath = OriginalFilePath;
                            break;
                        }

                    case "torteza.sysmessagingitems.journalitem":
                        {
                            objJournalItem = (JournalItem)p_objParams.objGenericMsgItem;
                            objItemInfo.Subject = objJournalItem.Subject;
                            objItemInfo.Type = TORTEZA.Writer.ItemType.Journal;
                            objItemInfo.SavedFilePath = SavedFilePath;
                            objItemInfo.ReaderID = objJournalItem.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                            objItemInfo.FileNameChanged = FileNameChanged;
                            objItemInfo.OriginalFilePath = OriginalFilePath;
                            break;
                        }

                    case "torteza.sysmessagingitems.noteitem":
                        {
                            objNoteItem = (NoteItem)p_objParams.objGenericMsgItem;
                            objItemInfo.Subject = objNoteItem.Subject;
                            objItemInfo.Type = TORTEZA.Writer.ItemType.Note;
                            objItemInfo.SavedFilePath = SavedFilePath;
                            objItemInfo.ReaderID = objNoteItem.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                            objItemInfo.FileNameChanged = FileNameChanged;
                            objItemInfo.OriginalFilePath = OriginalFilePath;
                            break;
                        }

                    case "torteza.sysmessagingitems.taskitem":
                        {
                            objTaskItem = (TaskItem)p_objParams.objGenericMsgItem;
                            objItemInfo.Subject = objTaskItem.Subject;
                            objItemInfo.Type = ItemType.Task;
                            objItemInfo.SavedFilePath = SavedFilePath;
                            objItemInfo.ReaderID = objTaskItem.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                            objItemInfo.FileNameChanged = FileNameChanged;
                            objItemInfo.OriginalFilePath = OriginalFilePath;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("JsonWriter->getItemInfoValue :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                objMail = null;
                objAppointmentItem = null;
                objContactItem = null;
                objJournalItem = null;
                objNoteItem = null;
                objTaskItem = null;
            }
            return objItemInfo;
        }
        /// <summary>
        /// Returns the same Guid for the life of this instance; each new writer gets a different
        /// one.
        /// </summary>
        public Guid GetWriterID()
        {
            return m_WriterId;
        }

        /// <summary>
        /// Because of the null check, raising an event that has no subscribers does nothing; the
        /// other Raise methods follow the same pattern.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
                OnExportDriveFull();
        }

        public void RaiseOnExportFailure(TORTEZA.Writer.ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }

        public void RaiseOnExportSuccess(TORTEZA.Writer.ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }

        public void RaiseOnFileNameChanged(TORTEZA.Writer.ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_objEptFileInfo);
        }

        /// <summary>
        /// Release the constructed object 
        /// </summary>
        public void Release()
        {
        }

        /// <summary>
        /// AddItem reads this before the first save and again before the retry. Nothing in this
        /// class sets it, so the host or a drive-full handler must; it defaults to false, so
        /// otherwise no retry happens.
        /// </summary>
        public bool DiskFullContinue
        {
            get
            {
                return m_blDiskFullContinue;
            }
            set
            {
                m_blDiskFullContinue = value;
            }
        }

        /// <summary>
        /// Public backing field; writing it directly has the same effect as the property setter.
        /// </summary>
        public bool m_blDiskFullContinue;

        #endregion
    }

    #region ENUMS
    public enum Priority
    {
        Low = 0,
        Medium = 1,
        High = 2
    }

    public enum Importance
    {
        Low = 0,
        Medium = 1,
        High = 2
    }

    #endregion
}
