/*
 * Abstract base that a search plugin derives from to build indexes, add documents, run searches
 * and return results. SearchFactory picks the first type in a plugin assembly whose direct base
 * class is named ISearch, creates it and then sets IndexPath, so a plugin must inherit from this
 * class directly. Indexing threads one WorkerCounter through CreateIndex, each Index call and
 * CloseIndex. Subclasses report progress through the protected Raise helpers, which fire the
 * public events. The nested enums and classes describe filters, indexing options and result rows
 * shared with the parameter classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace PrinoVex.ISearch
{
    /// <summary>
    /// ISearch for plugin impl
    /// </summary>
    public abstract class ISearch
    {        
        /// <summary>
        /// Path of Index Folder
        /// </summary>
        public string IndexPath;
        public bool HasResult;

        /// <summary>
        /// User Specific Field
        /// </summary>
        public const string FIELD_ALL = "All";
        /// <summary>
        /// These are const, so their values are compiled into every calling assembly, and changing
        /// one means rebuilding those callers too.
        /// </summary>
        public const string FIELD_ALL_NOT_ANALYSED = "AllNotAnalyzed";
        public const string AttachmentContent_Not_Analyzed = "ATTACHMENT_NOT_ANALYZED";

        public const string ATTACHMENT_EXTENSION_FIELD = "AttachmentExtension";
        public const string ATTACHMENT_FILENAME_FIELD = "AttachmentFilename";

        /// <summary>
        /// Each event is fired only through its matching protected Raise helper, so plugins cannot
        /// invoke them directly from outside this class.
        /// </summary>
        public event FileIndexed eventFileIndexed;
        public event IndexComplete eventIndexComplete;
        public event AttachmentCreated eventAttachmentCreated;
        public event PauseIndex eventPauseIndex;
        public event ResumeIndex eventResumeIndex;
        public event GetIndexAttachmentData EventGetIndexAttachmentData;
        public event ReadytToIndex eventReadytToIndex;

        /// <summary>
        /// IndexPath starts as an empty string rather than null; SearchFactory overwrites it with
        /// the index folder right after construction.
        /// </summary>
        protected ISearch()
        {
            IndexPath = "";
        }

        /// <summary>
        /// This class is used to add attachment object while calling Index() and
        /// also while getting result from GetResult().
        /// </summary>
        public class AttachField
        {
            public String AttachName;
            public String AttachExt;
            public Object AttachID;
        }

        /// <summary>
        /// Marks a Filter as applying to text or to dates, matching the separate Fields and
        /// DateFields tables given to Index.
        /// </summary>
        public enum SearchType
        {
            String,
            DateTime
        }

        /// <summary>
        /// Used as the values of IndexParams.FieldAndItsIndexType to choose, per field name, how
        /// that field is indexed.
        /// </summary>
        public enum IndexType
        {
            NO,
            ANALYZED,
            NOT_ANALYZED,
            NOT_ANALYZED_NO_NORMS,
            ANALYZED_NO_NORMS
        }

        /// <summary>
        /// NONE comes first, so a Filter whose Conjuntion is never set holds NONE, its zero value.
        /// </summary>
        public enum Conjuntions
        {
            NONE,
            And,
            Or,
            Not
        }

        /// <summary>
        /// Values are fixed explicitly, so a stored or passed integer keeps meaning the same
        /// operator even if members are reordered.
        /// </summary>
        public enum Operators
        {
            EqualTo = 0,
            GreaterThan = 1,
            LessThan = 2,
            NotEqualTo = 3,
            GreaterThanEqualto = 4,
            LessThanEqualTo = 5
        }

        /// <summary>
        /// Keys of SearchParams.DicFilterObj; each kind maps to its own array of Filter objects.
        /// </summary>
        public enum SearchFilterItem
        {
            Fields,
            Folders,
            ReaderIds,
            ItemType
        }

        /// <summary>
        /// SearchParams.objSearchMode starts at GeneralSearch, the zero value.
        /// </summary>
        public enum SearchMode
        {
            GeneralSearch = 0,
            RegularExpressionSearch = 1,
            WildcardSearch = 2,
            FuzzySearch = 3,
            StemSearch = 4,
            ProximitySearch = 5
        }

        /// <summary>
        /// Separate from MessagingItemType; the two enums have different members and values, so
        /// they cannot be cast into each other safely.
        /// </summary>
        public enum ItemType
        {
            Mail,
            Calendar,
            Contact,
            Task,
            Notes,
            Journal,
            ATTACHMENT
        }

        /// <summary>
        /// Keeps mail, attachment and calendar hits in separate lists, each with its own total
        /// count.
        /// </summary>
        [Serializable]
        public class KeywordSearchResult
        {
            public List<ISearch.Result> MailResult;
            public List<ISearch.Result> AttachmentResult;
            public List<ISearch.Result> CalendarResult;
            public ArrayList SearchedReaderId;
            public int TotalMailHits;
            public int TotalAttachmentHits;
            public int TotalCalendarHits;
        }

        [Serializable]
        public class Result
        {
            public object ItemID;
            public string FilePath;
            public string EMLHashCode;
            public string MD5;
        }

        /// <summary>
        /// NONE is 3 and APPOINTMENTITEM is 4, so the numbers do not follow the order of meaning,
        /// and an unset field of this type reads as MAIL.
        /// </summary>
        [Serializable]
        public enum MessagingItemType
        {
            MAIL = 0,
            CONTACTITEM = 1,
            ATTACHMENT = 2,
            NONE = 3,
            APPOINTMENTITEM = 4
        }

        /// <summary>
        /// SeqNo lets a list of filters be put in order; Conjuntion says how this filter joins the
        /// others.
        /// </summary>
        [Serializable]
        public class Filter
        {
            public string Operand1;
            public string Operand2;
            public string Operand3;
            public Conjuntions Conjuntion;
            public int SeqNo;
            public SearchType Type;
        }

        /// <summary>
        /// The null check makes raising an event that has no subscribers a no-op instead of a
        /// NullReferenceException.
        /// </summary>
        protected void RaiseFileIndexedEvent(string p_strFilePath)
        {
            if (eventFileIndexed != null)
            {
                eventFileIndexed(p_strFilePath);
            }
        }

        protected void RaisePauseIndexEvent()
        {
            if (eventPauseIndex != null)
            {
                eventPauseIndex();
            }
        }

        protected void RaiseReadyToIndex()
        {
            if (eventReadytToIndex != null)
            {
                eventReadytToIndex();
            }
        }
        protected void RaiseResumeIndexEvent()
        {
            if (eventResumeIndex != null)
            {
                eventResumeIndex();
            }
        }

        protected void RaiseIndexCompleteEvent(string f_ID, string f_FilePath)
        {
            if (eventIndexComplete != null)
            {
                eventIndexComplete(f_ID, f_FilePath);
            }
        }

        protected void RaiseAttachmentCreatedEvent(AttachmentCreatedParam p_objParam)
        {
            if (eventAttachmentCreated != null)
            {
                eventAttachmentCreated(p_objParam);
            }
        }

        /// <summary>
        /// Returns null when no handler is attached; with several handlers, invoking the multicast
        /// delegate returns only the last handler's result.
        /// </summary>
        protected object RaiseEventGetIndexAttachmentData(object SelectedAttachmentTag)
        {
            object obj = null;
            if (EventGetIndexAttachmentData != null)
            {
                obj = EventGetIndexAttachmentData(SelectedAttachmentTag);
            }
            return obj;
        }

        public delegate void FileIndexed(string p_strFilePath);

        public delegate void IndexComplete(string f_ID, string f_FilePath);

        public delegate void AttachmentCreated(AttachmentCreatedParam p_objParam);

        public delegate void PauseIndex();
        public delegate void ResumeIndex();

        public delegate object GetIndexAttachmentData(object SelectedAttachmentTag);

        public delegate void ReadytToIndex();

        /// <summary>
        /// The implementation must assign the out WorkerCounter before it returns; the caller then
        /// passes that counter to Index and CloseIndex.
        /// </summary>
        public abstract void CreateIndex(string IndexPath, string ID, string FilePath, out WorkerCounter f_objWorkerCount, string FolderID);
        /// <summary>
        /// Closes the index.
        /// </summary>
        public abstract void CloseIndex(WorkerCounter f_objWorkerCount, string FolderID, string filePath);


        /// <summary>
        /// Adds the document in the index specified
        /// </summary>
        /// <param name="FilePath">Index Path</param>
        /// <param name="Fields">String data to be indexed</param>
        /// <param name="DateFields">DateTime data to be indexed</param>
        /// <param name="AttachmentObj">List of attachments</param>
        public abstract void Index(string FilePath, Hashtable Fields, Hashtable DateFields, object Id, AttachField[] AttachmentObj, WorkerCounter f_objWorkerCount, string FolderID);


        /// <summary>
        /// Takes the same data as the longer overload bundled in IndexParams, plus the
        /// attachment-folder, attachment-handling and field-concatenation options.
        /// </summary>
        public abstract void Index(IndexParams p_IndexParams);

        /// <summary>
        /// Searches for the keyword(s) in the index and gives the results.
        /// </summary>
        public abstract SearchReturnTypeParams Search(SearchParams p_SearchParams);

        public abstract List<Result> GetResult(GetResultsParams p_GetResultParams);
        public abstract void ResetSearch();
        public abstract void StopSearch();

        /// <summary>
        /// Takes item text and the item type, and returns the result as a string.
        /// </summary>
        public abstract string GetHighlightedToken(string Body, MessagingItemType ItemType);

    }



}
