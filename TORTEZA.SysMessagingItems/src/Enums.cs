namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// How a reader found a folder.
    /// </summary>
    public enum FolderType
    {
        FILES,
        FILES_ALIAS_PARENT,
        DOT_DBX_FILE_PATH,
        Deleted
    }

    /// <summary>
    /// Message class of an item.
    /// </summary>
    public enum IPMClassType
    {
        IPM_NOTE,
        Appointment
    }
}
