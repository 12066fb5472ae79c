/*
 * Pulls mails out of a scanned mail store and hands them on as Mail objects. Each folder's objects
 * sit in a list in m_allNormalObjects, chained by child indexes. SaveMailToEML follows a mail's
 * chain from its first object and copies each block's bytes into an EML file. getMailFromMailInfo
 * maps that file's headers into a Mail with MailManipulator, and AddProperHeaderValue repairs the
 * sender and recipient fields by reading the EML again with the Chilkat Email class.
 * ThreadProcWriteAllMailsInQ and ThreadProcGetMailList build mails on worker threads, report each
 * one through mailFoundCallback and progress through onUpdatePercentage, and set the caller's
 * m_doneEvent when they finish. ProcessMail serves one mail id at a time, first from the
 * m_DictOfMailObj cache and then from m_allMailsInfo, which getMailInformation refills from a
 * per-folder .dat file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using Logger;
using System.IO;
using System.Runtime.InteropServices;
using ProtoBuf;
using TORTEZA.SysReader2Helper;
using System.Linq.Expressions;
using System.Net.Mail;
using TORTEZA.MessagingHelper;
using Chilkat;
using TORTEZA.Reader.Reader2;

namespace TORTEZA.DBXReader
{
    partial class MailAnalyser : IReader2, IReader
    {
        /// <summary>
        /// Writes one mail to the EML file at p_mailInfo.m_strEmlPath and returns true once the
        /// chain has been walked. The chain starts at index m_offset in the folder's object list
        /// and goes from child to child until the index is negative. The result is false if the
        /// folder has no list, the path is empty, the stop flag is set, the first object is not
        /// OBJ_MSG_BEGIN, the chain points past the end of the list, or an exception reaches the
        /// outer handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool SaveMailToEML(MailInfo p_mailInfo)
        {
            string strMethodName = "SaveMailToEML";
            List<advanceobject> objAllobjects = null;
            bool bReturn = false;
            byte[] bufferdata = null;
            byte[] headerBuffer = null;
            // Both streams are declared outside the try blocks so that the inner finally can close
            // them on every exit path, the early returns inside the loop included.
            FileStream SourceFileStream = null, DestinationFileStream = null;
            string strUniqueFolderId = string.Empty;

            try
            {
                LogInfo(CLASS_NAME, strMethodName, "Start");

                // A mail info with no mailbox id takes this reader's mailbox id before the unique
                // folder id is built. That unique id is the key into m_allNormalObjects.
                if (p_mailInfo.m_mailId.m_objFolderID.m_objMailboxId == null)
                {
                    p_mailInfo.m_mailId.m_objFolderID.m_objMailboxId = this.m_objMailbox.m_objMailboxID;
                    strUniqueFolderId = p_mailInfo.m_mailId.m_objFolderID.GetUniqueFolderID();
                }
                else
                    strUniqueFolderId = p_mailInfo.m_mailId.m_objFolderID.GetUniqueFolderID();

                if (m_allNormalObjects.ContainsKey(strUniqueFolderId))
                {

                    objAllobjects = m_allNormalObjects[strUniqueFolderId];
                }

                // The folder has no object list, so the method stops before any file is opened or
                // created.
                if (objAllobjects == null)
                {
                    LogInfo(CLASS_NAME, strMethodName, "m_allNormalObjects" + strUniqueFolderId + "Doesn't contains this id");
                    return false;
                }

                int iCurrentObjectIndex = 0;
                string newEmlFilePath = string.Empty;
                int write = 0;
                
                // An existing EML file is counted as already extracted and reused as it is, with
                // no check of its content.
                if (File.Exists(p_mailInfo.m_strEmlPath))
                {
                    return true;
                }
                // File.Exists returns false for a null or empty path, so an empty path gets past
                // the check above and is rejected here.
                if (string.IsNullOrEmpty(p_mailInfo.m_strEmlPath)||m_bStopProcess)
                {                   
                    return false;
                }
               
                // m_offset is an index into objAllobjects, not a byte position in the source file.
                iCurrentObjectIndex = p_mailInfo.m_offset;

                try
                {
                        // The method writes only when the starting object is OBJ_MSG_BEGIN.
                        // Otherwise nothing is opened, bReturn stays false and the method returns
                        // false.
                        if (objAllobjects[iCurrentObjectIndex].type == MsgType.OBJ_MSG_BEGIN)
                        {
                            if (!System.IO.Directory.Exists(p_mailInfo.m_tempFolderPath))
                                System.IO.Directory.CreateDirectory(p_mailInfo.m_tempFolderPath);

                            newEmlFilePath = p_mailInfo.m_strEmlPath;
                            iCurrentObjectIndex = p_mailInfo.m_offset;
                            LogInfo(CLASS_NAME, strMethodName, "Mail " + p_mailInfo.m_mailId.GetUniqueID() + " Starts at " + objAllobjects[iCurrentObjectIndex].pos.ToString() + " Offset");

                            // headerBuffer collects the bytes of the first five blocks that are
                            // read, and ValidateMessageHeader checks them later. For example, five
                            // full blocks of 512 bytes fill its 2560 bytes exactly.
                            headerBuffer = new byte[2560];
                            int count = 5, offset = 0;

                            SourceFileStream = File.OpenRead(p_mailInfo.m_strSrcFilePath);

                            // FileMode.Append creates the file if it is missing. A file that
                            // already existed was returned on earlier, so the file is normally new
                            // here.
                            DestinationFileStream = new FileStream(newEmlFilePath, FileMode.Append);
                            // Each pass handles one block and then follows its child link. A
                            // negative child ends the walk normally.
                            while (iCurrentObjectIndex >= 0)
                            {
                                try
                                {
                                    if (m_bStopProcess)
                                        return false;

                                    // With 10 objects, a child index of 10 ends up here and logs
                                    // "11 out of total: 10". The false result then makes the inner
                                    // finally delete the partly written file.
                                    if (!(iCurrentObjectIndex < objAllobjects.Count))
                                    {
                                        LogInfo(CLASS_NAME, strMethodName, "Mail rejected due to object index out of bound. Object index: " + (iCurrentObjectIndex + 1).ToString() + " out of total: " + objAllobjects.Count.ToString());
                                        return false;
                                    }

                                    write = objAllobjects[iCurrentObjectIndex].length;

                                    // The block's data is read from 16 bytes past its recorded
                                    // pos. Stream.Seek returns the new position, and a result that
                                    // is not positive is logged and the block is skipped.
                                    if (0 < SourceFileStream.Seek(objAllobjects[iCurrentObjectIndex].pos + 16, System.IO.SeekOrigin.Begin))
                                    {
                                        bufferdata = new byte[512];                                        

                                        // A negative length, or one above the 512-byte block
                                        // buffer, is logged and the block is left out of the
                                        // output. The walk still goes on to the child.
                                        if (objAllobjects[iCurrentObjectIndex].length < 0 || objAllobjects[iCurrentObjectIndex].length > bufferdata.Length)
                                        {
                                            LogInfo(CLASS_NAME, strMethodName, "Invalid length " + objAllobjects[iCurrentObjectIndex].length.ToString() + " of block No:" + iCurrentObjectIndex.ToString() + " (offset=" + objAllobjects[iCurrentObjectIndex].pos.ToString() + ") of Email id: " + p_mailInfo.m_mailId.GetUniqueID());
                                        }
                                        else if (0 < SourceFileStream.Read(bufferdata, 0, objAllobjects[iCurrentObjectIndex].length))
                                        {
                                            // Lengths are capped at 512 by the check above, so
                                            // five blocks reach at most 2560 bytes and the size
                                            // test holds for all of them. count stops the copying
                                            // after five blocks.
                                            if (0 < count && offset + objAllobjects[iCurrentObjectIndex].length <= headerBuffer.Length)
                                            {
                                                Array.Copy(bufferdata, 0, headerBuffer, offset, objAllobjects[iCurrentObjectIndex].length);
                                                offset += objAllobjects[iCurrentObjectIndex].length;
                                                count--;
                                            }

                                            // Every block that was read is written to the EML,
                                            // whether or not it was also copied into the header
                                            // buffer.
                                            DestinationFileStream.Write(bufferdata, 0, objAllobjects[iCurrentObjectIndex].length);                                            
                                            bufferdata = null;
                                        }
                                        else
                                        {
                                            LogInfo(CLASS_NAME, strMethodName, "Error reading block No:" + iCurrentObjectIndex.ToString() + " (offset=" + objAllobjects[iCurrentObjectIndex].pos.ToString() + ") of Email id: " + p_mailInfo.m_mailId.GetUniqueID());
                                        }
                                    }
                                    else
                                    {
                                        LogInfo(CLASS_NAME, strMethodName, "Error while moving file pointer to offset:" + objAllobjects[iCurrentObjectIndex].pos.ToString() + " of block: " + iCurrentObjectIndex.ToString() + " of Email id: " + p_mailInfo.m_mailId.GetUniqueID());
                                    }
                                    
                                }
                                catch (Exception ex)
                                {                                    
                                    // An exception on one block is logged and the loop goes on to
                                    // that object's child, so the rest of the mail is still
                                    // written.
                                    LogError(CLASS_NAME, strMethodName + "; Exception for block No:" + iCurrentObjectIndex.ToString() + " (offset=" + objAllobjects[iCurrentObjectIndex].pos.ToString() + ") of Email id: " + p_mailInfo.m_mailId.GetUniqueID(), ex);
                                    bReturn = false;
                                }

                                iCurrentObjectIndex = objAllobjects[iCurrentObjectIndex].child;
                            }

                            // The header check gets the buffer and the first block's length, and
                            // it only adds a log line. The result below is true whether or not the
                            // check passes.
                            if (!ValidateMessageHeader(headerBuffer, objAllobjects[p_mailInfo.m_offset].length))
                                LogInfo(CLASS_NAME, strMethodName, "Mail " + p_mailInfo.m_mailId.GetUniqueID() + " rejected as no valid mail header found in it.");
                            LogInfo(CLASS_NAME, strMethodName, "Mail:" + p_mailInfo.m_mailId.GetUniqueID() + " saved successfully to file:" + p_mailInfo.m_strSrcFilePath);
                            bReturn = true;
                        }
                   
                }
                catch (Exception ex)
                {
                    LogError(CLASS_NAME, strMethodName + "Exception while writing " + p_mailInfo.m_mailId.GetUniqueID() + " mail at " + p_mailInfo.m_strSrcFilePath, ex);
                    bReturn = false;
                }
                finally
                {
                    if (DestinationFileStream != null)
                    {
                        // The stream is disposed before File.Delete runs, so the file handle is
                        // released when the delete happens.
                        DestinationFileStream.Dispose();
                        DestinationFileStream = null;
                        // A mail file left unfinished would be taken as extracted by the next call.
                        if (!bReturn)
                            File.Delete(newEmlFilePath);
                    }
                    if (SourceFileStream != null)
                    {
                        SourceFileStream.Dispose();
                        SourceFileStream = null;
                    }
                }
                
                strUniqueFolderId = null;
                newEmlFilePath = null;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, strMethodName, ex);
            }
            finally
            {
                LogInfo(CLASS_NAME, strMethodName, "END: before GC.collect");
                if (objAllobjects != null)
                    objAllobjects = null;

                // A full collection is forced once for each mail, on every exit path.
                GC.Collect();
                LogInfo(CLASS_NAME, strMethodName, "END");
            }
            objAllobjects = null;
            bufferdata = null;
            headerBuffer = null;

            return bReturn;
        }

        /// <summary>
        /// Returns the m_ThreadScanCompleted flag as it stands. Nothing here waits for it to
        /// change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool AllThreadsCompleted()
        {
            return m_ThreadScanCompleted;

        }

        /// <summary>
        /// Builds a Mail for every entry in m_allMailsInfo, reports each one through
        /// mailFoundCallback, and moves progress from 40 to 100. At the end it stores the reported
        /// mails in m_DictOfMailObj. p_objThreadParam must be a dbxScanThreadParams. Its
        /// m_doneEvent is set in the finally block, so a waiting thread is released even after an
        /// exception. A set m_bStopProcess ends the loop early.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThreadProcWriteAllMailsInQ(object p_objThreadParam, TORTEZA.MailExaminerCommon.GetParams p_getparam)
        {
            string strMethodName = "ThreadProcWriteAllMailsInQ";
            long qcount = this.m_FileSize;

            dbxScanThreadParams threadParam = (dbxScanThreadParams)p_objThreadParam;
            int percentage = -1;

            Mail objMail = null;

            List<TORTEZA.SysMessagingItems.Mail> objList = new List<TORTEZA.SysMessagingItems.Mail>();

            // folderId keeps the folder of the last mail reported, and the whole objList is stored
            // under that one key at the end.
            string folderId = null;
            try
            {
                LogInfo(CLASS_NAME, strMethodName, "Start");

                Dictionary<string, MailInfo> allMailInfoList = null;

                    allMailInfoList = this.m_allMailsInfo;
                   
                    if (allMailInfoList != null)
                    {

                        foreach (MailInfo objmailinfo in allMailInfoList.Values)
                        {
                            if (this.m_bStopProcess)
                            {
                                break;
                            }
                            if (objmailinfo == null)
                                continue;

                            // Outside demo mode every mail is built. It is counted and kept in
                            // objList only when a callback is set and the build succeeded.
                            if (!m_blIsDemoVersion)
                            {
                               
                                objMail = this.getMailFromMailInfo(objmailinfo, new AttachFilterOptions(),p_getparam);

                                if (this.mailFoundCallback != null && objMail != null)
                                {
                                    this.mailFoundCallback(objMail);
                                    this.m_uiSuccessMailCnt++;
                                    objList.Add(objMail);

                                    if (objMail.m_objMailID != null && objMail.m_objMailID.m_objFolderID != null)
                                        folderId = objMail.m_objMailID.m_objFolderID.m_strFolderID;
                                }
                            }
                            else
                            {
                                // In demo mode the first 1000 successful mails are built and
                                // reported, and only the first 25 are kept for the cache. After
                                // that, the callback is given null for each remaining entry and
                                // the counter still goes up.
                                if (this.m_uiSuccessMailCnt < 1000)
                                {
                                    objMail = this.getMailFromMailInfo(objmailinfo, new AttachFilterOptions(), p_getparam);

                                    if (this.mailFoundCallback != null && objMail != null)
                                    {
                                        this.mailFoundCallback(objMail);
                                        this.m_uiSuccessMailCnt++;
                                        if (m_uiSuccessMailCnt <= 25)
                                        {
                                            objList.Add(objMail);
                                        }
                                        if (objMail.m_objMailID != null && objMail.m_objMailID.m_objFolderID != null)
                                            folderId = objMail.m_objMailID.m_objFolderID.m_strFolderID;
                                    }
                                }

                                else
                                {
                                    objMail = null;

                                    this.mailFoundCallback(objMail);

                                    this.m_uiSuccessMailCnt++;
                                }

                            }
                            // The 60-point band starts at 40. For example, 500 of 1000 mails gives
                            // (int)(0.5 × 60) + 40 = 70. The value is only raised, so progress
                            // never moves backwards.
                            int startpercentage = 40;
                            percentage = CalculatePercentage(m_uiSuccessMailCnt, allMailInfoList.Count, 60, startpercentage);
                            if (percentage < 0)
                                percentage = 0;
                            if (percentage <= startpercentage + 60&&percentage>=startpercentage)
                            {
                                if (this.m_iPercentage < percentage)
                                {
                                    this.m_iPercentage = percentage;
                                    if (this.onUpdatePercentage != null)
                                        this.onUpdatePercentage(this.m_iPercentage);                                    
                                }


                            }
                            objMail = null;
                        }
                        // Both branches add the list, so in demo mode it is stored whatever the
                        // count is. Dictionary.Add throws for a key that is already present, and
                        // the catch below logs that.
                        if (m_blIsDemoVersion)
                        {
                            if (folderId != null && !m_DictOfMailObj.ContainsKey(folderId) && m_uiSuccessMailCnt >= 25)
                            {
                                m_DictOfMailObj.Add(folderId, objList);
                            }
                            else
                            {
                                m_DictOfMailObj.Add(folderId, objList);
                            }

                        }
                        else
                        {
                            // Outside demo mode the list is stored only when a folder id is known
                            // and that folder is not cached yet. A list already cached for the
                            // folder is kept.
                            if (folderId != null && !m_DictOfMailObj.ContainsKey(folderId))
                            {
                                m_DictOfMailObj.Add(folderId, objList);
                            }

                        }



                    }


            }
            catch (Exception e)
            {

                LogError(CLASS_NAME, strMethodName, e);
            }
            finally
            {
                LogInfo(CLASS_NAME, strMethodName, "END: Before GC");
                // The done event is set before the final collections, so the waiting thread does
                // not wait on garbage collection.
                threadParam.m_doneEvent.Set();
                GC.Collect();
                LogInfo(CLASS_NAME, strMethodName, "END");
            }
            p_objThreadParam = null;
            threadParam = null;

            GC.Collect();
        }

        /// <summary>
        /// Maps p_currentOffset out of maxElements onto a band that starts at p_initialPercentage
        /// and is p_percentageOutOf wide. It returns p_initialPercentage when maxElements is 0 or
        /// less, when p_currentOffset is negative, or when p_currentOffset is larger than
        /// maxElements. It returns -1 only when an exception is caught.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CalculatePercentage(long p_currentOffset, long maxElements, float p_percentageOutOf, int p_initialPercentage)
        {
            string strMethodName = "CalculatePercentage";
            LogInfo(CLASS_NAME, strMethodName, "Start");
            try
            {
                if (maxElements > 0 && p_currentOffset >= 0)
                {
                    if (maxElements >= p_currentOffset)
                    {
                        // With 250 of 1000, a band of 60 and a start of 40, the value is
                        // (int)(0.25 × 60) + 40 = 55. The int cast drops any fraction, so 1 of 3
                        // gives (int)20.0 + 40 = 60.
                        return (int)((double)p_currentOffset / maxElements * p_percentageOutOf) + p_initialPercentage;
                    }
                }
            }
            catch (Exception e)
            {
                LogError(CLASS_NAME, strMethodName, e);
                return -1;
            }
            finally
            {
                LogInfo(CLASS_NAME, strMethodName, "END");
            }

            return p_initialPercentage;
        }

        /// <summary>
        /// Mail Retrieval and EML creation
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <param name="p_oGetParams"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Mail ProcessMail(MailID p_objMailId, GetParams p_oGetParams)
        {
            // Looks for the id in the m_DictOfMailObj cache first. If that lookup fails in any
            // way, it builds the mail from m_allMailsInfo instead. An id missing from that list
            // makes the method reload the folder's data once through getMailInformation and try
            // again. The result is null for an empty id, a null mail info, an id still missing
            // after the reload, or an exception.
            string strMethodName = "ProcessMail";

            AttachFilterOptions oAttachFilter = null;

            if (p_oGetParams != null)
                oAttachFilter = p_oGetParams.AttachFilter;

            MailInfo objMailInfo = null;
            // This clears the reader-wide attachmentFoundCallback field, not a value local to this
            // call.
            attachmentFoundCallback = null;
            Mail objMail = null;
            try
            {


                if (string.IsNullOrEmpty(p_objMailId.m_strMailID))
                    return null;
               
                    // A failure to create the destination folder is ignored here. Later file
                    // writes into it fail and are logged where they happen.
                    try
                    {
                        if (!System.IO.Directory.Exists(m_strDestFolderPath))
                        {
                            System.IO.Directory.CreateDirectory(m_strDestFolderPath);
                        }
                    }
                    catch (Exception) { }

                Dictionary<string, MailInfo> allMailInfoList = null;

                allMailInfoList = this.m_allMailsInfo;

                try
                {

                    // A folder missing from the cache throws KeyNotFoundException, and an id with
                    // no match makes the [0] index throw. Both are logged, and the method then
                    // goes on to build the mail from its info.
                    List<Mail> objFolderMails = m_DictOfMailObj[p_objMailId.m_objFolderID.m_strFolderID];
                    // Cached mails are matched by mail id.
                    return objFolderMails.Where(mail => mail.m_objMailID.m_strMailID == p_objMailId.m_strMailID).ToList()[0];

                }

                catch (Exception e)
                {
                    LogError(CLASS_NAME, strMethodName, e);
                }
                // No mail info is loaded, so the counters are reset and the folder's saved data is
                // read back before the lookup below.
                if (allMailInfoList == null)
                {
                    ResetCountVariables();
                    GC.Collect();
                    getMailInformation(p_objMailId);
                    allMailInfoList = this.m_allMailsInfo;
                }
                if (allMailInfoList.ContainsKey(p_objMailId.m_strMailID))
                {
                    objMailInfo = allMailInfoList[p_objMailId.m_strMailID];

                    if (objMailInfo == null)
                        return null;
                    objMail = getMailFromMailInfo(objMailInfo, oAttachFilter, p_oGetParams);
                    // If building the mail fails, the cached folder list is searched by mail id
                    // and then by mail path. A folder that is not cached throws, and the outer
                    // catch turns that into null.
                    if (objMail == null)
                    {
                        List<Mail> objFolderMails = m_DictOfMailObj[p_objMailId.m_objFolderID.m_strFolderID];
                        var lstById = objFolderMails.Where(mail => mail.m_objMailID.m_strMailID == p_objMailId.m_strMailID).ToList();
                        if (lstById.Count == 0)
                        {
                            return objFolderMails.Where(mail => mail.m_objMailID.m_strMailPath == p_objMailId.m_strMailPath).ToList()[0];
                        }
                        else
                        {
                            return lstById[0];
                        }
                    }
                    else
                    {
                        p_objMailId = null;
                        p_oGetParams = null;
                        objMailInfo = null;
                        oAttachFilter = null;
                    }
                }
                else
                {
                    // The id is not in the current list, so the list is reloaded from this mail's
                    // folder and searched one more time. If the id is still missing, objMail stays
                    // null.
                    ResetCountVariables();
                    GC.Collect();
                    getMailInformation(p_objMailId);
                    GC.Collect();
                    allMailInfoList = this.m_allMailsInfo;

                    if (allMailInfoList.ContainsKey(p_objMailId.m_strMailID))
                    {
                        objMailInfo = allMailInfoList[p_objMailId.m_strMailID];
                        if (objMailInfo == null)
                            return null;
                        objMail = getMailFromMailInfo(objMailInfo, oAttachFilter, p_oGetParams);
                        p_objMailId = null;
                        p_oGetParams = null;
                        objMailInfo = null;
                        oAttachFilter = null;
                    }
                }
            }
            catch (Exception e)
            {
                LogError(CLASS_NAME, strMethodName, e);
                return null;
            }
            finally
            {
                objMailInfo = null;
                oAttachFilter = null;

                p_objMailId = null;
                p_oGetParams = null;
                LogInfo(CLASS_NAME, strMethodName, "END");
            }

            return objMail;
        }

        /// <summary>
        /// Reloads mail information for the folder of p_objMailId from the file
        /// "&lt;destination&gt;\&lt;folderId&gt;.dat" through Deserialize_usingprotobuf. It does
        /// this only when the folder is in ScannedFolderList; otherwise nothing happens.
        /// ProcessMail reads m_allMailsInfo again right after this call. Errors are logged and not
        /// rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void getMailInformation(MailID p_objMailId)
        {
            string strMethodName = "getMailInformation";

            try
            {
                if (ScannedFolderList.ContainsKey(p_objMailId.m_objFolderID.m_strFolderID))
                {
                    string FolderPath = ScannedFolderList[p_objMailId.m_objFolderID.m_strFolderID].objFolder.m_folderPath;
                    // The trailing backslashes are trimmed so that exactly one separator is used.
                    // A destination of "C:\out\" and a folder id of "12" give "C:\out\12.dat".
                    String strSerializePath = m_strDestFolderPath.TrimEnd('\\') + "\\" + p_objMailId.m_objFolderID.m_strFolderID + ".dat";
                    Deserialize_usingprotobuf(strSerializePath);

                    FolderPath = null;
                    strSerializePath = null;

                }

            }
            catch (Exception e)
            {

                LogError(CLASS_NAME, strMethodName, e);
            }

        }

        /// <summary>
        /// Extracts the mail to its EML file with SaveMailToEML, then fills a new Mail from that
        /// file with MailManipulator and repairs the header values. Returns null when the
        /// extraction fails or any step throws. Which file the Mail points to at the end depends on
        /// the mode in p_param, as handled below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Mail getMailFromMailInfo(MailInfo p_objMailInfo, AttachFilterOptions p_oAttachFilter, GetParams p_param)
        {
            string strMethodName = "getMailFromMailInfo";
            MailManipulator objMailManipulator = new MailManipulator();
            Mail objMail = null;

            try
            {
                LogInfo(CLASS_NAME, strMethodName, "Start");



                if (this.SaveMailToEML(p_objMailInfo))
                {
                    objMailManipulator.m_objMail = new Mail();
                    objMailManipulator.m_objMail.m_strEMLFilePath = p_objMailInfo.m_strEmlPath;

                    objMailManipulator.m_objMail.m_objMailID = p_objMailInfo.m_mailId;
                    // With no folder object set, the source file path is used as the mail's folder
                    // path and is passed to the header mapping.
                    if (this.m_objFolderobject == null)
                    {
                        objMailManipulator.m_objMail.m_strFolderPath = p_objMailInfo.m_strSrcFilePath;
                        objMailManipulator.MailHeaderPropertiesMapping(p_objMailInfo.m_strEmlPath, p_objMailInfo.m_strSrcFilePath, this.m_strDestFolderPath, p_oAttachFilter);
                    }
                    else
                    {
                        objMailManipulator.m_objMail.m_strFolderPath = this.m_objFolderobject.m_folderPath;
                        objMailManipulator.MailHeaderPropertiesMapping(p_objMailInfo.m_strEmlPath, this.m_objFolderobject.m_folderPath, this.m_strDestFolderPath, p_oAttachFilter);
                    }

                  // Every mail built here is marked IPM_NOTE.
                  objMailManipulator.m_objMail.m_objIPMClassType = IPMClassType.IPM_NOTE;
                    objMail = objMailManipulator.m_objMail;

                    // The header repair reads the extracted EML, so it must run before the file is
                    // replaced or deleted below.
                    AddProperHeaderValue(p_objMailInfo.m_strEmlPath, ref objMail);
                    // In LIVE_MODE_PAID, createEmail writes a new EML from the Mail and points
                    // m_strEMLFilePath at it. The extracted file is left on disk.
                    if (p_param != null && p_param.EnumMode.Equals(TORTEZA.MailExaminerCommon.Mode.LIVE_MODE_PAID))
                    {
                        createEmail(ref objMail);
                       
                    }
                    // In every other mode the extracted file is temporary and is removed once the
                    // headers have been mapped. Without parameters the caller keeps the file and
                    // removes it itself.
                    if (p_param != null && p_param.EnumMode != TORTEZA.MailExaminerCommon.Mode.LIVE_MODE_PAID)
                    {
                        if (!string.IsNullOrEmpty(objMailManipulator.m_objMail.m_strEMLFilePath))
                        {
                            try
                            {
                                if (File.Exists(objMailManipulator.m_objMail.m_strEMLFilePath))
                                    File.Delete(objMailManipulator.m_objMail.m_strEMLFilePath);
                            }
                            catch (Exception e) { }
                        }
                    }

                    // objMail still holds the Mail, so clearing the manipulator's field does not
                    // affect the returned object.
                    objMailManipulator.m_objMail = null;
                }
                else
                {
                    objMail = null;
                }
                p_objMailInfo = null;
                p_oAttachFilter = null;
                if (objMailManipulator.m_objMail != null)
                    objMailManipulator.m_objMail = null;
                objMailManipulator = null;

                return objMail;
            }
            catch (Exception e)
            {
                LogError(CLASS_NAME, strMethodName, e);
                return null;
            }
            finally
            {
                
                p_objMailInfo = null;
                p_oAttachFilter = null;
                objMailManipulator = null;
                LogInfo(CLASS_NAME, strMethodName, "END");
            }
        }

        /// <summary>
        /// Writes f_objMail to a new GUID-named .eml file in the destination folder with
        /// convertEmailItemToEml, then points m_strEMLFilePath at it. The path is cleared first, so
        /// if the conversion throws, the Mail is left with no file path and the error is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void createEmail(ref Mail f_objMail)
        {

            try
            {
                f_objMail.m_strEMLFilePath = null;
                string emlfullFilepath = Path.Combine(m_strDestFolderPath, Guid.NewGuid().ToString() + ".eml");

                TORTEZA.MessagingHelper.MailManipulator objMailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                objMailManipulator.convertEmailItemToEml(ref f_objMail, emlfullFilepath, m_strDestFolderPath);
                objMailManipulator = null;
                f_objMail.m_strEMLFilePath = emlfullFilepath;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "createEmail", ex);
            }
        }

        /// <summary>
        /// Repairs header fields of f_objMail using the EML at p_strEmlFilePath. The file is loaded
        /// into a Chilkat Email only when needed, at most once per call: when the sender is an
        /// empty string, or when the sender, To or CC holds "utf-8?" or "iso". Backslashes are then
        /// removed from the sender, To and CC. Exceptions are logged and leave the fields as they
        /// were at that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddProperHeaderValue(string p_strEmlFilePath, ref Mail f_objMail)
        {
            string strMethodName = "checkFromValue";
            Email m_objEmail = null;
           
            try
            {
                // This branch runs only for a sender that is an empty string. A null sender skips
                // it.
                if (f_objMail.SenderEmailAddress != null)
                {
                    if (f_objMail.SenderEmailAddress.ToString() == "")
                    {
                        m_objEmail = new Email();
                        m_objEmail.LoadEml(p_strEmlFilePath);
                        // The display name is applied first. When a From header exists, its
                        // address part then replaces it, so the final sender is the address
                        // whenever one is present.
                        if (!string.IsNullOrEmpty(m_objEmail.FromName))
                            f_objMail.SenderEmailAddress = m_objEmail.FromName;
                        if (!string.IsNullOrEmpty(m_objEmail.FromName))
                            f_objMail.SenderName = m_objEmail.FromName;
                        if (!string.IsNullOrEmpty(m_objEmail.From))
                            f_objMail.SenderEmailAddress = m_objEmail.FromAddress;

                        // The test is a case-sensitive substring match. Any sender containing
                        // "iso" anywhere brings in the decoded name and address from the loaded
                        // EML.
                        if (f_objMail.SenderEmailAddress.Contains("utf-8?")||f_objMail.SenderEmailAddress.Contains("iso"))
                        {
                            if (m_objEmail == null) {

                                m_objEmail = new Email();
                                m_objEmail.LoadEml(p_strEmlFilePath);
                            }
                            if (!string.IsNullOrEmpty(m_objEmail.FromName))
                                f_objMail.SenderName = m_objEmail.FromName;
                            if (!string.IsNullOrEmpty(m_objEmail.FromAddress))
                                f_objMail.SenderEmailAddress = m_objEmail.FromAddress;
                        }

                    }
                }
                if (f_objMail.SenderEmailAddress != null)
                {
                    // Every backslash is removed, so a sender of "a\b@x" becomes "ab@x".
                    if (f_objMail.SenderEmailAddress.Contains("\\"))
                    //Damaged Note header recovery
                    {
                        f_objMail.SenderEmailAddress = f_objMail.SenderEmailAddress.Replace("\\", "");
                    }//Damaged Note header recovery
                }
                if (f_objMail.To!=null)
                {
                    if ( f_objMail.To.Contains("utf-8?")||f_objMail.To.Contains("iso"))
                    {
                        if (m_objEmail == null) {
                            m_objEmail = new Email();
                            m_objEmail.LoadEml(p_strEmlFilePath);
                        }
                        // To is rebuilt from the parsed recipients, joined with "; ", and empty
                        // entries are skipped. For example, "a", "" and "c" give "a; c". It is
                        // left unchanged when the EML has no To recipients.
                        if (m_objEmail.NumTo > 0)
                        {
                            string str = null;
                            for (int i = 0; i < m_objEmail.NumTo; i++)
                            {
                                string temp = m_objEmail.GetTo(i);
                                if (!string.IsNullOrEmpty(temp))
                                {
                                    str += temp;
                                    if (i + 1 < m_objEmail.NumTo)
                                        str += "; ";
                                }
                            }
                            f_objMail.To = str;
                        }

                    }
                    if (f_objMail.To.Contains("\\"))
                    //Damaged Note header recovery
                    {
                        f_objMail.To = f_objMail.To.Replace("\\", "");
                    }//Damaged Note header recovery

                }
                if (f_objMail.CC!=null)
                {
                    if (f_objMail.CC.Contains("utf-8?") || f_objMail.CC.Contains("iso"))
                    {
                        if (m_objEmail == null)
                        {
                            m_objEmail = new Email();
                            m_objEmail.LoadEml(p_strEmlFilePath);
                        }
                        // CC is rebuilt in the same way as To, from the parsed CC entries joined
                        // with "; ".
                        if (m_objEmail.NumCC > 0)
                        {
                            string str = null;
                            for (int i = 0; i < m_objEmail.NumCC; i++)
                            {
                                string temp = m_objEmail.GetCC(i);
                                if (!string.IsNullOrEmpty(temp))
                                {
                                    str += temp;
                                    if (i + 1 < m_objEmail.NumCC)
                                        str += "; ";
                                }
                            }
                            f_objMail.CC = str;
                        }

                    }

                }
                string strFinal=null;
                // For a CC containing backslashes, the value is split on commas, the backslashes
                // are removed from each part, and the parts are joined again with ",". For
                // example, "x\y,z" becomes "xy,z", and "; " separators inside a part are kept.
                if (f_objMail.CC!=null)
                {
                    if (f_objMail.CC.Contains("\\"))
                    {
                        string[] strval=f_objMail.CC.Split(',');
                        for(int i=0;i< strval.Length;i++)
                        {
                            while (strval[i].ToString().Contains("\\"))
                                strval[i] = strval[i].Replace("\\", "");
                            if (strFinal != null)
                                strFinal = strFinal + "," + strval[i].Replace("\\", "");
                            else
                                strFinal += strval[i].Replace("\\", "");
                        }
                        f_objMail.CC = strFinal;

                    }

                }

            }
            catch (Exception e)
            {
                LogError(CLASS_NAME, strMethodName, e);
            }
            finally
            {
                m_objEmail = null;
            }
        }

        /// <summary>
        /// Decides whether the first header blocks of a mail look like a real message header.
        /// p_bufferdata is decoded with Encoding.Default, lowercased and searched for header names.
        /// The result is true when the strict combination below matches, or when all six core
        /// headers (from, to, subject, date, mime-version, x-mimeole) are found. It is false
        /// otherwise, and also when an exception occurs, such as a first-block length larger than
        /// the buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ValidateMessageHeader(byte[] p_bufferdata, int p_lengthOfFirstBlock)
        {
            string strMethodName = "ValidateMessageHeader";
            bool bReturn = true;
            int iHeaderValCound = 0;

            try
            {
                LogInfo(CLASS_NAME, strMethodName, "Start");

                // firstBlock holds only the first block's bytes. It is used only for the reply-to
                // test in the condition below.
                byte[] firstBlock = new byte[p_lengthOfFirstBlock];

                Array.Copy(p_bufferdata, 0, firstBlock, 0, p_lengthOfFirstBlock);

                string HeaderValue = System.Text.Encoding.Default.GetString(p_bufferdata).ToLower();
                

                // Contains does a plain substring search, so "to:" is also found inside
                // "reply-to:", "delivered-to:" and "envelope-to:".
                if (HeaderValue.Contains("from:"))
                    iHeaderValCound++;
                if (HeaderValue.Contains("to:"))
                    iHeaderValCound++;
                if (HeaderValue.Contains("subject:"))
                    iHeaderValCound++;
                if (HeaderValue.Contains("date:"))
                    iHeaderValCound++;
                if (HeaderValue.Contains("mime-version:"))
                    iHeaderValCound++;
                if (HeaderValue.Contains("x-mimeole:"))
                    iHeaderValCound++;

                // The extra headers are counted only after all six core ones are found. Because of
                // that, a count of at least 6 at the end means exactly that the six core headers
                // are present.
                if (iHeaderValCound == 6)
                {
                    if (HeaderValue.Contains("return-path:"))
                        iHeaderValCound++;
                    if (HeaderValue.Contains("reply-to:"))
                        iHeaderValCound++;
                    if (HeaderValue.Contains("envelope-to:"))
                        iHeaderValCound++;
                }
                if (iHeaderValCound >= 7)
                {
                    if (HeaderValue.Contains("received:"))
                        iHeaderValCound++;
                    if (HeaderValue.Contains("delivered-to:"))
                        iHeaderValCound++;
                }


                // This condition needs received, then delivered-to or envelope-to, then
                // return-path or a reply-to inside the first block, and also from, to and subject.
                if ((HeaderValue.Contains("received:") && (HeaderValue.Contains("delivered-to:")||HeaderValue.Contains("envelope-to:")) && (HeaderValue.Contains("return-path:") || ((System.Text.Encoding.Default.GetString(firstBlock)).ToLower()).Contains("reply-to:")) && (HeaderValue.Contains("from:") && HeaderValue.Contains("to:")) && HeaderValue.Contains("subject:")) ||
                    (HeaderValue.Contains("received:") && (HeaderValue.Contains("delivered-to:") || HeaderValue.Contains("envelope-to:")) && (HeaderValue.Contains("return-path:") || ((System.Text.Encoding.Default.GetString(firstBlock)).ToLower()).Contains("reply-to:")) && (HeaderValue.Contains("from:") && HeaderValue.Contains("to:")) && HeaderValue.Contains("subject:")))
                {

                }
                else 
                {
                    // The count test is the fallback: six core headers pass, and anything fewer
                    // makes the header invalid.
                    if (iHeaderValCound >= 6)
                    {

                    }
                    else 
                    bReturn = false;
                }
                  
                p_bufferdata = null;
            }
            catch (Exception e)
            {


                LogError(CLASS_NAME, strMethodName, e);
                bReturn = false;
            }
            finally
            {
                p_bufferdata = null;
                LogInfo(CLASS_NAME, strMethodName, "END");
            }
            return bReturn;

        }

        /// <summary>
        /// Builds and reports the mails whose ids are in a dbxMailListParams, using the information
        /// already in m_allMailsInfo. Every return path inside the outer try sets m_doneEvent. The
        /// checks at the top do it before returning, and the finally block does it after the loop.
        /// Mails are built with null filter and params, so getMailFromMailInfo leaves their
        /// extracted EML files on disk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ThreadProcGetMailList(object p_objGetMailListParams)
        {
            string strMethodName = "ThreadProcGetMailList";

            

            try
            {

                LogInfo(CLASS_NAME, strMethodName, "Start");

                dbxMailListParams objThreadParam = (dbxMailListParams)p_objGetMailListParams;

                if (this.m_bStopProcess)
                {
                    objThreadParam.m_objThreadParam.m_doneEvent.Set();
                    return;
                }


                string destFolderPath = this.m_strDestFolderPath;

                // Without ids or a destination folder, nothing can be extracted. The waiting
                // thread is released and the method returns.
                if ((objThreadParam.m_objMailIds.Length == 0) || string.IsNullOrEmpty(destFolderPath))
                {
                    LogInfo(CLASS_NAME, strMethodName, "Mail IDs OR Destination Path Cannot be NULL !!!");
                    objThreadParam.m_objThreadParam.m_doneEvent.Set();
                    return;
                }
                if (!System.IO.Directory.Exists(destFolderPath))
                {
                    LogInfo(CLASS_NAME, strMethodName, "Path does not exists.");
                    objThreadParam.m_objThreadParam.m_doneEvent.Set();
                    return;
                }

                if (this.m_allMailsInfo.Count <= 0)
                {
                    LogInfo(CLASS_NAME, strMethodName, "Mails not Found  !!!");
                    objThreadParam.m_objThreadParam.m_doneEvent.Set();
                    return;
                }

                try
                {
                    for (int i = 0; i < objThreadParam.m_objMailIds.Length; i++)
                    {
                        try
                        {
                            if (this.m_bStopProcess)
                            {
                                break;
                            }

                            if (this.onUpdatePercentage != null)
                            {
                                try
                                {
                                    // Progress is reported before each mail is handled. With 20
                                    // ids, i = 5 gives 25. Values of 0 and 100 are never sent, so
                                    // the last value sent is (n - 1) × 100 / n.
                                    this.m_iPercentage = (i * 100) / objThreadParam.m_objMailIds.Length;
                                    if (m_iPercentage > 0 && m_iPercentage < 100)
                                        this.onUpdatePercentage(this.m_iPercentage);
                                }
                                catch (Exception e)
                                {
                                    LogError(CLASS_NAME, strMethodName, e);
                                }
                            }

                            // An id that is not in m_allMailsInfo makes the indexer throw. The
                            // inner catch logs it and moves on to the next id.
                            MailInfo objMailInfo = this.m_allMailsInfo[objThreadParam.m_objMailIds[i].m_strMailID];

                            if (objMailInfo == null)
                                continue;

                            Mail objMail = this.getMailFromMailInfo(objMailInfo, null, null);

                            if (objMail != null)
                            {
                                this.m_uiSuccessMailCnt++;
                                if (this.mailFoundCallback != null)
                                    this.mailFoundCallback(objMail);

                                // The Mail is disposed as soon as the callback returns, so
                                // anything kept from it has to be taken during the callback.
                                objMail.Dispose();
                            }
                            objMailInfo = null;
                            objMail = null;
                            
                        }
                        catch (Exception e)
                        {
                            LogError(CLASS_NAME, strMethodName, e);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogError(CLASS_NAME, strMethodName, e);
                }
                finally
                {
                    // This finally block releases the waiting thread after the loop, even if the
                    // loop was stopped early or an exception was caught.
                    objThreadParam.m_objThreadParam.m_doneEvent.Set();
                }
            }
            catch (Exception e)
            {
                LogError(CLASS_NAME, strMethodName, e);
            }
            finally
            {
                p_objGetMailListParams = null;
                LogInfo(CLASS_NAME, strMethodName, "END");
            }
        }

    }
}
