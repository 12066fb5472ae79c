/*
 * Scans a source mail file for chained records and decides which chains can be recovered as mails.
 * advanceSearch reads the file in overlapping 100000-byte chunks. Each time it finds the marker
 * value 512 with surrounding fields that pass the offset and length tests, it appends an
 * advanceobject to m_allNormalObjects under the folder's unique ID. identifyRecoverableMails must
 * run after that scan for the same folder: it links those objects into chains by matching
 * nextoffset to offset, keeps the chain heads in a list, and returns a MailInfo for each head
 * whose chain ends cleanly. Both methods honour m_bStopProcess, raise m_iPercentage in phases
 * (0..25, 25..35, 35..40) and set the params' done event when they finish. The smaller helpers log
 * through m_objLogFile, hash strings, and save a stopped folder's state through
 * Serialize_usingprotobuf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Linq;
using System.Text;

using TORTEZA.Reader;
using TORTEZA.Logger;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2;

using System.Data.OleDb;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace TORTEZA.DBXReader
{
    internal partial class MailAnalyser : IReader2
    {
        /// <summary>
        /// gets the parent folder of the source file
        /// </summary>
        /// <param name="p_strSourceFileName">source file path</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string getParentFolderName(string p_strSourceFileName)
        {
            // An empty string comes back for null or empty input and whenever GetDirectoryName
            // throws. For a root path GetDirectoryName itself returns null, so callers can also
            // get null.
            string strParentFolder = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(p_strSourceFileName))
                {
                    strParentFolder = Path.GetDirectoryName(p_strSourceFileName);
                }
            }
            catch (Exception) { /*do nothing */ }
            return strParentFolder;
        }

        /// <summary>
        /// Logs the error message
        /// </summary>
        /// <param name="className">class name</param>
        /// <param name="functionName">function name</param>
        /// <param name="ex">Exception to log</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogError(string className, string functionName, Exception ex)
        {
            // Logging is skipped silently while no log file object is set, so these helpers can be
            // called before logging is set up.
            if (m_objLogFile != null)
            {
                m_objLogFile.LogError(className, functionName, ex);
            }
        }

        /// <summary>
        /// Logs the information message
        /// </summary>
        /// <param name="className">class name</param>
        /// <param name="functionName">function name</param>
        /// <param name="msg">Message for logging</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogInfo(string className, string functionName, string msg)
        {
            if (m_objLogFile != null)
            {
                // The message is built as "Class->Method()-----> msg" and passed on as plain
                // information text.
                m_objLogFile.LogInformation(className + "->" + functionName + "()-----> " + msg);
            }
        }

        /// <summary>
        /// This is the main function for the Advance Search
        /// </summary>
        /// <param name="p_objThreadParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void advanceSearch(object p_objThreadParams)
        {
            string METHOD_NAME = "advanceSearch";
            dbxScanThreadParams objScanParams = null;
            byte[] bArrData = null;
            ArrayList arrPointerList = null;
            ArrayList arrPointedByList = null;
            StringDictionary hashMark = null;
            StringDictionary hashMarkIndex = null;
            FileStream fs = null;
            try
            {
                LogInfo(CLASS_NAME, METHOD_NAME, "Advance Search Initialized");

                int iReadPosition = 0;
                int iChunkIndex = 0;
                int iReadCount = 0;
                // The cast throws if the thread was started with any other object. The outer catch
                // logs that, and because objScanParams is still null, the finally block sets no
                // done event.
                objScanParams = (dbxScanThreadParams)p_objThreadParams;
                // One buffer is reused for every chunk. Only its first iReadCount bytes belong to
                // the current chunk.
                bArrData = new byte[100000];

                int iReadLength = 100000;

                arrPointerList = new ArrayList();
                arrPointedByList = new ArrayList();
                hashMark = new StringDictionary();
                hashMarkIndex = new StringDictionary();

                // The counter is reset for each call, but hits are appended to any list already
                // stored for this folder, and that list is not cleared here.
                m_iSearchObjectsTotal = 0;
                long lObjType, lOffset, lLength, lNextOffset;
                long lCutOffLength = 0;
                int iNodeType = 0;

                int iChunkStart = 0;
                // m_FileSize also feeds the marker test below, which rejects a nextoffset at or
                // beyond the end of the file.
                m_FileSize = new FileInfo(objScanParams.m_strSrcFilePath).Length;
                iChunkStart = 0;

                if (m_allNormalObjects == null) //for preventing null reference exceptions
                    m_allNormalObjects = new Dictionary<string, List<MailAnalyser.advanceobject>>();
                // The per-folder list is created before any hit is added. identifyRecoverableMails
                // later reads the same list under the same key.
                if (!m_allNormalObjects.ContainsKey(objScanParams.folderId.GetUniqueFolderID()))
                {
                    m_allNormalObjects.Add(objScanParams.folderId.GetUniqueFolderID(), new List<MailAnalyser.advanceobject>());
                }

                while (true)
                {
                    bool bProceedAhead = true;
                    // After a full 100000-byte read, the next read starts 16 bytes back so that a
                    // record split across the chunk boundary is seen whole. iChunkStart moves
                    // by the same iReadCount - 16, so both keep pointing at the chunk start.
                    if (iReadCount == iReadLength) //chunk of 100000 bytes is read, so need to keep 16 bytes to be processed in the next iteration
                        iReadPosition -= 16;
                    try
                    {
                        // The file is opened again for every chunk and closed in the finally
                        // blocks below, so no handle is held between chunks.
                        fs = File.OpenRead(objScanParams.m_strSrcFilePath);
                        if (m_bStopProcess)
                        {
                            break;
                        }

                        if ((iReadPosition) > m_FileSize)
                        {
                            iReadLength = 0;
                        }

                        if (0 < iReadLength)
                        {
                            try
                            {
                                // Example with a 150000-byte file: the first read covers 0..99999.
                                // The second starts at 99984 and returns 50016 bytes, ending at
                                // 150000. The third read, at 150000, returns 0, and the loop ends
                                // at the break below.
                                fs.Position = iReadPosition;
                                iReadCount = fs.Read(bArrData, 0, iReadLength); //leaves 16 bytes off for searching in the previous step of while loop
                                iReadPosition = iReadPosition + iReadCount;
                            }
                            catch (System.ArgumentException)
                            {
                            }
                            catch (Exception)
                            {
                            }
                            finally { fs.Close(); }
                        }
                    }
                    catch (Exception exp)
                    {
                        LogError(CLASS_NAME, METHOD_NAME + "Error reading chunk of 1 lakh at offset= " + iChunkStart.ToString(), exp);
                        iReadCount = -1;
                    }
                    finally
                    {
                        if (fs != null) { fs.Dispose(); fs = null; }
                    }

                    // -1 only comes from failing to open the file; it aborts the scan through the
                    // outer catch, which logs it and still sets the done event. Read errors inside
                    // the inner try are swallowed and leave iReadCount at its previous value.
                    if (iReadCount < 0) throw new Exception("Error reading file");
                    // Zero bytes read means the end of the file has been reached.
                    if (iReadCount <= 0) break;
                    LogInfo(CLASS_NAME, METHOD_NAME, "Scanning from offset: " + iChunkStart.ToString() + " to ReadCount: " + iReadCount.ToString());
                    iChunkIndex = 0;

                    // Stopping 13 bytes short keeps the four-byte read at iChunkIndex + 8 inside
                    // the chunk. The index moves one byte at a time, so markers are found at any
                    // alignment, not only at multiples of four.
                    while (iChunkIndex < iReadCount - 13)
                    {
                        try
                        {
                            // This break only leaves the byte loop. The outer loop stops at its
                            // own check after it reopens the file.
                            if (m_bStopProcess)
                            {
                                break;
                            }

                            lObjType = -1;
                            // Each position is tested for the Int32 value 512. The fields around
                            // it are read as: the four bytes before are the offset, then the
                            // marker, then the length at +4 and the nextoffset at +8.
                            lObjType = BitConverter.ToInt32(bArrData, iChunkIndex);
                            if (lObjType == 512)
                            {
                                lLength = 0;
                                lOffset = 1;
                                lNextOffset = 1;
                                // Below index 4 the field before the marker is not read and
                                // lOffset stays 1. That fails the > 60115 test, so no record is
                                // taken there.
                                if (iChunkIndex - 4 >= 0)
                                    lOffset = BitConverter.ToUInt32(bArrData, iChunkIndex - 4);
                                if (iChunkIndex + 4 < iReadCount)
                                    lLength = BitConverter.ToUInt32(bArrData, iChunkIndex + 4);
                                if (iChunkIndex + 8 < iReadCount)
                                    lNextOffset = BitConverter.ToUInt32(bArrData, iChunkIndex + 8);

                                // Two shapes pass. One is a full 512-byte link whose nextoffset
                                // lies inside the file. The other is a last link of 1..512 bytes
                                // with nextoffset 0. Both also need an offset above 60115.
                                // Example: offset 70000, length 512 and nextoffset 80000 in a
                                // 1000000-byte file pass the first shape; length 300 with
                                // nextoffset 0 passes the second; length 600 fails both.
                                if (((lLength == 512 && lNextOffset > 60115 && lNextOffset < m_FileSize) //previous - current - next
                                    || (lLength > 0 && lLength <= 512 && lNextOffset == 0)) //current - next(0)
                                    && lOffset > 60115)
                                {
                                    advanceobject ao = new advanceobject();
                                    // pos is the file position of the offset field, four bytes
                                    // before the marker, because iChunkStart is the file position
                                    // of buffer index 0.
                                    ao.pos = iChunkStart + iChunkIndex - 4;
                                    ao.offset = lOffset;
                                    ao.nextoffset = lNextOffset;
                                    ao.type = MsgType.OBJ_UNKNOWN;
                                    ao.child = -1;
                                    ao.bref = false;
                                    // Both accepted shapes cap lLength at 512, so this conversion
                                    // cannot overflow.
                                    ao.length = Convert.ToInt32(lLength);
                                    m_allNormalObjects[objScanParams.folderId.GetUniqueFolderID()].Add(ao);
                                    arrPointerList.Add(lNextOffset);
                                    arrPointedByList.Add(lOffset);
                                    m_iSearchObjectsTotal++;
                                    ao = null;
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            // A failure at one position is logged, and the scan goes on at the
                            // next byte.
                            LogError(CLASS_NAME, METHOD_NAME + "Exception scanning bytes at offset= " + (iChunkStart + iChunkIndex).ToString(), exp);
                        }
                        iChunkIndex++;
                    }
                    arrPointerList.Clear();
                    arrPointedByList.Clear();

                    // Progress is based on iChunkStart, the file position of the chunk just
                    // scanned, against m_currentFileSize from the params.
                    int iPercentage = CalculatePercentage(iChunkStart, objScanParams.m_currentFileSize, 25F, 0);

                    if (iPercentage < 0)
                        iPercentage = 0;

                    // The scan phase reports progress only within 0..25, and only when it rises,
                    // so onUpdatePercentage never receives a smaller value.
                    if (iPercentage <= 25 && iPercentage > -1)
                    {
                        if (m_iPercentage < iPercentage)
                        {
                            m_iPercentage = iPercentage;

                            if (onUpdatePercentage != null)
                                onUpdatePercentage(m_iPercentage);
                        }
                    }
                    // This advances by 16 less than was read, matching the 16-byte step back at
                    // the top of the loop. After the last, short read, iChunkStart ends 16 short
                    // of the position read to, for example 149984 for a 150000-byte file.
                    iChunkStart += iReadCount - 16;
                }

                // With helper logging on, the objects stored for the folder are dumped as CSV to a
                // fixed debug folder, one row each with its type name. Hits added by this scan are
                // all still OBJ_UNKNOWN here.
                if (isHelperLogEnabled)
                {
                    string dbgMarkers = Path.Combine(@"c:\\prinovex-debug-point-DBXConverter", "AllMarker" + objScanParams.folderId + ".csv");
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("pos,offset,nextoffset,length,child,ref,type");
                    advanceobject ado = new advanceobject();
                    foreach (MailAnalyser.advanceobject ao in m_allNormalObjects[objScanParams.folderId.GetUniqueFolderID()])
                    {
                        try
                        {
                            ado = null; ado = ao;
                            string strt = "";
                            if (ado.type == MsgType.OBJ_UNKNOWN) strt = "OBJ_UNKNOWN";
                            else if (ado.type == MsgType.OBJ_BAD) strt = "OBJ_BAD";
                            else if (ado.type == MsgType.OBJ_MSG) strt = "OBJ_MSG";
                            else if (ado.type == MsgType.OBJ_MSG_END) strt = "OBJ_MSG_END";
                            else if (ado.type == MsgType.OBJ_MSG_BEGIN) strt = "OBJ_MSG_BEGIN";
                            else if (ado.type == MsgType.OBJ_MSG_CORRUPT) strt = "OBJ_MSG_CORRUPT";
                            else if (ado.type == MsgType.OBJ_MSG_DELETED_BEGIN) strt = "OBJ_MSG_DELETED_BEGIN";
                            else if (ado.type == MsgType.OBJ_MSG_DELETED) strt = "OBJ_MSG_DELETED";
                            else if (ado.type == MsgType.OBJ_MSG_DELETED_END) strt = "OBJ_MSG_DELETED_END";

                            sb.AppendLine(String.Format(
                                "{0},{1},{2},{3},{4},{5},{6}", ado.pos, ado.offset, ado.nextoffset, ado.length,
                                ado.child, ado.bref, strt));
                            ado = null;
                        }
                        catch (Exception ex)
                        {
                            LogError(CLASS_NAME, METHOD_NAME, ex);
                        }
                    }
                    File.WriteAllText(dbgMarkers, sb.ToString());
                    sb = null;

                    ado = null;
                    //*********************************************
                    string HashingMarkers = Path.Combine(@"c:\\prinovex-debug-point-DBXConverter", "markerMap.csv");
                    string HashingMarkerIndex = Path.Combine(@"c:\\prinovex-debug-point-DBXConverter", "nxtMarkerMap.csv");
                    sb = new StringBuilder();
                    sb.AppendLine("offset,index");
                    foreach (KeyValuePair<string, string> p in hashMark)
                    {
                        sb.AppendLine(String.Format("%s,%s", p.Key, p.Value));
                    }
                    File.WriteAllText(HashingMarkers, sb.ToString());
                    sb = null;

                    sb = new StringBuilder();
                    sb.AppendLine("offset,index");
                    foreach (KeyValuePair<string, string> p in hashMark)
                    {
                        sb.AppendLine(String.Format("%s,%s", p.Key, p.Value));
                    }
                    File.WriteAllText(HashingMarkerIndex, sb.ToString());
                    sb = null;
                }
                bArrData = null;
                arrPointerList = null;
                arrPointedByList = null;
                hashMark = null;
                hashMarkIndex = null;
            }
            catch (Exception exp)
            {
                // Any failure outside the per-chunk and per-byte catches ends the scan here, and
                // the count found so far is logged. The finally block still sets the done event.
                LogError(CLASS_NAME, METHOD_NAME + "Exception in searching objects after object= " + m_iSearchObjectsTotal.ToString(), exp);
            }
            finally
            {
                LogInfo(CLASS_NAME, METHOD_NAME, "END: before GC.collect");
                // Setting the done event in finally lets a waiting caller continue whether the
                // scan finished, was stopped or failed.
                if (objScanParams != null && objScanParams.m_doneEvent != null) objScanParams.m_doneEvent.Set();
                objScanParams = null;
                bArrData = null;
                arrPointerList = null;
                arrPointedByList = null;
                hashMark = null;
                hashMarkIndex = null;
                GC.Collect();
            }

            // This runs after the finally block, so the count is logged even when the scan failed.
            LogInfo(CLASS_NAME, METHOD_NAME, m_iSearchObjectsTotal.ToString() + " Normal object found");
        }

        /// <summary>
        /// This function reads the markers found in the advance search function and identifies
        /// those markers which are mail headers.
        /// </summary>
        /// <param name="p_threadParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<string, MailInfo> identifyRecoverableMails(object p_threadParams)
        {
            string METHOD_NAME = "identifyRecoverableMails";
            // The map is created before the try, so a failure partway through returns whatever
            // mails were already added.
            Dictionary<string, MailInfo> mapRecoverableMails = new Dictionary<string, MailInfo>();
            dbxScanThreadParams objScanParams = null;
            int iCount;// total no of objects to analyse
            int iSuspiciousCount = 0, iHeaderCount = 0;
            List<int> lstHeaderIndex = new List<int>(); //av_AllHeaderObjects //contains index
            string strScanFilePath = null;
            List<advanceobject> m_MessageObjectsAfterAnalysis = null; //av_messageObjects
            string strFolderHashCode = null;
            ArrayList arrYetToProcces = null;
            advanceobject currentObject = null, nextObject = null;

            try
            {
                LogInfo(CLASS_NAME, METHOD_NAME, "Start");

                // Any other parameter type returns null. objScanParams is still null then, so this
                // call does not set the done event.
                if (!(p_threadParams is dbxScanThreadParams)) return null;
                objScanParams = (dbxScanThreadParams)p_threadParams;
                strScanFilePath = objScanParams.m_strSrcFilePath;
                // f_folderId is a class field. It is set here for use in the debug file names and
                // cleared again at the end of this call.
                f_folderId = objScanParams.folderId;
                strFolderHashCode = f_folderId.GetUniqueFolderID();

                // This throws KeyNotFoundException if advanceSearch has not stored a list for this
                // folder. The outer catch logs it and an empty map is returned.
                m_MessageObjectsAfterAnalysis = m_allNormalObjects[strFolderHashCode];
                iCount = m_MessageObjectsAfterAnalysis.Count;

                // arrYetToProcces holds indexes of objects whose nextoffset matched no object seen
                // so far. lstHeaderIndex holds indexes of objects that nothing earlier points to,
                // which are the current chain heads.
                arrYetToProcces = new ArrayList();
                bool bProceedAhead = true;
                bool bIsValidOffset = true;
                int iReadCount = 0;
                int iMailReadCount = 0;
                lstHeaderIndex.Clear();
                arrYetToProcces.Clear();


                // For e.g: 3 mail with offset mail = 100, mail B= 200 and mail C = 300, If Mail B and n Mail C are recoverable but Mail A is corrupt) So to recover Mail B and C recursive is needed
                //This algorithm read a global structure which contains all advanced object(av_messageObjects) as like queue but in recursive manner
                for (int iMessageCount = 0; iMessageCount < iCount; iMessageCount++)
                {
                    try
                    {
                        if (m_bStopProcess)
                        {
                            break;
                        }

                        currentObject = null;
                        nextObject = null;

                        iReadCount = 0;
                        iMailReadCount = 0;

                        // Within a single scan the list is in file order, so a higher index means
                        // a later file position.
                        currentObject = m_MessageObjectsAfterAnalysis[iMessageCount];
                        // nextObject is the object that follows in the list, not the one before. A
                        // direct match with it is tried first.
                        if (iMessageCount + 1 < iCount) nextObject = m_MessageObjectsAfterAnalysis[iMessageCount + 1];

                        bProceedAhead = false;
                        bIsValidOffset = false;
                        // Fast path: if the following object is the target of current's nextoffset
                        // and is unclaimed, the two are linked by index and current becomes
                        // OBJ_MSG. Example: at index 4 with nextoffset 80000, and object 5 at
                        // offset 80000, this gives child = 5 and sets object 5's bref to true.
                        if (nextObject != null && currentObject.nextoffset == nextObject.offset && currentObject.child == -1 && !nextObject.bref)
                        {
                            currentObject.child = iMessageCount + 1;
                            currentObject.type = MsgType.OBJ_MSG;
                            nextObject.bref = true;
                            bIsValidOffset = false;
                        }
                        else if (currentObject.nextoffset > 0)
                        {
                            // A nonzero nextoffset that the next object does not match must be
                            // looked up among the heads and pending objects in the block further
                            // down.
                            bIsValidOffset = true;
                        }
                        else if (currentObject.nextoffset == 0)
                        {
                            // A nextoffset of 0 ends a chain.
                            currentObject.type = MsgType.OBJ_MSG_END;
                        }

                        //**********Check  if the current offset is referenced by previous processed offset **************
                        if (!currentObject.bref)
                        {
                            iMailReadCount = 0;
                            int j;
                            for (j = 0; j < lstHeaderIndex.Count; j++)
                            {
                                try
                                {
                                    // If current points to an existing head, that head is demoted
                                    // to an inner link and becomes current's child. It becomes
                                    // OBJ_MSG_END if it ends its chain, or OBJ_MSG otherwise.
                                    if (lstHeaderIndex[j] < m_MessageObjectsAfterAnalysis.Count && currentObject.nextoffset == m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].offset)
                                    {
                                        iMailReadCount = 1;
                                        m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].bref = true;
                                        if (m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].nextoffset == 0)
                                        {
                                            m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].type = MsgType.OBJ_MSG_END;
                                        }
                                        else
                                        {
                                            m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].type = MsgType.OBJ_MSG;
                                        }
                                        currentObject.child = lstHeaderIndex[j];
                                        break;
                                    }
                                }
                                catch (Exception exp)
                                {
                                    LogError(CLASS_NAME, METHOD_NAME + "Exception Check if head object", exp);
                                }
                            }


                            //*********************Check if any gaped object is pointing to current node*************
                            iReadCount = 0;
                            // Pending objects are searched from the newest. A match makes current
                            // a claimed inner link and removes that pending entry.
                            for (int k = arrYetToProcces.Count - 1; k >= 0; k--)
                            {
                                try
                                {
                                    if (currentObject.offset == m_MessageObjectsAfterAnalysis[Convert.ToInt32(arrYetToProcces[k])].nextoffset)
                                    {
                                        iReadCount = 1;
                                        currentObject.type = MsgType.OBJ_MSG;
                                        currentObject.bref = true;
                                        m_MessageObjectsAfterAnalysis[Convert.ToInt32(arrYetToProcces[k])].child = iMessageCount;
                                        arrYetToProcces.Remove(arrYetToProcces[k]);
                                        break;
                                    }
                                }
                                catch (Exception exp)
                                {
                                    LogError(CLASS_NAME, METHOD_NAME + "Exception in Check if any object in pending list is pointing to the current node", exp);
                                }
                            }


                            // Current took over a head but nothing points to it, so current
                            // becomes the new head in that head's slot. Example: a head at index 9
                            // with offset 90000, and object 12 with nextoffset 90000 and no
                            // pending match: slot 9 is replaced by 12.
                            if (iMailReadCount == 1 && iReadCount == 0)
                            {
                                currentObject.type = MsgType.OBJ_MSG_BEGIN;
                                if (j < lstHeaderIndex.Count) lstHeaderIndex[j] = iMessageCount; //replace mail header with offset
                            }

                            // Neither link was found, so current starts a new chain.
                            if (iMailReadCount == 0 && iReadCount == 0)
                            {
                                currentObject.type = MsgType.OBJ_MSG_BEGIN;
                                lstHeaderIndex.Add(iMessageCount); //add mail header with offset
                            }

                            else if (iMailReadCount > 0)
                            {
                                // Current points to a head and is pointed to by a pending object,
                                // so it is linked both ways. continue skips the lookup below and
                                // this iteration's progress update. The demoted head keeps its
                                // slot in lstHeaderIndex, but it is no longer OBJ_MSG_BEGIN, so
                                // the final pass never turns it into a mail.
                                continue;
                            }
                        }

                        //**********Check if the current node  is pointing to header or un processed chunk
                        if (bIsValidOffset)
                        {
                            // When current has a nonzero nextoffset and no direct match, its
                            // target is looked for among the heads. A matching head is demoted,
                            // linked as current's child and dropped from lstHeaderIndex, because
                            // current's chain now leads into it.
                            iReadCount = 0;
                            iMailReadCount = 0;
                            iMailReadCount = 0;

                            for (int j = 0; j < lstHeaderIndex.Count; j++)
                            {
                                try
                                {
                                    if (m_bStopProcess)
                                    {
                                        break;
                                    }

                                    if (currentObject.nextoffset == m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].offset)
                                    {
                                        iMailReadCount = 1;
                                        m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].bref = true;

                                        if (m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].nextoffset == 0)
                                        {
                                            m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].type = MsgType.OBJ_MSG_END;
                                        }
                                        else
                                        {
                                            m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].type = MsgType.OBJ_MSG;
                                        }

                                        currentObject.child = lstHeaderIndex[j];
                                        lstHeaderIndex.RemoveAt(j);
                                        break;
                                    }
                                }
                                catch (Exception exp)
                                {
                                    LogError(CLASS_NAME, METHOD_NAME, exp);
                                }
                            }

                            iReadCount = 0;
                            // A pending object that points to current is linked to it, as in the
                            // earlier search. This repeat also covers objects that were already
                            // claimed before this iteration and so skipped that block.
                            for (int j = arrYetToProcces.Count - 1; j >= 0; j--)
                            {
                                if (currentObject.offset == m_allNormalObjects[strFolderHashCode][Convert.ToInt32(arrYetToProcces[j])].nextoffset)
                                {
                                    iReadCount = 1;
                                    currentObject.type = MsgType.OBJ_MSG;
                                    currentObject.bref = true;
                                    m_allNormalObjects[strFolderHashCode][Convert.ToInt32(arrYetToProcces[j])].child = iMessageCount;
                                    arrYetToProcces.Remove(arrYetToProcces[j]);
                                    break;
                                }
                            }

                            // Current's target has not been seen yet, so its index waits for a
                            // later object with that offset. Example: object 3 with nextoffset
                            // 95000 stays pending until object 8 at offset 95000 arrives and sets
                            // object 3's child to 8.
                            if (iMailReadCount == 0 && iReadCount == 0)
                            {
                                arrYetToProcces.Add(iMessageCount);
                            }
                        }

                        currentObject = null;
                        nextObject = null;
                    }
                    catch (Exception exp)
                    {
                        LogError(CLASS_NAME, METHOD_NAME + "Exception in linking object= " + iMessageCount.ToString(), exp);
                    }

                    // Linking progress fills 25..35. It is passed to onUpdatePercentage only when
                    // it rises.
                    int iPercentage = CalculatePercentage(iMessageCount, iCount, 10, 25);

                    if (iPercentage < 0)
                        iPercentage = 0;

                    if (iPercentage <= 35 && iPercentage >= 25)
                    {
                        if (m_iPercentage < iPercentage)
                        {
                            m_iPercentage = iPercentage;

                            if (onUpdatePercentage != null)
                                onUpdatePercentage(m_iPercentage);
                        }
                    }
                }
                LogInfo(CLASS_NAME, METHOD_NAME, "Total " + iSuspiciousCount.ToString() + " suspecious object identified");

                string dbgMarkers;
                StringBuilder sb;
                // Debug CSV of every object after linking, showing the child, bref and type values
                // set above.
                if (isHelperLogEnabled)
                {                    
                    dbgMarkers = Path.Combine(@"c:\\prinovex-debug-point-DBXConverter", "AllMarkerLater1_" + f_folderId + ".csv");
                    sb = new StringBuilder();
                    sb.AppendLine("pos,offset,nextoffset,length,child,ref,type");
                    foreach (MailAnalyser.advanceobject ao in m_allNormalObjects[strFolderHashCode])
                    {
                        string strt = "";
                        if (ao.type == MsgType.OBJ_UNKNOWN) strt = "OBJ_UNKNOWN";
                        else if (ao.type == MsgType.OBJ_BAD) strt = "OBJ_BAD";
                        else if (ao.type == MsgType.OBJ_MSG) strt = "OBJ_MSG";
                        else if (ao.type == MsgType.OBJ_MSG_END) strt = "OBJ_MSG_END";
                        else if (ao.type == MsgType.OBJ_MSG_BEGIN) strt = "OBJ_MSG_BEGIN";
                        else if (ao.type == MsgType.OBJ_MSG_CORRUPT) strt = "OBJ_MSG_CORRUPT";
                        else if (ao.type == MsgType.OBJ_MSG_DELETED_BEGIN) strt = "OBJ_MSG_DELETED_BEGIN";
                        else if (ao.type == MsgType.OBJ_MSG_DELETED) strt = "OBJ_MSG_DELETED";
                        else if (ao.type == MsgType.OBJ_MSG_DELETED_END) strt = "OBJ_MSG_DELETED_END";

                        sb.AppendLine(String.Format(
                            "{0},{1},{2},{3},{4},{5},{6}", ao.pos, ao.offset, ao.nextoffset, ao.length,
                            ao.child, ao.bref, strt));
                    }
                    File.WriteAllText(dbgMarkers, sb.ToString());
                    sb = null;
                }

                //write head/foot markers step 1
                string strDbginfoFile2;
                // Debug CSV of the heads left after linking, before the tail check.
                if (isHelperLogEnabled)
                {                    
                    strDbginfoFile2 = Path.Combine(@"c:\\prinovex-debug-point-DBXConverter", "AllHeader" + f_folderId + ".csv");
                    sb = new StringBuilder();
                    sb.AppendLine("pos,offset,nextoffset,length,child,ref,type");
                    for (int adcount = 0; adcount < lstHeaderIndex.Count; adcount++)
                    {
                        advanceobject ao = null; //local scope
                        ao = m_allNormalObjects[strFolderHashCode][lstHeaderIndex[adcount]];

                        string strt = "";
                        if (ao.type == MsgType.OBJ_UNKNOWN) strt = "OBJ_UNKNOWN";
                        else if (ao.type == MsgType.OBJ_BAD) strt = "OBJ_BAD";
                        else if (ao.type == MsgType.OBJ_MSG) strt = "OBJ_MSG";
                        else if (ao.type == MsgType.OBJ_MSG_END) strt = "OBJ_MSG_END";
                        else if (ao.type == MsgType.OBJ_MSG_BEGIN) strt = "OBJ_MSG_BEGIN";
                        else if (ao.type == MsgType.OBJ_MSG_CORRUPT) strt = "OBJ_MSG_CORRUPT";
                        else if (ao.type == MsgType.OBJ_MSG_DELETED_BEGIN) strt = "OBJ_MSG_DELETED_BEGIN";
                        else if (ao.type == MsgType.OBJ_MSG_DELETED) strt = "OBJ_MSG_DELETED";
                        else if (ao.type == MsgType.OBJ_MSG_DELETED_END) strt = "OBJ_MSG_DELETED_END";

                        sb.AppendLine(String.Format(
                            "{0},{1},{2},{3},{4},{5},{6}", ao.pos, ao.offset, ao.nextoffset, ao.length,
                            ao.child, ao.bref, strt));
                        ao = null;
                    }
                    File.WriteAllText(strDbginfoFile2, sb.ToString());
                    sb = null;
                }
                    // From here on, iCount is the number of heads, not the number of objects.
                    iCount = lstHeaderIndex.Count;

                    bool bFoundInner = false;
                    int iChildValue = 0;
                    //--------------section for linking mail header and tail-------------
                    for (int j = iCount - 1; j >= 0; j--)
                    {
                        try
                        {
                            if (m_bStopProcess)
                            {
                                break;
                            }
                            // Headers are visited from the end, so removing one does not shift
                            // those still to be visited.
                            // The chain is walked to its last object; an object that names
                            // itself as its child ends the walk.
                            iReadCount = lstHeaderIndex[j];
                            while (iReadCount >= 0 && iReadCount < m_allNormalObjects[strFolderHashCode].Count && m_allNormalObjects[strFolderHashCode][iReadCount].child != -1)
                            {
                                if (m_allNormalObjects[strFolderHashCode][iReadCount].child == iReadCount)
                                {
                                    break;
                                }
                                else
                                {
                                    iReadCount = m_allNormalObjects[strFolderHashCode][iReadCount].child;
                                    iChildValue = iReadCount;
                                }
                            }

                            // A chain whose last object has no child but a nonzero nextoffset
                            // leads to a record that was never found, so its head is dropped and
                            // no mail is made for it. Example: a chain 2 → 5 → 7 where object 7
                            // has nextoffset 0 is kept; if its nextoffset were 120000, the chain
                            // would be rejected.
                            if (m_allNormalObjects[strFolderHashCode][iReadCount].child == -1 && m_allNormalObjects[strFolderHashCode][iReadCount].nextoffset != 0)
                            {
                                lstHeaderIndex.Remove(lstHeaderIndex[j]);
                                LogInfo(CLASS_NAME, METHOD_NAME, "Mail " + j.ToString() + " rejected as last object in chain has nextoffset= " + m_allNormalObjects[strFolderHashCode][iReadCount].nextoffset.ToString());
                            }
                            else if (MsgType.OBJ_MSG_BEGIN == m_MessageObjectsAfterAnalysis[lstHeaderIndex[j]].type)
                            {
                                // The map key is this fresh GUID string, so each accepted head
                                // normally adds its own entry.
                                MailID mId = new MailID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, f_folderId.m_strFolderID, Guid.NewGuid().ToString());

                                // MailInfo receives the head's index into this folder's list in
                                // m_allNormalObjects, along with the destination folder and the
                                // source file path.
                                MailInfo info = new MailInfo(mId, lstHeaderIndex[j], m_strDestFolderPath, strScanFilePath);


                                if (!mapRecoverableMails.ContainsKey(info.m_mailId.m_strMailID))
                                {
                                    mapRecoverableMails.Add(info.m_mailId.m_strMailID, info);
                                }

                                mId = null;
                                info = null;
                            }
                            int iMaxPercentage = 35;
                            // Header-pass progress fills 35..40, based on how many heads have been
                            // visited from the end.
                            int iPercentage = CalculatePercentage(iCount - j, iCount, 5, iMaxPercentage);

                            if (iPercentage < 0)
                                iPercentage = 0;

                            // This phase only updates m_iPercentage within 35..40 and does not
                            // call onUpdatePercentage.
                            if (iPercentage <= iMaxPercentage + 5 && iPercentage >= iMaxPercentage)
                            {
                                if (m_iPercentage < iPercentage)
                                {
                                    m_iPercentage = iPercentage;
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            // A failure on one head is logged, and the loop moves on to the next
                            // head.
                            LogError(CLASS_NAME, METHOD_NAME, exp);
                        }
                    }

                    // Debug CSV of the heads that survived the tail check.
                    if (isHelperLogEnabled)
                    {
                        string strDbginfoFile3 = Path.Combine(@"c:\\prinovex-debug-point-DBXConverter", "AllHeaderLater" + f_folderId + ".csv");
                        StringBuilder sb3 = new StringBuilder();
                        advanceobject ao = null;
                        sb3.AppendLine("pos,offset,nextoffset,length,child,ref,type");
                        for (int j = 0; j < lstHeaderIndex.Count; j++)
                        {
                            ao = null; //local scrope
                            ao = m_allNormalObjects[strFolderHashCode][lstHeaderIndex[j]];
                            string strt = "";
                            if (ao.type == MsgType.OBJ_UNKNOWN) strt = "OBJ_UNKNOWN";
                            else if (ao.type == MsgType.OBJ_BAD) strt = "OBJ_BAD";
                            else if (ao.type == MsgType.OBJ_MSG) strt = "OBJ_MSG";
                            else if (ao.type == MsgType.OBJ_MSG_END) strt = "OBJ_MSG_END";
                            else if (ao.type == MsgType.OBJ_MSG_BEGIN) strt = "OBJ_MSG_BEGIN";
                            else if (ao.type == MsgType.OBJ_MSG_CORRUPT) strt = "OBJ_MSG_CORRUPT";
                            else if (ao.type == MsgType.OBJ_MSG_DELETED_BEGIN) strt = "OBJ_MSG_DELETED_BEGIN";
                            else if (ao.type == MsgType.OBJ_MSG_DELETED) strt = "OBJ_MSG_DELETED";
                            else if (ao.type == MsgType.OBJ_MSG_DELETED_END) strt = "OBJ_MSG_DELETED_END";

                            sb3.AppendLine(String.Format(
                                "{0},{1},{2},{3},{4},{5},{6}", ao.pos, ao.offset, ao.nextoffset, ao.length,
                                ao.child, ao.bref, strt));
                        }
                        File.WriteAllText(strDbginfoFile3, sb3.ToString());
                        sb3 = null; //global scrope
                        ao = null;
                    }
                    LogInfo(CLASS_NAME, METHOD_NAME, lstHeaderIndex.Count.ToString() + " Mail headers identified");
                //----------------------------------------

                if (lstHeaderIndex != null) iHeaderCount = lstHeaderIndex.Count;

                f_folderId = null;
                lstHeaderIndex = null;
                strFolderHashCode = null;
                arrYetToProcces = null;
                currentObject = null;
                nextObject = null;
                strScanFilePath = null;
                p_threadParams = null;
            }
            catch (Exception exp)
            {
                // Errors outside the per-object catches end the work early. The mails already
                // added are still returned.
                LogError(CLASS_NAME, METHOD_NAME, exp);
            }
            finally
            {
                LogInfo(CLASS_NAME, METHOD_NAME, "END: before GC.collect");
                if (objScanParams != null && objScanParams.m_doneEvent != null)
                {
                    objScanParams.m_doneEvent.Set();
                    m_MessageObjectsAfterAnalysis = null;
                }

                // m_ThreadScanCompleted is set even on the early null return and on failure. It
                // marks the end of this call, not its success.
                m_ThreadScanCompleted = true;

                if (lstHeaderIndex != null) iHeaderCount = lstHeaderIndex.Count;

                f_folderId = null;
                lstHeaderIndex = null;
                strFolderHashCode = null;
                arrYetToProcces = null;
                currentObject = null;
                nextObject = null;
                strScanFilePath = null;
                p_threadParams = null;

                GC.Collect();
                LogInfo(CLASS_NAME, METHOD_NAME, "END");
            }

            if (objScanParams != null && objScanParams.m_doneEvent != null)
            {
                objScanParams.m_doneEvent.Set();
                objScanParams = null;
            }

            // The lists in m_allNormalObjects stay in place with the child, bref and type values
            // set above.
            return mapRecoverableMails;
        }

        /// <summary>
        /// Creates an MD5 hash of the passed string
        /// </summary>
        /// <param name="input">string to hash</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string createMD5Hash(string input)
        {
            // Use input string to calculate MD5 hash
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // Encoding.ASCII turns every non-ASCII character into '?', so strings that differ only
            // in such characters hash the same. A null input makes GetBytes throw.
            byte[] hash = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(input));

            // Convert the byte array to hexadecimal string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "X2" gives two upper-case hex digits per byte, so MD5's 16-byte hash always
                // becomes a 32-character string.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Function to Handle Reader shutting down between stop and initialize.
        /// Handling Abnormal shutdown also.
        /// </summary>
        /// <param name="p_objFolderId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CollectStoppedData(FolderID p_objFolderId)
        {
            string METHOD_NAME = "CollectStoppedData";

            try
            {
                // Example: "out\" with folder ID "F1" becomes "out\F1.dat". TrimEnd stops a
                // doubled backslash when the path already ends in one.
                string strSerializePath = m_strDestFolderPath.TrimEnd('\\') + "\\" + p_objFolderId.m_strFolderID + ".dat";

                // Created on first use. It is keyed by the folder's original path and holds the
                // flag read below.
                if (serliazed_data_dictonary == null)
                    serliazed_data_dictonary = new Dictionary<string, bool>();

                // Folders not in ScannedFolderList are skipped, and nothing is written for them.
                if (ScannedFolderList.ContainsKey(p_objFolderId.m_strFolderID))
                {
                    string strOrginalFolderPath = ScannedFolderList[p_objFolderId.m_strFolderID].objFolder.m_folderPath;
                    if (!serliazed_data_dictonary.ContainsKey(strOrginalFolderPath))
                    {                        
                        // The entry is added only after Serialize_usingprotobuf reports success,
                        // so a failed first attempt is tried again on the next call.
                        if(Serialize_usingprotobuf(strSerializePath, strOrginalFolderPath))
                            serliazed_data_dictonary.Add(strOrginalFolderPath, false);
                    }
                    else if(serliazed_data_dictonary.ContainsKey(strOrginalFolderPath))
                    { 
                        bool bfoundfile = false;
                        serliazed_data_dictonary.TryGetValue(strOrginalFolderPath, out bfoundfile);
                        // A stored false lets the data be rewritten: the old file is deleted and
                        // the data is serialized again. A true value leaves the file alone. The
                        // entries written here are only ever false.
                        if (!bfoundfile)
                        {
                            if (File.Exists(strSerializePath)) File.Delete(strSerializePath);
                            if (Serialize_usingprotobuf(strSerializePath, strOrginalFolderPath))
                                serliazed_data_dictonary[strOrginalFolderPath] = false;
                        }
                    }                      
                }
            }

            catch (Exception ex)
            {
                // Failures are logged with just the exception message, through m_objLogFile
                // directly rather than through LogError.
                m_objLogFile.LogInformation(CLASS_NAME + "->" + METHOD_NAME + ex.Message);
            }
        }
    }
}
