/*
 * Part of the DBX mail reader. It sets up one static exception logger and declares the records
 * used while scanning: raw message blocks, resumable scan positions tagged with a message state,
 * and per-mail and per-folder info. Item events are added and removed through a lock-free
 * compare-and-swap helper. Distribution lists are refused with exceptions. Small parameter classes
 * carry work to threads, and their clear methods signal a done event and drop references.
 */
using System;
using System.IO;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using Logger;
using System.Threading;
using System.Collections.Generic;
using ProtoBuf;

namespace TORTEZA.DBXReader
{
    internal partial class MailAnalyser : IReader2, IReader
    {
        /// <summary>
        /// Runs once, before the first use of MailAnalyser, so every instance writes to the same
        /// ExceptionLogger.
        /// </summary>
        static MailAnalyser()
        {
            m_objLogFile = new ExceptionLogger("TORTEZA.DbxEngine");
        }

        internal class messageblock
        {
            public int marker;
            public int twohundred;
            public int msglen;
            public int nextblock;
            public char[] buffer;
            /// <summary>
            /// Each block gets its own 512-char buffer when it is built, so buffer is never null
            /// after construction.
            /// </summary>
            public messageblock()
            {
                this.buffer = new char[512];
            }
        }
        /// <summary>
        /// Protobuf matches fields by the numbers 3 to 9 in the ProtoMember attributes, not by
        /// name. Renumbering a field makes previously serialized positions read back wrong.
        /// </summary>
        [Serializable, ProtoContract]
        internal class advanceobject
        {
            [ProtoMember(3)]
            public int pos;
            [ProtoMember(4)]
            public Int64 offset;
            [ProtoMember(5)]
            public Int64 nextoffset;
            [ProtoMember(6)]
            public MailAnalyser.MsgType type;
            [ProtoMember(7)]
            public int child;
            [ProtoMember(8)]
            public int length;
            [ProtoMember(9)]
            public bool bref;
            public advanceobject()
            {
            }
        }

        /// <summary>
        /// Members take the implicit values 0 to 8 in declaration order, and protobuf stores that
        /// number. Inserting or reordering members changes what stored states decode to.
        /// </summary>
        [Serializable, ProtoContract]
        public enum MsgType
        {
            OBJ_UNKNOWN,
            OBJ_BAD,
            OBJ_MSG,
            OBJ_MSG_END,
            OBJ_MSG_BEGIN,
            OBJ_MSG_CORRUPT,
            OBJ_MSG_DELETED_BEGIN,
            OBJ_MSG_DELETED,
            OBJ_MSG_DELETED_END
        }

        /// <summary>
        /// Lock-free update of a delegate field. It reads the current delegate and builds a new
        /// combined or reduced delegate. CompareExchange publishes the new one only if the field
        /// still holds the value that was read. If another thread swapped the field meanwhile, the
        /// returned value differs from previous, and the loop retries on that newer value. For
        /// example, two threads adding handlers at once both end up in the list, and neither
        /// overwrites the other.
        /// </summary>
        private static void UpdateHandler<T>(ref T handler, T value, bool add) where T : class
        {
            T current = handler;
            T previous;
            do
            {
                previous = current;
                // Combine with a null previous returns value itself. Removing the only handler
                // yields null, and removing one that is absent leaves the delegate unchanged.
                T updated = (add
                    ? Delegate.Combine(previous as Delegate, value as Delegate)
                    : Delegate.Remove(previous as Delegate, value as Delegate)) as T;
                current = Interlocked.CompareExchange(ref handler, updated, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Each accessor goes through UpdateHandler, so subscribing and unsubscribing from several
        /// threads cannot lose a handler.
        /// </summary>
        public event ContactFound eventContactFound
        {
            add { UpdateHandler(ref contactFoundHandler, value, true); }
            remove { UpdateHandler(ref contactFoundHandler, value, false); }
        }
        public event JournalFound eventJournalFound
        {
            add { UpdateHandler(ref journalFoundHandler, value, true); }
            remove { UpdateHandler(ref journalFoundHandler, value, false); }
        }
        public event NoteFound eventNoteFound
        {
            add { UpdateHandler(ref noteFoundHandler, value, true); }
            remove { UpdateHandler(ref noteFoundHandler, value, false); }
        }
        public event TaskFound eventTaskFound
        {
            add { UpdateHandler(ref taskFoundHandler, value, true); }
            remove { UpdateHandler(ref taskFoundHandler, value, false); }
        }
        /// <summary>
        /// Always throws, so callers of either distribution-list method must expect
        /// NotSupportedException.
        /// </summary>
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            throw new NotSupportedException("Distribution lists are not supported by this reader.");
        }

        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new NotSupportedException("Distribution lists are not supported by this reader.");
        }
        public event DistributionListFound eventDistListFound
        {
            add { UpdateHandler(ref distributionListFoundHandler, value, true); }
            remove { UpdateHandler(ref distributionListFoundHandler, value, false); }
        }
    }
    [Serializable, ProtoContract]
    internal class MailInfo
    {
        /// <summary>
        /// Protobuf tags 11 to 15 identify these fields in stored data and must stay fixed.
        /// </summary>
        [ProtoMember(11)]
        public MailID m_mailId;
        [ProtoMember(12)]
        public int m_offset;
        [ProtoMember(13)]
        public string m_tempFolderPath;
        [ProtoMember(14)]
        public string m_strEmlPath;
        [ProtoMember(15)]
        public string m_strSrcFilePath;
        /// <summary>
        /// The EML path starts empty, not null. The folder and source paths are left null.
        /// </summary>
        public MailInfo()
        {
            this.m_offset = 0;
            this.m_strEmlPath = string.Empty;
        }

