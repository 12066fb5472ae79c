/*
 * Builds the mailbox and folder objects for a mail source path, which is either a directory or a
 * single file, and reports them to subscribers through events. Each constructor first resets every
 * field and throws unless the key equals one fixed string. It then either starts fresh with a new
 * reader GUID or restores saved progress through DeSerialize. RaiseMailBoxFoundEvent must run
 * before GetNewFolder or GetNewFolder_parent, because each folder copies its mailbox ID, mailbox
 * name and parent ID from the m_objMailbox it creates. Errors inside these helpers are logged and
 * returned as false or null instead of thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;
using ProtoBuf;

	namespace TORTEZA.DBXReader
	{

		#region Mailanalyser

		[ProtoContract]
		internal partial class MailAnalyser : IReader2, IReader
		{
			#region Instance Variables
			#region Private
			/// <summary>
			/// Class label passed as the first argument of every LogInfo and LogError call in these
			/// methods.
			/// </summary>
			private string CLASS_NAME = "TORTEZA.DbxEngine.MailAnalyser";
			/// <summary>
			/// Static, so one logger is shared by every MailAnalyser instance; nothing here assigns
			/// it.
			/// </summary>
			public static Logger.ExceptionLogger m_objLogFile ;
			/// <summary>
			/// Protobuf tag 2. RaiseMailBoxFoundEvent sets it, and both folder builders read its ID
			/// and name, so it must be set before they are called.
			/// </summary>
			[ProtoMember(2)]
			private Mailbox m_objMailbox;
			/// <summary>
			/// Both folder builders create this dictionary when it is still null, but neither of
			/// them adds entries to it.
			/// </summary>
			private Dictionary<string,FolderInfo> m_objFolder;
			private Folder m_objFolderobject;
			private uint m_uiSuccessMailCnt;
			private uint m_uiSuccessAttachmentCnt;
			private long m_FileSize;
			/// <summary>
			/// Reset to false by every constructor, and again by init.
			/// </summary>
			private bool m_bStopProcess = false;
			private int m_iPercentage = 0;
			private int m_iSearchObjectsTotal = 0;
			private bool m_ThreadScanCompleted = false;
			private bool m_bPause = false;
			private ScanType m_objScanType;
			/// <summary>
			/// Protobuf tag 13; each constructor clears it to null.
			/// </summary>
			[ProtoMember(13)]
			private FolderID f_folderId;
			private ArrayList allDBXfiles = new ArrayList();
			private FileInfo f_fileInfo = null;
			private long totalFileSize = 0;
			#endregion
			private ArrayList m_objListOfInvalideFileExtention = new ArrayList();
			private ArrayList m_objLstFiles = null;
			private ArrayList m_objLstFolders = null;

	#endregion

			#region Properties
			/// <summary>
			/// Protobuf tag 1, holding a list of advanceobject values per string key; the
			/// constructors leave it at its default of null.
			/// </summary>
			[ProtoMember(1)]
			private Dictionary<string, List<advanceobject>> m_allNormalObjects;
			internal bool m_blIsDemoVersion = false;
			private string parent_name = string.Empty;
			/// <summary>
			/// Source of the mailbox, which is a directory or one file. RaiseMailBoxFoundEvent
			/// derives the mailbox name from it, and the deserializing constructor fills it from
			/// the saved parameters.
			/// </summary>
			public string m_strSrcFilePath
			{
				get
				{
					return strSrcFilePath;
				}
				set
				{
					strSrcFilePath = value;
				}
			}

			/// <summary>
			/// Destination folder, backed by strDestFolderPath, which starts as the empty string.
			/// </summary>
			public string m_strDestFolderPath
			{
				get
				{
					return strDestFolderPath;
				}
				set
				{
					strDestFolderPath = value;
				}
			}
			public System.Threading.ManualResetEvent mainThread = null;

			/// <summary>
			/// Every constructor replaces the null backing field with a new empty ArrayList, so
			/// after construction callers can add to it without a null check.
			/// </summary>
			public ArrayList LstFiles
			{
				get
				{
					return m_objLstFiles;
				}
				set
				{
					m_objLstFiles = value;
				}
			}
			public ArrayList LstFolders
			{
				get
				{
					return m_objLstFolders;
				}
				set
				{
					m_objLstFolders = value;
				}
			}

			/// <summary>
			/// Protobuf tag 10. init creates it empty, so the key-only constructor, which skips
			/// init, leaves it null.
			/// </summary>
			[ProtoMember(10)]
			private Dictionary<string, MailInfo> m_allMailsInfo;

			/// <summary>
			/// Mail lists grouped by a string key; every constructor starts it empty.
			/// </summary>
			Dictionary<string, List<Mail>> m_DictOfMailObj = new Dictionary<string,List<Mail>>();

			private bool isHelperLogEnabled = false;

			private ManualResetEvent m_QueueEnqueueResumeEvent = null;

			/// <summary>
			/// String-to-flag map that every constructor empties.
			/// </summary>
			private Dictionary<string, bool> serliazed_data_dictonary = new Dictionary<string, bool>();

			#region IReader Interface Properties

			/// <summary>
			/// IReader property backed by m_objScannedFolder, which no constructor assigns, so it
			/// reads null until it is set.
			/// </summary>
			public Dictionary<string, FolderObject> ScannedFolderList
			{
				get
				{
					return m_objScannedFolder;
				}
				set
				{
					m_objScannedFolder = value;
				}
			}

			/// <summary>
			/// Maps folder path strings to Folder objects; each constructor installs a new empty
			/// dictionary.
			/// </summary>
			public Dictionary<string, Folder> FoldrPathToIDMap
			{
				get
				{
					return m_objFoldrPathToIDMap;
				}
				set
				{
					m_objFoldrPathToIDMap = value;
				}
			}


			#endregion

			#endregion

		#region Events
		/// <summary>
		/// Each event forwards add and remove to a private delegate field declared at the end of
		/// the class. A field with no subscribers is null, so raising code must check it first, as
		/// RaiseMailBoxFoundEvent does.
		/// </summary>
		public event MailboxFound eGetMailbox
		{
			add { mailboxFoundHandler += value; }
			remove { mailboxFoundHandler -= value; }
		}
		public event FolderFound eGetFolder
		{
			add { folderFoundHandler += value; }
			remove { folderFoundHandler -= value; }
		}
		public event MailFound eGetMail
		{
			add { mailFoundCallback += value; }
			remove { mailFoundCallback -= value; }
		}
		public event AttachmentFound eGetAttachment
		{
			add { attachmentFoundCallback += value; }
			remove { attachmentFoundCallback -= value; }
		}
		public event UpdatePercentage eGetPercentage
		{
			add { onUpdatePercentage += value; }
			remove { onUpdatePercentage -= value; }
		}
		public event FolderItemsCompletion eFolderItemsCompletion
		{
			add { folderItemsCompletionHandler += value; }
			remove { folderItemsCompletionHandler -= value; }
		}

		#endregion
		#region Methods
		/// <summary>
		/// Stamped into m_strReaderID of every mailbox this reader creates; the setter lets a
		/// restored reader keep its earlier id.
		/// </summary>
		public Guid m_ReaderGuid
		{
			get
			{
				return ReaderGuid;
			}
			set
			{
				ReaderGuid = value;
			}
		}

		#region Private
		/// <summary>
		/// Clears the stop flag, draws a new ReaderGuid and starts an empty m_allMailsInfo. The
		/// fresh and deserializing constructors call it before DeSerialize, so anything DeSerialize
		/// restores overwrites these values. Exceptions are logged, not thrown.
		/// </summary>
		private void init()
		{
			const string f_strMethodName = "init";
			try
			{
				LogInfo(CLASS_NAME, f_strMethodName, "Start");
				m_bStopProcess = false;
				ReaderGuid = Guid.NewGuid();
				m_allMailsInfo = new Dictionary<string, MailInfo>();

			}
			catch (Exception ex)
			{
				LogError(CLASS_NAME, f_strMethodName, ex);
			}
			finally
			{
				LogInfo(CLASS_NAME, f_strMethodName, "END");
			}
		}

		#region RaiseMailBoxFoundEvent
		/// <summary>
		/// This function Raised the Mail box found event
		/// </summary>
		private bool RaiseMailBoxFoundEvent()
		{
			// The mailbox name comes from the source path: a directory gives its own name, and a
			// file gives its name without extension. For example, C:\Data\Store gives Store and
			// C:\Data\Inbox.dbx gives Inbox. Returns false for an empty path, for a path that is
			// neither a directory nor a file, and for an empty name. On success it replaces
			// m_objMailbox, giving it this reader's GUID and a fresh mailbox GUID, and notifies
			// the subscribers.
			const string f_strMethodName = "RaiseMailBoxFoundEvent";
			bool f_bResult = false;
			string f_strMailBoxName = string.Empty;
			string f_strSourcePath = m_strSrcFilePath;

			try
			{
				LogInfo(CLASS_NAME, f_strMethodName, "Start");
				if (String.IsNullOrEmpty(f_strSourcePath))
					return false;
				if (System.IO.Directory.Exists(f_strSourcePath))
				{
					f_bResult = true;
					f_strMailBoxName = new System.IO.DirectoryInfo(f_strSourcePath).Name;
				}
				else
				{
					if (System.IO.File.Exists(f_strSourcePath))
					{
						System.IO.FileAttributes fa = System.IO.File.GetAttributes(f_strSourcePath);
						if ((fa & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory)
						{
							f_strMailBoxName = System.IO.Path.GetFileNameWithoutExtension(f_strSourcePath);
						}
						else
							f_strMailBoxName = System.IO.Path.GetDirectoryName(f_strSourcePath);
					}
					else // invalid mailbox
						return false;
				}

				// A file named only .dbx yields an empty name from GetFileNameWithoutExtension and
				// ends here with false.
				if (string.IsNullOrEmpty(f_strMailBoxName))
					return false;
				m_objMailbox = new Mailbox();
				m_objMailbox.m_objMailboxID = new SysMessagingItems.MailboxID();
				m_objMailbox.m_objMailboxID.m_strReaderID = m_ReaderGuid.ToString();
				m_objMailbox.m_objMailboxID.m_strMailboxID = Guid.NewGuid().ToString();
				m_objMailbox.m_strMailboxName = f_strMailBoxName;
				// Subscribers run on the calling thread before true is returned. If a handler
				// throws, the catch logs it and the method returns false, although m_objMailbox
				// has already been replaced.
				if (mailboxFoundHandler != null)
					mailboxFoundHandler.Invoke(m_objMailbox);
				f_strMailBoxName = null;
				f_strSourcePath = null;
				return true;
			}
			catch (Exception ex)
			{
				LogError(CLASS_NAME, f_strMethodName, ex);
			}
			finally
			{
				f_strMailBoxName = null;
				f_strSourcePath = null;
				LogInfo(CLASS_NAME, f_strMethodName, "END");
			}
			return false;
		}
		/// <summary>
		/// This function Raised the Mail box found event
		/// </summary>
		private bool RaiseMailBoxFoundForMaintainHierarchyEvent()
		{
			// Follows the same steps as RaiseMailBoxFoundEvent, with the same naming rules, the
			// same new Mailbox with a fresh mailbox GUID, the same handler call and the same false
			// results.
			const string f_strMethodName = "RaiseMailBoxFoundEvent";
			bool f_bResult = false;
			string f_strMailBoxName = string.Empty;
			string f_strSourcePath = m_strSrcFilePath;

			try
			{
				LogInfo(CLASS_NAME, f_strMethodName, "Start");
				if (String.IsNullOrEmpty(f_strSourcePath))
					return false;
				if (System.IO.Directory.Exists(f_strSourcePath))
				{
					f_bResult = true;
					f_strMailBoxName = new System.IO.DirectoryInfo(f_strSourcePath).Name;
				}
				else
				{
					if (System.IO.File.Exists(f_strSourcePath))
					{
						System.IO.FileAttributes fa = System.IO.File.GetAttributes(f_strSourcePath);
						if ((fa & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory)
						{
							f_strMailBoxName = System.IO.Path.GetFileNameWithoutExtension(f_strSourcePath);
						}
						else
							f_strMailBoxName = System.IO.Path.GetDirectoryName(f_strSourcePath);
					}
					else // invalid mailbox
						return false;
				}

				if (string.IsNullOrEmpty(f_strMailBoxName))
					return false;
				m_objMailbox = new Mailbox();
				m_objMailbox.m_objMailboxID = new SysMessagingItems.MailboxID();
				m_objMailbox.m_objMailboxID.m_strReaderID = m_ReaderGuid.ToString();
				m_objMailbox.m_objMailboxID.m_strMailboxID = Guid.NewGuid().ToString();
				m_objMailbox.m_strMailboxName = f_strMailBoxName;
				if (mailboxFoundHandler != null)
					mailboxFoundHandler.Invoke(m_objMailbox);
				f_strMailBoxName = null;
				f_strSourcePath = null;
				return true;
			}
			catch (Exception ex)
			{
				LogError(CLASS_NAME, f_strMethodName, ex);
			}
			finally
			{
				f_strMailBoxName = null;
				f_strSourcePath = null;
				LogInfo(CLASS_NAME, f_strMethodName, "END");
			}
			return false;
		}
		#endregion

		#region getLastFolderName
		/// <summary>
		/// This function returns Folder name
		/// </summary>
		private string getLastFolderName(string f_strFolderName)
		{
			// Returns the last segment of the path, so Local Folders\Inbox gives Inbox. A path
			// ending in a separator gives the empty string. Null or empty input, and any
			// exception, also yield the empty string.
			const string f_strMethodName = "getLastFolderName";
			string f_strLastFolderName = string.Empty;
			try
			{
				if (!string.IsNullOrEmpty(f_strFolderName))
				{
					f_strLastFolderName = Path.GetFileName(f_strFolderName);
				}
			}
			catch (Exception)
			{
				LogInfo(CLASS_NAME, f_strMethodName, "END");
			}
			return f_strLastFolderName;
		}
		#endregion
		#region Methods

		#region GetNewFolder
		/// <summary>
		/// Function to Create New Folder
		/// </summary>
		/// <returns>Folder object </returns>

		private Folder GetNewFolder(string p_strSourceFileName)
		{
			// Builds a folder for one existing mail file. For example, C:\Data\Inbox.dbx gives the
			// name Inbox, keeps the full file path as m_folderPath, uses type FILES, and takes the
			// mailbox ID as its parent, so the folder sits directly under the mailbox. Returns
			// null for an empty path, a missing file or an empty name. If m_objMailbox is still
			// null, the dereference throws, the error is logged and null is returned.
			const string f_strMethodName = "GetNewFolder";
			try
			{
				LogInfo(CLASS_NAME, f_strMethodName, "Start");
				string f_strSourceFileName = p_strSourceFileName;

				if (string.IsNullOrEmpty(f_strSourceFileName))
					return null;
				if (!File.Exists(f_strSourceFileName))
					return null;

				string f_strFolderName = System.IO.Path.GetFileNameWithoutExtension(f_strSourceFileName);
				if (string.IsNullOrEmpty(f_strFolderName))
					return null;
				if (m_objFolder == null)
					m_objFolder = new Dictionary<string,FolderInfo>();
				Folder f_objFolder = new Folder();
				f_objFolder.m_objFolderID = new FolderID();
				f_objFolder.m_objFolderID.m_objMailboxId = m_objMailbox.m_objMailboxID;
				f_objFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
				f_objFolder.m_strFolderName = f_strFolderName;
				if (!string.IsNullOrEmpty(f_strSourceFileName))
				{
					f_objFolder.m_folderPath = f_strSourceFileName;
				}
				f_objFolder.m_strMailboxName = m_objMailbox.m_strMailboxName;
				f_objFolder.m_FolderType = FolderType.FILES;
				f_objFolder.m_parentFolderID = m_objMailbox.m_objMailboxID.m_strMailboxID;
				f_strSourceFileName = null;
				return f_objFolder;
			}
			catch (Exception ex)
			{
				LogError(CLASS_NAME, f_strMethodName, ex);
			}
			finally
			{
				LogInfo(CLASS_NAME, f_strMethodName, "END");
			}
			return null;
		}
		#endregion
		#region GetNewFolder
		/// <summary>
		/// Function to Create New Folder
		/// </summary>
		/// <returns>Folder object </returns>

		private Folder GetNewFolder_parent(string p_strSourceFileName)
		{
			// Returns null unless getParentFolderName gives a non-empty name for the file. It then
			// applies the same checks as GetNewFolder, but stores that parent name as m_folderPath
			// and marks the folder FILES_ALIAS_PARENT. For example, Inbox.dbx whose parent name is
			// P becomes folder Inbox with path P, still parented to the mailbox ID.
			const string f_strMethodName = "GetNewFolder";
			try
			{
				LogInfo(CLASS_NAME, f_strMethodName, "Start");
				string f_strParentFolderName = getParentFolderName(p_strSourceFileName);
				if (!string.IsNullOrEmpty(f_strParentFolderName))
				{
					string f_strSourceFileName = p_strSourceFileName;

					if (string.IsNullOrEmpty(f_strSourceFileName))
						return null;
					if (!File.Exists(f_strSourceFileName))
						return null;

					string f_strFolderName = System.IO.Path.GetFileNameWithoutExtension(f_strSourceFileName);
					if (string.IsNullOrEmpty(f_strFolderName))
						return null;
					if (m_objFolder == null)
						m_objFolder = new Dictionary<string,FolderInfo>();
					Folder f_objFolder = new Folder();
					f_objFolder.m_objFolderID = new FolderID();
					f_objFolder.m_objFolderID.m_objMailboxId = m_objMailbox.m_objMailboxID;
					f_objFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
					string parentFolderName = new DirectoryInfo(f_strParentFolderName).Name;
					f_objFolder.m_strFolderName = f_strFolderName;
					if (!string.IsNullOrEmpty(f_strParentFolderName))
					{
						f_objFolder.m_folderPath = f_strParentFolderName;
					}
					else
						f_objFolder.m_folderPath = System.IO.Path.Combine(m_objMailbox.m_strMailboxName, f_strFolderName);
					f_objFolder.m_strMailboxName = m_objMailbox.m_strMailboxName;
					f_objFolder.m_FolderType = FolderType.FILES_ALIAS_PARENT;
					f_objFolder.m_parentFolderID = m_objMailbox.m_objMailboxID.m_strMailboxID;
					f_strSourceFileName = null;
					return f_objFolder;
				}
			}
			catch (Exception ex)
			{
				LogError(CLASS_NAME, f_strMethodName, ex);
			}
			finally
			{
				LogInfo(CLASS_NAME, f_strMethodName, "END");
			}
			return null;
		}
		#endregion
		#endregion
		/// <summary>
		/// Key-only constructor. It resets the fields and creates the empty lists and map, but
		/// never calls init, so ReaderGuid stays Guid.Empty, m_allMailsInfo stays null and both
		/// paths stay empty.
		/// </summary>
		public MailAnalyser(string p_strkey)
		{
			m_objMailbox = null;
			m_objFolder = null;
			m_objFolderobject = null;
			m_uiSuccessMailCnt = 0;
			m_uiSuccessAttachmentCnt = 0;
			m_ThreadScanCompleted = false;
			m_bPause = false;
			f_folderId = null;
			allDBXfiles = new System.Collections.ArrayList();
			f_fileInfo = null;
			totalFileSize = 0;
			m_objListOfInvalideFileExtention = new ArrayList();
			m_objLstFiles = null;
			m_objLstFolders = null;
			m_blIsDemoVersion = false;
			parent_name = string.Empty;
			mainThread = null;

			m_DictOfMailObj = new Dictionary<string, List<Mail>>();
			isHelperLogEnabled = false;
			m_QueueEnqueueResumeEvent = null;
			serliazed_data_dictonary = new Dictionary<string, bool>();
			m_objScanParams = null;
		
			m_objLock = new object();
			// The key check runs after the fields are reset. A null or empty key throws
			// ArgumentNullException, and any other key that is not an exact, case-sensitive match
			// throws a plain Exception.
			if (string.IsNullOrEmpty(p_strkey))
				throw new ArgumentNullException(p_strkey);
			if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
				throw new Exception();
			m_bStopProcess = false;
			LstFiles = new System.Collections.ArrayList();
			LstFolders = new System.Collections.ArrayList();
			FoldrPathToIDMap = new Dictionary<string, Folder>();
		}

		/// <summary>
		/// Restores a reader from saved parameters. The source and destination paths are taken from
		/// p_objDeSerialiseParams before init runs, and DeSerialize then supplies the remaining
		/// state.
		/// </summary>
		public MailAnalyser(DeSerialiseParams p_objDeSerialiseParams,string p_strkey)
		{
			m_objMailbox = null;
			m_objFolder = null;
			m_objFolderobject = null;
			m_uiSuccessMailCnt = 0;
			m_uiSuccessAttachmentCnt = 0;
			m_ThreadScanCompleted = false;
			m_bPause = false;
			f_folderId = null;
			allDBXfiles = new System.Collections.ArrayList();
			f_fileInfo = null;
			totalFileSize = 0;
			m_objListOfInvalideFileExtention = new ArrayList();
			m_objLstFiles = null;
			m_objLstFolders = null;
			m_blIsDemoVersion = false;
			parent_name = string.Empty;
			mainThread = null;

			m_DictOfMailObj = new Dictionary<string, List<Mail>>();
			isHelperLogEnabled = false;
			m_QueueEnqueueResumeEvent = null;
			serliazed_data_dictonary = new Dictionary<string, bool>();
			m_objScanParams = null;
			m_objLock = new object();
			if (string.IsNullOrEmpty(p_strkey))
				throw new ArgumentNullException(p_strkey);
			if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
				throw new Exception();
			m_bStopProcess = false;
			m_strSrcFilePath = p_objDeSerialiseParams.m_strSourcePath;
			m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;

			// init and the empty collections come first, so that what DeSerialize restores (the
			// ReaderGuid, m_allMailsInfo, LstFolders) is what the resumed reader keeps.
			init();
			LstFiles = new System.Collections.ArrayList();
			LstFolders = new System.Collections.ArrayList();
			FoldrPathToIDMap = new Dictionary<string, Folder>();
			DeSerialize(p_objDeSerialiseParams);
		}
		#endregion
		#region Constructors
		/// <summary>
		/// Creates a fresh reader for the given source file or folder and destination.
		/// </summary>
		public MailAnalyser(string p_strSourcePath, string p_strDestFolderPath, string p_strkey)
		{
			// init runs before the paths are assigned; it does not read them, so this order leaves
			// both paths as passed in.
			m_objMailbox = null;
			m_objFolder = null;
			m_objFolderobject = null;
			m_uiSuccessMailCnt = 0;
			m_uiSuccessAttachmentCnt = 0;
			m_ThreadScanCompleted = false;
			m_bPause = false;
			f_folderId = null;
			allDBXfiles = new System.Collections.ArrayList();
			f_fileInfo = null;
			totalFileSize = 0;
			m_objListOfInvalideFileExtention = new ArrayList();
			m_objLstFiles = null;
			m_objLstFolders = null;
			m_blIsDemoVersion = false;
			parent_name = string.Empty;
			mainThread = null;

			m_DictOfMailObj = new Dictionary<string, List<Mail>>();
			isHelperLogEnabled = false;
			m_QueueEnqueueResumeEvent = null;
			serliazed_data_dictonary = new Dictionary<string, bool>();
			m_objScanParams = null;

			m_objLock = new object();
			if (string.IsNullOrEmpty(p_strkey))
				throw new ArgumentNullException(p_strkey);
			if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
				throw new Exception();
			init();
			m_strSrcFilePath = p_strSourcePath;
			m_strDestFolderPath = p_strDestFolderPath;
			LstFiles = new System.Collections.ArrayList();
			LstFolders = new System.Collections.ArrayList();
			FoldrPathToIDMap = new Dictionary<string, Folder>();
		}
		#endregion

		#region Variable
		/// <summary>
		/// Each constructor assigns a new object here again, so every instance has its own lock
		/// object.
		/// </summary>
		private object m_objLock = new object();
		#endregion

		#region Variables
		/// <summary>
		/// Null after every construction.
		/// </summary>
		private MailExaminerCommon.ScanParams m_objScanParams = null;
		private Dictionary<string, FolderObject> m_objScannedFolder;
		private Dictionary<string, Folder> m_objFoldrPathToIDMap;
		#endregion

		#region Properties
		private int serializeFilename = 1;
		string strSrcFilePath = string.Empty;
		string strDestFolderPath = string.Empty;
		private List<string> m_FolderPathList = new List<string>();
		/// <summary>
		/// Guid.Empty until init or the m_ReaderGuid setter assigns it.
		/// </summary>
		private System.Guid ReaderGuid;
		#endregion
	#endregion
		#region Events
		/// <summary>
		/// Each delegate field stays null until a subscriber attaches through the matching event.
		/// </summary>
		private MailboxFound mailboxFoundHandler;
		private FolderFound folderFoundHandler;
		private MailFound mailFoundCallback;
		private AttachmentFound attachmentFoundCallback;
		private UpdatePercentage onUpdatePercentage;
		private FolderItemsCompletion folderItemsCompletionHandler;
		private CalendarFound calendarFoundHandler;
		private ContactFound contactFoundHandler;
		private JournalFound journalFoundHandler;
		private NoteFound noteFoundHandler;
		private TaskFound taskFoundHandler;
		private DistributionListFound distributionListFoundHandler;
		#endregion
	}
		#endregion
	}
