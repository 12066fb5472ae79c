using System;
using ProtoBuf;

namespace TORTEZA.SysMessagingItems
{
    #region Mailbox
    [Serializable, ProtoContract]
    public class Mailbox
    {
        [ProtoMember(1)]
        public MailboxID m_objMailboxID;
        [ProtoMember(2)]
        public string m_strMailboxName;
    }
    #endregion

    #region Folder
    [Serializable]
    public class Folder
    {
        public FolderID m_objFolderID;
        public string m_strFolderName;
        /// <summary>
        /// Path of the folder in its store, e.g. the store file of the folder.
        /// </summary>
        public string m_folderPath;
        public string m_strMailboxName;
        public FolderType m_FolderType;
        public string m_parentFolderID;
    }
    #endregion
}
