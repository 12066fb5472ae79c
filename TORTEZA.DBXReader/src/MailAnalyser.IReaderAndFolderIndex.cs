/*
 * Reads DBX mail stores for the analyser. It scans a source file or directory, reports mailboxes
 * and folders through the registered handlers, and later returns folders, mails and attachments on
 * request. Scan first looks for a folders.dbx index beside the source. If the index is valid and
 * the hierarchy is kept, it decodes the index's binary records into folder names and parent
 * indexes, raises one mailbox event for the first record and one folder event per child path, then
 * scans files the index did not map. Otherwise it raises a mailbox event and enumerates .dbx
 * files. State that Scan fills (m_objMailbox, m_objFolderobject, FoldrPathToIDMap, LstFolders,
 * LstFiles, allDBXfiles, totalFileSize) is what the getters read, so Scan runs before them;
 * m_bStopProcess, cleared by Reset, ends loops early.
 */
#region REFERENCE 
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Pipes = System.IO.Pipes;

using ProtoBuf;

using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;

#endregion
namespace TORTEZA.DBXReader
{
	internal partial class MailAnalyser : TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader {
		/// <summary>
		/// Reports the folders of one mailbox by calling folderFoundHandler for each. Every path
		/// returns 0, so the result is not a count. A null mailbox ID, or an empty mailbox or
		/// reader ID string, returns at once and reports nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAllFolders(TORTEZA.SysMessagingItems.MailboxID p_objMailBoxId) {
		    var strMethodName =  "GetAllFolders";
			try {
				LogInfo(CLASS_NAME,strMethodName,"Start");
				
				if(p_objMailBoxId == null)
					return 0;
				if((String.IsNullOrEmpty(p_objMailBoxId.m_strMailboxID)))
					return 0;
				if((String.IsNullOrEmpty(p_objMailBoxId.m_strReaderID)))
					return 0;
				
				// When m_objFolder is set, only entries whose mailbox ID string equals the
				// requested one are reported. An exception on one entry is logged and the loop
				// moves on to the next entry, while a stop request ends the loop.
				if(m_objFolder != null)
				{
					foreach (KeyValuePair<string,FolderInfo> objEnumerator  in m_objFolder)
					{
						try {
							if(m_bStopProcess) {
								break;
							}
							if(objEnumerator.Value.m_Folder.m_objFolderID.m_objMailboxId.m_strMailboxID.Equals(p_objMailBoxId.m_strMailboxID))
							{
								if(folderFoundHandler != null)
									folderFoundHandler(objEnumerator.Value.m_Folder);
							}
						}
						catch(Exception ex) {
							LogError(CLASS_NAME,strMethodName,ex);
						}
					}
				}
				else {
					// A scan fills LstFolders with FolderInfo entries, a deserialised state with
					// Folder objects; a FolderInfo reports the folder raised for its path.
					foreach (object objFldr in this.LstFolders)
					{
						TORTEZA.SysMessagingItems.Folder currFldr = objFldr as TORTEZA.SysMessagingItems.Folder;
						if(currFldr == null && objFldr is FolderInfo)
							FoldrPathToIDMap.TryGetValue(((FolderInfo)objFldr).Path, out currFldr);
						// This branch reports every listed folder without comparing mailbox IDs. A
						// FolderInfo whose path has no entry in FoldrPathToIDMap is skipped
						// without a log entry.
						if(folderFoundHandler != null && currFldr != null)
							folderFoundHandler(currFldr );
					}
				}
				
				p_objMailBoxId = null ;
			}
			catch(Exception ex) {
				LogError(CLASS_NAME,strMethodName,ex);
			}
			finally {
				LogInfo(CLASS_NAME,strMethodName,"END");
			}//end of catch
			
