/*
 * Exports contact items as vCard 3.0 text files through the IWriter interface. AddFolder mirrors a
 * folder path under the destination root. AddItem picks a file name and has WriteCard build the
 * card text with Escape and AppendLine, then write it at a free name. A failed write is logged; on
 * a full drive the partial file is removed, OnExportDriveFull is raised, and AddItem may try once
 * more. Each item's outcome reaches the host through the success, failure and file-name-changed
 * events.
 */
using System;
using System.IO;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace TORTEZA.VcardWriter
{
    /// <summary>
    /// Writes each contact as a vCard 3.0 file, DestinationFolderPath\[name].vcf: its name (N, FN),
    /// e-mail address (EMAIL) and notes (NOTE). A name already taken gets name(1).vcf, name(2).vcf, ...
    /// </summary>
    internal class vCardWriter : IWriter
    {
        #region Declarations
        /// <summary>
        /// Prefix for every log message from this class, followed by the method name.
        /// </summary>
        private const string CLASS_NAME = "vCardWriter";
        /// <summary>
        /// Root used only by AddFolder; AddItem writes under the DestinationFolderPath carried in
        /// its CreateParams.
        /// </summary>
        private readonly string m_strDestinationPath;
        /// <summary>
        /// Created once per instance, so GetWriterID returns the same value for the whole life of
        /// this writer.
        /// </summary>
        private readonly Guid m_WriterId = Guid.NewGuid();
        #endregion

        #region Events
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;
        #endregion

        #region Constructor
        public vCardWriter(string p_strPath)
        {
            m_strDestinationPath = p_strPath;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the folder's path (its m_folderPath, '\' separated) under the destination.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            try
            {
                string strPath = m_strDestinationPath;
                // Both separators count and empty parts are dropped, so "\Inbox\A/B" becomes
                // destination\Inbox\A\B, each part cleaned of characters invalid in file names.
                foreach (string strName in p_objFolder.m_folderPath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                    strPath = Path.Combine(strPath, WriterFiles.RemoveInvalidCharsFromFileName(strName));
                // Creates every missing level and leaves existing ones alone; a null m_folderPath
                // throws in Split and the method returns false.
                Directory.CreateDirectory(strPath);
                return true;
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error(CLASS_NAME + "->AddFolder :: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes a contact, once more after a full drive when DiskFullContinue is set, and reports
        /// it. Other item kinds are not written.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // A null CreateParams or any non-contact item yields null here and is refused without
            // raising any event.
            ContactItem objContact = p_objParams == null ? null : p_objParams.objGenericMsgItem as ContactItem;
            if (objContact == null)
            {
                MessageClass.m_ObjLogger.Error(CLASS_NAME + "->AddItem :: not a contact");
                return false;
            }
            // An empty DestinationFileNameWithoutExtension falls back to the contact's Subject; if
            // the cleaned result is still empty, the file is named Contact.vcf.
            string strName = WriterFiles.RemoveInvalidCharsFromFileName(string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension) ? objContact.Subject : p_objParams.DestinationFileNameWithoutExtension);
            string strOriginalPath = Path.Combine(p_objParams.DestinationFolderPath, (string.IsNullOrEmpty(strName) ? "Contact" : strName) + ".vcf");
            string strPath = strOriginalPath;
            // Passed by ref because WriteCard replaces the path with the free name it actually
            // used.
            bool blSaved = WriteCard(objContact, ref strPath);
            // DiskFullContinue is read only after the first attempt, so an OnExportDriveFull
            // handler that sets it gets a retry for this same item.
            if (!blSaved && DiskFullContinue)
                blSaved = WriteCard(objContact, ref strPath);

            ItemInfo objItemInfo = new ItemInfo();
            objItemInfo.Subject = objContact.Subject;
            objItemInfo.Type = ItemType.Contact;
            objItemInfo.SavedFilePath = strPath;
            objItemInfo.OriginalFilePath = strOriginalPath;
            // True when a name(n).vcf was chosen because the original name was taken.
            objItemInfo.FileNameChanged = strPath != strOriginalPath;
            if (objContact.Contact_ID != null)
            {
                objItemInfo.ExportedEntryID = objContact.Contact_ID.GetUniqueID();
                if (objContact.Contact_ID.m_objFolderID != null && objContact.Contact_ID.m_objFolderID.m_objMailboxId != null)
                    objItemInfo.ReaderID = objContact.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
            }
            // The rename is reported only for a card that was saved; a failed item gets just the
            // failure event.
            if (blSaved && objItemInfo.FileNameChanged)
                RaiseOnFileNameChanged(new ExportFileInfo { OriginalFileName = strOriginalPath, ChangedFileName = strPath });
            if (blSaved)
                RaiseOnExportSuccess(objItemInfo);
            else
                RaiseOnExportFailure(objItemInfo);
            return blSaved;
        }

        public Guid GetWriterID()
        {
            return m_WriterId;
        }

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
                OnExportDriveFull();
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_objEptFileInfo);
        }

        public void Release()
        {
        }

        /// <summary>
        /// Set by the host to let a save that failed on a full drive be tried once more.
        /// </summary>
        public bool DiskFullContinue { get; set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Writes the card at p_strPath, or at the next free name(n).vcf, which p_strPath then holds.
        /// </summary>
        private bool WriteCard(ContactItem p_objContact, ref string p_strPath)
        {
            string strWrittenPath = null;
            try
            {
                StringBuilder sbCard = new StringBuilder();
                AppendLine(sbCard, "BEGIN:VCARD");
                AppendLine(sbCard, "VERSION:3.0");
                // The whole Subject goes into the first N component, followed by four empty
                // components.
                AppendLine(sbCard, "N:" + Escape(p_objContact.Subject) + ";;;;");
                AppendLine(sbCard, "FN:" + Escape(p_objContact.Subject));
                if (!string.IsNullOrEmpty(p_objContact.SenderEmailAddress))
                    AppendLine(sbCard, "EMAIL;TYPE=INTERNET:" + Escape(p_objContact.SenderEmailAddress));
                if (!string.IsNullOrEmpty(p_objContact.Body))
                    AppendLine(sbCard, "NOTE:" + Escape(p_objContact.Body));
                AppendLine(sbCard, "END:VCARD");

                Directory.CreateDirectory(Path.GetDirectoryName(p_strPath));
                // strWrittenPath stays null until a name is chosen, so a failure before this point
                // deletes nothing.
                p_strPath = strWrittenPath = WriterFiles.CreateNewFileIfFileExistAlready(p_strPath);
                // UTF8Encoding(false) writes the text without a byte order mark.
                File.WriteAllText(p_strPath, sbCard.ToString(), new UTF8Encoding(false));
                return true;
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error(CLASS_NAME + "->WriteCard :: ", ex);
                // Only a full-drive failure removes the file and raises the drive-full event;
                // other failures are just logged.
                if (WriterFiles.IsDiskFull(ex))
                {
                    // No half card stays behind.
                    try { if (strWrittenPath != null) File.Delete(strWrittenPath); } catch (Exception) { }
                    RaiseOnExportDriveFull();
                }
                return false;
            }
        }

        /// <summary>
        /// Adds a content line folded at 75 octets, continuation lines starting with a space.
        /// </summary>
        private static void AppendLine(StringBuilder p_sbCard, string p_strLine)
        {
            int iOctets = 0;
            foreach (char cCurrent in p_strLine)
            {
                int iSize = Encoding.UTF8.GetByteCount(new[] { cCurrent });
                // A character that would pass 75 octets starts a new line, so a multi-byte
                // character is never split: at 74 octets, a 2-byte "é" folds first.
                if (iOctets + iSize > 75)
                {
                    p_sbCard.Append("\r\n ");
                    // The leading space of the continuation counts as one octet, so a
                    // 100-character ASCII line becomes 75 characters, then a space plus 25
                    // characters, 26 octets.
                    iOctets = 1;
                }
                p_sbCard.Append(cCurrent);
                iOctets += iSize;
            }
            p_sbCard.Append("\r\n");
        }

        private static string Escape(string p_strValue)
        {
            if (string.IsNullOrEmpty(p_strValue))
                return string.Empty;
            // Backslashes are escaped first so the escapes added next are not doubled; "\r\n" is
            // replaced before lone "\n" and "\r" so it becomes one "\n", not two.
            return p_strValue.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        #endregion
    }
}
