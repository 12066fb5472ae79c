/*
 * Finds .dbx files under a source path and turns each file or subdirectory into a Folder record,
 * then extracts mails from a file's contents. InitiateScanForUnmappedFolders chooses between a
 * hierarchy-preserving walk and a flat recursive file collection in allDBXfiles, and registers
 * entries through IteratingSingleFile and the two Raise*FoundEvent methods. Those methods fill
 * ScannedFolderList and FoldrPathToIDMap, notify folderFoundHandler and leave the last folder in
 * m_objFolderobject. startScan depends on that field, so a folder must be raised before its file
 * is scanned: startScan, ValidateFile, startThreadFileScan, then ThreadFileScan. The Advanced_*
 * methods carve raw messages out of a file byte by byte, and m_bStopProcess lets StopProcess cut
 * these loops short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Logger;
using ProtoBuf;
namespace TORTEZA.DBXReader
{
    partial class MailAnalyser : IReader2
    {
        #region "IReader"
        #region "Methods"
        /// <summary>
        /// Entry point that takes an untyped argument and casts it to ScanParams. It resets the
        /// per-scan caches and registers every found file or folder as a Folder, without reading
        /// mail contents. Any exception is logged. The finally block still reports 100 percent, so
        /// a progress listener completes on failure too.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitiateScanForUnmappedFolders(object p_scanParams)
        {
            string CURRENT_METHOD = "InitiateScan";
            try
            {
                // Starts every scan with an empty advanced-object cache, so objects from an
                // earlier source cannot leak into this one.
                m_allNormalObjects = new Dictionary<string, List<advanceobject>>();
                // If the argument is not a ScanParams, the cast throws. The catch below logs it
                // and the scan ends at once.
                m_objScanParams = (ScanParams)p_scanParams;
                if (ScannedFolderList == null)
                    ScannedFolderList = new Dictionary<string, FolderObject>();

                dbxScanThreadParams[] doneEvents;
                // GetAttributes works on files and directories alike. A missing path throws here,
                // which is logged, and nothing is registered.
                FileAttributes attr = File.GetAttributes(m_strSrcFilePath);
                // Hierarchy mode keeps the directory tree. The mailbox ID becomes the parent ID of
                // the top-level entries, so the tree hangs under the mailbox.
                if (m_objScanParams.m_bMaintainFolderHiearchy)
                {
                    if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        IterateFolderForUnmappedFolders(m_strSrcFilePath, m_objMailbox.m_objMailboxID.m_strMailboxID);
                    }
                    else
                    {
                        // A single file is parented to the mailbox when one is set. Without a
                        // mailbox its parent ID is null.
                        if (m_objMailbox != null)
                        {
                            IteratingSingleFile(m_strSrcFilePath, m_objMailbox.m_objMailboxID.m_strMailboxID);
                        }
                        else
                            IteratingSingleFile(m_strSrcFilePath, null);
                    }
                }
                else
                {
                   
                    // Flat mode gathers every file below the source, with no extension filter,
                    // into allDBXfiles. IteratingSingleFile then drops anything that is not a .dbx
                    // file.
                    if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        DirSearch(m_strSrcFilePath);
                        // Files are registered only when a mailbox is set. With no mailbox, the
                        // loop runs but adds nothing.
                        for (int iFiles = 0; iFiles < allDBXfiles.Count; iFiles++)
                        {
                            if (m_objMailbox != null)
                            {
                                IteratingSingleFile(allDBXfiles[iFiles].ToString(), m_objMailbox.m_objMailboxID.m_strMailboxID);
                            }
                        }

                    }
                    else
                    {
                        // The single file's length is added to totalFileSize. startScan later
                        // copies this total into each file's scan parameters as m_lTotalFileSize.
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
                doneEvents = new dbxScanThreadParams[allDBXfiles.Count];
                // Entries that are null, or whose done event is null, are skipped. A populated
                // entry blocks here until its ManualResetEvent is signalled.
                foreach (dbxScanThreadParams f_param in doneEvents)
                {
                    if (f_param != null)
                    {
                        if (f_param.m_doneEvent != null)
                        {
                            f_param.m_doneEvent.WaitOne();
                        }
                    }
                }
                // Per-scan state is dropped once registration has finished. The folder
                // dictionaries built by the raise methods are kept.
                allDBXfiles = null;
                m_objScanParams = null;
                doneEvents = null;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CURRENT_METHOD, ex);
            }
            finally
            {
                // Reporting 100 in finally means callers always get a final progress update,
                // whether registration succeeded or threw.
                if (onUpdatePercentage != null)
                    onUpdatePercentage(100);
            }
        }

        /// <summary>
        /// Recursively adds every file path below p_Directory to allDBXfiles. The Contains check
        /// stops a path from being added twice. If an exception occurs, for example access denied,
        /// its message goes to the console and the rest of that directory level is abandoned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DirSearch(string p_Directory)
        {
            try
            {
                foreach (string strFile in Directory.GetFiles(p_Directory))
                {
                    // Guards against a file removed between the directory listing and this check.
                    if (File.Exists(strFile))
                    {
                        if (allDBXfiles.Contains(strFile) == false)
                        {
                            allDBXfiles.Add(strFile);
                        }
                    }
                }
                foreach (string strDir in System.IO.Directory.GetDirectories(p_Directory))
                {
                    // Each subdirectory's files are listed here and listed again by the recursive
                    // call below. The Contains check keeps the second pass from adding duplicates.
                    foreach (string strFiles in Directory.GetFiles(strDir))
                    {
                        if (File.Exists(strFiles))
                        {
                            if (allDBXfiles.Contains(strFiles) == false)
                            {
                                allDBXfiles.Add(strFiles);
                            }
                        }
                    }
                    DirSearch(strDir);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Walks a directory tree. Each .dbx file becomes a file entry in LstFiles, parented to
        /// p_strParentId. Each subdirectory becomes a folder entry in LstFolders and is walked with
        /// its new Id as the parent. A stop request returns at once and leaves the lists partly
        /// filled. Errors on one item are logged and the loop moves on to the next.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean IterateFolder(String p_strPath, String p_strParentId)
        {
            Boolean retValue = false;
            bool bReturn = false;
            bool IsDuplicatedFound = false;
            FolderInfo objFolderInfo = null;
            // LstFiles is created on first use and holds FolderInfo objects.
            if (LstFiles == null)
                LstFiles = new ArrayList();

            if (!String.IsNullOrEmpty(p_strPath))
            {
                foreach (String f in System.IO.Directory.GetFiles(p_strPath))
                {
                    try
                    {
                        if (m_bStopProcess)
                            return retValue;
                        // The extension is taken from the last dot in the full path. A path with
                        // no dot at all throws, which is logged, and the file is skipped.
                        string ext = f.Substring(f.LastIndexOf('.'));
                        // The comparison ignores case, so "Inbox.DBX" is accepted and "Inbox.idx"
                        // is skipped.
                        if (ext.ToLower() != ".dbx")
                        {
                            continue;
                        }
                        if (LstFiles.Contains(f) == true)
                        {
                            if (IsDuplicatedFound == false)
                            {
                                IsDuplicatedFound = true;
                            }
                        }
                        else
                        {
                            objFolderInfo = new FolderInfo();
                            // A GUID with its hyphens removed gives a 32-character hex Id that is
                            // unique to this entry.
                            objFolderInfo.Id = Guid.NewGuid().ToString().Replace("-", string.Empty);
                            // Only the display name goes through RemoveInvalidChars. Path keeps
                            // the raw file path, which is used for lookups and reads.
                            objFolderInfo.Name = RemoveInvalidChars(Path.GetFileName(f));
                            objFolderInfo.Path = f;
                            objFolderInfo.ParentId = p_strParentId;
                            LstFiles.Add(objFolderInfo);
                            // Builds the Folder record for this file, registers it and notifies
                            // listeners.
                            RaiseFileFoundEvent(objFolderInfo);
                            objFolderInfo = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("MailAnalyser", "IterateFolder", ex.Message + "\n" + ex.StackTrace);
                    }
                }
            }
            // This call is outside the null check above and outside the per-item try blocks. A
            // null or empty path therefore throws here, and the exception goes up to the caller.
            if ((System.IO.Directory.GetDirectories(p_strPath).Length) > 0)
            {
                foreach (String dir in System.IO.Directory.GetDirectories(p_strPath))
                {
                    try
                    {

                        if (m_bStopProcess)
                            return retValue;
                        // The subdirectory entry takes the current parent, and its own new Id
                        // becomes the parent for everything nested below it.
                        objFolderInfo = new FolderInfo();
                        objFolderInfo.Id = Guid.NewGuid().ToString().Replace("-", string.Empty);
                        objFolderInfo.Name = RemoveInvalidChars(Path.GetFileName(dir));
                        objFolderInfo.Path = dir;
                        objFolderInfo.ParentId = p_strParentId;
                        LstFolders.Add(objFolderInfo);
                        RaiseFolderFoundEvent(objFolderInfo);

                        // Recursing with the new Id gives nested files and folders a parent that
                        // matches this folder's Id in ScannedFolderList.
                        if (objFolderInfo != null)
                            retValue = IterateFolder(dir, objFolderInfo.Id);
                        else
                            retValue = IterateFolder(dir, p_strParentId);

                    }
                    catch (Exception ex)
                    {
                        // A failure inside one subdirectory is logged, and its sibling directories
                        // are still walked.
                        m_objLogFile.LogError("MailAnalyser", "IterateFolder", ex.Message + "\n" + ex.StackTrace);
                    }
                }
            }
            retValue = bReturn;
            return retValue;
        }

        /// <summary>
        /// Registers one path as a file entry only if it is not a directory and ends in ".dbx" in
        /// any case. It returns true only in that case. Directories and other extensions return
        /// false. A missing path, or a path with no dot, throws inside the try block, is logged,
        /// and returns false. The display name drops the extension, so "Inbox.dbx" becomes "Inbox".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean IteratingSingleFile(String p_strPath, String p_strParentId)
        {
            Boolean retValue = false;
            bool bReturn = false;
            FolderInfo objFolderInfo = null;
            try
            {
                if (LstFiles == null)
                    LstFiles = new ArrayList();

                if (!String.IsNullOrEmpty(p_strPath))
                {
                    FileAttributes attr = File.GetAttributes(p_strPath);
                    string strFileName = Path.GetFileNameWithoutExtension(p_strPath);
                    // The extension is worked out before the directory test. A directory path
                    // containing no dot therefore throws, is logged, and returns false.
                    string ext = p_strPath.Substring(p_strPath.LastIndexOf('.'));
                    if ((attr & FileAttributes.Directory) != FileAttributes.Directory)
                    {
                        if (ext.ToLower() != ".dbx")
                            return false;
                        objFolderInfo = new FolderInfo();
                        objFolderInfo.Id = Guid.NewGuid().ToString().Replace("-", string.Empty);
                        objFolderInfo.Name = RemoveInvalidChars(strFileName);
                        objFolderInfo.Path = p_strPath;
                        objFolderInfo.ParentId = p_strParentId;
                        LstFiles.Add(objFolderInfo);
                        RaiseFileFoundEvent(objFolderInfo);
                        objFolderInfo = null;
                        bReturn = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MailAnalyser", "IteratingSingleFile", ex.Message + "\n" + ex.StackTrace);
            }

            retValue = bReturn;
            return retValue;
        }


        /// <summary>
        /// Turns a directory FolderInfo into a Folder of type Deleted and stores it in the shared
        /// m_objFolderobject, overwriting the previous one. It is added to ScannedFolderList in
        /// Normal scans, added to FoldrPathToIDMap, and reported to folderFoundHandler. The method
        /// returns false only for an empty path. It returns true otherwise, even if an exception
        /// was logged on the way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean RaiseFolderFoundEvent(FolderInfo p_objFolder)
        {
            // A null argument throws here, outside the try block, and goes up to the caller.
            String p_strPath = p_objFolder.Path;
            try
            {
                String foldername = null;
                if (String.IsNullOrEmpty(p_strPath))
                    return false;
                // The folder name is the last path segment as it stands. It is not cleaned the way
                // FolderInfo.Name is.
                foldername = Path.GetFileName(p_strPath);

                m_objFolderobject = new Folder();
                m_objFolderobject.m_objFolderID = new FolderID();
                // m_objMailbox must be set. If it is null, the access throws and is logged, and
                // the folder is neither registered nor reported.
                m_objFolderobject.m_objFolderID.m_objMailboxId = m_objMailbox.m_objMailboxID;
                m_objFolderobject.m_objFolderID.m_strFolderID = p_objFolder.Id;
                m_objFolderobject.m_strFolderName = foldername;
                m_objFolderobject.m_folderPath = p_objFolder.Path;
                m_objFolderobject.m_strMailboxName = m_objMailbox.m_strMailboxName;
                m_objFolderobject.m_FolderType = FolderType.Deleted;
              

                m_objFolderobject.m_parentFolderID = p_objFolder.ParentId;
                if (m_objScanType == ScanType.Normal)
                {
                    // Dictionary.Add throws on a duplicate Id. That would skip the path map and
                    // the handler for this folder.
                    ScannedFolderList.Add(m_objFolderobject.m_objFolderID.m_strFolderID, new FolderObject(m_objFolderobject));
                }

                // The first folder registered for a path wins. A later entry with the same path
                // leaves the map unchanged.
                if (FoldrPathToIDMap != null && !FoldrPathToIDMap.ContainsKey(m_objFolderobject.m_folderPath))
                    FoldrPathToIDMap.Add(m_objFolderobject.m_folderPath, m_objFolderobject);

                // The handler runs after registration, so it can already look the folder up by Id
                // or by path.
                if (folderFoundHandler != null)
                    folderFoundHandler(m_objFolderobject);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MailAnalyser", "RaiseFolderFoundEvent", ex.Message + "\n" + ex.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Works like RaiseFolderFoundEvent, but for a .dbx file. The name drops the extension,
        /// m_strUniqueFolderID is set to the Id, and a null mailbox is allowed: the mailbox ID and
        /// name are then left unset.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean RaiseFileFoundEvent(FolderInfo p_objFolder)
        {
            String p_strPath = p_objFolder.Path;
            try
            {
                String foldername = null;
                if (String.IsNullOrEmpty(p_strPath))
                    return false;
                // The callers shown here add the entry to LstFiles before raising, so the count is
                // at least one. The existence test only matters when the list is empty.
                if (LstFiles != null && LstFiles.Count == 0 && System.IO.File.Exists(p_strPath) == false)
                    return false;
                foldername = System.IO.Path.GetFileNameWithoutExtension(p_strPath);

                m_objFolderobject = new Folder();
                m_objFolderobject.m_objFolderID = new FolderID();
                if (m_objMailbox != null)
                {
                    m_objFolderobject.m_objFolderID.m_objMailboxId = m_objMailbox.m_objMailboxID;
                    m_objFolderobject.m_strMailboxName = m_objMailbox.m_strMailboxName;
                }
                m_objFolderobject.m_objFolderID.m_strFolderID = p_objFolder.Id;
                m_objFolderobject.m_strFolderName = foldername;
                m_objFolderobject.m_folderPath = p_objFolder.Path;
                m_objFolderobject.m_objFolderID.m_strUniqueFolderID = p_objFolder.Id;
                m_objFolderobject.m_FolderType = FolderType.Deleted;
                m_objFolderobject.m_parentFolderID = p_objFolder.ParentId;
                // Only Normal scans record the folder in ScannedFolderList. ThreadFileScan later
                // looks folders up there by Id when serialized data is in play.
                if (m_objScanType == ScanType.Normal)
                {
                    ScannedFolderList.Add(m_objFolderobject.m_objFolderID.m_strFolderID, new FolderObject(m_objFolderobject));
                }

                if (FoldrPathToIDMap != null && !FoldrPathToIDMap.ContainsKey(m_objFolderobject.m_folderPath))
                    FoldrPathToIDMap.Add(m_objFolderobject.m_folderPath, m_objFolderobject);

                if (folderFoundHandler != null)
                    folderFoundHandler(m_objFolderobject);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MailAnalyser", "RaiseFolderFoundEvent", ex.Message + "\n" + ex.StackTrace);
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void getFolderPath(string p_folderpath)
        {
            string CURRENT_METHOD = "getFolderPath";
            try
            {
                
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CURRENT_METHOD, ex);
            }
        }

        /// <summary>
        /// Builds the scan parameters for one file: its path, the running totalFileSize, its own
        /// length, and the folder ID taken from m_objFolderobject. It then checks the header and
        /// scans the file on the calling thread. It returns false when a stop was requested or no
        /// folder has been raised. Only FormatException is caught here, so a missing file from
        /// FileInfo.Length goes up to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]        
        private bool startScan(string file, GetParams p_oGetParams)
        {
            
            string CURRENT_METHOD = "startScan";
            f_fileInfo = null;
            dbxScanThreadParams f_param;
            Folder Folder_Object = null;
            try
            {
                if (m_bStopProcess)
                    return false;
                f_param = new dbxScanThreadParams();
                f_param.m_strSrcFilePath = file;
                f_param.m_lTotalFileSize = totalFileSize;
                f_fileInfo = new System.IO.FileInfo(file);
                f_param.m_currentFileSize = f_fileInfo.Length;

                // Uses whichever folder was raised last, so the folder for this file must be
                // raised just before this call.
                Folder_Object = m_objFolderobject;

                if (Folder_Object == null)
                {
                    LogError(CLASS_NAME, CURRENT_METHOD, new Exception("Failed to GetNewFolder"));
                    return false;
                }

                f_param.folderId = Folder_Object.m_objFolderID;
                ValidateFile(f_param.m_strSrcFilePath);
                startThreadFileScan(f_param, p_oGetParams);

                f_fileInfo = null;
                Folder_Object = null;
            }
            catch (FormatException ex)
            {
                LogError(CLASS_NAME, CURRENT_METHOD, ex);
            }
            return true;
        }

        /// <summary>
        /// Runs ThreadFileScan on the current thread. Any exception is logged, and "END" is logged
        /// either way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void startThreadFileScan(dbxScanThreadParams f_param, GetParams p_oGetParams)
        {
            string CURRENT_METHOD = "startThreadFileScan";

            try
            {
                ThreadFileScan(f_param, p_oGetParams);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CURRENT_METHOD, ex);
            }           
            finally
            {
                LogInfo(CLASS_NAME, CURRENT_METHOD, "END");
            }

        }

        /// <summary>
        /// Scans one file and writes its mails. It copies the caller's parameters into a fresh
        /// object with a new done event. Saved mail data is reused only when the folder's path is
        /// marked as serialized and the caches are not empty. Otherwise the file is searched again
        /// and its recoverable mails are found anew. Mails are then written through
        /// ThreadProcWriteAllMailsInQ unless a stop was requested.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ThreadFileScan(Object p_scanParams, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            String CURRENT_METHOD = "ThreadFileScan";
           
            dbxScanThreadParams f_param = null;
            dbxScanThreadParams f_newParam = null;
            dbxScanThreadParams f_writeParams = null;
            bool bIsSerialized = false;
            string source = string.Empty;
            string serialize_mailinfo_path = string.Empty;
            try
            {   

                f_param = (dbxScanThreadParams)p_scanParams;
                
                // Preparing Required
                f_newParam = new dbxScanThreadParams();
                f_newParam.folderId = f_param.folderId;
                f_newParam.m_doneEvent = new ManualResetEvent(false);
                f_newParam.m_iThreadContext = f_param.m_iThreadContext;
                f_newParam.m_strSrcFilePath = f_param.m_strSrcFilePath;
                f_newParam.m_lTotalFileSize = f_param.m_lTotalFileSize;
                f_newParam.m_currentFileSize = f_param.m_currentFileSize;
                // Serialized data is considered only when the dictionary exists and the caller
                // says it is loaded. The folder must be in ScannedFolderList, or the indexer
                // throws and the error is logged.
                if (serliazed_data_dictonary != null && p_oGetParams.IsLoaded == true)
                {
                    serliazed_data_dictonary.TryGetValue(ScannedFolderList[f_newParam.folderId.m_strFolderID].objFolder.m_folderPath, out bIsSerialized);

                    if (bIsSerialized)
                    {
                        serialize_mailinfo_path = m_strDestFolderPath;
                        // For example, destination "D:\out" and folder Id "abc" give
                        // "D:\out\abc.dat".
                        serialize_mailinfo_path += "\\" + f_newParam.folderId.m_strFolderID + ".dat";
                    }
                }

                // Runs on every call. When the folder has no serialized data, the path is empty.
                Deserialize_usingprotobuf(serialize_mailinfo_path);
               
                if (m_allMailsInfo == null)
                    m_allMailsInfo = new Dictionary<string, MailInfo>();

                if (m_allNormalObjects == null)
                m_allNormalObjects = new Dictionary<string, List<advanceobject>>();

                // Both caches are non-null by this point, so the test reduces to three cases:
                // either cache is empty, or the data was not serialized. For example, serialized
                // data with 10 mails and 3 objects skips the rescan. Serialized data with 0 mails
                // rescans.
                if (((m_allMailsInfo == null || m_allMailsInfo.Count != 0) && (m_allNormalObjects == null || m_allNormalObjects.Count != 0)) == false || bIsSerialized == false)
                {
                    if (m_allNormalObjects != null)
                    m_allNormalObjects.Clear();
                    
                    // A stale .dat file is removed before the rescan. With an empty path,
                    // File.Exists returns false and nothing is deleted.
                    if (System.IO.File.Exists(serialize_mailinfo_path))
                    System.IO.File.Delete(serialize_mailinfo_path);

                    advanceSearch(f_newParam);

                    // The completion and pause flags are reset between advanceSearch and mail
                    // identification.
                    m_ThreadScanCompleted = false;
                    m_bPause = false;
                    dbxScanThreadParams identify_params = new dbxScanThreadParams();
                    identify_params.folderId = f_param.folderId;
                    identify_params.m_strSrcFilePath = f_param.m_strSrcFilePath;
                    // After a stop request, m_allMailsInfo keeps its earlier or loaded contents
                    // and is not refreshed.
                    if (!m_bStopProcess)
                    {
                        m_allMailsInfo = identifyRecoverableMails(identify_params);
                    }
                }

                f_writeParams = new dbxScanThreadParams();
                f_writeParams.m_doneEvent = new ManualResetEvent(false);
                f_writeParams.folderId = f_newParam.folderId;
                f_writeParams.current_selected_file = f_param.m_strSrcFilePath;
                if (!m_bStopProcess)
                {
                    ThreadProcWriteAllMailsInQ(f_writeParams, p_oGetParams);
                }

                // f_param is the caller's own object, so clear() also empties the parameters that
                // startScan passed in.
                if (f_param != null)
                    f_param.clear();
                f_param = null;
                if (f_newParam != null)
                    f_newParam.clear();
                f_newParam = null;
                
                if (f_writeParams != null)
                {
                    if (!String.IsNullOrEmpty(f_writeParams.current_selected_file))
                    {
                        f_writeParams.current_selected_file = null;
                    }
                }
                if (f_writeParams != null)
                    f_writeParams.clear();
                f_writeParams = null;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CURRENT_METHOD, ex);
            }
            finally
            {
                // Runs after every file, whether it succeeded or failed, after the local
                // references have been released.
                GC.Collect();
                f_param = null;
                f_newParam = null;
                f_writeParams = null;
            }
        }

        /// <summary>
        /// Slides a 13-byte window over the file one byte at a time, seeking and reading at every
        /// offset. It remembers the last "From:" and a following "MIME-Version:". When From comes
        /// before MIME-Version, Advanced_getEnd carves a message starting at From, and the offsets
        /// reset to -1. For example, From at 100 and MIME-Version at 140 call Advanced_getEnd(100).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Advanced_RecoverFile(string p_strFilepath)
        {
            int byteOffset = 0;
            long fileSize = 0;
            FileStream fs = null;          
            int f_MimeVerOffset = 0;
            int f_EndMimeOffset = 0;
            int f_fromoffset = 0;
            byte[] data = new byte[13];
         
            try
            {
                fs = new FileStream(p_strFilepath, FileMode.Open, FileAccess.Read);
                fileSize = fs.Length;
                // No match can start in the last 13 bytes, because the full window would not fit
                // there.
                while (byteOffset < fileSize - 13)
                {
                    fs.Seek(byteOffset, SeekOrigin.Begin);
                    fs.Read(data, 0, 13);
                    // Only the three spellings "From:", "from:" and "FROM:" are recognised.
                    string ch_from = Encoding.ASCII.GetString(data, 0, 5);                  
                    if (ch_from.Equals("From:") || ch_from.Equals("from:") || ch_from.Equals("FROM:"))
                    {
                        f_fromoffset = byteOffset;
                        fs.Seek(byteOffset, SeekOrigin.Begin);
                    }
                    string ch_MIME_Ver = Encoding.ASCII.GetString(data, 0, 13);
                    // Setting f_EndMimeOffset to the From offset ties this MIME-Version to that
                    // From. A repeated "MIME-Version:" after the same From is then ignored.
                    if ((!(f_EndMimeOffset != 0 && f_EndMimeOffset == f_fromoffset) && ch_MIME_Ver.Equals("MIME-Version:")) || ch_MIME_Ver.Equals("MIME-version:"))
                    {
                        f_MimeVerOffset = byteOffset;
                        f_EndMimeOffset = f_fromoffset;
                    }

                    if (f_EndMimeOffset > 0 && f_MimeVerOffset > 0 && f_fromoffset > 0 && f_fromoffset < f_MimeVerOffset)
                    {
                        Advanced_getEnd(f_fromoffset, p_strFilepath);
                        f_EndMimeOffset = f_fromoffset;
                        // After a carve, both offsets are set to -1, so the next message needs a
                        // new From and a new MIME-Version.
                        f_MimeVerOffset = f_fromoffset = -1;
                    }
                    byteOffset++;
                }

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "Advanced_RecoverFile", ex);
            }
            finally
            {
                if (fs != null)
                    fs.Dispose();
            }
        }
        /// <summary>
        /// Finds where the message that starts at f_startEMLoffset ends, and writes it out. The
        /// first MIME-Version belongs to the current message and sets f_Assined. The message ends
        /// at the next MIME-Version. The end offset is the latest "Return-path:" seen, or
        /// "Received:" if no Return-path has been seen yet. For example, start 100, MIME at 140,
        /// Return-path at 900 and MIME at 960 write bytes 100 to 900.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Advanced_getEnd(Int32 f_startEMLoffset, string p_strFilepath)
        {
            try
            {
                int f_retVal = -1;
                bool f_bRetReceived = false;
                bool f_Assined = false;
                Int32 byteOffset = f_startEMLoffset;
                using (FileStream fs = new FileStream(p_strFilepath, FileMode.Open, FileAccess.Read))
                {
                    long fileSize = fs.Length;
                    byte[] data = new byte[13];

                    while (byteOffset < fileSize - 13)
                    {
                        fs.Seek(byteOffset, SeekOrigin.Begin);
                        fs.Read(data, 0, 13);
                        string ch_returnpath = Encoding.ASCII.GetString(data, 0, 12);
                        string ch_Recieved = Encoding.ASCII.GetString(data, 0, 9);
                        string ch_MIME_Ver = Encoding.ASCII.GetString(data, 0, 13);

                        // Once a Return-path is seen, Received headers no longer move the end
                        // marker. Return-path is preferred as the start of the next message.
                        if (ch_returnpath.Equals("Return-path:"))
                        {
                            f_retVal = byteOffset;                        
                            f_bRetReceived = true;
                        }
                        else if (!f_bRetReceived && ch_Recieved.Equals("Received:"))
                        {
                            f_retVal = byteOffset;
                        }
                        else if (f_Assined && byteOffset + 13 <= fileSize
                            && (ch_MIME_Ver.Equals("MIME-Version:") || ch_MIME_Ver.Equals("MIME-version:")))
                        {
                            // With no header marker seen, the second MIME-Version offset itself
                            // becomes the end.
                            if (f_retVal <= 0)
                                f_retVal = byteOffset;
                            // An end at or before the start is not used, and the scan goes on.
                            if (f_retVal > f_startEMLoffset)
                            {
                                Advanced_writeEML(new MailInfo(), new AttachFilterOptions(), new GetParams(), p_strFilepath, f_startEMLoffset, f_retVal);
                                return;
                            }
                        }
                        else if (byteOffset + 13 <= fileSize && (ch_MIME_Ver.Equals("MIME-Version:") || ch_MIME_Ver.Equals("MIME-version:")))
                        {
                            f_Assined = true;
                        }
                        byteOffset++;
                    }
                    // If no end is found, the message runs to the end of the file.
                    Advanced_writeEML(new MailInfo(), new AttachFilterOptions(), new GetParams(), p_strFilepath, f_startEMLoffset, (int)fileSize);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "Advanced_getEnd", ex);
            }
        }

        /// <summary>
        /// Copies bytes from f_startEMLoffset up to f_endEMLOffset into a GUID-named .eml file in
        /// m_strDestFolderPath. MailManipulator then maps its headers into a Mail of type IPM_NOTE,
        /// filed under the current m_objFolderobject. The Mail is reported through
        /// mailFoundCallback. Opening or reading the file happens before the try block, so those
        /// errors go to Advanced_getEnd, which logs them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Advanced_writeEML(MailInfo p_objMailInfo, AttachFilterOptions p_oAttachFilter, GetParams p_param, string p_strFilepath, Int32 f_startEMLoffset, Int32 f_endEMLOffset)
        {
            string CURRENT_METHOD = "getMailFromMailInfo";
            MailManipulator mailManipulator = new MailManipulator();
            Mail mail = null;
            // Callers pass an end beyond the start. For example, 100 and 900 give an 800-byte
            // buffer.
            int f_emlsize = f_endEMLOffset-f_startEMLoffset;
            FileStream fs = null;
            byte[] f_emldata = new byte[f_emlsize];
            fs = new FileStream(p_strFilepath, FileMode.Open, FileAccess.Read);
            fs.Seek(f_startEMLoffset, SeekOrigin.Begin);
            fs.Read(f_emldata, 0, f_emlsize);
            fs.Dispose();
            try
            {
                
                // The mail ID combines the reader ID, mailbox ID, current folder ID and a new
                // GUID, so every carved mail gets a distinct ID.
                MailID f_mailID = new MailID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, m_objFolderobject.m_objFolderID.m_strFolderID, Guid.NewGuid().ToString());
                MailInfo objMailInfo = new MailInfo(f_mailID, f_startEMLoffset,
                                                    m_strDestFolderPath, p_strFilepath);
                mailManipulator.m_objMail = new Mail();                
                // A chained assignment puts the same path in both the Mail and the caller's
                // MailInfo.
                mailManipulator.m_objMail.m_strEMLFilePath = p_objMailInfo.m_strEmlPath = m_strDestFolderPath + "\\" + Guid.NewGuid().ToString() + ".eml";
                File.WriteAllBytes(p_objMailInfo.m_strEmlPath, f_emldata);
                mailManipulator.m_objMail.m_objMailID = p_objMailInfo.m_mailId = f_mailID;
                mailManipulator.m_objMail.m_strFolderPath = m_objFolderobject.m_folderPath;                
                mailManipulator.MailHeaderPropertiesMapping(p_objMailInfo.m_strEmlPath, m_objFolderobject.m_folderPath,
                                                            m_strDestFolderPath, p_oAttachFilter);
                mailManipulator.m_objMail.m_objIPMClassType = IPMClassType.IPM_NOTE;
                mail = mailManipulator.m_objMail;
                AddProperHeaderValue(p_objMailInfo.m_strEmlPath, ref mail);                           
                // The .eml file is deleted after header mapping, except in DisplayAsMail mode,
                // where the Mail still points to it. Errors during the delete are ignored.
                if (!(p_param.EnumMode == Mode.DisplayAsMail))
                {
                    if (!String.IsNullOrEmpty(mailManipulator.m_objMail.m_strEMLFilePath))
                    {
                        try
                        {
                            if (File.Exists(mailManipulator.m_objMail.m_strEMLFilePath))
                                File.Delete(mailManipulator.m_objMail.m_strEMLFilePath);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // mail keeps its reference to the Mail, so clearing the manipulator's field does
                // not lose it.
                mailManipulator.m_objMail = null;

                if (mailFoundCallback != null && mail != null)
                {
                    mailFoundCallback(mail);
                    // The success count only goes up when a callback is attached to receive the
                    // mail.
                    m_uiSuccessMailCnt++;
                }
                p_objMailInfo = null;
                p_oAttachFilter = null;

                if (mailManipulator.m_objMail != null)
                    mailManipulator.m_objMail = null;
                mailManipulator = null;              
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CURRENT_METHOD, ex);
            }
            finally
            {
                f_emldata = null;
                p_objMailInfo = null;
                p_oAttachFilter = null;                
                mailManipulator = null;
               LogInfo(CLASS_NAME, CURRENT_METHOD, "END");
            }      
        }

        /// <summary>
        /// Reads the first eight bytes as two UInt32 values, using the platform's byte order, and
        /// compares them with two fixed header constants. A mismatch on the first value logs a "not
        /// a valid dbx" FormatException. A mismatch on the second logs a "not a valid Message.dbx"
        /// one. Files shorter than eight bytes skip both checks. The throws are caught by this
        /// method's own handler, so callers see only log entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ValidateFile(String p_strSrcFilePath)
        {
            string CURRENT_METHOD = "ValidateFile";
            uint[] uiHeader = new uint[2];
            int j = 0;

            try
            {
                LogInfo(CLASS_NAME, CURRENT_METHOD, "START");

                using (System.IO.FileStream objFileStream = System.IO.File.OpenRead(p_strSrcFilePath))
                {
                    objFileStream.Position = 0;
                    byte[] byteVal = new byte[8];
                    // j adds up the bytes actually read. It reaches 8 only when both four-byte
                    // reads are full.
                    j = objFileStream.Read(byteVal, 0, 4);
                    uiHeader[0] = BitConverter.ToUInt32(byteVal, 0);
                    // The second read reuses the first four bytes of the buffer, so offset 0 is
                    // converted again.
                    j = j + objFileStream.Read(byteVal, 0, 4);
                    uiHeader[1] = BitConverter.ToUInt32(byteVal, 0);

                    if (j == 8)
                    {
                        if (uiHeader[0] == 0xFE12ADCF)
                        {
                            if (uiHeader[1] == 0x6F74FDC5)
                            {
                            }
                            else
                            {
                                string strMsg = p_strSrcFilePath + "File is not a valid Message.dbx File.\nProbably, You may have selected  Folder.dbx, Pop3uidl.dbx or Offline.dbx files";
                                System.FormatException ex = new System.FormatException(strMsg, new System.FormatException());
                                LogError(CLASS_NAME, CURRENT_METHOD, ex);
                                throw ex;
                            }
                        }
                        else
                        {
                            string strMsg = p_strSrcFilePath + "File is not a valid dbx file Or File Header is corrupt.";
                            System.FormatException ex = new System.FormatException(strMsg, new System.FormatException());
                            LogError(CLASS_NAME, CURRENT_METHOD, ex);
                            throw ex;
                        }
                    }
                    byteVal = null;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CURRENT_METHOD, ex);
            }
            finally
            {
                LogInfo(CLASS_NAME, CURRENT_METHOD, "END");
            }
            uiHeader = null;
        }

        /// <summary>
        /// Sets m_bStopProcess, which IterateFolder, startScan and ThreadFileScan check. The first
        /// call returns true. Any later call returns false and changes nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean StopProcess()
        {
            String CURRENT_METHOD = "StopProcess";
            try
            {
                LogInfo(CLASS_NAME, CURRENT_METHOD, "Start");
                if (m_bStopProcess == true) return false;
                m_bStopProcess = true;
            }
            catch (Exception ex)
            {

            }
            finally
            {
                LogInfo(CLASS_NAME, CURRENT_METHOD, "END");
            }
            return true;
        }
        #endregion
        #endregion
        #region "IReader2"

        #region "Methods"
        /// <summary>
        /// This reader does not provide calendar, contact, journal, note or task items. Each of
        /// these getters throws NotSupportedException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UInt32 GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UInt32 GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UInt32 GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UInt32 GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            throw new NotSupportedException();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UInt32 GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new NotSupportedException();
        }
        #endregion
        #region "Events"
        /// <summary>
        /// Adds and removes subscribers directly on the calendarFoundHandler delegate.
        /// </summary>
        public event CalendarFound eventCalendarFound
        {
            add { calendarFoundHandler += value; }
            remove { calendarFoundHandler -= value; }
        }
        #endregion
        #endregion
    }
}
