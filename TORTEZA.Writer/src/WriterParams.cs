using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    #region CreateParams
    /// <summary>
    /// One item to write and where to put it.
    /// </summary>
    public class CreateParams
    {
        public GenericMessageItem objGenericMsgItem;
        public string DestinationFolderPath;
        public string DestinationFileNameWithoutExtension;
        /// <summary>
        /// Folder that takes a file whose full path would be too long.
        /// </summary>
        public string ShortFolderPath;
        public string TempStorageFolderPath;
        /// <summary>
        /// Write all items of a folder into one file.
        /// </summary>
        public bool ExportIntoSingleJSON;
    }
    #endregion

    #region ItemInfo
    public enum ItemType
    {
        Mail,
        Calendar,
        Contact,
        Journal,
        Note,
        Task
    }

    /// <summary>
    /// What a writer reports of one written item.
    /// </summary>
    public class ItemInfo
    {
        public string Subject;
        public ItemType Type;
        public string EmlPath;
        public string SavedFilePath;
        public string OriginalFilePath;
        public bool FileNameChanged;
        public string ReaderID;
        public string MD5;
        public string SHA1;
        public string ExportedEntryID;
    }

    /// <summary>
    /// A file written under another name than the one asked for.
    /// </summary>
    public class ExportFileInfo
    {
        public string OriginalFileName;
        public string ChangedFileName;
    }
    #endregion
}

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>
    /// What a writer is created with: the export root.
    /// </summary>
    public class CreateWriterParams
    {
        public string p_strPath;
    }
}
