/*
 * Holds shared values for the MHT writer: a log4net logger, folder and XML file names, attribute
 * names, content-ID prefixes, a placeholder value and error message texts. Every member is a
 * static field set by its initializer when the class is first touched. None is readonly or const,
 * so any code in this assembly can reassign them. IssueFilePath is the only field that starts out
 * null.
 */
using log4net;

namespace MHTWriter
{
    /// <summary>
    /// MessageClass Class. Contain different strings.
    /// </summary>
    internal static class MessageClass
    {
        #region Internal Variables..

        /// <summary>
        /// One logger object, created during static initialization and shared by every caller that
        /// logs through this field.
        /// </summary>
        internal static ILog ObjLogger = LogManager.GetLogger("");

        /// <summary>
        /// Name of the temporary folder for EML files.
        /// </summary>
        internal static string TempEmlFolderName = "PrinoVexEmlFiles";
        /// <summary>
        /// Names of the XML files, one per item type: calendar, contact, task, journal and sticky
        /// note.
        /// </summary>
        internal static string CalendarPropertiesXmlFileName = "CalendarProperties.xml";
        internal static string ContactPropertiesXmlFileName = "ContactProperties.xml";
        internal static string TaskPropertiesXmlFileName = "TaskProperties.xml";
        internal static string JournalPropertiesXmlFileName = "JournalProperties.xml";
        internal static string StickyNotePropertiesXmlFileName = "StickyNoteProperties.xml";


        /// <summary>
        /// Attribute names kept as plain strings, so lookups must use exactly these spellings.
        /// </summary>
        internal static string Attribute_Name = "Name";
        internal static string Attribute_DisplayName = "DisplayName";
        internal static string Attribute_ShowInPDF = "ShowInPDF";

        internal static string IssueFileFolderName = "BRASATRO";
        /// <summary>
        /// Starts as null, so code that reads it must allow for null until something assigns a
        /// path.
        /// </summary>
        internal static string IssueFilePath = null;

        /// <summary>
        /// Includes the leading dot, so it can be appended straight to a base name, e.g. "report" +
        /// FileExtension gives "report.mht".
        /// </summary>
        internal static string FileExtension = ".mht";
        /// <summary>
        /// Holds a whole file name with its .eml extension already included.
        /// </summary>
        internal static string NoName = "NoName.eml";
        /// <summary>
        /// CID is lower case with a colon and ChilkatCID is upper case with a hyphen, so the two
        /// prefixes are not interchangeable in comparisons.
        /// </summary>
        internal static string CID = "cid:";
        internal static string ChilkatCID = "CID-";
        /// <summary>
        /// Text used for a value that is not set.
        /// </summary>
        internal static string ValueNotSet = "NA";
        #endregion

        #region Public Strings..

        /// <summary>
        /// Although the region is titled Public, each message is internal and visible only inside
        /// this assembly.
        /// </summary>
        internal static string ErrMsg_HtmlFormat_Is_Null = "Html format is null.";
        internal static string ErrMsg_DestinationFolderPath_Is_Null = "DestinationFolderPath is null.";
        internal static string ErrMsg_DestFileName_Is_Null = "DestinationFileName is null.";
        internal static string ErrMsg_AppointmentObj_Is_Null = "AppointmentItem object is null.";
        internal static string ErrMsg_TempStoragePath_Is_Null = "Temp storage path is null.";
        internal static string ErrMsg_ContactItemObj_Is_Null = "ContactItem object is null.";
        internal static string ErrMsg_GenericMsgClassObj_Is_Null = "Generic msg class object is null.";
        internal static string ErrMsg_UnableToSaveHtmlFormat_To_File = "Unable to save html format to file";
        internal static string ErrMsg_UnableToCreateEmlFolder = "Unable to create eml folder.";
        internal static string ErrMsg_UnableToCreateEmlFile = "Unable to create eml file.";
        internal static string ErrMsg_UnableToExportFile = "Unable to export file";
        internal static string ErrMsg_SourceFileDoesNotExists = "Source file does not exists";
        internal static string ErrMsg_CalendarToPDFObject_Is_Null = "Calendar to odf object is null.";
        internal static string ErrMsg_ContactToPDFObject_Is_Null = "Contact to pdf object is null.";
        internal static string ErrMsg_TaskToPDFObject_Is_Null = "Task to pdf object is null.";
        internal static string ErrMSG_JournalToPDFObject_Is_Null = "Journal to pdf object is null.";
        internal static string ErrMSG_StickyNoteToPDFObject_Is_Null = "Sticky note to pdf object is null.";
        internal static string ErrMsg_UnableToFindXMLFile = "Unable to find xml file";
        internal static string ErrMsg_FilePath_Is_Long = "FilePath is long. ShortFolderPath not specified.";
        internal static string ErrMsg_MailToPDFObject_Is_Null = "Mail to pdf object is null";
        internal static string ErrMsg_FolderObject_Is_Null = "Folder object is null.";
        internal static string ErrMsg_FolderPath_Is_Null = "Folder path is null.";
        internal static string ErrMsg_FolderCreation_Failed = "Error while creating folder";

        #endregion
    }
}