			return 0;
		}
		/// <summary>
		/// Calls mailboxFoundHandler once with the single mailbox built during the scan and returns
		/// 1. It returns 0 when there is no mailbox, no handler, or an exception, and the finally
		/// block still logs END after the early return.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAllMailBoxes() {
		    var strMethodName =  "GetAllMailBoxes";
			try {
				LogInfo(CLASS_NAME,strMethodName,"Start");
				if(m_objMailbox != null)
				{
					if(mailboxFoundHandler != null)
					{
						mailboxFoundHandler(m_objMailbox);
						return 1;
					}
				}
			}
			catch(Exception ex) {
				LogError(CLASS_NAME,strMethodName,ex);
			}
			finally {
				LogInfo(CLASS_NAME,strMethodName,"END");
			}//end of catch
			return 0;
		}
		/// <summary>
		/// Finds the mail that owns the attachment by the item's generic ID in m_allMailsInfo,
		/// writes that mail to an EML file, extracts the attachment with MailManipulator, and then
		/// deletes the EML. Returns null for an empty attachment ID, an empty mail table, a null
		/// entry, a failed save, or any exception. A null argument also ends in the catch and
		/// returns null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public TORTEZA.SysMessagingItems.Attachment GetAttachment(TORTEZA.SysMessagingItems.AttachmentID p_objAttachmentId) {
		    var strMethodName =  "GetAttachment";
			TORTEZA.SysMessagingItems.Attachment attach =  null;
			attachmentFoundCallback = null;
			LogInfo(CLASS_NAME,strMethodName,"Start");
			try{
				
				if(String.IsNullOrEmpty(p_objAttachmentId.m_strAttachmentID)) return null;
				Dictionary<string,MailInfo> allMailsInfo = null;
				
				allMailsInfo = m_allMailsInfo;
				if(allMailsInfo.Count <= 0) return null;
				
				if(allMailsInfo.ContainsKey(p_objAttachmentId.m_objItemID.m_strGenericID))
				{
					MailInfo currMailInfo = allMailsInfo[p_objAttachmentId.m_objItemID.m_strGenericID];
					if(currMailInfo == null) return null;
					
					String attachmentFilePath = m_strDestFolderPath;
					// The EML path used for extraction and cleanup is read from currMailInfo after
					// this call. A false return stops before any extraction, so no EML file is
					// deleted.
					if(!SaveMailToEML(currMailInfo)) return null;
					MailManipulator mm = new MailManipulator();
					// With no current folder object, the mail's own source file path is passed as
					// the source. Otherwise the path of the last folder built by RaiseFoldersEvent
					// is used for every mail.
					if(m_objFolderobject == null)
					{
						attach = mm.GetAttachment(currMailInfo.m_strEmlPath, p_objAttachmentId, currMailInfo.m_strSrcFilePath, m_strDestFolderPath);
					}
					else{
						attach = mm.GetAttachment(currMailInfo.m_strEmlPath, p_objAttachmentId, m_objFolderobject.m_folderPath, m_strDestFolderPath);
					}
					// The EML is removed whether or not extraction produced an attachment. Delete
					// errors are ignored so that the attachment still reaches the caller.
					try
					{
						if(!string.IsNullOrEmpty(currMailInfo.m_strEmlPath) && File.Exists(currMailInfo.m_strEmlPath))
							File.Delete(currMailInfo.m_strEmlPath);
					}
					catch(Exception)
					{
					}
					currMailInfo = null;
					mm.m_objMail = null;

					mm = null;
				}
				
				// An ID whose mail is not in the table falls through to here and returns null,
				// because attach is never set.
				p_objAttachmentId = null;
				
				return attach;
			}
			catch(Exception ex) {
				LogError(CLASS_NAME,strMethodName,ex);
				return null;
			}
			finally {
				LogInfo(CLASS_NAME,strMethodName,"END");
			}//end of catch
			
		}
		/// <summary>
		/// Runs the extraction on a new thread and blocks until the worker signals m_doneEvent, so
		/// the call is synchronous for the caller. The result is m_uiSuccessAttachmentCnt as the
		/// worker leaves it. If the event is never set, WaitOne does not return.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAttachmentsFromAttachmentIds(TORTEZA.SysMessagingItems.AttachmentID[] p_objAttachmentIds) {
		    var strMethodName =  "GetAttachmentsFromAttachmentIds";
			try{
				LogInfo(CLASS_NAME,strMethodName,"Start");
                // ResetCountVariables zeroes the mail counter and the percentage. It does not
                // touch the attachment counter that this method returns.
                ResetCountVariables();
                dbxAttachmentsFromIdsParams attachFromIDparams = new dbxAttachmentsFromIdsParams();
				dbxThreadParams threadProcParams = new dbxThreadParams();
				threadProcParams.m_doneEvent = new ManualResetEvent(false);
				attachFromIDparams.m_objThreadParam = threadProcParams;
				// CopyTo throws if the destination array is null or shorter than the input. That
				// exception is logged, and the attachment count is returned as it stands.
				p_objAttachmentIds.CopyTo(attachFromIDparams.m_objAttachmentIds, 0);
				Thread t = new Thread(new ParameterizedThreadStart(ThreadProcGetAttachmentsFromAttachmentIds));
				t.Start(attachFromIDparams);
				
				threadProcParams.m_doneEvent.WaitOne();
				if(threadProcParams != null)
					threadProcParams.clear();
				if(attachFromIDparams != null)
					attachFromIDparams.clear();
				attachFromIDparams = null ;
				threadProcParams = null ;
				t =null;
				p_objAttachmentIds = null;
			}
			catch(Exception ex) {
				LogError(CLASS_NAME,strMethodName,ex);
			}
			LogInfo(CLASS_NAME,strMethodName,"END");
			return m_uiSuccessAttachmentCnt;
		}
		/// <summary>
		/// Passes only the folder ID, with a null first argument, to processFolderParams. Nothing
		/// here resets m_uiSuccessMailCnt, so the value returned is whatever count that call
		/// leaves.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(TORTEZA.SysMessagingItems.FolderID p_objFolderId) {
		    var strMethodName =  "GetFolderItems";
			try{
				processFolderParams(null,p_objFolderId);
			}catch(Exception ex) {
				LogError(CLASS_NAME,strMethodName,ex);
			}
			return m_uiSuccessMailCnt;
		}
		/// <summary>
		/// Delegates to ProcessMail with a null second argument. With no catch here, any exception
		/// from it reaches the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public TORTEZA.SysMessagingItems.Mail GetMail(TORTEZA.SysMessagingItems.MailID p_objMailId) {
			return (ProcessMail(p_objMailId,null));
		}
		/// <summary>
		/// Prepares for a batch: zeroes the percentage and the mail count, empties
		/// m_allNormalObjects when it exists, and forces a full garbage collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetCountVariables() {
			m_iPercentage = 0 ;
			if(m_allNormalObjects != null)m_allNormalObjects.Clear();
			m_uiSuccessMailCnt = 0;
			GC.Collect();
		}
		
		/// <summary>
		/// Unlike the attachment variant, the mail-list worker runs on the calling thread. The done
		/// event is created for the parameter object, but this method does not wait on it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetMailList(TORTEZA.SysMessagingItems.MailID[] p_objMailId) {
		    var strMethodName =  "GetMailList";
			try {
				
				ResetCountVariables();
                dbxMailListParams maillistParam = new dbxMailListParams();
				dbxThreadParams threadProcParams = new dbxThreadParams();
				threadProcParams.m_doneEvent = new ManualResetEvent(false);
				maillistParam.m_objThreadParam = threadProcParams;
				// As in the attachment path, CopyTo needs an allocated destination at least as
				// long as the input, or the logged exception leaves the count unchanged.
				p_objMailId.CopyTo(maillistParam.m_objMailIds,0);
				ThreadProcGetMailList(maillistParam);
				if(threadProcParams != null)
					threadProcParams.clear();
				if(maillistParam != null)
					maillistParam.clear();
				threadProcParams = null ;
				maillistParam = null ;
				p_objMailId = null;
			}
			catch(Exception ex) {
				LogError(CLASS_NAME,strMethodName,ex);
			}
			// Returns the count the worker built from zero, since ResetCountVariables cleared it
			// first.
			return m_uiSuccessMailCnt;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        public Guid GetReaderGuid() {
			return m_ReaderGuid;
		}
		
		/// <summary>
		/// This reader reports no sub type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public string GetReaderSubType() {
			return String.Empty;
		}
		
		#region IReader Members
		
		/// <summary>
		/// Clears only the stop flag, so loops that check m_bStopProcess run again. Counters and
		/// scan results stay as they are.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset() {
			m_bStopProcess = false;
		}		
		
		/// <summary>
		/// Chooses one of three paths. When an index file exists and the profile option is set,
		/// only the index is processed. For a directory with a valid index and the hierarchy kept,
		/// the index is processed and unmapped files are scanned afterwards. In every other case a
		/// mailbox event is raised first and a plain scan follows; if that event cannot be raised,
		/// Scan returns false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public bool Scan(TORTEZA.MailExaminerCommon.ScanParams p_objScanParams) {

            string p_strFoldrDbxFilePath =null;
            try
            {                
                // The path stays null when no folders.dbx is found in the source directory or
                // beside the source file, which rules out the profile branch.
                FindFolderDBXFile(ref p_strFoldrDbxFilePath);                
                if (!string.IsNullOrEmpty(p_strFoldrDbxFilePath) && p_objScanParams.m_IsOutlookProfile)
                {                    
                    scanOutlookProfile();   
                }
                else
                {
                    if (IsDirectory(m_strSrcFilePath))
                    {                        
                        // With a null or unreadable index path, checkValidFolderDBXFile logs the
                        // open failure and returns false, so the plain scan runs.
                        if (checkValidFolderDBXFile(p_strFoldrDbxFilePath) && p_objScanParams.m_bMaintainFolderHiearchy)
                        {                            
                            ProcessFolderDBXFile();
                            InitiateScanForUnmappedFolders(p_objScanParams);
                        }
                        else
                        {                            
                            if (!RaiseMailBoxFoundEvent())
                                return false;

                            InitiateScan(p_objScanParams);
                        }
                    }
                    else
                    {                        
                        if (!RaiseMailBoxFoundEvent()) return false;
                        InitiateScan(p_objScanParams);
                    }
                }
                // A stop request makes Scan report failure even when the work above finished. A
                // FormatException also returns false, and any other exception is logged and
                // returns false.
                if(m_bStopProcess) return false ;
                // The demo flag is copied only after a scan that ended without a stop request or
                // exception.
                if(p_objScanParams.m_blIsDemoVersion) 
                    m_blIsDemoVersion = true ;
                else m_blIsDemoVersion = false ;			
            }
            catch (System.FormatException)
            {
                return false;
            }
            catch(Exception ex) {
                LogError(CLASS_NAME,"Scan",ex);
                return false;
            }
			return true;
		}
        
        #endregion

        /// <summary>
        /// Any failure to read attributes, such as a missing path, counts as not a directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDirectory(string p_filepath)
        {
            try
            {
                FileAttributes attr = File.GetAttributes(p_filepath);
                if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Wraps ProcessFolderDBXFile so that an error is logged and Scan continues to its stop and
        /// demo checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void scanOutlookProfile()
        {
            try
            {
                ProcessFolderDBXFile();
            }
            catch (Exception exception)
            {
                LogError(CLASS_NAME, "scanOutlookProfile", exception);
            }
        }
        /// <summary>
        /// Finds and validates the index file again instead of reusing the caller's path. It
        /// decodes the index only when the header check passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessFolderDBXFile()
        {
            string strFolderDBXFilePath = null;    
            try
            {             
                FindFolderDBXFile(ref strFolderDBXFilePath);                
                if (checkValidFolderDBXFile(strFolderDBXFilePath))
                {
                    FillFolderPathListAndRaiseFolderEvent(strFolderDBXFilePath);                   
                }                
            }
            catch (Exception exception)
            {
                LogError(CLASS_NAME, "ProcessFolderDBXFile", exception);
            }
        }
        /// <summary>
        /// Decodes the index in two passes. The first reads a table of record offsets; the second
        /// turns each record into a RecordInfo holding a folder index, a parent index and a name.
        /// The first record becomes the mailbox. Every record is then compared with every record
        /// after the first, and a child whose parent index equals the parent's folder index plus
        /// one gets a path made of the parent name, a separator and the child name, plus a folder
        /// event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillFolderPathListAndRaiseFolderEvent(string p_strFolderDBXFilePath)
        {            
            ArrayList RecordsList = new ArrayList();
            List<int> offset = new List<int>();
            RecordInfo recordInfo = new RecordInfo();
            FileStream f = null;
            BinaryReader br = null;
            byte[] buffer = null;
            try
            {                
                f = new FileStream(p_strFolderDBXFilePath, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(f);

                // Reads a 32-bit position at byte 228 and jumps there. Seventeen bytes further on
                // is the folder count, and after 3 more bytes come entries made of a 4-byte offset
                // followed by 8 skipped bytes.
                br.BaseStream.Position = 228;               
                int intFirstRec = br.ReadInt32();                
                br.BaseStream.Position = intFirstRec;                
                br.BaseStream.Position += 17;                
                uint ui4NumOfFolders = br.ReadUInt32();                
                br.BaseStream.Position += 3;                
                try
                {
                    // If the count runs past the end of the file, the read throws, the error is
                    // logged, and the offsets read so far are still decoded.
                    for (int i = 0; i < ui4NumOfFolders; i++)
                    {
                        offset.Add(br.ReadInt32());
                        br.BaseStream.Position += 8;                        
                    }
                }
                catch(Exception exception)
                {
                    LogError(CLASS_NAME, "FillFolderPathList", exception);
                }

                try
                {                 
                    for (int i = 0; i < offset.Count; i++)
                    {                      
                        // A 16-bit length sits 8 bytes into each record. After reading it from
                        // offset o the stream is at o+10, and moving back 10 returns to o, so the
                        // buffer holds the whole record from its start.
                        br.BaseStream.Position = offset[i];
                        br.BaseStream.Position += 8;                        
                        int recordLen = br.ReadInt16();                      
                        if (recordLen != 0)
                        {
                            br.BaseStream.Position -= 10;
                            buffer = new byte[recordLen];
                            br.Read(buffer, 0, recordLen);
                            processrecord(buffer, ref recordInfo, recordLen);
                            // Insert at i acts as an append because exactly one record is added
                            // per offset. A read that throws ends the loop and leaves the list
                            // shorter than the offset table.
                            RecordsList.Insert(i, recordInfo);
                        }
                        else
                        {                            
                            // For a zero length, the stream steps from o+10 back to o+4, reads a
                            // 32-bit length and adds 12, then steps back from o+8 to o. For
                            // example, a stored 100 gives a 112-byte buffer.
                            br.BaseStream.Position -= 6;                            
                            int newRecLen = br.ReadInt32() + 12;                            
                            br.BaseStream.Position -= 8;
                            buffer = new byte[newRecLen];
                            br.Read(buffer, 0, newRecLen);
                            processrecord(buffer, ref recordInfo, newRecLen);
                            RecordsList.Insert(i, recordInfo);
                        }                        
                    }
                }
                catch (Exception exception)
                {
                    LogError(CLASS_NAME, "FillFolderPathList", exception);
                }
                
                // Both scan maps are recreated before any folder event, so RaiseFoldersEvent adds
                // into an empty ScannedFolderList.
                InitiateScanDS();                
                 // The first record is taken as the mailbox root. If no record was read, indexing
                 // the empty list throws and the outer catch logs it, so no folders are raised.
                 raiseMailBoxEvent((RecordInfo)RecordsList[0]);                
                for (int i = 0; i < RecordsList.Count; i++)
                {
                    RecordInfo parentRecordInfo;
                    parentRecordInfo = (RecordInfo)RecordsList[i];
                    // j starts at 1, so the root record is never treated as a child. Renamed
                    // children are stored back and can act as parents later. With root index 0,
                    // record A (index 1, parent 1) becomes root\A when i is 0; a record B with
                    // parent 2 then becomes root\A\B when the outer loop reaches A.
                    for (int j = 1; j < RecordsList.Count; j++)
                    {
                        RecordInfo childRecordInfo;
                        childRecordInfo  = (RecordInfo)RecordsList[j];
                        try
                        {                            
                            if (parentRecordInfo.f_IndexOfFolder + 1 == childRecordInfo.f_IndexOfParentFolder)
                            {    
                                string strRootFolderPath = parentRecordInfo.f_FolderName + System.IO.Path.DirectorySeparatorChar + childRecordInfo.f_FolderName;
                                // m_FolderPathList already holds the names processrecord added. A
                                // path already present is neither renamed nor raised again, so a
                                // duplicate path produces one event.
                                if (!m_FolderPathList.Contains(strRootFolderPath))
                                {
                                    m_FolderPathList.Add(strRootFolderPath);
                                    childRecordInfo.f_FolderName = strRootFolderPath;
                                    RecordsList[j] = childRecordInfo;
                                    // Passes the child's folder index and its parent's folder
                                    // index (the child's parent index minus one) as decimal
                                    // strings, which become the folder ID and parent ID.
                                    IteratingOutlookProfile(strRootFolderPath, childRecordInfo.f_IndexOfFolder.ToString(), (childRecordInfo.f_IndexOfParentFolder - 1).ToString());                           
                                }                                                        
                            }                               
                        }
                        catch (Exception exception)
                        {
                            LogError(CLASS_NAME, "FillFolderPathList", exception);
                        }                        
                    }
                } 
            }
            catch (Exception exception)
            {
                LogError(CLASS_NAME, "FillFolderPathList", exception);
            }            
            finally
            {
                offset = null;                
                if (f != null)
                    f.Dispose();
                f = null;
                br = null;
                buffer = null;
                // m_FolderPathList is dropped after every parse, whether it succeeded or failed.
                m_FolderPathList = null;                
            }
        }
        /// <summary>
        /// Builds a FolderInfo for one decoded path. The path is resolved to a real file in the
        /// source directory when one has the same file name; otherwise the logical path is kept.
        /// The FolderInfo is added to LstFiles and its folder event is raised. Returns true after
        /// the event, and false for an empty path or on exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IteratingOutlookProfile(string p_strPath, string p_CurFolderID ,string p_strParentId)
        {    
            bool bRetValue = false;
            bool bValidFolder = false;
            FolderInfo fldrInfo = null;
             string strOERootFolder = "Outlook Express" + "\\";
            try
            {
                if (LstFiles == null)
                    LstFiles = new ArrayList();  
                if (!string.IsNullOrEmpty(p_strPath))
                {
                    string strFolderName = System.IO.Path.GetFileNameWithoutExtension(p_strPath);
                    fldrInfo = new FolderInfo();
                    fldrInfo.Id = p_CurFolderID;
                    fldrInfo.Name = strFolderName;
                    // GetDiskFilePath compares only the last segment, ignoring case, with files
                    // directly in the source directory, and it is called twice here.
                    if(!string.IsNullOrEmpty(GetDiskFilePath(p_strPath)))
                        fldrInfo.Path = GetDiskFilePath(p_strPath);
                    else fldrInfo.Path = p_strPath;

                    // Any path, including a resolved disk path, that lacks the fixed root folder
                    // name gets that name and a backslash in front.
                    if (!p_strPath.Contains("Outlook Express"))
                            fldrInfo.Path = strOERootFolder + p_strPath; 
                    fldrInfo.ParentId = p_strParentId;
                    
                    LstFiles.Add(fldrInfo);
                    RaiseFoldersEvent(fldrInfo);
                    fldrInfo = null;
                    bValidFolder = true;
                }
            }
            catch (System.Exception exception)
            {
                m_objLogFile.LogError("MailAnalyser", "IteratingSingleFile", exception.Message + "\n" + exception.StackTrace);
            }            
            bRetValue = bValidFolder;
            return bRetValue;
        }
        /// <summary>
        /// Turns a FolderInfo into the shared m_objFolderobject. It stores the folder in
        /// ScannedFolderList during an initial scan and in FoldrPathToIDMap by path, then passes it
        /// to folderFoundHandler. Returns false only for an empty path, or when LstFiles is empty
        /// and the path is not an existing file; otherwise true, even after a logged exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RaiseFoldersEvent(FolderInfo p_objFolder)
        {           
            string strFilePath = p_objFolder.Path;
            try
            {
                string strFileName = null;                
                if (string.IsNullOrEmpty(strFilePath))
                    return false;
                // The existence check applies only while LstFiles is empty.
                // IteratingOutlookProfile adds to LstFiles before calling here, so logical paths
                // from the index pass without a file on disk.
                if (LstFiles != null && LstFiles.Count == 0)
                    if (!File.Exists(strFilePath))
                        return false;                
                strFileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
                m_objFolderobject = new TORTEZA.SysMessagingItems.Folder();
                m_objFolderobject.m_objFolderID = new TORTEZA.SysMessagingItems.FolderID();
                if(m_objMailbox != null)
                {
                    m_objFolderobject.m_objFolderID.m_objMailboxId = m_objMailbox.m_objMailboxID;
                    m_objFolderobject.m_strMailboxName = m_objMailbox.m_strMailboxName;
                }
                m_objFolderobject.m_objFolderID.m_strFolderID=p_objFolder.Id;
                m_objFolderobject.m_strFolderName = p_objFolder.Name;
                m_objFolderobject.m_folderPath = strFilePath;
                m_objFolderobject.m_objFolderID.m_strUniqueFolderID = p_objFolder.Id;
                m_objFolderobject.m_FolderType = FolderType.DOT_DBX_FILE_PATH;
                m_objFolderobject.m_parentFolderID = p_objFolder.ParentId;
                // Dictionary.Add throws on a repeated folder ID. The catch below handles it, so
                // that folder is then neither mapped by path nor passed to the handler.
                if( m_objScanType == ScanType.SCAN_INITIAL )
                {
                    ScannedFolderList.Add( m_objFolderobject.m_objFolderID.m_strFolderID , new FolderObject( m_objFolderobject ) ) ;
                }
                if (FoldrPathToIDMap != null)
                {
                    // The first folder registered for a path keeps the map entry. Later folders
                    // with the same path are still raised but not mapped.
                    if (!FoldrPathToIDMap.ContainsKey(m_objFolderobject.m_folderPath))
                        FoldrPathToIDMap.Add(m_objFolderobject.m_folderPath, m_objFolderobject);
                }
                if(this.folderFoundHandler != null)
                    this.folderFoundHandler(m_objFolderobject);                
            }
            catch(System.Exception ex)
            {
                m_objLogFile.LogError("MailAnalyser",
                                      "RaiseFolderFoundEvent",
                                      ex.Message + "\n" + ex.StackTrace);
            }            
            return true;
        }
        /// <summary>
        /// Returns the first file in the source directory whose name matches the given path's file
        /// name, ignoring case. Returns null when nothing matches or when the directory cannot be
        /// listed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetDiskFilePath(string p_strPath)
        {
            string strRetValue = null;
            try
            {
                string[] strFilePaths = Directory.GetFiles(m_strSrcFilePath);
                
                for (int i = 0; i < strFilePaths.Length; i++) 
                {                 
                    string strFilePath = strFilePaths[i];                    
                    if (System.String.Equals(Path.GetFileName(p_strPath).ToLower(), Path.GetFileName(strFilePath).ToLower()))
                    {
                        strRetValue = strFilePath;
                        break;
                    }
                }                
            }
            catch (Exception exception)
            {
                LogError(CLASS_NAME, "GetDiskFilePath", exception);
            }
            return strRetValue;
        }
        /// <summary>
        /// Builds the shared mailbox from the root record. Its reader ID comes from m_ReaderGuid,
        /// its mailbox ID is the root's folder index as a string, and its name is the root's folder
        /// name. GetAllFolders later compares folder mailbox IDs against this value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseMailBoxEvent(RecordInfo p_rootRec)
        {      
            try
            {
                m_objMailbox = new TORTEZA.SysMessagingItems.Mailbox();
                m_objMailbox.m_objMailboxID = new TORTEZA.SysMessagingItems.MailboxID();
                m_objMailbox.m_objMailboxID.m_strReaderID = m_ReaderGuid.ToString();
                m_objMailbox.m_objMailboxID.m_strMailboxID = p_rootRec.f_IndexOfFolder.ToString();
                m_objMailbox.m_strMailboxName = p_rootRec.f_FolderName;
                if (mailboxFoundHandler != null)
                    mailboxFoundHandler(m_objMailbox);
            }
            catch(Exception exception)
            {
                LogError(CLASS_NAME, "raiseMailBoxEvent", exception);
            }
        }
        /// <summary>
        /// Replaces both scan maps with empty instances, which discards the results of any earlier
        /// scan.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitiateScanDS() 
        {
            try
            {
                m_allNormalObjects = new Dictionary<string,List<advanceobject>>();
                ScannedFolderList = new Dictionary<string, FolderObject>();
            }
            catch(Exception ex)
            {
                LogError(CLASS_NAME,"InitiateScanDS",ex);
            }
        }
        /// <summary>
        /// Decodes one record buffer. Byte 10 is an entry count, bytes 12–15 are read as the folder
        /// index and bytes 16–19 as the parent index, and the name data starts after 12 bytes plus
        /// four per entry. For example, a count of 3 starts the data at 24, which leaves 36 bytes
        /// of a 60-byte record.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processrecord(byte[] p_Buffer, ref RecordInfo p_recordInfo, int p_RecordSize)
        {
            MemoryStream f = null;
            BinaryReader br = null;
            byte[] bufarr = null;
            try
            {
                f = new MemoryStream(p_Buffer);
                br = new BinaryReader(f);
                br.BaseStream.Position = 10;
                int iEntryCount = br.ReadByte();
                br.BaseStream.Position += 1;
                p_recordInfo.f_IndexOfFolder = br.ReadInt32();
                p_recordInfo.f_IndexOfParentFolder = br.ReadInt32();
                br.BaseStream.Position = 12;
                br.BaseStream.Position += (iEntryCount * 4);
                int bufferlen = p_RecordSize - (int)br.BaseStream.Position;
                try
                {
                    bufarr = new byte[bufferlen];
                    br.Read(bufarr, 0, bufferlen);
                }
                catch (Exception exception)
                {
                    LogError(CLASS_NAME, "processrecord", exception);
                }
             
                // When the data starts with four 0xFF bytes, the name is the text after them up to
                // the first NUL. Names read this way are the only ones this method adds to
                // m_FolderPathList.
                if (bufarr[0] == 255 && bufarr[1] == 255 && bufarr[2] == 255 && bufarr[3] == 255)
                {
                    string remainingValue = Encoding.UTF8.GetString(bufarr, 4, (bufferlen - 4));
                    int start = remainingValue.IndexOf('\0');
                    p_recordInfo.f_FolderName = remainingValue.Substring(0, start);
                    m_FolderPathList.Add(p_recordInfo.f_FolderName);
                }
                else
                {
                    // Otherwise the name is the text between the first and second NUL. For
                    // "x\0Inbox\0" the NULs are at 1 and 7, giving a length of 6 − 1 = 5
                    // characters from index 2: "Inbox". A missing NUL makes Substring throw; the
                    // error is logged and f_FolderName is left as it was.
                    string remainingValue = Encoding.UTF8.GetString(bufarr);
                    int subbytestart = remainingValue.IndexOf('\0');
                    int subbyteend = remainingValue.IndexOf('\0', (remainingValue.IndexOf('\0') + 1));
                    int iNameLen = subbyteend - subbytestart;
                    p_recordInfo.f_FolderName = remainingValue.Substring(subbytestart + 1, (iNameLen - 1));
                }

            }
            catch (Exception exception)
            {
                LogError(CLASS_NAME, "processrecord", exception);
            }            
            finally
            {
                f = null;
                br = null;                
                bufarr = null;
            }
        }
        /// <summary>
        /// Reads the first two 32-bit words, as BitConverter decodes them. The file is accepted
        /// only when all eight bytes were read and both words equal the fixed header values. A null
        /// or unreadable path is logged and yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool checkValidFolderDBXFile(string p_strFolderDBXFilePath)
        {            
            Byte[] Byte_arr = new byte[8];
            UInt32[] uiHeader = new UInt32[2];
            bool bRetValue = false;
            int iBytesRead = 0;
            try
            {                
                using (var objFileStream = File.OpenRead(p_strFolderDBXFilePath))                
                {                    
                    objFileStream.Position = 0;
                    iBytesRead = objFileStream.Read(Byte_arr, 0, 4);
                    uiHeader[0] = BitConverter.ToUInt32(Byte_arr, 0);
                    iBytesRead += objFileStream.Read(Byte_arr, 0, 4);
                    uiHeader[1] = BitConverter.ToUInt32(Byte_arr, 0);
                    if (iBytesRead == 8)
                    {
                        if (uiHeader[0] == 4262637007)//CF AD 12 FE
                        {
                            if (uiHeader[1] == 1869938118)
                                bRetValue = true;
                            else
                                bRetValue = false;
                        }
                        else
                            bRetValue = false;
                    }
                    Byte_arr = null;
                }                
            }
            catch (Exception exception)
            {
                LogError(CLASS_NAME, "checkValidFolderDBXFile", exception);
            }
            finally
            {
                uiHeader = null;
                Byte_arr = null;
            }
            return bRetValue;            
        }
        /// <summary>
        /// Looks for folders.dbx, ignoring case, inside the source path when it is a directory, or
        /// else in the directory that contains it. The ref argument is left untouched when nothing
        /// matches or the directory cannot be listed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FindFolderDBXFile(ref string p_strFolderDBXFilePath)
        {
            var strMethodName = "FindFolderDBXFile";
            try
            {                      
                if (Directory.Exists(m_strSrcFilePath))
                {                   
                    var crrFileList = Directory.GetFiles(m_strSrcFilePath);                   
                    foreach (String crrFile in crrFileList)                    
                    {
                        if (System.String.Equals(Path.GetFileName(crrFile).ToLower(), "folders.dbx"))
                        {                            
	     					p_strFolderDBXFilePath = crrFile;
                            break;
                        }                      
                    }
                }
                else
                {
                    string strDirPath = Path.GetDirectoryName(m_strSrcFilePath);
                    var crrFileList = Directory.GetFiles(strDirPath);                    
                    foreach (String crrFile in crrFileList)
                    {
                        if (System.String.Equals(Path.GetFileName(crrFile).ToLower(), "folders.dbx"))   
                        {
                            p_strFolderDBXFilePath = crrFile;
                           
                            break;
                        }
                    }                
                }                
            }
            catch (Exception exception)
            {
                LogError(CLASS_NAME,strMethodName, exception); 
            }
        }
        /// <summary>
        /// Collects the .dbx files directly inside a directory into allDBXfiles and adds their
        /// sizes to totalFileSize, returning true if at least one was found; subdirectories are not
        /// visited. If the path is not a directory but the source path is an existing file, that
        /// file is added instead and false is returned. Otherwise it throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IterateFolder(String p_strPath, bool p_val)
        {
            Boolean bRetValue = false;
           
            if (Directory.Exists(p_strPath))
            {
                var dbxFileList = Directory.GetFiles(p_strPath);
                foreach (String dbx in dbxFileList)
                {
					try{
                        if (m_bStopProcess)
                        {
                            break;
                        }
                        // The extension compare ignores case, so .DBX files are counted as well.
                        if (String.Compare(".dbx", System.IO.Path.GetExtension(dbx), true) == 0)
                        {
                            f_fileInfo = new System.IO.FileInfo(dbx);
                            totalFileSize += f_fileInfo.Length;
                            allDBXfiles.Add(dbx);
                            bRetValue = true;
                        }                        
                    }
                    catch(Exception ex)
                    {
                        LogError(CLASS_NAME,"Iterate Folder, Calculating Total File Size",ex);
                    }
                   // f_fileInfo is cleared after each entry, including files that were skipped or
                   // failed.
                   f_fileInfo = null;
                }
            }
            else if(File.Exists(m_strSrcFilePath))
            {
                f_fileInfo = new System.IO.FileInfo(m_strSrcFilePath);
                totalFileSize += f_fileInfo.Length;                   
                allDBXfiles.Add(m_strSrcFilePath);
            }
			else throw new System.Exception("dbx file not found: " + m_strSrcFilePath);    
            return bRetValue;
        }
        /// <summary>
        /// Returns false when a stop was requested, the path is empty, no such directory exists, or
        /// the check throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidFolder(string p_strPath)
        {
            bool bRetValue = false;
            try
            {
                if(m_bStopProcess) return false;
                if (!String.IsNullOrEmpty(p_strPath) && Directory.Exists(p_strPath))
                {
                    bRetValue = true;
                }                
            }
            catch (Exception)
            {
                //nothing to do - the bRetValue =false
            }
            return bRetValue;
        }
        /// <summary>
        /// Replaces each character that is invalid in file names with an underscore, then cuts the
        /// result to 250 characters. For example, a:b?.dbx becomes a_b_.dbx. A null name throws at
        /// the first Replace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string RemoveInvalidChars(string filename)
        {            
            string strRetVal = filename;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                strRetVal = strRetVal.Replace(c, '_');
            }
            if (strRetVal.Length > 250)
            {
                strRetVal = strRetVal.Substring(0, 250);
            }
            return strRetVal;
        }
        /// <summary>
        /// Resets the scan maps, then fills allDBXfiles from the source. With the hierarchy kept, a
        /// directory goes through IterateFolder and a single file through IteratingSingleFile.
        /// Without it, a directory is searched by DirSearch and each file found is handed to
        /// IteratingSingleFile, while a single file is counted and handed over directly. The
        /// finally block reports 100 percent through onUpdatePercentage, even after a failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitiateScan(object p_scanParams)
        {
            string strMethodName = "InitiateScan";
            try
            {
                m_allNormalObjects = new Dictionary<String, List<advanceobject>>();
                m_objScanParams = (ScanParams)p_scanParams;
                ScannedFolderList = new Dictionary<string, FolderObject>();
                dbxScanThreadParams[] threadInfo;
                // GetAttributes throws for a missing source path. The catch logs it, and only the
                // final 100 percent report follows.
                FileAttributes attr = File.GetAttributes(m_strSrcFilePath);                
                if (m_objScanParams.m_bMaintainFolderHiearchy)
                {
                    if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        IterateFolder(m_strSrcFilePath, m_objMailbox.m_objMailboxID.m_strMailboxID);
                    }
                    else
                    {
                        if (m_objMailbox != null)
                            IteratingSingleFile(m_strSrcFilePath, m_objMailbox.m_objMailboxID.m_strMailboxID);
                        else IteratingSingleFile(m_strSrcFilePath, null);
                    }
                }
                else
                {
                    if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        DirSearch(m_strSrcFilePath);
                        for (int i = 0; i < allDBXfiles.Count; i++)
                        {
                            // Files are handed to IteratingSingleFile only when a mailbox exists.
                            // Without one they stay in allDBXfiles but are not iterated.
                            if (m_objMailbox != null)
                            {
                                IteratingSingleFile(allDBXfiles[i].ToString(), m_objMailbox.m_objMailboxID.m_strMailboxID);
                            }
                        }                                            
                    }
                    else
                    {
                        f_fileInfo = new System.IO.FileInfo(m_strSrcFilePath);
                        totalFileSize += f_fileInfo.Length;
                        allDBXfiles.Add(m_strSrcFilePath);
                        if (m_objMailbox != null)
                        {
                            IteratingSingleFile(m_strSrcFilePath, m_objMailbox.m_objMailboxID.m_strMailboxID);
                        }
                    }
                }
                f_fileInfo = null;
                threadInfo = new dbxScanThreadParams[allDBXfiles.Count];
                foreach (dbxScanThreadParams threadItr in threadInfo)
                {
                    if (threadItr != null)
                    {
                        if (threadItr.m_doneEvent != null)
                        {
                            threadItr.m_doneEvent.WaitOne();
                        }
                    }
                }
                allDBXfiles = null;
                m_objScanParams = null;
                threadInfo = null;
            }
            catch(Exception ex)
            {
                LogError(CLASS_NAME,strMethodName,ex); 
            }
            finally
            {
                if (onUpdatePercentage != null)
                    onUpdatePercentage(100);
            }
        }

        /// <summary>
        /// Finds .dbx files in a directory that the index did not map and raises a file event for
        /// each, with a new GUID-based ID. The index file and two other fixed service files are
        /// skipped. Each subdirectory gets a FolderInfo in LstFolders and a folder event, and
        /// IterateFolder is then called on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IterateFolderForUnmappedFolders(String p_strPath, string p_strParentId)
        {
            Boolean bRetValue = false;            
            bool bValidFolder = false;
            bool bMappedFileFound = false;
            FolderInfo fldrInfo = null;
            FolderInfo parentInfo = null;
            if (LstFiles == null)
                LstFiles = new ArrayList(); 
            if (!String.IsNullOrEmpty(p_strPath))
            {
                foreach (String fileinDir in Directory.GetFiles(p_strPath))
                {
                    try
                    {
                        if (m_bStopProcess) return bRetValue;
                        int nPos = fileinDir.LastIndexOf('.');
                        string strExtension = fileinDir.Substring(nPos);
                        if (strExtension.ToLower() != ".dbx")
                        {
                            continue;
                        }
                        if (fileinDir.ToLower().EndsWith("folders.dbx") || fileinDir.ToLower().EndsWith("pop3uidl.dbx")
                            || fileinDir.ToLower().EndsWith("offline.dbx"))
                        {
                            continue;
                        }
                        // Mapped files are found by exact key in m_objFoldrPathToIDMap. Only files
                        // without an entry get a new FolderInfo and event.
                        if (m_objFoldrPathToIDMap.ContainsKey(fileinDir))
                        {
                            if (!bMappedFileFound)
                            {
                                bMappedFileFound = true;
                            }
                        }
                        else
                        {
                            fldrInfo = new FolderInfo();
                            // IDs are GUIDs with the hyphens removed, 32 hex characters, unlike
                            // the decimal index-based IDs that come from the index file.
                            fldrInfo.Id = System.Guid.NewGuid().ToString().Replace("-", String.Empty);
                            fldrInfo.Name = RemoveInvalidChars(System.IO.Path.GetFileName(fileinDir));
                            fldrInfo.Path = fileinDir;
                            fldrInfo.ParentId = p_strParentId;
                            LstFiles.Add(fldrInfo);
                            RaiseFileFoundEvent(fldrInfo);
                            fldrInfo = null;
                        }
                    }
                    catch (System.Exception exception)
                    {
                        m_objLogFile.LogError("MailAnalyser", "IterateFolder", exception.Message + "\n" + exception.StackTrace);
                    }
                }
            }

            //Folders iteration
            if (Directory.GetDirectories(p_strPath).Length > 0)
            {
                foreach (String dirPath in Directory.GetDirectories(p_strPath))
                {
                    try
                    {
                        if (m_bStopProcess) return bRetValue;

                        parentInfo = new FolderInfo();
                        parentInfo.Id = System.Guid.NewGuid().ToString().Replace("-", String.Empty);
                        parentInfo.Name = RemoveInvalidChars(System.IO.Path.GetFileName(dirPath));
                        parentInfo.Path = dirPath;
                        parentInfo.ParentId = p_strParentId;
                        LstFolders.Add(parentInfo);
                        RaiseFolderFoundEvent(parentInfo);
                        if (parentInfo != null)
                            bRetValue = IterateFolder(dirPath, parentInfo.Id);
                        else
                            bRetValue = IterateFolder(dirPath, p_strParentId);
                    }
                    catch (System.Exception exception)
                    {
                        m_objLogFile.LogError("MailAnalyser", "IterateFolder", exception.Message + "\n" + exception.StackTrace);
                    }
                }//end of foreach
            }

            bRetValue = bValidFolder;
            return bRetValue;
        }

    }//end of class    
}
