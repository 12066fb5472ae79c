/*
 * Serializable option objects for cloud download runs. DownloadParams extends ScanParams with
 * throttle limits, date filters, user and folder selection, start and end offsets, shared-folder,
 * metadata and permission switches, and incremental-reading data. ThrottleOptions, DocumentFormat
 * and ItemDownloadlimit are value holders it refers to, and SPDownloadParam adds SharePoint read
 * switches on top. Every DownloadParams constructor first writes the same block of defaults and
 * then copies its own arguments, so any field a constructor does not take keeps its default. No
 * method here validates or interprets the values.
 */
using System;
using System.Collections;
using System.Data;

namespace TORTEZA.MailExaminerCommon
{
    #region DownloadParams
    /// <summary>
    /// Define the download param for all cloud utility
    /// </summary>
    [Serializable]
    public class DownloadParams : ScanParams
    {
        /// <summary>
        /// Throttlingkbps and ThrottlingPercentage are not in the default block, so they stay 0
        /// unless a throttle constructor sets them. The p_ThrottlingBPS argument is stored here
        /// unchanged.
        /// </summary>
        public long Throttlingkbps;
        public float ThrottlingPercentage;
        public bool DownloadOnlyHeaders;
        public string FromFilterDate;
        public string ToFilterDate;

        public bool IsUseTimeSloatThrottleList;
        /// <summary>
        /// Each entry carries its own start, end and limits for one time slot. The list starts null
        /// with IsUseTimeSloatThrottleList false, and no constructor takes it, so callers assign
        /// both.
        /// </summary>
        public ThrottleOptions[] ThrottleValueList;

        public bool IsDeleteTheServerMails;
        /// <summary>
        /// The only flag in this class that defaults to true.
        /// </summary>
        public bool IsDownloadAll_MAIL;
        public bool IsIncludeFolders;
        /// <summary>
        /// Both this and IncludeFoldrList are untyped ArrayLists, so their element type is whatever
        /// the caller stores. Both start null.
        /// </summary>
        public ArrayList UserList;
        public string Domain;
        public DocumentFormat DocumentFormat;
        public System.Collections.ArrayList IncludeFoldrList;

        public Int64 StartOffset;
        public Int64 EndOffset;
        public bool ReadSharedFolder;

        public bool ReadMetaData;
        public bool ReadPermissions;

        public bool IncrementalReading;
        /// <summary>
        /// Starts null with IncrementalReading false, and no constructor takes either, so callers
        /// set both directly.
        /// </summary>
        public DataTable MigratedItemsTable;

        public POCParam POCParamObject;


