using System;
using System.Collections;

namespace TORTEZA.MailExaminerCommon
{
    #region Create Param for Create Utility
    /// <summary>
    /// Define the common Create parameter for all utitlity
    /// </summary>
    [Serializable]
    public class CreateParam
    {
        /// <summary>
        /// Source Path (Current PST, Last Session, Filter , Recovery)
        /// </summary>
        public string m_strSourcePath;
        /// <summary>
        /// Destination Path (Current pst , other pst, Last Session, Filter, Migration)
        /// </summary>
        public string m_strDestinationPath;
        /// <summary>
        /// File Type Add * eg *.pst
        /// </summary>
        public string m_strFileType;
        /// <summary>
        /// Serialisation File path, to save the selection path from GUI to the utility.
        /// </summary>
        public string m_strDeSerialiseFilePath;
        /// <summary>
        /// This parameter contains the session information. Eg Postgres or SQL sessiion
        /// </summary>
        public System.Object m_objSession;
        /// <summary>
        /// This parameter contain the user Name, Only used for LMH report
        /// </summary>
        public string UserName;
        /// <summary>
        /// This Extra file path can be used for various query  based utility
        /// </summary>
        public ArrayList m_ExtraFilesPath;
        /// <summary>
        /// This object will contain the file object supported by various utility
        /// </summary>
        public object m_objFileObject;
        /// <summary>
        /// this property defines the IsDemoVersion or not, Useful for limiting EDSv18.5
        /// </summary>
        public bool m_IsDemoVersion;
        /// <summary>
        /// This parameter to identify object which reads from.
        /// </summary>
        public Guid m_ParentWrapperReaderID;
        /// <summary>
        /// this property receives the IPAddress , is used for services.
        /// </summary>
        public string m_IPAddress;
        /// <summary>
        /// this property receives the Port No, is used for services.
        /// </summary>
        public string m_PortNo;
        /// <summary>
        /// Use for service Password
        /// </summary>
        public string m_strPassword;
        /// <summary>
        /// Default Constructor
        /// </summary>
        public CreateParam()
        {
            // The default constructor leaves every path, session and service field null. Only the
            // demo flag is set explicitly.
            m_IsDemoVersion = false;
        }

        /// <summary>
        /// Construct the CreateParam
        /// </summary>
        /// <param name="p_strSourcePath">Respective Source Path</param>
        /// <param name="p_strDestinationPath">Respective Destination Path</param>
        /// <param name="p_strFileType">FileType</param>
        /// <param name="p_strDeSerialiseFilePath">Serialisation File path</param>
        public CreateParam(string p_strSourcePath, string p_strDestinationPath, string p_strFileType, string p_strDeSerialiseFilePath)
        {
            // Each overload sets one more field than the one before it. Fields the overload does
            // not take stay null.
            m_IsDemoVersion = false;
            m_strSourcePath = p_strSourcePath;
            m_strDestinationPath = p_strDestinationPath;
            m_strFileType = p_strFileType;
            m_strDeSerialiseFilePath = p_strDeSerialiseFilePath;
        }

        /// <summary>
        /// Construct the CreateParam
        /// </summary>
        /// <param name="p_strSourcePath">Respective Source Path</param>
        /// <param name="p_strDestinationPath">Respective Destination Path</param>
        /// <param name="p_strFileType">FileType</param>
        /// <param name="p_strDeSerialiseFilePath">Serialisation File path</param>
        /// <param name="p_objSession">Session</param>
        public CreateParam(string p_strSourcePath, string p_strDestinationPath, string p_strFileType, string p_strDeSerialiseFilePath, object p_objSession)
        {
            m_IsDemoVersion = false;
            m_strSourcePath = p_strSourcePath;
            m_strDestinationPath = p_strDestinationPath;
            m_strFileType = p_strFileType;
            m_strDeSerialiseFilePath = p_strDeSerialiseFilePath;
            // The session is stored as the object reference that was passed in. This class does
            // not open or close it.
            m_objSession = p_objSession;
        }

        /// <summary>
        /// Construct the CreateParam
        /// </summary>
        /// <param name="p_strSourcePath">Respective Source Path</param>
        /// <param name="p_strDestinationPath">Respective Destination Path</param>
        /// <param name="p_strFileType">FileType</param>
        /// <param name="p_strDeSerialiseFilePath">Serialisation File path</param>
        /// <param name="p_sUserName">UserName(Useful for LMH Report Only)</param>
        public CreateParam(string p_strSourcePath, string p_strDestinationPath, string p_strFileType, string p_strDeSerialiseFilePath, string p_sUserName)
        {
            m_IsDemoVersion = false;
            m_strSourcePath = p_strSourcePath;
            m_strDestinationPath = p_strDestinationPath;
            m_strFileType = p_strFileType;
            m_strDeSerialiseFilePath = p_strDeSerialiseFilePath;
            UserName = p_sUserName;
        }

