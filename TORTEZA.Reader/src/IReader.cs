/*
 * Declares the delegate types and the IReader contract through which a mail store reader hands
 * mailboxes, folders, mails, attachments, progress and folder completion to its host as events.
 * Scan takes ScanParams, and a reader's state is saved and restored through Serialize and
 * DeSerialize with a file path.
 */
using System;
using System.Collections.Generic;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    #region Delegates
    public delegate void MailboxFound(Mailbox p_objMailbox);
    public delegate void FolderFound(Folder p_objFolder);
    public delegate void MailFound(Mail p_objMail);
    public delegate void AttachmentFound(Attachment p_objAttachment);
    public delegate void UpdatePercentage(int p_iPercentage);
    /// <summary>
    /// Carries a ClsFolderCompletion. GetParams.IsLoaded is the flag that asks a reader to report a
    /// folder's completion.
    /// </summary>
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);
    #endregion

    /// <summary>
    /// The pass a reader's folders are recorded in.
    /// </summary>
    public enum ScanType
    {
        Normal,
        SCAN_INITIAL
    }

    /// <summary>
    /// A mail store reader: Scan raises the mailbox and its folders, GetFolderItems a folder's
    /// mails, each through its event.
    /// </summary>
    public interface IReader
    {
        #region Events
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event AttachmentFound eGetAttachment;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;
        #endregion

        #region Properties
        Dictionary<string, Folder> FoldrPathToIDMap { get; set; }
        #endregion

        #region Methods
        bool Scan(ScanParams p_objScanParams);
        void Reset();
        bool StopProcess();
        uint GetAllMailBoxes();
        uint GetAllFolders(MailboxID p_objMailBoxId);
        uint GetFolderItems(FolderID p_objFolderId);
        /// <summary>
        /// GetMail and GetAttachment return the item itself, while the list and folder calls return
        /// a uint.
        /// </summary>
        Mail GetMail(MailID p_objMailId);
        uint GetMailList(MailID[] p_objMailId);
        Attachment GetAttachment(AttachmentID p_objAttachmentId);
        uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds);
        Guid GetReaderGuid();
        string GetReaderSubType();
        /// <summary>
        /// The path is a state file, like DeSerialiseParams.m_strDeserialiseFilePath.
        /// </summary>
        bool Serialize(string p_strSerialiseFilePath);
        bool DeSerialize(string p_strDeSerialiseFilePath);
        #endregion
    }
}
