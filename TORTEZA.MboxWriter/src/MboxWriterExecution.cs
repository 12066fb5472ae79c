/*
 * Appends each mail given to AddItem to one mbox file per destination folder, and names the file
 * after that folder's last path segment. GetMessageBytes supplies the mail as .eml bytes, either
 * from the reader's saved file or from a temporary one. AppendMail turns those bytes into an mbox
 * entry and writes it in one piece, cutting the file back if the write fails. A failed append is
 * tried once more when DiskFullContinue is set, and AddItem then reports the mail as exported or
 * failed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.MboxWriter
{
    /// <summary>
    /// Writes the mails of each folder into one mbox file, DestinationFolderPath\[folder name].mbox:
    /// each mail is its RFC 822 source after a "From " separator line, its lines that begin with
    /// "From " (after any '>') quoted with one more '>', and a blank line.
    /// </summary>
    internal class MboxWriterExecution : MboxWriter
    {
        #region Declarations
        private const string CLASS_NAME = "MboxWriterExecution";
        // Latin-1 maps every byte to one char and back, so the message bytes pass unchanged.
        private static readonly Encoding m_objLatin1 = Encoding.GetEncoding(28591);
        /// <summary>
        /// Multiline mode: at each line start this captures any run of '&gt;' before "From ". The
        /// replacement "&gt;$1" adds one more '&gt;', so "From x" becomes "&gt;From x" and
        /// "&gt;From x" becomes "&gt;&gt;From x". No body line can then pass for an entry
        /// separator.
        /// </summary>
        private static readonly Regex m_objFromLine = new Regex("^(>*From )", RegexOptions.Multiline);
        private readonly string m_strDestinationPath;
        #endregion

        #region Constructor
        public MboxWriterExecution(CreateWriterParams p_objCreateParam)
        {
            m_strDestinationPath = p_objCreateParam.p_strPath;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the folder's path (its m_folderPath, '\' separated) under the destination.
        /// </summary>
        public override bool AddFolder(Folder p_objFolder)
        {
            try
            {
                string strPath = m_strDestinationPath;
                // Splitting a part on the invalid file-name characters and joining the pieces
                // drops those characters, so "Inbox/Sub:1" gives Destination\Inbox\Sub1. A part
                // made only of such characters adds no level, because Path.Combine with an empty
                // part leaves the path unchanged.
                foreach (string strName in p_objFolder.m_folderPath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                    strPath = Path.Combine(strPath, string.Concat(strName.Split(Path.GetInvalidFileNameChars())));
                Directory.CreateDirectory(strPath);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + "->AddFolder :: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Appends a mail to its folder's mbox file, once more after a full drive when
        /// DiskFullContinue is set, and reports it. Other item kinds are not written.
        /// </summary>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // A null CreateParams or an item that is not a Mail is refused without raising any
            // export event.
            Mail objMail = p_objParams == null ? null : p_objParams.objGenericMsgItem as Mail;
            if (objMail == null)
            {
                m_objLogger.Error(CLASS_NAME + "->AddItem :: not a mail");
                return false;
            }
            // Trimming first keeps GetFileName from returning an empty string: "D:\Out\Inbox\"
            // gives D:\Out\Inbox\Inbox.mbox.
            string strDestinationFolder = p_objParams.DestinationFolderPath.TrimEnd('\\', '/');
            string strMboxPath = Path.Combine(strDestinationFolder, Path.GetFileName(strDestinationFolder) + ".mbox");
            // DiskFullContinue is read only after the first attempt. An OnExportDriveFull handler,
            // which AppendMail raises before it returns, can therefore set it in time for the
            // second attempt. The retry follows any failed append.
            bool blSaved = AppendMail(objMail, strMboxPath, p_objParams.TempStorageFolderPath);
            if (!blSaved && DiskFullContinue)
                blSaved = AppendMail(objMail, strMboxPath, p_objParams.TempStorageFolderPath);

            ItemInfo objItemInfo = new ItemInfo();
            objItemInfo.Subject = objMail.Subject;
            objItemInfo.Type = ItemType.Mail;
            objItemInfo.EmlPath = objMail.m_strEMLFilePath;
            objItemInfo.SavedFilePath = strMboxPath;
            objItemInfo.OriginalFilePath = strMboxPath;
            objItemInfo.MD5 = objMail.MD5;
            objItemInfo.SHA1 = objMail.SHA1;
            if (objMail.m_objMailID != null)
            {
                objItemInfo.ExportedEntryID = objMail.m_objMailID.GetUniqueID();
                if (objMail.m_objMailID.m_objFolderID != null && objMail.m_objMailID.m_objFolderID.m_objMailboxId != null)
                    objItemInfo.ReaderID = objMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID;
            }
            if (blSaved)
                RaiseOnExportSuccess(objItemInfo);
            else
                RaiseOnExportFailure(objItemInfo);
            return blSaved;
        }

        public override void Release()
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The whole entry is built in memory before the file is opened, so a failure while reading
        /// or converting the mail leaves the mbox untouched.
        /// </summary>
        private bool AppendMail(Mail p_objMail, string p_strMboxPath, string p_strTempFolderPath)
        {
            FileStream objStream = null;
            long lLength = 0;
            try
            {
                string strMessage = m_objLatin1.GetString(GetMessageBytes(p_objMail, p_strTempFolderPath));
                // "a\r\nFrom b\r\n" becomes "a\n>From b\n".
                strMessage = m_objFromLine.Replace(strMessage.Replace("\r\n", "\n"), ">$1");
                // The final line break lets the "\n" added below form the blank line that closes
                // the entry.
                if (!strMessage.EndsWith("\n"))
                    strMessage += "\n";
                DateTime dtSent = (p_objMail.SentOn == DateTime.MinValue ? DateTime.Now : p_objMail.SentOn).ToUniversalTime();
                // The address is a single token of the separator line, hence MAILER-DAEMON when
                // there is none and '_' in place of spaces.
                string strSender = string.IsNullOrEmpty(p_objMail.SenderEmailAddress) ? "MAILER-DAEMON" : p_objMail.SenderEmailAddress.Replace(' ', '_');
                // The invariant culture keeps English day and month names. {2,2} pads the day to
                // two columns, so day 5 prints as " 5". All fields use the UTC time from above.
                string strSeparator = string.Format(CultureInfo.InvariantCulture, "From {0} {1:ddd MMM} {2,2} {1:HH:mm:ss yyyy}\n", strSender, dtSent, dtSent.Day);
                byte[] arrEntry = m_objLatin1.GetBytes(strSeparator + strMessage + "\n");

                Directory.CreateDirectory(Path.GetDirectoryName(p_strMboxPath));
                // Append mode writes after any existing entries, and FileShare.Read lets other
                // processes read the file meanwhile.
                objStream = new FileStream(p_strMboxPath, FileMode.Append, FileAccess.Write, FileShare.Read);
                lLength = objStream.Length;
                objStream.Write(arrEntry, 0, arrEntry.Length);
                objStream.Flush();
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + "->AppendMail :: ", ex);
                // No half mail stays in the file.
                try
                {
                    // Restoring the length saved before the write keeps a partial entry out of the
                    // file. Errors here are ignored so that the failure is still logged and
                    // reported.
                    if (objStream != null)
                        objStream.SetLength(lLength);
                }
                catch (Exception)
                {
                }
                if (WriterFiles.IsDiskFull(ex))
                    RaiseOnExportDriveFull();
                return false;
            }
            finally
            {
                try
                {
                    if (objStream != null)
                        objStream.Dispose();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The mail's .eml as the reader kept it, else the mail written as .eml in the temp folder.
        /// </summary>
        private static byte[] GetMessageBytes(Mail p_objMail, string p_strTempFolderPath)
        {
            if (!string.IsNullOrEmpty(p_objMail.m_strEMLFilePath) && File.Exists(p_objMail.m_strEMLFilePath))
                return File.ReadAllBytes(p_objMail.m_strEMLFilePath);
            string strTempFolder = string.IsNullOrEmpty(p_strTempFolderPath) ? Path.GetTempPath() : p_strTempFolderPath;
            Directory.CreateDirectory(strTempFolder);
            string strEmlPath = Path.Combine(strTempFolder, Guid.NewGuid().ToString() + ".eml");
            try
            {
                // A false result is turned into an exception, so AppendMail's catch logs it and
                // the append counts as failed.
                if (!new MailManipulator().convertEmailItemToEml(ref p_objMail, strEmlPath, strTempFolder))
                    throw new IOException("The mail could not be written as .eml.");
                return File.ReadAllBytes(strEmlPath);
            }
            finally
            {
                // The temporary .eml is removed whether or not the conversion and the read
                // succeeded.
                File.Delete(strEmlPath);
            }
        }
        #endregion
    }
}