        /// <summary>
        /// Construct the CreateParam
        /// </summary>
        /// <param name="p_strSourcePath">Respective Source Path</param>
        /// <param name="p_strDestinationPath">Respective Destination Path</param>
        /// <param name="p_strFileType">FileType</param>
        /// <param name="p_strDeSerialiseFilePath">Serialisation File path</param>
        /// <param name="p_sUserName">UserName(Useful for LMH Report Only)</param>
        /// <param name="p_ExtraFilePath">ExtraFilePath()</param>
        public CreateParam(string p_strSourcePath, string p_strDestinationPath, string p_strFileType, string p_strDeSerialiseFilePath, string p_sUserName, ArrayList p_ExtraFilePath)
        {
            m_IsDemoVersion = false;
            m_strSourcePath = p_strSourcePath;
            m_strDestinationPath = p_strDestinationPath;
            m_strFileType = p_strFileType;
            m_strDeSerialiseFilePath = p_strDeSerialiseFilePath;
            UserName = p_sUserName;
            // The list that was passed in is stored as is, so later changes the caller makes to it
            // are seen here too.
            m_ExtraFilesPath = p_ExtraFilePath;
        }

        /// <summary>
        /// Construct the CreateParam For the RDW
        /// </summary>
        /// <param name="p_strSourcePath">Respective Source Path</param>
        /// <param name="p_strDestinationPath">Respective Destination Path</param>
        /// <param name="p_strFileType">FileType</param>
        /// <param name="p_strDeSerialiseFilePath">Serialisation File path</param>
        /// <param name="p_sUserName">UserName(Useful for LMH Report Only)</param>
        /// <param name="p_ExtraFilePath">ExtraFilePath()</param>
        /// <param name="p_objFileObject">File Bytes()</param>
        public CreateParam(string p_strSourcePath, string p_strDestinationPath, string p_strFileType, string p_strDeSerialiseFilePath, string p_sUserName, ArrayList p_ExtraFilePath, object p_objFileObject)
        {
            m_IsDemoVersion = false;
            m_strSourcePath = p_strSourcePath;
            m_strDestinationPath = p_strDestinationPath;
            m_strFileType = p_strFileType;
            m_strDeSerialiseFilePath = p_strDeSerialiseFilePath;
            UserName = p_sUserName;
            m_ExtraFilesPath = p_ExtraFilePath;
            // Stored as a plain object. Its real type is agreed between the caller and the utility
            // that reads it.
            m_objFileObject = p_objFileObject;
        }
    }
    #endregion

    #region EDBCreateParam Class
    /// <summary>
    /// Create Param for EDB Utility
    /// </summary>
    public class EDBCreateParam : CreateParam
    {
        /// <summary>
        /// Not set by any constructor, so it stays null until a caller assigns it.
        /// </summary>
        public string m_stmFilePath;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public EDBCreateParam()
            : base()
        { }

        /// <summary>
        /// Construct the CreateParam
        /// </summary>
        /// <param name="p_strSourcePath">Respective Source Path</param>
        /// <param name="p_strDestinationPath">Respective Destination Path</param>
        /// <param name="p_strFileType">FileType</param>
        /// <param name="p_strDeSerialiseFilePath">Serialisation File path</param>
        public EDBCreateParam(string p_strSourcePath, string p_strDestinationPath, string p_strFileType, string p_strDeSerialiseFilePath)
            : base(p_strSourcePath, p_strDestinationPath, p_strFileType, p_strDeSerialiseFilePath)
        { }

        /// <summary>
        /// Construct the CreateParam
        /// </summary>
        /// <param name="p_strSourcePath">Respective Source Path</param>
        /// <param name="p_strDestinationPath">Respective Destination Path</param>
        /// <param name="p_strFileType">FileType</param>
        /// <param name="p_strDeSerialiseFilePath">Serialisation File path</param>
        /// <param name="p_objSession">Session</param>
        public EDBCreateParam(string p_strSourcePath, string p_strDestinationPath, string p_strFileType, string p_strDeSerialiseFilePath, Object p_objSession)
            : base(p_strSourcePath, p_strDestinationPath, p_strFileType, p_strDeSerialiseFilePath, p_objSession)
        { }