        /// <summary>
        /// This overload leaves m_strEmlPath null, unlike the parameterless one.
        /// </summary>
        public MailInfo(MailID p_mailId, int p_offset)
        {
            this.m_mailId = p_mailId;
            this.m_offset = p_offset;
        }

        public MailInfo(MailID p_mailId, int p_offset, string p_strTempFolderPath, string p_strSrcFilePath)
        {
            this.m_mailId = p_mailId;
            this.m_offset = p_offset;
            this.m_tempFolderPath = p_strTempFolderPath;
            this.m_strSrcFilePath = p_strSrcFilePath;
            // The path is the temp folder joined with the mail id plus ".eml". A folder C:\tmp and
            // id 42 give C:\tmp\42.eml. A null folder makes Path.Combine throw
            // ArgumentNullException.
            this.m_strEmlPath = Path.Combine(this.m_tempFolderPath, (this.m_mailId.m_strMailID + ".eml"));
        }
    }
    [Serializable]
    internal class FolderInfo
    {
        public Folder m_Folder;
        public uint totalItemsCount;
        public string Name;
        public string Id;
        public string Path;
        public string ParentId;
        public FolderInfo()
        {
        }
        /// <summary>
        /// The item counter starts at zero, ready for counting.
        /// </summary>
        public FolderInfo(Folder p_folderInfo)
        {
            this.m_Folder = p_folderInfo;
            totalItemsCount = 0;
        }
    }
    [Serializable]
    public class FolderObject
    {
        public Folder objFolder;
        public FolderObject(Folder p_objFolder)
        {
            this.objFolder = p_objFolder;
        }
    }

    public struct RecordInfo
    {
        public int f_IndexOfFolder;
        public int f_IndexOfParentFolder;
        public string f_FolderName;
    }
    public class dbxThreadParams
    {
        public ManualResetEvent m_doneEvent;
        public FolderID folderId ;
        public string current_selected_file = null;
        /// <summary>
        /// Clears folderId first, then calls Set on the event to release any waiter, and only then
        /// drops the reference. Exceptions are swallowed, so a null event still leaves folderId
        /// cleared.
        /// </summary>
        public virtual void clear()
        {
            try
            {
                folderId = null;
                m_doneEvent.Set();
                m_doneEvent = null;
            }
            catch (Exception) { 
            }
        }
    }
    public class dbxScanThreadParams : dbxThreadParams
    {
        /// <summary>
        /// -1 marks a context or size that has not been set yet.
        /// </summary>
        public int m_iThreadContext = -1;
        public string m_strSrcFilePath;
        public long m_lTotalFileSize = -1;
        public long m_currentFileSize = -1;
        /// <summary>
        /// Calls the base clear first, so the done event is signalled before the source path is
        /// cleared.
        /// </summary>
        public override void clear()
        {
            try
            {
                base.clear();
                m_strSrcFilePath = null;
            }
            catch (Exception) { 
            }

        }
    }
    public class dbxMailListParams
    {
        public TORTEZA.SysMessagingItems.MailID[] m_objMailIds;
        public dbxThreadParams m_objThreadParam;
        /// <summary>
        /// Clearing here also signals the shared thread parameter's done event before both
        /// references are dropped.
        /// </summary>
        public void clear()
        {
            try
            {
                
                if (m_objThreadParam != null)
                    m_objThreadParam.clear();
                m_objThreadParam = null;
                m_objMailIds = null;
            }
            catch (Exception) { 
            }
        }
    }
    public class dbxAttachmentsFromIdsParams
    {
        public TORTEZA.SysMessagingItems.AttachmentID[] m_objAttachmentIds;
        public dbxThreadParams m_objThreadParam;

        public void clear()
        {
            try
            {
                
                // Same order as the mail list params: signal through the thread parameter, then
                // release the ids.
                if (m_objThreadParam != null)
                    m_objThreadParam.clear();
                m_objThreadParam = null;
                m_objAttachmentIds = null;
            }
            catch (Exception) { 
            }
        }
    }
    public class dbxFolderItemsParams
    {
        public TORTEZA.SysMessagingItems.FolderID m_objFolderId = null;
        public TORTEZA.MailExaminerCommon.GetParams m_oGetParams = null;
        public dbxThreadParams m_objThreadParam;

        /// <summary>
        /// Releases the folder id and get parameters only after the thread parameter has signalled
        /// completion.
        /// </summary>
        public void clear()
        {
            try
            {
                
                if (m_objThreadParam != null)
                    m_objThreadParam.clear();
                m_objThreadParam = null;
                m_objFolderId = null;
                m_oGetParams = null;
            }
            catch (Exception) { 
            }
        }
  
    }
}
