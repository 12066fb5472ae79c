using System;
using ProtoBuf;

namespace TORTEZA.SysMessagingItems
{
    #region MailboxID
    /// <summary>
    /// Identifies a mailbox within the reader that found it.
    /// </summary>
    [Serializable, ProtoContract]
    public class MailboxID
    {
        [ProtoMember(1)]
        public string m_strReaderID;
        [ProtoMember(2)]
        public string m_strMailboxID;
    }
    #endregion

    #region FolderID
    /// <summary>
    /// Identifies a folder within its mailbox.
    /// </summary>
    [Serializable, ProtoContract]
    public class FolderID
    {
        [ProtoMember(1)]
        public MailboxID m_objMailboxId;
        [ProtoMember(2)]
        public string m_strFolderID;
        [ProtoMember(3)]
        public string m_strUniqueFolderID;

        /// <summary>
        /// Reader, mailbox and folder id joined, so a FolderID rebuilt from the same three ids
        /// gives the same key as the scanned folder's. A missing mailbox leaves its part empty.
        /// </summary>
        public string GetUniqueFolderID()
        {
            if (m_objMailboxId == null)
                return "_" + m_strFolderID;
            return m_objMailboxId.m_strReaderID + "_" + m_objMailboxId.m_strMailboxID + "_" + m_strFolderID;
        }
    }
    #endregion

    #region GenericItemID
    /// <summary>
    /// Identifies an item within its folder; the id of every item kind derives from it.
    /// </summary>
    [Serializable, ProtoContract]
    [ProtoInclude(10, typeof(MailID))]
    public class GenericItemID
    {
        [ProtoMember(1)]
        public FolderID m_objFolderID;
        [ProtoMember(2)]
        public string m_strGenericID;

        public string GetUniqueID()
        {
            return (m_objFolderID == null ? "_" : m_objFolderID.GetUniqueFolderID()) + "_" + m_strGenericID;
        }
    }
    #endregion

    #region MailID
    [Serializable, ProtoContract]
    public class MailID : GenericItemID
    {
        [ProtoMember(1)]
        public string m_strMailPath;

        public MailID()
        {
        }

        /// <summary>
        /// Builds the mail's FolderID from the reader, mailbox and folder ids, so that its
        /// GetUniqueFolderID equals that of the folder the mail was found in.
        /// </summary>
        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
        {
            m_objFolderID = new FolderID();
            m_objFolderID.m_objMailboxId = new MailboxID();
            m_objFolderID.m_objMailboxId.m_strReaderID = p_strReaderID;
            m_objFolderID.m_objMailboxId.m_strMailboxID = p_strMailboxID;
            m_objFolderID.m_strFolderID = p_strFolderID;
            m_strMailID = p_strMailID;
        }

        /// <summary>
        /// The mail's id is its generic item id, so an AttachmentID's item id finds the mail.
        /// </summary>
        public string m_strMailID
        {
            get { return m_strGenericID; }
            set { m_strGenericID = value; }
        }
    }
    #endregion

    #region Other item ids
    [Serializable]
    public class AppointmentID : GenericItemID
    {
    }

    [Serializable]
    public class ContactID : GenericItemID
    {
    }

    [Serializable]
    public class JournalID : GenericItemID
    {
    }

    [Serializable]
    public class NoteID : GenericItemID
    {
    }

    [Serializable]
    public class TaskID : GenericItemID
    {
    }

    [Serializable]
    public class DistributionListID : GenericItemID
    {
    }
    #endregion

    #region AttachmentID
    /// <summary>
    /// Identifies an attachment of the item named by m_objItemID.
    /// </summary>
    [Serializable]
    public class AttachmentID
    {
        public string m_strAttachmentID;
        public GenericItemID m_objItemID;
    }
    #endregion
}