        /// <summary>
        /// Construct the CreateParam
        /// </summary>
        /// <param name="p_strSourcePath">Respective Source Path</param>
        /// <param name="p_strDestinationPath">Respective Destination Path</param>
        /// <param name="p_strFileType">FileType</param>
        /// <param name="p_strDeSerialiseFilePath">Serialisation File path</param>
        /// <param name="p_sUserName">UserName(Useful for LMH Report Only)</param>
        public EDBCreateParam(string p_strSourcePath, string p_strDestinationPath, string p_strFileType, string p_strDeSerialiseFilePath, string p_sUserName)
            : base(p_strSourcePath, p_strDestinationPath, p_strFileType, p_strDeSerialiseFilePath, p_sUserName)
        { }
    }
    #endregion

    #region Cloud CreateParam
    /// <summary>
    /// Create param for app based cloud utilities
    /// </summary>
    [Serializable]
    public class CreateCloudParams : CreateParam
    {
        /// <summary>
        /// Every constructor of this class chains to the parameterless CreateParam. Base paths and
        /// session therefore stay null here, and m_IsDemoVersion stays false.
        /// </summary>
        public string Password;
        public string HostName;
        /// <summary>
        /// No constructor of this class sets a default, so it stays 0 unless the port overloads
        /// supply it.
        /// </summary>
        public int PortNumber;
        public string ConsumerKey;
        public string ConsumerSecretKey;
        /// <summary>
        /// 0 is the default for the pause, resume and thread counts. Only the three-int overload
        /// sets them.
        /// </summary>
        public int PauseReadingCount;
        public int ResumeReadingCount;
        public int UserThreadCount;
        public ExchangeVersion ExchangeVersion;
        public string MailbxNmOrImpersontedMailID;
        public string ServerNameOrIP;
        public bool UseImpersonation;
        public string Domain;

        public string TokenPath;
        public string SamAccountName;

        /// <summary>
        /// This byte[] contains the chunk data. Any utility which requires to write the data into production need to use this
        /// </summary>
        public byte[] FileData;
        
        /// <summary>
        /// ChunkIndex and the two offsets describe where FileData falls in a larger item. All start
        /// at 0 with FileData null.
        /// </summary>
        public int ChunkIndex;
        public long OffsetFrom;
        public long OffsetTo;


        public string UniqueDocId;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CreateCloudParams()
        {
            // Strings start empty rather than null, so they can be compared or concatenated
            // without a null check.
            Password = string.Empty;
            HostName = string.Empty;
            ConsumerKey = string.Empty;
            ConsumerSecretKey = string.Empty;
            PauseReadingCount = 0;
            ResumeReadingCount = 0;
            UserThreadCount = 0;

            FileData = null;
            ChunkIndex = 0;
            OffsetFrom = 0;
            OffsetTo = 0;


            UniqueDocId = null;
        }

        /// <summary>
        /// Construcor for O365 and Office Cloud utilities
        /// </summary>
        /// <param name="p_Password">password</param>
        /// <param name="p_HostName">Hostname</param>
        /// <param name="p_PortNumber">portnumber</param>
        public CreateCloudParams(string p_Password, string p_HostName, int p_PortNumber)
        {
            // The full default reset comes first and the arguments are assigned afterwards.
            // Reordering these lines would let the reset overwrite the arguments.
            Password = string.Empty;
            HostName = string.Empty;
            ConsumerKey = string.Empty;
            ConsumerSecretKey = string.Empty;
            PauseReadingCount = 0;
            ResumeReadingCount = 0;
            UserThreadCount = 0;

            FileData = null;
            ChunkIndex = 0;
            OffsetFrom = 0;
            OffsetTo = 0;


            UniqueDocId = null;


            // Assigned last so the values passed in replace the empty defaults set above.
            Password = p_Password;
            HostName = p_HostName;
            PortNumber = p_PortNumber;
        }

