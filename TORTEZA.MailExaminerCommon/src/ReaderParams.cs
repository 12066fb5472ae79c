using System;

namespace TORTEZA.MailExaminerCommon
{
    #region ScanParams
    /// <summary>
    /// Choices for scanning a store.
    /// </summary>
    [Serializable]
    public class ScanParams
    {
        /// <summary>
        /// Read the folders from the profile's folder index only.
        /// </summary>
        public bool m_IsOutlookProfile;
        /// <summary>
        /// Keep the store's folder tree; otherwise every store file is a folder of the mailbox.
        /// </summary>
        public bool m_bMaintainFolderHiearchy;
        public bool m_blIsDemoVersion;
        public ItemDownloadlimit demolimit;
    }
    #endregion

    #region GetParams
    /// <summary>
    /// Choices for reading the items of a folder.
    /// </summary>
    [Serializable]
    public class GetParams
    {
        public Mode EnumMode;
        public AttachFilterOptions AttachFilter;
        public ObjectFilter ObjectFilter;
        /// <summary>
        /// Set when the items are read to be listed, so the reader reports the folder's
        /// completion and keeps its state.
        /// </summary>
        public bool IsLoaded;
        public bool m_blISExportInDemoVersion;
    }

    /// <summary>
    /// Which attachments are read with an item.
    /// </summary>
    [Serializable]
    public class AttachFilterOptions
    {
    }

    /// <summary>
    /// Which items a read keeps.
    /// </summary>
    [Serializable]
    public class ObjectFilter
    {
        public bool bIsEmailFilter;
    }
    #endregion

    #region DeSerialiseParams
    /// <summary>
    /// Where a reader resumes from: its paths and the state file it saved.
    /// </summary>
    [Serializable]
    public class DeSerialiseParams
    {
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public string m_strDeserialiseFilePath;
    }
    #endregion

    #region POCParam
    [Serializable]
    public class POCParam
    {
    }
    #endregion
}
