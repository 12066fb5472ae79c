using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Folder Completion structure
    /// </summary>
    public class ClsFolderCompletion
    {
        /// <summary>
        /// Typed as object so any kind of folder identifier can be carried.
        /// </summary>
        public Object m_objFolderID;
        public uint m_uiFolderItemsCnt;
    }

    /// <summary>
    /// Mailbox Completion structure
    /// </summary>
    public class ClsMailboxCompletion
    {
        /// <summary>
        /// The meaning of each ErrorCode value is decided by whoever fills this in.
        /// </summary>
        public string UserName;
        public int ErrorCode;
    }

    /// <summary>
    /// process stop Citeria Param
    /// </summary>
    public class ClsStopProcessParams
    {
        public string UserName;
    }
}
