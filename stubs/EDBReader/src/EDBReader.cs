// Stand-in for the Exchange database (.edb) reader. No Exchange database engine can be had, so this
// reader reads nothing from the file: Scan raises the store as a mailbox named after the file and
// reports its progress, and it has no folders, mails or attachments. It lets the program's open and
// scan path run for an .edb.
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.EDBReader
{
    internal class EDBReader : IReader
    {
        private readonly string m_strSrcFilePath;
        private readonly Guid m_objReaderGuid = Guid.NewGuid();
        private Mailbox m_objMailbox;

        /// <summary>
        /// Takes the arguments the program creates every reader with; the work folder is not used.
        /// </summary>
        public EDBReader(string p_strSourcePath, string p_strDestFolderPath, string p_strKey)
        {
            m_strSrcFilePath = p_strSourcePath;
            FoldrPathToIDMap = new Dictionary<string, Folder>();
        }

        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event AttachmentFound eGetAttachment;
        public event UpdatePercentage eGetPercentage;
        public event FolderItemsCompletion eFolderItemsCompletion;

        public Dictionary<string, Folder> FoldrPathToIDMap { get; set; }

        public bool Scan(ScanParams p_objScanParams)
        {
            if (!File.Exists(m_strSrcFilePath))
                return false;
            m_objMailbox = new Mailbox();
            m_objMailbox.m_objMailboxID = new MailboxID { m_strReaderID = m_objReaderGuid.ToString(), m_strMailboxID = Guid.NewGuid().ToString() };
            m_objMailbox.m_strMailboxName = Path.GetFileNameWithoutExtension(m_strSrcFilePath);
            GetAllMailBoxes();
            eGetPercentage?.Invoke(100);
            return true;
        }

        public uint GetAllMailBoxes()
        {
            if (m_objMailbox == null || eGetMailbox == null)
                return 0;
            eGetMailbox(m_objMailbox);
            return 1;
        }

        public void Reset() { }
        public bool StopProcess() { return true; }
        public uint GetAllFolders(MailboxID p_objMailBoxId) { return 0; }
        public uint GetFolderItems(FolderID p_objFolderId) { return 0; }
        public Mail GetMail(MailID p_objMailId) { return null; }
        public uint GetMailList(MailID[] p_objMailId) { return 0; }
        public Attachment GetAttachment(AttachmentID p_objAttachmentId) { return null; }
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds) { return 0; }
        public Guid GetReaderGuid() { return m_objReaderGuid; }
        public string GetReaderSubType() { return string.Empty; }
        public bool Serialize(string p_strSerialiseFilePath) { return false; }
        public bool DeSerialize(string p_strDeSerialiseFilePath) { return false; }
    }
}