        /// <summary>
        /// Constructor for O365 and Office Cloud Utilities
        /// </summary>
        /// <param name="p_Password"></param>
        /// <param name="p_HostName"></param>
        /// <param name="p_PortNumber"></param>
        /// <param name="p_ConsumerKey"></param>
        /// <param name="p_ConsumerSecretKey"></param>
        public CreateCloudParams(string p_Password, string p_HostName, int p_PortNumber, string p_ConsumerKey, string p_ConsumerSecretKey)
        {
            // Same reset-then-assign order as the three-argument overload, with the consumer keys
            // added.
            Password = string.Empty;
            HostName = string.Empty;
            ConsumerKey = string.Empty;
            ConsumerSecretKey = string.Empty;
            PauseReadingCount = 0;
            ResumeReadingCount = 0;
            UserThreadCount = 0;

            FileData = null;
            ChunkIndex = 0;
            OffsetFrom = 0;
            OffsetTo = 0;


            UniqueDocId = null;
            Password = p_Password;
            HostName = p_HostName;
            PortNumber = p_PortNumber;
            ConsumerKey = p_ConsumerKey;
            ConsumerSecretKey = p_ConsumerSecretKey;
        }

        /// <summary>
        /// Constructor for O365 and Office Cloud Utilities
        /// </summary>
        /// <param name="p_PauseReadingCount"></param>
        /// <param name="p_ResumeReadingCount"></param>
        /// <param name="p_UserThreadCount"></param>
        public CreateCloudParams(int p_PauseReadingCount, int p_ResumeReadingCount, int p_UserThreadCount)
        {
            // The counts are reset first and then replaced by the arguments. The login fields stay
            // empty.
            Password = string.Empty;
            HostName = string.Empty;
            ConsumerKey = string.Empty;
            ConsumerSecretKey = string.Empty;
            PauseReadingCount = 0;
            ResumeReadingCount = 0;
            UserThreadCount = 0;

            FileData = null;
            ChunkIndex = 0;
            OffsetFrom = 0;
            OffsetTo = 0;


            UniqueDocId = null;
            PauseReadingCount = p_PauseReadingCount;
            ResumeReadingCount = p_ResumeReadingCount;
            UserThreadCount = p_UserThreadCount;
        }
    }

    /// <summary>
    /// Create params for the user management utility
    /// </summary>
    public class CreateUserManagementParams
    {
    }

    /// <summary>
    /// Create Param for the O365 Utility
    /// </summary>
    public class O365CreateParams : CreateCloudParams
    {
        /// <summary>
        /// The implicit base() call applies the CreateCloudParams defaults before these fields are
        /// set.
        /// </summary>
        public string o365AdminID;
        public string O365AdminPassword;
        public bool userImpersonation;
        public long DownloadDataChunkSize;
        public long UploadDataChunkSize;
        public System.Collections.Generic.List<string> o365UserList;


        public O365CreateParams()
        {
            o365AdminID = null;
            O365AdminPassword = null;
            // Impersonation is on unless a caller turns it off.
            userImpersonation = true;
            // A chunk size of 0 is the unset value. The meaning of 0 is left to the reading code.
            DownloadDataChunkSize = 0;
            UploadDataChunkSize = 0;
            o365UserList = null;
        }

        /// <summary>
        /// Resets to the defaults and then applies the arguments. The chunk sizes stay 0.
        /// </summary>
        public O365CreateParams(string p_AdminID, string p_AdminPassword, bool puserImpersonation, System.Collections.Generic.List<string> po365UserList)
        {
            o365AdminID = null;
            O365AdminPassword = null;
            userImpersonation = true;
            DownloadDataChunkSize = 0;
            UploadDataChunkSize = 0;
            o365UserList = null;
            o365AdminID = p_AdminID;
            O365AdminPassword = p_AdminPassword;
            userImpersonation = puserImpersonation;
            // The list that was passed in is stored as is, not copied.
            o365UserList = po365UserList;
        }
    }
    #endregion

    #region NSFCreateParam Class
    /// <summary>
    /// Create Param for NSF Utility
    /// </summary>
    public class NSFCreateParam : CreateParam
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public NSFCreateParam()
        {
            // Off by default, so the source is taken as a local NSF unless set otherwise.
            IsDominoServer = false;
        }

        public bool IsDominoServer;
        /// <summary>
        /// The server name and client password are only set by the three-argument constructor.
        /// </summary>
        public string DominoSereverName;
        public string DominoClientPassword;

        /// <summary>
        /// Construct the CreateParam
        /// </summary>
        /// <param name="p_ISDominoServer"></param>
        /// <param name="p_DominoServerName"></param>
        /// <param name="p_DominoClientPassword"></param>
        public NSFCreateParam(bool p_ISDominoServer, string p_DominoServerName, string p_DominoClientPassword)
        {
            IsDominoServer = false;
            // The reset just above is overwritten straight away by the argument.
            IsDominoServer = p_ISDominoServer;
            DominoSereverName = p_DominoServerName;
            DominoClientPassword = p_DominoClientPassword;
        }
    }
    #endregion
}
