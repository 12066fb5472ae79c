/*
 * Loads a folder's mails and attachments from the state built by a scan, and saves or restores
 * that state on disk. ThreadProcGetFolderItems and ThreadProcGetAttachmentsFromAttachmentIds run
 * as thread procs. They read the shared m_allMailsInfo dictionary, honour m_bStopProcess and
 * signal a ManualResetEvent in their params so that a waiter is released. GetFolderItems either
 * replays cached Mail lists or calls processFolderParams. That method scans the DBX file, reports
 * completion, and then writes the state once per folder path. It uses serliazed_data_dictonary to
 * remember which paths are already written. The writers and readers must keep the same object
 * order: BinaryFormatter for Serialize/DeSerialize, and protobuf with numbered length prefixes for
 * the protobuf pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Data;
using System.Runtime.CompilerServices;


using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;
using System.Reflection;

using System.IO;
using ProtoBuf;
namespace TORTEZA.DBXReader
{
    internal partial class MailAnalyser : IReader2, IReader
    {
        #region Thread:GetFolderItem
        /// <summary>
        /// GetFolderItem Thread Proc  
        /// </summary>
        /// <param name="p_objGetFolderItemsParams">Thread Params Object as dbxFolderItemsParams</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThreadProcGetFolderItems(object p_objGetFolderItemsParams)
        {
            // Delivers every scanned mail of one folder through mailFoundCallback, after an
            // optional email filter. The guard returns and the finally around the loop all set the
            // done event.
            const String CLASS_METHOD = "ThreadProcGetFolderItems";
            // Counts every entry visited, including other folders' mails and entries that failed,
            // because it is incremented in a finally. The progress percentage is based on it.
            int iCnt = 0;
            dbxFolderItemsParams p_objFolderItemsParams = null;
            dbxThreadParams objThreadParam = null;
            AttachFilterOptions objAttachFilterParam = null;
            try
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "Start");
                // The thread argument arrives as object. The thread param is kept in its own local
                // because p_objFolderItemsParams is cleared and set to null before the final
                // signal.
                p_objFolderItemsParams = (dbxFolderItemsParams)p_objGetFolderItemsParams;
                objThreadParam = p_objFolderItemsParams.m_objThreadParam;

                // The attachment filter is read only when GetParams is present. Later in the
                // method it is only set back to null.
                if (p_objFolderItemsParams.m_oGetParams != null)
                    objAttachFilterParam = p_objFolderItemsParams.m_oGetParams.AttachFilter;

                MailInfo mailInfo = null;

                // A stop request made before any work releases the waiter without touching any
                // mail.
                if (m_bStopProcess)
                {
                    p_objFolderItemsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }
                // Without a folder ID there is nothing to match mails against, so the thread
                // signals and ends.
                if (p_objFolderItemsParams.m_objFolderId == null)
                {
                    p_objFolderItemsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }

                // A folder ID whose string is null cannot be compared with the mails' folder IDs
                // either.
                if (p_objFolderItemsParams.m_objFolderId.m_strFolderID == null)
                {
                    p_objFolderItemsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }

                string p_strDestination = m_strDestFolderPath;

                // At least one scanned mail and a non-empty destination path are required. An
                // empty string counts as missing.
                if (!(m_allMailsInfo.Count > 0) || string.IsNullOrEmpty(p_strDestination))
                {
                    LogInfo(CLASS_NAME, CLASS_METHOD, "Mail IDs OR Destination Path Cannot be NULL !!!");
                    p_objFolderItemsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }

                // The destination must already exist on disk; it is not created here.
                if (!Directory.Exists(p_strDestination))
                {
                    LogInfo(CLASS_NAME, CLASS_METHOD, "Path does not exists.");
                    p_objFolderItemsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }
                if (!(m_allMailsInfo.Count > 0))
                {
                    LogInfo(CLASS_NAME, CLASS_METHOD, "Mails not Found  !!!");
                    p_objFolderItemsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }
                try
                {

                    // Walks the mails of all folders and keeps only those of the requested folder.
                    // The loop length, and so the percentage, depends on the whole mailbox and not
                    // on the folder size.
                    foreach (object objmailinfo in m_allMailsInfo.Values)
                    {

                        try
                        {
                            // The stop flag is checked once per mail. The break still runs the
                            // finally, and the done event is still set after the loop.
                            if (m_bStopProcess)
                            {
                                break;
                            }
                            if (this.onUpdatePercentage != null)
                            {
                                try
                                {
                                    // Integer percentage of visited entries; for example, 25 of
                                    // 200 gives 12. The callback sees only values strictly between
                                    // 0 and 100, so an early entry such as 1 of 200 (0%) is not
                                    // reported.
                                    m_iPercentage = (iCnt * 100) / m_allMailsInfo.Count;
                                    if (m_iPercentage > 0 && m_iPercentage < 100)
                                        this.onUpdatePercentage(m_iPercentage);
                                }
                                catch (Exception ex)
                                {
                                    LogError(CLASS_NAME, CLASS_METHOD, ex);
                                }
                            }
                            mailInfo = (MailInfo)objmailinfo;

                            if (mailInfo != null)
                            {
                                // Folder IDs are compared as strings with ordinal Equals. Mails of
                                // other folders fall through but are still counted by iCnt.
                                if (mailInfo.m_mailId.m_objFolderID.m_strFolderID.Equals(p_objFolderItemsParams.m_objFolderId.m_strFolderID))
                                {
                                    if (mailInfo.m_mailId != null)
                                    {
                                        // Rebuilds a Mail from its stored info. A null result
                                        // skips the mail without counting it.
                                        Mail objMail = getMailFromMailInfo(mailInfo, null, null);
                                        if (objMail != null)
                                        {
                                            SysReader2CommanMethods objCommon = null;
                                            if (p_objFolderItemsParams.m_oGetParams != null) 
                                            {
                                                try
                                                {
                                                    // The filter reads the mail's file, so in
                                                    // load-data mode it is deleted after the filter.
                                                    if (p_objFolderItemsParams.m_oGetParams != null && p_objFolderItemsParams.m_oGetParams.ObjectFilter != null && p_objFolderItemsParams.m_oGetParams.ObjectFilter.bIsEmailFilter)
                                                    {
                                                        // applyFilter starts from true and may set the ref
                                                        // flag to false. A rejected mail becomes null, so it
                                                        // is neither counted nor delivered.
                                                        objCommon = new SysReader2CommanMethods();
                                                        bool blFilter = true;
                                                        objCommon.applyFilter(ref blFilter, p_objFolderItemsParams.m_oGetParams, objMail.m_strEMLFilePath, MailItemType.Email);
                                                        if (!blFilter)
                                                            objMail = null;
                                                    }
                                                    // The EML file is removed in LOAD_DATA mode whether
                                                    // the mail passed the filter or not. An exception in
                                                    // this block is only logged, and the mail is then
                                                    // still delivered.
                                                    if (p_objFolderItemsParams.m_oGetParams.EnumMode.Equals(Mode.LOAD_DATA))
                                                    {
                                                        if (File.Exists(mailInfo.m_strEmlPath))
                                                            File.Delete(mailInfo.m_strEmlPath);
                                                    }

                                                }
                                                catch (Exception ex)
                                                {
                                                    LogError(CLASS_NAME, CLASS_METHOD, ex);
                                                }
                                            }
                                            if (objMail != null)
                                            {
                                                // Delivered mails are tagged as plain notes.
                                                // m_uiSuccessMailCnt rises only for mails that
                                                // survive the filter.
                                                objMail.m_objIPMClassType = IPMClassType.IPM_NOTE;
                                                m_uiSuccessMailCnt++;

                                                if (this.mailFoundCallback != null)
                                                    this.mailFoundCallback.Invoke(objMail);
                                                // The Mail is disposed right after the callback
                                                // returns, so a callback that needs its data later
                                                // must copy it.
                                                objMail.Dispose();
                                            }

                                            objCommon = null;
                                            objAttachFilterParam = null;

                                        }
                                        objMail = null;
                                    }
                                }

                            }

                        }
                        catch (Exception ex)
                        {
                            LogError(CLASS_NAME, CLASS_METHOD, ex);
                        }
                        finally
                        {
                            // Advancing in finally keeps progress moving even when an entry
                            // throws.
                            iCnt++;
                        }
                    }//for

                    // From here on the params object is gone, and only objThreadParam can reach
                    // the done event.
                    if (p_objFolderItemsParams != null)
                        p_objFolderItemsParams.clear();
                    p_objFolderItemsParams = null;

                }
                catch (Exception ex)
                {
                    LogError(CLASS_NAME, CLASS_METHOD, ex);
                }
                finally
                {
                    // Signals through the saved thread param, because p_objFolderItemsParams is
                    // null by this point.
                    objThreadParam.m_doneEvent.Set();
                }
                p_objGetFolderItemsParams = null;

                objAttachFilterParam = null;
                mailInfo = null;
                p_strDestination = null;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
            }
            finally
            {
                p_objGetFolderItemsParams = null;
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
            }
        }
        #endregion

        #region Thred:GetAttachment
        /// <summary>
        /// GetAttachmentsFromAttachIds Thread Proc  
        /// </summary>
        /// <param name="p_objGetAttachmentsFromIdsParams">Thread Params Object as dbxAttachmentsFromIdsParams</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThreadProcGetAttachmentsFromAttachmentIds(object p_objGetAttachmentsFromIdsParams)
        {

            // Resolves each requested AttachmentID to its scanned mail, extracts the attachment
            // into the destination folder and hands it to attachmentFoundCallback. It uses the
            // same guards and done-event signalling as the folder thread.
            const String CLASS_METHOD = "ThreadProcGetAttachmentsFromAttachmentIds";
            try
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "Start");
                dbxAttachmentsFromIdsParams p_objAttachmentsFromIdsParams = (dbxAttachmentsFromIdsParams)p_objGetAttachmentsFromIdsParams;

                // A stop request made before work starts releases the waiter at once.
                if (m_bStopProcess)
                {
                    p_objAttachmentsFromIdsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }
                string p_strDestination = m_strDestFolderPath;

                // An empty ID array or a missing destination path ends the thread after
                // signalling.
                if (p_objAttachmentsFromIdsParams.m_objAttachmentIds.Length == 0 || string.IsNullOrEmpty(p_strDestination))
                {
                    LogInfo(CLASS_NAME, CLASS_METHOD, "Mail IDs OR Destination Path Cannot be NULL !!!");
                    p_objAttachmentsFromIdsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }

                // The destination folder must exist before anything is extracted into it.
                if (!Directory.Exists(p_strDestination))
                {
                    LogInfo(CLASS_NAME, CLASS_METHOD, "Path does not exists.");
                    p_objAttachmentsFromIdsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }
                // Attachment lookups need the scanned mail table, so an empty table ends the
                // thread.
                if (!(m_allMailsInfo.Count > 0))
                {
                    LogInfo(CLASS_NAME, CLASS_METHOD, "Mails not Found  !!!");
                    p_objAttachmentsFromIdsParams.m_objThreadParam.m_doneEvent.Set();
                    return;
                }
                MailInfo mailInfo = null;
                AttachmentID objAttachmentID = null;
                Mail objMail = null;
                Attachment attachment = null;
                MailManipulator objMailManipulator = null;
                try
                {
                    // iCnt advances once per iteration in the finally, so it stays equal to the
                    // position of the current foreach element.
                    int iCnt = 0;
                    foreach (AttachmentID p_objAttachmentId in p_objAttachmentsFromIdsParams.m_objAttachmentIds)
                    {
                        try
                        {

                            if (m_bStopProcess)
                            {
                                break;
                            }

                            if (this.onUpdatePercentage != null)
                            {
                                try
                                {
                                    // Percentage of processed IDs; for example, 3 of 8 gives 37.
                                    // As in the folder thread, 0 and 100 are never reported.
                                    m_iPercentage = (iCnt * 100) / p_objAttachmentsFromIdsParams.m_objAttachmentIds.Length;
                                    if (m_iPercentage > 0 && m_iPercentage < 100)
                                        this.onUpdatePercentage(m_iPercentage);
                                }
                                catch (Exception ex)
                                {
                                    LogError(CLASS_NAME, CLASS_METHOD, ex);
                                }
                            }

                            // The mail is found by the item's generic ID. A missing key throws
                            // KeyNotFoundException, which the per-item catch logs before moving to
                            // the next ID.
                            mailInfo = m_allMailsInfo[p_objAttachmentsFromIdsParams.m_objAttachmentIds[iCnt].m_objItemID.m_strGenericID];
                            objAttachmentID = p_objAttachmentsFromIdsParams.m_objAttachmentIds[iCnt];
                            // The built Mail is used only to check that the stored info loads. The
                            // extraction below works from the EML path.
                            objMail = getMailFromMailInfo(mailInfo, null, null);
                            if (objMail != null)
                            {
                                objMailManipulator = new MailManipulator();
                                // GetAttachment receives the EML path, the attachment ID, the
                                // source path of the mail's folder (looked up in m_objFolder by
                                // unique folder ID) and the destination folder.
                                attachment = objMailManipulator.GetAttachment(mailInfo.m_strEmlPath,
                                objAttachmentID, m_objFolder[p_objAttachmentId.m_objItemID.m_objFolderID.GetUniqueFolderID()].m_Folder.m_folderPath, m_strDestFolderPath);
                                // The success count rises only when a callback is registered to
                                // receive the attachment.
                                if (attachment != null && this.attachmentFoundCallback != null)
                                {
                                    this.attachmentFoundCallback.Invoke(attachment);
                                    m_uiSuccessAttachmentCnt++;
                                    attachment.Dispose();
                                    attachment = null;
                                }
                                if (objMailManipulator != null)
                                    objMailManipulator.m_objMail = null;
                                objMailManipulator = null;
                                // The Mail is disposed for each attachment, so an ID list with
                                // several attachments of one mail rebuilds that mail each time.
                                objMail.Dispose();
                            }

                            mailInfo = null;
                            objMail = null;
                            objAttachmentID = null;
                            attachment = null;

                        }
                        catch (Exception ex)
                        {
                            LogError(CLASS_NAME, CLASS_METHOD, ex);
                        }
                        finally
                        {
                            iCnt++;
                        }

                    }
                    mailInfo = null;
                    objAttachmentID = null;
                    attachment = null;
                }
                catch (Exception ex)
                {
                    LogError(CLASS_NAME, CLASS_METHOD, ex);
                }
                finally
                {
                    // Set after the loop whatever happened to individual IDs, including a stop
                    // break.
                    p_objAttachmentsFromIdsParams.m_objThreadParam.m_doneEvent.Set();
                }
                p_objGetAttachmentsFromIdsParams = null;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
            }
            finally
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
            }
        }

        #endregion

        #region User Functions

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSerializePath(string source_file)
        {
            // The state files live in a DataBase folder next to the executing assembly.
            // ScannedFiles.dat there holds a BinaryFormatter-serialized DataTable. If it is
            // missing, FileStream throws to the caller.
            string filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\DataBase";

            DataTable dt;
            using (FileStream fs = new FileStream(filePath + @"\ScannedFiles.dat", FileMode.Open))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                dt = (DataTable)formatter.Deserialize(fs);
            }

            // With more than one scanned folder, the last path segment is dropped so that the
            // lookup matches a parent directory; for example, a\b\Inbox.dbx becomes a\b.
            if (ScannedFolderList.Count > 1)
            {
                source_file = source_file.Substring(0, source_file.LastIndexOf(@"\"));
            }


            // Finds the zero-based position of the first row whose ScannedFile column equals the
            // path exactly, with case-sensitive string equality.
            int? index_row = dt.Rows.Cast<DataRow>()
                        .Select((r, index) => new { r, index })
                        .FirstOrDefault(x => x.r.Field<string>("ScannedFile") == source_file)?.index;
            // When no row matches, serializeFilename keeps whatever value it already had.
            if (index_row.HasValue)
            {
                // The file number is the row index plus one; for example, row 0 gives 1.dat and
                // row 2 gives 3.dat.
                serializeFilename = Convert.ToInt32(index_row) + 1;
            }

            // Produces a path such as <assembly folder>\DataBase\3.dat.
            return filePath + Path.DirectorySeparatorChar.ToString() + serializeFilename.ToString() + ".dat";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processFolderParams(GetParams p_oGetParams, FolderID p_objFolderId)
        {
            // Loads one folder: it resets counters, scans the DBX file, and, if loading finished
            // without a stop, notifies folderItemsCompletionHandler and writes the state for that
            // folder path.
            const String CLASS_METHOD = "processFolderParams";
            dbxFolderItemsParams p_objFolderItemsParams = null;
            dbxThreadParams p_objThreadParams = null;
            try
            {
                ResetCountVariables();

                p_objFolderItemsParams = new dbxFolderItemsParams();
                p_objThreadParams = new dbxThreadParams();
                p_objThreadParams.m_doneEvent = new ManualResetEvent(false);

                p_objFolderItemsParams.m_oGetParams = p_oGetParams;
                p_objFolderItemsParams.m_objThreadParam = p_objThreadParams;
                p_objFolderItemsParams.m_objFolderId = p_objFolderId;


                // The scan runs synchronously here, and the completion check below relies on the
                // results it leaves in shared state.
                AdvanceScanForFolder(p_objFolderId, p_oGetParams);

                // f_folderId is what Serialize reads to decide which folder object goes into
                // LstFolders.
                f_folderId = p_objFolderId;
                // serialise data and path of source folderpath,MailInfo path, Index path and folderwise all messages 
                string strFolPath = ScannedFolderList[p_objFolderId.m_strFolderID].objFolder.m_folderPath;
                // Completion is reported and state is written only when a handler is registered,
                // no stop was requested, and GetParams says the data is loaded.
                if (this.folderItemsCompletionHandler != null && !m_bStopProcess && p_oGetParams.IsLoaded)
                {
                    ClsFolderCompletion objInfo = new ClsFolderCompletion();
                    objInfo.m_objFolderID = p_objFolderId;
                    objInfo.m_uiFolderItemsCnt = m_uiSuccessMailCnt;
                    // The handler receives the number of mails delivered for this folder as its
                    // item count.
                    this.folderItemsCompletionHandler(objInfo);

                    string serialiseFilePath = GetSerializePath(strFolPath);

                    if (serliazed_data_dictonary == null)
                        serliazed_data_dictonary = new Dictionary<string, bool>();

                    // The first time a folder path is seen, the full BinaryFormatter state,
                    // including the folder lists, is written and the path is marked true. If
                    // Serialize fails, it deletes the partial file and the path stays unrecorded.
                    if (!serliazed_data_dictonary.ContainsKey(strFolPath))
                    {
                        if (File.Exists(serialiseFilePath))
                            File.Delete(serialiseFilePath);

                        if (Serialize(serialiseFilePath))
                        {
                            serliazed_data_dictonary.Add(strFolPath, true);
                        }
                    }
                    else if (serliazed_data_dictonary.ContainsKey(strFolPath))
                    {
                        bool bl_processed = false;
                        serliazed_data_dictonary.TryGetValue(strFolPath, out bl_processed);

                        if (!bl_processed)
                        {
                            if (File.Exists(serialiseFilePath))
                                File.Delete(serialiseFilePath);

                            if (Serialize_usingprotobuf(serialiseFilePath, strFolPath))
                                serliazed_data_dictonary[strFolPath] = true;
                        }
                    }
                    serialiseFilePath = null;
                    objInfo = null;
                    strFolPath = null;
                }
                else
                {
                    // Stopped or handler-less loads still check the flag. TryGetValue sets the out
                    // value to false for an absent key, so a path that was never written also
                    // leads to CollectStoppedData.
                    if (p_oGetParams.IsLoaded)
                    {
                        bool bl_processed = true;
                        serliazed_data_dictonary.TryGetValue(strFolPath, out bl_processed);
                        if (!bl_processed)
                            CollectStoppedData(p_objFolderId);
                    }
                }
                // When the data is not marked as loaded, counters are reset again after the scan,
                // so GetFolderItems then returns the reset count.
                if (!p_oGetParams.IsLoaded)
                {
                    ResetCountVariables();
                }
                p_objThreadParams = null;
                p_oGetParams = null;
                p_objFolderId = null;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
            }
            finally
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
                // A collection is forced after every folder, whether or not it succeeded.
                GC.Collect();
            }

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdvanceScanForFolder(FolderID p_objFolderId, GetParams p_oGetParams)
        {

            try
            {
                // Scanning happens only for known folder IDs whose path has a .dbx extension.
                // m_objFolderobject is updated even when the extension does not match.
                if (ScannedFolderList.ContainsKey(p_objFolderId.m_strFolderID))
                {
                    string strFilepath = ScannedFolderList[p_objFolderId.m_strFolderID].objFolder.m_folderPath;
                    m_objFolderobject = ScannedFolderList[p_objFolderId.m_strFolderID].objFolder;
                    if (!string.IsNullOrEmpty(m_objFolderobject.m_folderPath))
                    {
                        // The extension is taken from the last dot; for example, Inbox.DBX gives
                        // .DBX, which lower-cases to .dbx. A path without a dot is skipped.
                        if (!(m_objFolderobject.m_folderPath.LastIndexOf('.') == -1))
                        {
                            string strext = m_objFolderobject.m_folderPath.Substring(m_objFolderobject.m_folderPath.LastIndexOf('.'));


                            if (strext.ToString().ToLower() == ".dbx")
                            {
                                startScan(strFilepath, p_oGetParams);
                                strFilepath = null;
                            }
                        }
                    }
                }



            }
            catch (Exception ex)
            {
                // Scan failures are logged at info level with only the message, and the caller
                // carries on.
                LogInfo(CLASS_NAME, "AdvanceScanForFolder", ex.Message);
            }
        }




        #endregion

        /// <summary>
        /// GetMail from MailId.
        /// </summary>
        /// <param name="p_objGetParams">GetMail IReader.GetParams object as GetParams</param>
        /// <param name="p_objMailId">GetMail IReader.MailId object as MailID</param>
        /// <returns>Mail Object as Mail</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            // Builds a single mail with ProcessMail, removes its EML file unless exporting, then
            // applies the object filter. It returns null for a rejected mail.
            const String CLASS_METHOD = "GetMail";
            Mail mail = null;
            try
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "Start");
                SysReader2CommanMethods objCommon = null;
                mail = ProcessMail(p_objMailId, p_objGetParams);
                if (mail != null && p_objGetParams != null)
                {
                    try
                    {
                        // Outside EXPORT_DATA the EML file is deleted before filtering, so the
                        // filter here is given the Mail object rather than a file path.
                        if (!p_objGetParams.EnumMode.Equals(Mode.EXPORT_DATA))
                        {
                            if (File.Exists(mail.m_strEMLFilePath))
                                File.Delete(mail.m_strEMLFilePath);
                        }
                        objCommon = new SysReader2CommanMethods();
                        bool blFilter = true;
                        if (p_objGetParams.ObjectFilter != null)
                            objCommon.applyFilter(ref blFilter, p_objGetParams, mail, MailItemType.Email);
                        // A rejected mail returns null. If this block throws, the error is logged
                        // and the mail is returned unfiltered.
                        if (!blFilter)
                            return null;

                    }
                    catch (Exception ex)
                    {
                        LogError(CLASS_NAME, CLASS_METHOD, ex);
                    }

                }


                p_objMailId = null;

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
            }
            finally
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
            }
            return mail;
        }

        /// <summary>
        /// GetMailList according to MailId List.
        /// </summary>
        /// <param name="p_objGetParams">GetMailList IReader.GetParams object as GetParams</param>
        /// <param name="p_objMailId">GetMailList IReader.MailId Array.MailId[]</param>
        /// <returns>Mail Array Count as uint</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            // Returns how many of the requested IDs produced a mail. Each mail goes to
            // mailFoundCallback when one is set, but the count rises even without a callback.
            const String CLASS_METHOD = "GetMailList";
            uint ulCount = 0;
            try
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "Start");

                foreach (MailID objMail in p_objMailId)
                {
                    Mail objResult = null;
                    try
                    {
                        // The stop flag is checked before each ID, so a stop leaves the count at
                        // the number delivered so far.
                        if (m_bStopProcess)
                        {
                            break;
                        }

                        // GetMail applies the deletion and filter rules, so filtered-out IDs are
                        // neither delivered nor counted.
                        objResult = GetMail(p_objGetParams, objMail);
                        if (objResult != null && this.mailFoundCallback != null)
                            this.mailFoundCallback.Invoke(objResult);
                        if (objResult != null)
                            ulCount++;

                    }
                    catch (Exception ex)
                    {
                        LogError(CLASS_NAME, CLASS_METHOD, ex);
                    }
                    objResult = null;
                }
                p_objMailId = null;

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
            }
            finally
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
            }
            return ulCount;
        }

        #region Serialize/Deserialize
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Serialize(String p_strSerialiseFilePath)
        {
            // Writes the full state with BinaryFormatter in a fixed order: normal objects, mail
            // infos, reader GUID, source path, destination path, mailbox, folder list and scanned
            // folder map. DeSerialize(string) reads back in exactly this order, so both must
            // change together.
            const String CLASS_METHOD = "Serialize";
            // LstFolders is rebuilt on every call, before the path check, so even an early false
            // return leaves it empty.
            LstFolders = new ArrayList();
            try
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "Start");
                if (String.IsNullOrEmpty(p_strSerialiseFilePath))
                    return false;
                using (var stream = System.IO.File.Open(p_strSerialiseFilePath, FileMode.Create))
                {
                    var bformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                    //serialise to normal collection( dictionary)
                    bformatter.Serialize(stream, m_allNormalObjects);

                    bformatter.Serialize(stream, m_allMailsInfo);

                    bformatter.Serialize(stream, m_ReaderGuid);
                    bformatter.Serialize(stream, m_strSrcFilePath);
                    bformatter.Serialize(stream, m_strDestFolderPath);
                    bformatter.Serialize(stream, m_objMailbox);
                    // With no current folder every scanned folder object is listed; otherwise only
                    // the current one is listed.
                    if (f_folderId == null)
                    {
                        List<FolderObject> lst = new List<FolderObject>(ScannedFolderList.Values.Select(x => x).ToList()); //copyed opj to lst
                        foreach (FolderObject item in lst)
                        {
                            LstFolders.Add(item.objFolder);
                        }
                    }
                    else
                    {
                        m_objFolderobject = ScannedFolderList[f_folderId.m_strFolderID].objFolder;
                        LstFolders.Add(m_objFolderobject);
                    }
                    // A short list is replaced by all scanned folders. For example, with 3 scanned
                    // folders and f_folderId set, the count of 1 is below 3, so all 3 are stored;
                    // only a single scanned folder leaves just the current one.
                    if(LstFolders.Count<ScannedFolderList.Count)
                    {
                        LstFolders.Clear();
                        List<FolderObject> lst = new List<FolderObject>(ScannedFolderList.Values.Select(x => x).ToList()); //copyed opj to lst
                        foreach (FolderObject item in lst)
                        {
                            LstFolders.Add(item.objFolder);
                        }
                    }
                    if (LstFolders != null)
                        bformatter.Serialize(stream, LstFolders);

                    if (ScannedFolderList != null)
                        bformatter.Serialize(stream, ScannedFolderList);

                    bformatter = null;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
                // On failure the partially written file is removed, so a later call starts clean.
                if (File.Exists(p_strSerialiseFilePath))
                    File.Delete(p_strSerialiseFilePath);
            }
            finally
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
            }
            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Serialize(String p_strSerialiseFilePath, string dbx_file)
        {
            // Writes the first six values in the same order as Serialize, with dbx_file in place
            // of the source path. It stops after the mailbox and writes no folder lists.
            const String CLASS_METHOD = "Serialize";
            try
            {
                if (String.IsNullOrEmpty(p_strSerialiseFilePath))
                    return false;
                LogInfo(CLASS_NAME, CLASS_METHOD, "Start");
                // FileMode.Create truncates any existing file, so the old state is replaced.
                using (var stream = System.IO.File.Open(p_strSerialiseFilePath, FileMode.Create))
                {
                    var bformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                    //serialise to normal collection( dictionary)
                    bformatter.Serialize(stream, m_allNormalObjects);

                    bformatter.Serialize(stream, m_allMailsInfo);

                    bformatter.Serialize(stream, m_ReaderGuid);
                    bformatter.Serialize(stream, dbx_file);
                    bformatter.Serialize(stream, m_strDestFolderPath);
                    bformatter.Serialize(stream, m_objMailbox);

                    bformatter = null;

                }
                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
                return false;
            }
            finally
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Serialize_usingprotobuf(String p_serialize_path, string dbx_file)
        {
            // Writes six protobuf messages, each with a Base128 length prefix and field numbers 1
            // to 6. Deserialize_usingprotobuf reads them back in the same order with the same
            // numbers.
            const string CLASS_METHOD = "Serialize_usingprotobuf";

            try
            {
                if (string.IsNullOrEmpty(p_serialize_path))
                    return false;
                // When a DBX path is given, it must end in .dbx (any case). A null or empty path
                // skips this check.
                if (!string.IsNullOrEmpty(dbx_file))
                {
                    string ext = Path.GetExtension(dbx_file);
                    if (string.IsNullOrEmpty(ext) || ext.ToLower() != ".dbx")
                        return false;
                }
                // An existing file is kept and reported as success when the dictionary already
                // marks this DBX path true; otherwise it is deleted. Errors in this check are
                // swallowed, and File.Create below overwrites the file anyway.
                if (File.Exists(p_serialize_path))
                {
                    try
                    {
                        bool b_proceed = false;

                        serliazed_data_dictonary.TryGetValue(dbx_file, out b_proceed);

                        if (b_proceed)
                            return true;
                        File.Delete(p_serialize_path);
                    }
                    catch (Exception ex)
                    { }
                }
                using (FileStream fileWriter = File.Create(p_serialize_path))
                {
                    // The type argument fixes each message's schema, so reading a field with a
                    // different type or number would not match.
                    ProtoBuf.Serializer.SerializeWithLengthPrefix<Dictionary<string, List<advanceobject>>>(fileWriter, m_allNormalObjects, PrefixStyle.Base128, 1);
                    ProtoBuf.Serializer.SerializeWithLengthPrefix<Dictionary<string, MailInfo>>(fileWriter, m_allMailsInfo, PrefixStyle.Base128, 2);
                    ProtoBuf.Serializer.SerializeWithLengthPrefix<Guid>(fileWriter, m_ReaderGuid, PrefixStyle.Base128, 3);
                    ProtoBuf.Serializer.SerializeWithLengthPrefix<string>(fileWriter, dbx_file, PrefixStyle.Base128, 4);
                    ProtoBuf.Serializer.SerializeWithLengthPrefix<string>(fileWriter, m_strDestFolderPath, PrefixStyle.Base128, 5);
                    ProtoBuf.Serializer.SerializeWithLengthPrefix<Mailbox>(fileWriter, m_objMailbox, PrefixStyle.Base128, 6);
                    fileWriter.SetLength(fileWriter.Length);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
                return false;
            }
            return true;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Deserialize_usingprotobuf(String p_deserialize_path)
        {
            // Clears the state fields, then reads messages 1 to 6 in write order. Field 4 holds
            // the DBX path, which becomes m_strSrcFilePath.
            const string CLASS_METHOD = "Deserialize_usingprotobuf";
            try
            {
                // A missing file returns false before any field is cleared.
                if (!File.Exists(p_deserialize_path))
                    return false;
                m_allNormalObjects = null;//normalproperty
                m_strSrcFilePath = null;
                m_strDestFolderPath = null;
                m_objMailbox = null;
                GC.Collect();
                using (FileStream fileWriter = File.OpenRead(p_deserialize_path))
                {
                    fileWriter.Seek(0, SeekOrigin.Begin);
                    m_allNormalObjects = Serializer.DeserializeWithLengthPrefix<Dictionary<string, List<advanceobject>>>(fileWriter, PrefixStyle.Base128, 1);                    
                    m_allMailsInfo = Serializer.DeserializeWithLengthPrefix<Dictionary<string,MailInfo>>(fileWriter, PrefixStyle.Base128, 2);
                    m_ReaderGuid = Serializer.DeserializeWithLengthPrefix<Guid>(fileWriter, PrefixStyle.Base128, 3);
                    m_strSrcFilePath = Serializer.DeserializeWithLengthPrefix<string>(fileWriter, PrefixStyle.Base128, 4);
                    m_strDestFolderPath = Serializer.DeserializeWithLengthPrefix<string>(fileWriter, PrefixStyle.Base128, 5);
                    m_objMailbox= Serializer.DeserializeWithLengthPrefix<Mailbox>(fileWriter, PrefixStyle.Base128, 6);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DeSerialize(TORTEZA.MailExaminerCommon.DeSerialiseParams p_objDeSerialiseParams)
        {
            const String CLASS_METHOD = "DeSerialize";
            try
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "Start");
                if (String.IsNullOrEmpty(p_objDeSerialiseParams.m_strDeserialiseFilePath))
                    return false;
                // The caller's source and destination are set first, so DeSerialize(string) keeps
                // them and uses the stored paths only where these are empty.
                m_strSrcFilePath = p_objDeSerialiseParams.m_strSourcePath;
                m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
                return DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
            }
            finally
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeSerialize(String p_strDeSerialiseFilePath)
        {
            // Restores the state written by Serialize(string), reading in the same order. A stop
            // request or a missing file returns false with no field changed.
            const String CLASS_METHOD = "DeSerialize";
            try
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "Start");
                if (m_bStopProcess)
                    return false;
                if (!File.Exists(p_strDeSerialiseFilePath))
                    return false;
                // Both tables are cleared before reading, so a failure part-way through leaves
                // them null or partly restored.
                m_allMailsInfo = null;//messsage info for objects
                m_allNormalObjects = null;//normalproperty

                using (var stream = System.IO.File.Open(p_strDeSerialiseFilePath, FileMode.Open))
                {
                    var bfromatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    m_allNormalObjects = (Dictionary<string, List<advanceobject>>)bfromatter.Deserialize(stream);//normalproperty

                    m_allMailsInfo = (Dictionary<string, MailInfo>)bfromatter.Deserialize(stream);//messsage info for objects

                    m_ReaderGuid = (System.Guid)bfromatter.Deserialize(stream);
                    string strSrcFilePath = (String)bfromatter.Deserialize(stream);
                    // The stored source path is used only when no source path is already set.
                    if (String.IsNullOrEmpty(m_strSrcFilePath))
                    {
                        m_strSrcFilePath = strSrcFilePath;
                    }
                    strSrcFilePath = null;
                    string strDestFolderPath = (String)bfromatter.Deserialize(stream);
                    // The stored destination path likewise fills in only an empty or null
                    // destination.
                    if (String.IsNullOrEmpty(m_strDestFolderPath))
                    {
                        m_strDestFolderPath = strDestFolderPath;
                    }
                    strDestFolderPath = null;

                    m_objMailbox = (Mailbox)bfromatter.Deserialize(stream);

                    // Folder lists and the scanned folder map are replaced entirely by the stored
                    // ones.
                    LstFolders = (ArrayList)bfromatter.Deserialize(stream);

                    ScannedFolderList = (Dictionary<string, FolderObject>)bfromatter.Deserialize(stream);

                    bfromatter = null;
                    GC.Collect();
                }
                p_strDeSerialiseFilePath = null;
                return true;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, CLASS_METHOD, ex);
            }
            finally
            {
                LogInfo(CLASS_NAME, CLASS_METHOD, "END");
            }
            return false;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            // Cached Mail lists in m_DictOfMailObj are replayed for a cached folder when the build
            // is not a demo, or when it is a demo and export is allowed. Every other case goes
            // through full folder processing.
            if (m_blIsDemoVersion ==true && m_DictOfMailObj.ContainsKey(p_objFolderIds.m_strFolderID) && p_objGetParams.m_blISExportInDemoVersion == true)
            {
                ScanAllMail(p_objFolderIds.m_strFolderID);
            }
            else if (m_DictOfMailObj.ContainsKey(p_objFolderIds.m_strFolderID) && !m_blIsDemoVersion)
            {
                ScanAllMail(p_objFolderIds.m_strFolderID);
            }
            else
            {
                processFolderParams(p_objGetParams, p_objFolderIds);
            }
            // The replay path does not reset m_uiSuccessMailCnt, so the returned value adds to
            // whatever the counter already held.
            return m_uiSuccessMailCnt;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScanAllMail(String p_strKey)
        {
            List<Mail> mailList = null;
            Mail objMail = null;
            try
            {
                // An unknown key throws KeyNotFoundException, which the catch logs, so nothing is
                // replayed.
                mailList = m_DictOfMailObj[p_strKey];

                for (int i = 0; i < mailList.Count; i++)
                {
                    if (m_bStopProcess)
                    {
                        break;
                    }

                    objMail = mailList[i];
                    // Cached mails are passed as they are and not disposed, because the cached
                    // list keeps them for later replays.
                    this.mailFoundCallback.Invoke(objMail);
                    m_uiSuccessMailCnt++;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the processFolderParams method name.
                LogError(CLASS_NAME, "processFolderParams", ex);
            }
        }
    } // partial class 
}