        /// <summary>
        /// Default Constructor
        /// </summary>
        public DownloadParams()
        {
            // This block is repeated at the start of every constructor. The order matters because
            // arguments are copied afterwards and must overwrite these values, as
            // DownloadOnlyHeaders does.
            DownloadOnlyHeaders = false;
            FromFilterDate = string.Empty;
            ToFilterDate = string.Empty;
            IsUseTimeSloatThrottleList = false;
            ThrottleValueList = null;

            IsDeleteTheServerMails = false;
            IsDownloadAll_MAIL = true;
            IsIncludeFolders = false;
            UserList = null;
            Domain = string.Empty;
            // Written with this. because the field has the same name as its type, DocumentFormat.
            this.DocumentFormat = null;
            IncludeFoldrList = null;
            StartOffset = 0;
            EndOffset = 0;
            ReadSharedFolder = false;
            ReadMetaData = false;
            ReadPermissions = false;

            IncrementalReading = false;
            MigratedItemsTable = null;
            POCParamObject = null;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="p_ThrottlingBPS">Throttling BPS</param>
        /// <param name="p_ThrottlingPercentage">Throttling Percentage</param>
        /// <param name="p_DownloadOnlyHeaders">Only Header Check</param>
        public DownloadParams(long p_ThrottlingBPS, float p_ThrottlingPercentage, bool p_DownloadOnlyHeaders)
        {
            DownloadOnlyHeaders = false;
            FromFilterDate = string.Empty;
            ToFilterDate = string.Empty;
            IsUseTimeSloatThrottleList = false;
            ThrottleValueList = null;

            IsDeleteTheServerMails = false;
            IsDownloadAll_MAIL = true;
            IsIncludeFolders = false;
            UserList = null;
            Domain = string.Empty;
            this.DocumentFormat = null;
            IncludeFoldrList = null;
            StartOffset = 0;
            EndOffset = 0;
            ReadSharedFolder = false;
            ReadMetaData = false;
            ReadPermissions = false;

            IncrementalReading = false;
            MigratedItemsTable = null;
            POCParamObject = null;
            // Arguments are applied after the defaults. For example, new DownloadParams(512, 50f,
            // true) ends with Throttlingkbps 512, ThrottlingPercentage 50 and DownloadOnlyHeaders
            // true, with every other field as in the default constructor.
            Throttlingkbps = p_ThrottlingBPS;
            ThrottlingPercentage = p_ThrottlingPercentage;
            DownloadOnlyHeaders = p_DownloadOnlyHeaders;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="p_ThrottlingBPS">Throttling BPS</param>
        /// <param name="p_ThrottlingPercentage">Throttling Percentage</param>
        /// <param name="p_DownloadOnlyHeaders">Only Header Check</param>
        /// <param name="p_FromFilterDate">From Filter Date</param>
        /// <param name="p_ToFilterDate">To Filter Date</param>
        public DownloadParams(long p_ThrottlingBPS, float p_ThrottlingPercentage, bool p_DownloadOnlyHeaders, string p_FromFilterDate, string p_ToFilterDate)
        {
            DownloadOnlyHeaders = false;
            FromFilterDate = string.Empty;
            ToFilterDate = string.Empty;
            IsUseTimeSloatThrottleList = false;
            ThrottleValueList = null;

            IsDeleteTheServerMails = false;
            IsDownloadAll_MAIL = true;
            IsIncludeFolders = false;
            UserList = null;
            Domain = string.Empty;
            this.DocumentFormat = null;
            IncludeFoldrList = null;
            StartOffset = 0;
            EndOffset = 0;
            ReadSharedFolder = false;
            ReadMetaData = false;
            ReadPermissions = false;

            IncrementalReading = false;
            MigratedItemsTable = null;
            POCParamObject = null;
            Throttlingkbps = p_ThrottlingBPS;
            ThrottlingPercentage = p_ThrottlingPercentage;
            DownloadOnlyHeaders = p_DownloadOnlyHeaders;
            // Passing null here replaces the empty-string default with null.
            FromFilterDate = p_FromFilterDate;
            ToFilterDate = p_ToFilterDate;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="p_ThrottlingBPS">Throttling BPS</param>
        /// <param name="p_ThrottlingPercentage">Throttling Percentage</param>
        /// <param name="p_DownloadOnlyHeaders">Only Header Check</param>
        /// <param name="p_FromFilterDate">From Filter Date</param>
        /// <param name="p_ToFilterDate">To Filter Date</param>
        /// <param name="p_UserList">User List in the Organization</param>
        /// <param name="p_DocFormat">Document Format</param>
        /// <param name="p_demolimit">Item download limit</param>
        public DownloadParams(long p_ThrottlingBPS, float p_ThrottlingPercentage, bool p_DownloadOnlyHeaders, string p_FromFilterDate, string p_ToFilterDate,
            ArrayList p_UserList, DocumentFormat p_DocFormat, ItemDownloadlimit p_demolimit)
        {
            DownloadOnlyHeaders = false;
            FromFilterDate = string.Empty;
            ToFilterDate = string.Empty;
            IsUseTimeSloatThrottleList = false;
            ThrottleValueList = null;

            IsDeleteTheServerMails = false;
            IsDownloadAll_MAIL = true;
            IsIncludeFolders = false;
            UserList = null;
            Domain = string.Empty;
            this.DocumentFormat = null;
            IncludeFoldrList = null;
            StartOffset = 0;
            EndOffset = 0;
            ReadSharedFolder = false;
            ReadMetaData = false;
            ReadPermissions = false;

            IncrementalReading = false;
            MigratedItemsTable = null;
            POCParamObject = null;
            Throttlingkbps = p_ThrottlingBPS;
            ThrottlingPercentage = p_ThrottlingPercentage;
            DownloadOnlyHeaders = p_DownloadOnlyHeaders;
            FromFilterDate = p_FromFilterDate;
            ToFilterDate = p_ToFilterDate;
            // The list, the format object and the limits object are stored by reference, so later
            // changes the caller makes to them also appear in this object.
            UserList = p_UserList;
            this.DocumentFormat = p_DocFormat;
            // demolimit is not declared in this class, so it comes from the base chain. Only this
            // constructor sets it.
            demolimit = p_demolimit;
        }
    }
    #endregion

    #region ThrottleOptions
    /// <summary>
    /// Throttle values for a time slot
    /// </summary>
    [Serializable]
    public class ThrottleOptions
    {
        /// <summary>
        /// Plain fields with no constructor. Any ordering between StartTime and EndTime is left to
        /// the code that reads the slot.
        /// </summary>
        public DateTime StartTime;
        public DateTime EndTime;
        public long Throttlingkbps;
        public float ThrottlingPercentage;
    }
    #endregion

    #region DocumentFormat
    /// <summary>
    /// Allow only the selected documnent format in the organisation.
    /// </summary>
    [Serializable]
    public class DocumentFormat
    {
        /// <summary>
        /// Every format field starts null and is stored as given.
        /// </summary>
        public string DefaultFormat;
        public string PresentationFormat;
        public string PDFFormat;
        public string DrawingFormat;
        public string SpreadsheetFormat;
        public string DocFormat;

        public DocumentFormat()
        {
            DefaultFormat = null;
            PresentationFormat = null;
            PDFFormat = null;
            DrawingFormat = null;
            SpreadsheetFormat = null;
            DocFormat = null;
        }
    }
    #endregion

    #region ItemDownloadlimit 
    /// <summary>
    /// Maintains the Item Download limit This will be used in demo license
    /// </summary>
    [Serializable]
    public class ItemDownloadlimit
    {
        /// <summary>
        /// One counter per item kind plus a per-folder counter, all set to 0 by the constructor.
        /// </summary>
        public int Maildemolimit;
        public int Contactdemolimit;
        public int Docdemolimit;
        public int Calendardemolimit;
        public int Taskdemolimit;
        public int Journaldemolimit;
        public int Perfolderdemolimit;

        public ItemDownloadlimit()
        {
            Maildemolimit = 0;
            Contactdemolimit = 0;
            Docdemolimit = 0;
            Calendardemolimit = 0;
            Taskdemolimit = 0;
            Journaldemolimit = 0;
            Perfolderdemolimit = 0;
        }
    }
    #endregion

    #region SharepointDownloadParams
    /// <summary>
    /// Defines the download param for Sharepoint utility
    /// </summary>
    [Serializable]
    public class SPDownloadParam : DownloadParams
    {
        public bool ReadVersions;
        public bool ReadSubSites;
        public bool ReadDocLib;
        public bool ReadList;
        public bool ReadWebPages;
        public bool ReadAnnoucement;
        /// <summary>
        /// optional
        /// </summary>
        public uint VersionNumbers;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SPDownloadParam()
        {
            // The implicit base() call runs the DownloadParams defaults first, then these
            // SharePoint switches apply: versions off, and sub-sites, libraries, lists, pages and
            // announcements on. VersionNumbers is not set, so it stays 0.
            ReadVersions = false;
            ReadSubSites = true;
            ReadDocLib = true;
            ReadList = true;
            ReadWebPages = true;
            ReadAnnoucement = true;
        }
    }
    #endregion
}
