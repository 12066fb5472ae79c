/*
 * Indexes mail items and their attachments into a Lucene index on disk, and answers keyword and
 * date searches over it. CreateIndex opens one IndexWriter that all callers share and counts them.
 * Index adds one document for the mail and one for each attachment. CloseIndex waits for that
 * counter's workers, commits, and disposes the writer when the last caller closes, so CreateIndex
 * must come first. Search turns the filters into one BooleanQuery, filters the hits by exact
 * phrase and optionally by MD5, and stores them per item type, where GetResult pages through them
 * and GetHighlightedToken reuses the clauses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using log4net;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.En;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;
using Lucene.Net.Store;
using Lucene.Net.Util;
using PrinoVex.ISearch;
using LuceneDirectory = Lucene.Net.Store.Directory;

namespace PrinoVex.LuceneSearch
{
    /// <summary>
    /// The program's search plug-in: indexes mails and their attachments in a Lucene index under
    /// IndexPath and searches it. SearchFactory loads it by its base class.
    /// </summary>
    public class LuceneSearcher : PrinoVex.ISearch.ISearch
    {
        #region Members
        /// <summary>
        /// Every tokenizer, filter, writer config and parser below is built with this one version.
        /// </summary>
        private const LuceneVersion VERSION = LuceneVersion.LUCENE_48;
        /// <summary>
        /// Field names kept by the plug-in itself; the underscores keep them apart from the caller's fields.
        /// </summary>
        private const string FIELD_ITEM_ID = "__ItemID";
        private const string FIELD_FILE_PATH = "__FilePath";
        private const string FIELD_FOLDER_ID = "__FolderID";
        private const string FIELD_READER_ID = "__ReaderID";
        private const string FIELD_ITEM_TYPE = "__ItemType";
        /// <summary>
        /// On a mail, both hashes are the MD5 of its fields. An attachment gets the MD5 of its own
        /// data in FIELD_MD5 and its mail's hash in FIELD_EML_HASH, which ties it to that mail.
        /// </summary>
        private const string FIELD_MD5 = "__MD5";
        private const string FIELD_EML_HASH = "__EMLHashCode";
        /// <summary>
        /// Results handed out by Search and by each GetResult page.
        /// </summary>
        private const int PAGE_SIZE = 100;
        /// <summary>
        /// Word distance of a proximity search when the filter's Operand3 gives none.
        /// </summary>
        private const int PROXIMITY_SLOP = 5;
        /// <summary>
        /// GetHighlightedToken answers the matched texts one a line.
        /// </summary>
        private const string TOKEN_SEPARATOR = "\n";
        /// <summary>
        /// Attachments with these extensions have their bytes decoded as UTF-8 and indexed; other
        /// kinds are recorded by name and extension only.
        /// </summary>
        private static readonly string[] TEXT_ATTACHMENT_EXTENSIONS = { ".txt", ".csv", ".htm", ".html", ".xml", ".log" };
        /// <summary>
        /// A stored, analysed field type with length norms omitted, so field length does not affect
        /// scoring.
        /// </summary>
        private static readonly FieldType ANALYZED_NO_NORMS_TYPE = new FieldType(TextField.TYPE_STORED) { OmitNorms = true };

        private static ILog m_objLogger = LogManager.GetLogger(typeof(LuceneSearcher));

        /// <summary>
        /// Analysed fields keep each word and, at the same position, its stem, so plain, phrase and
        /// stem searches all run on the same field.
        /// </summary>
        private readonly Analyzer m_objIndexAnalyzer = Analyzer.NewAnonymous((field, reader) =>
        {
            Tokenizer source = new StandardTokenizer(VERSION, reader);
            TokenStream stream = new StandardFilter(VERSION, source);
            stream = new LowerCaseFilter(VERSION, stream);
            stream = new StopFilter(VERSION, stream, StopAnalyzer.ENGLISH_STOP_WORDS_SET);
            // KeywordRepeatFilter emits each word twice, with one copy marked so PorterStemFilter
            // leaves it alone. RemoveDuplicatesTokenFilter then drops the stem when it equals the
            // word. "running" is indexed as "running" and "run" at one position; "cat" is indexed
            // once.
            stream = new KeywordRepeatFilter(stream);
            stream = new PorterStemFilter(stream);
            return new TokenStreamComponents(source, new RemoveDuplicatesTokenFilter(stream));
        });
        /// <summary>
        /// Lower-cases and drops stop words without stemming, so phrase and parsed queries meet the
        /// unstemmed copies in the index.
        /// </summary>
        private readonly Analyzer m_objQueryAnalyzer = new StandardAnalyzer(VERSION);
        /// <summary>
        /// Yields only stems, which meet the stemmed copies the index analyser writes.
        /// </summary>
        private readonly Analyzer m_objStemAnalyzer = Analyzer.NewAnonymous((field, reader) =>
        {
            Tokenizer source = new StandardTokenizer(VERSION, reader);
            TokenStream stream = new StopFilter(VERSION, new LowerCaseFilter(VERSION, new StandardFilter(VERSION, source)), StopAnalyzer.ENGLISH_STOP_WORDS_SET);
            return new TokenStreamComponents(source, new PorterStemFilter(stream));
        });

        /// <summary>
        /// Guards m_objDirectory, m_objWriter, m_nOpenIndexes and m_strReaderId; Index reads
        /// m_objWriter without it.
        /// </summary>
        private readonly object m_objWriterLock = new object();
        private LuceneDirectory m_objDirectory;
        private IndexWriter m_objWriter;
        /// <summary>
        /// CreateIndex calls not yet closed; the writer is disposed when the last one closes.
        /// </summary>
        private int m_nOpenIndexes;
        /// <summary>
        /// Set by the latest CreateIndex and stamped on every document added after it, mails and
        /// attachments alike.
        /// </summary>
        private string m_strReaderId;

        private readonly object m_objSearchLock = new object();
        /// <summary>
        /// Holds one state per item type; each Search replaces the entry for its type.
        /// </summary>
        private readonly Dictionary<MessagingItemType, SearchState> m_dicSearchStates = new Dictionary<MessagingItemType, SearchState>();
        /// <summary>
        /// Volatile because StopSearch may set it from another thread while the Search loop reads
        /// it once per hit.
        /// </summary>
        private volatile bool m_bStopSearch;
        #endregion

        #region Nested types
        /// <summary>
        /// One keyword or date filter of a search, as a Lucene query.
        /// </summary>
        private class Clause
        {
            public Query Query;
            public Conjuntions Conjuntion;
            public string Field;
            /// <summary>
            /// Set for a fully quoted query: the hit's own text must hold the phrase exactly.
            /// </summary>
            public Regex ExactMatcher;
        }

        /// <summary>
        /// The last search of one item type, kept for GetResult and GetHighlightedToken.
        /// </summary>
        private class SearchState
        {
            public List<Clause> Clauses;
            public List<Result> Results = new List<Result>();
        }

        /// <summary>
        /// Collects the original text of each token the query scores.
        /// </summary>
        private class TokenCollector : IFormatter
        {
            public readonly List<string> Tokens = new List<string>();

            public string HighlightTerm(string originalText, TokenGroup tokenGroup)
            {
                // Only groups the query scored are collected, each text once. The text is returned
                // unchanged because only the collection is used.
                if (tokenGroup.TotalScore > 0 && !Tokens.Contains(originalText))
                    Tokens.Add(originalText);
                return originalText;
            }
        }
        #endregion

        #region Index
        public override void CreateIndex(string IndexPath, string ID, string FilePath, out WorkerCounter f_objWorkerCount, string FolderID)
        {
            // The counter is created before anything can fail, so the caller gets one back even
            // when opening throws.
            f_objWorkerCount = new WorkerCounter();
            try
            {
                // An empty argument falls back to the IndexPath property.
                string f_strPath = string.IsNullOrEmpty(IndexPath) ? this.IndexPath : IndexPath;
                lock (m_objWriterLock)
                {
                    // Only the first open creates the writer. Later calls reuse it, and their path
                    // is ignored until the count returns to zero.
                    if (m_objWriter == null)
                    {
                        m_objDirectory = FSDirectory.Open(f_strPath);
                        // CREATE_OR_APPEND keeps the documents already in the index and adds to
                        // them.
                        IndexWriterConfig f_objConfig = new IndexWriterConfig(VERSION, m_objIndexAnalyzer) { OpenMode = OpenMode.CREATE_OR_APPEND };
                        m_objWriter = new IndexWriter(m_objDirectory, f_objConfig);
                    }
                    m_nOpenIndexes++;
                    m_strReaderId = ID;
                }
                // Raised outside the lock, after the count has been taken.
                RaiseReadyToIndex();
            }
            catch (Exception ex)
            {
                m_objLogger.Error("LuceneSearcher -> CreateIndex :: " + FilePath, ex);
            }
        }

        public override void CloseIndex(WorkerCounter f_objWorkerCount, string FolderID, string filePath)
        {
            try
            {
                // EnqueComplete is set before waiting, so the last Index to finish sets the event.
                // The loop also re-reads the count every 100 ms, because workers that all finished
                // before EnqueComplete was set never signal.
                if (f_objWorkerCount != null)
                {
                    f_objWorkerCount.EnqueComplete = true;
                    while (Volatile.Read(ref f_objWorkerCount.ActiveWorkerCount) > 0)
                        f_objWorkerCount.AllWorkerCompletedEvent.WaitOne(100);
                }
                lock (m_objWriterLock)
                {
                    if (m_objWriter != null)
                    {
                        // Committed on every close, so the documents reach disk even while another
                        // open keeps the writer alive.
                        m_objWriter.Commit();
                        // The writer and directory are disposed only when the last open closes.
                        // The count is then pinned to zero, so extra closes cannot drive it
                        // negative.
                        if (--m_nOpenIndexes <= 0)
                        {
                            m_objWriter.Dispose();
                            m_objDirectory.Dispose();
                            m_objWriter = null;
                            m_objDirectory = null;
                            m_nOpenIndexes = 0;
                        }
                    }
                }
                // Raised even when no writer was open.
                RaiseIndexCompleteEvent(FolderID, filePath);
            }
            catch (Exception ex)
            {
                m_objLogger.Error("LuceneSearcher -> CloseIndex :: " + filePath, ex);
            }
        }

        public override void Index(string FilePath, Hashtable Fields, Hashtable DateFields, object Id, AttachField[] AttachmentObj, WorkerCounter f_objWorkerCount, string FolderID)
        {
            // Wraps the arguments; the other IndexParams members keep whatever defaults
            // IndexParams gives them.
            Index(new IndexParams
            {
                FilePath = FilePath,
                Fields = Fields,
                DateFields = DateFields,
                Id = Id,
                AttachmentObj = AttachmentObj,
                objWorkerCount = f_objWorkerCount,
                FolderID = FolderID
            });
        }

        /// <summary>
        /// Adds one mail, and a document for each of its attachments, to the index opened by CreateIndex.
        /// </summary>
        public override void Index(IndexParams p_IndexParams)
        {
            WorkerCounter f_objWorkerCount = p_IndexParams.objWorkerCount;
            if (f_objWorkerCount != null)
            {
                // A stopped counter is checked before the increment, so a skipped item never keeps
                // CloseIndex waiting.
                if (f_objWorkerCount.StopIndex)
                    return;
                // Counted so CloseIndex waits for this call; the finally below always undoes it.
                Interlocked.Increment(ref f_objWorkerCount.ActiveWorkerCount);
            }
            try
            {
                // Read once into a local. A null writer means CreateIndex has not run or the last
                // CloseIndex disposed it, and the item is logged and skipped.
                IndexWriter f_objWriter = m_objWriter;
                if (f_objWriter == null)
                {
                    m_objLogger.Error("LuceneSearcher -> Index :: CreateIndex was not called for " + p_IndexParams.FilePath);
                    return;
                }
                Document f_objDoc = NewDocument(MessagingItemType.MAIL, p_IndexParams.Id, p_IndexParams);
                StringBuilder f_sbAll = new StringBuilder();
                StringBuilder f_sbHash = new StringBuilder();
                if (p_IndexParams.Fields != null)
                {
                    // Names are sorted ordinally so the hash does not depend on Hashtable order:
                    // {To: "x", Subject: "y"} hashes "Subject\0y\0To\0x\0". The zero separators
                    // keep ("ab","c") apart from ("a","bc").
                    foreach (string f_strName in p_IndexParams.Fields.Keys.Cast<object>().Select(Convert.ToString).OrderBy(k => k, StringComparer.Ordinal))
                    {
                        string f_strValue = Convert.ToString(p_IndexParams.Fields[f_strName]) ?? string.Empty;
                        IndexType f_enmType;
                        // A field with no entry in FieldAndItsIndexType, or with no map at all, is
                        // analysed and stored.
                        if (p_IndexParams.FieldAndItsIndexType == null || !p_IndexParams.FieldAndItsIndexType.TryGetValue(f_strName, out f_enmType))
                            f_enmType = IndexType.ANALYZED;
                        f_objDoc.Add(CreateField(f_strName, f_strValue, f_enmType));
                        f_sbHash.Append(f_strName).Append('\0').Append(f_strValue).Append('\0');
                    }
                    // FIELD_ALL is added to a mail only here, from the listed searchable fields
                    // that are present, one line each in SearchableFieldNames order. Without it, a
                    // filter with an empty Operand1 cannot hit the mail.
                    if (p_IndexParams.ConcatAllSearchableFieldsIntoNewField && p_IndexParams.SearchableFieldNames != null)
                    {
                        foreach (string f_strName in p_IndexParams.SearchableFieldNames)
                        {
                            if (p_IndexParams.Fields.ContainsKey(f_strName))
                                f_sbAll.AppendLine(Convert.ToString(p_IndexParams.Fields[f_strName]));
                        }
                        AddAllFields(f_objDoc, f_sbAll.ToString());
                    }
                }
                if (p_IndexParams.DateFields != null)
                {
                    // Dates are stored at day resolution, the strings BuildDateQuery builds. A
                    // value that is not a DateTime throws before the mail is added, and the catch
                    // logs it.
                    foreach (DictionaryEntry f_objEntry in p_IndexParams.DateFields)
                        f_objDoc.Add(new StringField(Convert.ToString(f_objEntry.Key), DateTools.DateToString((DateTime)f_objEntry.Value, DateResolution.DAY), Field.Store.YES));
                }
                // The hash covers only Fields, not dates or attachments, so mails with equal
                // fields share it and RemoveDuplicateResults keeps one of them.
                string f_strMailHash = GetMD5(Encoding.UTF8.GetBytes(f_sbHash.ToString()));
                f_objDoc.Add(new StringField(FIELD_MD5, f_strMailHash, Field.Store.YES));
                f_objDoc.Add(new StringField(FIELD_EML_HASH, f_strMailHash, Field.Store.YES));
                // The mail is added before its attachments. An attachment that fails is logged
                // inside IndexAttachment and does not undo the mail.
                f_objWriter.AddDocument(f_objDoc);

                if (p_IndexParams.AttachmentObj != null)
                {
                    foreach (AttachField f_objAttach in p_IndexParams.AttachmentObj)
                        IndexAttachment(f_objWriter, p_IndexParams, f_objAttach, f_strMailHash);
                }
                // Raised only when no exception reached the catch.
                RaiseFileIndexedEvent(p_IndexParams.FilePath);
            }
            catch (Exception ex)
            {
                m_objLogger.Error("LuceneSearcher -> Index :: " + p_IndexParams.FilePath, ex);
            }
            finally
            {
                // Only the worker that brings the count to zero after CloseIndex has set
                // EnqueComplete sets the event.
                if (f_objWorkerCount != null && Interlocked.Decrement(ref f_objWorkerCount.ActiveWorkerCount) == 0 && f_objWorkerCount.EnqueComplete)
                    f_objWorkerCount.AllWorkerCompletedEvent.Set();
            }
        }

        /// <summary>
        /// Indexes one attachment as its own document. Its data comes from EventGetIndexAttachmentData
        /// (text as a string, or the file's bytes); bytes are written under AttachFolderPath, announced
        /// through eventAttachmentCreated and deleted after indexing when IsDeleteAttachFile is set.
        /// Only plain-text kinds have their content indexed.
        /// </summary>
        private void IndexAttachment(IndexWriter p_objWriter, IndexParams p_IndexParams, AttachField p_objAttach, string p_strMailHash)
        {
            // Declared outside the try so the finally can delete a file written before a failure.
            string f_strFilePath = null;
            try
            {
                string f_strName = p_objAttach.AttachName ?? string.Empty;
                // The extension comes from AttachExt, else from the name, lower-cased and given a
                // leading dot: "TXT" becomes ".txt", and a name without an extension gives "".
                string f_strExt = (string.IsNullOrEmpty(p_objAttach.AttachExt) ? Path.GetExtension(f_strName) : p_objAttach.AttachExt).ToLowerInvariant();
                if (f_strExt.Length > 0 && f_strExt[0] != '.')
                    f_strExt = "." + f_strExt;
                bool f_bSupported = TEXT_ATTACHMENT_EXTENSIONS.Contains(f_strExt);
                string f_strUniqId = Convert.ToString(p_objAttach.AttachID);

                Document f_objDoc = NewDocument(MessagingItemType.ATTACHMENT, p_objAttach.AttachID, p_IndexParams);
                // The name is analysed so its words can be searched; the extension is stored
                // whole, without its dot.
                f_objDoc.Add(new TextField(ATTACHMENT_FILENAME_FIELD, f_strName, Field.Store.YES));
                f_objDoc.Add(new StringField(ATTACHMENT_EXTENSION_FIELD, f_strExt.TrimStart('.'), Field.Store.YES));

                object f_objData = RaiseEventGetIndexAttachmentData(p_objAttach.AttachID);
                // The handler may answer text or bytes. Any other object leaves both null, and
                // only the name is indexed.
                byte[] f_arrData = f_objData as byte[];
                string f_strContent = f_objData as string;
                if (f_arrData != null)
                {
                    // A file is written only when a folder is given and the kind is supported, or
                    // when IsCreate_Unsupported_Attach asks for it.
                    if (!string.IsNullOrEmpty(p_IndexParams.AttachFolderPath) && (f_bSupported || p_IndexParams.IsCreate_Unsupported_Attach))
                    {
                        // Characters invalid in a file name become '_'; on Windows, "a:b.txt"
                        // gives "a_b.txt".
                        string f_strSafeName = string.Concat(f_strName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
                        System.IO.Directory.CreateDirectory(p_IndexParams.AttachFolderPath);
                        // The attachment id prefix keeps attachments with the same name apart.
                        f_strFilePath = Path.Combine(p_IndexParams.AttachFolderPath, f_strUniqId + "_" + f_strSafeName);
                        File.WriteAllBytes(f_strFilePath, f_arrData);
                        // IsIndexed is false because the event fires before the document is added.
                        RaiseAttachmentCreatedEvent(new AttachmentCreatedParam { p_UniqAttachId = f_strUniqId, p_AttachFilePath = f_strFilePath, IsIndexed = false });
                    }
                    // Bytes of unsupported kinds give no text.
                    if (f_bSupported)
                        f_strContent = Encoding.UTF8.GetString(f_arrData);
                }
                // The MD5 covers the bytes when there are any, else the text, else the name, so
                // equal attachments hash alike.
                byte[] f_arrHashData = f_arrData ?? Encoding.UTF8.GetBytes(f_strContent ?? f_strName);
                if (!string.IsNullOrEmpty(f_strContent))
                    AddAllFields(f_objDoc, f_strContent);
                f_objDoc.Add(new StringField(FIELD_MD5, GetMD5(f_arrHashData), Field.Store.YES));
                f_objDoc.Add(new StringField(FIELD_EML_HASH, p_strMailHash, Field.Store.YES));
                p_objWriter.AddDocument(f_objDoc);
            }
            catch (Exception ex)
            {
                m_objLogger.Error("LuceneSearcher -> IndexAttachment :: " + p_objAttach.AttachName, ex);
            }
            finally
            {
                // When IsDeleteAttachFile is set, the written file is removed whether or not
                // indexing succeeded.
                if (f_strFilePath != null && p_IndexParams.IsDeleteAttachFile && File.Exists(f_strFilePath))
                    File.Delete(f_strFilePath);
            }
        }

        private Document NewDocument(MessagingItemType p_enmType, object p_objId, IndexParams p_IndexParams)
        {
            Document f_objDoc = new Document();
            // StringFields are not analysed, so each whole value is one term, which the exact term
            // queries of CombineClauses and AddIdFilter match.
            f_objDoc.Add(new StringField(FIELD_ITEM_TYPE, p_enmType.ToString(), Field.Store.YES));
            f_objDoc.Add(new StringField(FIELD_ITEM_ID, Convert.ToString(p_objId) ?? string.Empty, Field.Store.YES));
            f_objDoc.Add(new StringField(FIELD_FILE_PATH, p_IndexParams.FilePath ?? string.Empty, Field.Store.YES));
            f_objDoc.Add(new StringField(FIELD_FOLDER_ID, p_IndexParams.FolderID ?? string.Empty, Field.Store.YES));
            f_objDoc.Add(new StringField(FIELD_READER_ID, m_strReaderId ?? string.Empty, Field.Store.YES));
            return f_objDoc;
        }

        /// <summary>
        /// FIELD_ALL is analysed for searching; FIELD_ALL_NOT_ANALYSED keeps the raw text, on which a
        /// quoted query is checked exactly.
        /// </summary>
        private static void AddAllFields(Document p_objDoc, string p_strText)
        {
            // FIELD_ALL is indexed but not stored; the raw text is kept only in
            // FIELD_ALL_NOT_ANALYSED, which MatchesExactly reads.
            p_objDoc.Add(new TextField(FIELD_ALL, p_strText, Field.Store.NO));
            p_objDoc.Add(new StoredField(FIELD_ALL_NOT_ANALYSED, p_strText));
        }

        private static Field CreateField(string p_strName, string p_strValue, IndexType p_enmType)
        {
            switch (p_enmType)
            {
                case IndexType.NO:
                    return new StoredField(p_strName, p_strValue);
                case IndexType.NOT_ANALYZED:
                // StringField already omits norms, so both not-analysed kinds build the same
                // field.
                case IndexType.NOT_ANALYZED_NO_NORMS:
                    return new StringField(p_strName, p_strValue, Field.Store.YES);
                case IndexType.ANALYZED_NO_NORMS:
                    return new Field(p_strName, p_strValue, ANALYZED_NO_NORMS_TYPE);
                // ANALYZED, and any value not named above, gives a stored, analysed field.
                default:
                    return new TextField(p_strName, p_strValue, Field.Store.YES);
            }
        }

        private static string GetMD5(byte[] p_arrData)
        {
            // Gives the upper-case hex of the 16-byte hash with the dashes removed: 32 characters.
            using (MD5 f_objMD5 = MD5.Create())
                return BitConverter.ToString(f_objMD5.ComputeHash(p_arrData)).Replace("-", string.Empty);
        }
        #endregion

        #region Search
        /// <summary>
        /// Runs the filters of DicFilterObj: each SearchFilterItem.Fields filter searches Operand1 (the
        /// field, FIELD_ALL when empty) for Operand2 in objSearchMode (for a DateTime filter Operand2 is
        /// the date and Operand3 the Operators value; for a proximity search Operand3 is the distance),
        /// joined by their Conjuntion in SeqNo order, Common.globalConjunction where it is NONE.
        /// Folders and ReaderIds filters limit the hits to the ids in their Operand1. Returns the first
        /// page of hits and their total, or null when there is no keyword to search.
        /// </summary>
        public override SearchReturnTypeParams Search(SearchParams p_SearchParams)
        {
            // Returned as it stands when the index is missing or a step throws; only an empty
            // query gives null.
            SearchReturnTypeParams f_objReturn = new SearchReturnTypeParams { Results = new List<Result>(), TotalHits = 0 };
            bool f_bLocked = false;
            try
            {
                // Locked only when ThreadSafe is set. The ref flag lets the finally release the
                // lock only if it was taken.
                if (p_SearchParams.ThreadSafe)
                    Monitor.Enter(m_objSearchLock, ref f_bLocked);
                // Clears a stop left from an earlier run, so StopSearch takes effect only while a
                // search is running.
                m_bStopSearch = false;
                HasResult = false;
                List<Clause> f_lstClauses = BuildClauses(p_SearchParams);
                Query f_objQuery = CombineClauses(f_lstClauses, p_SearchParams);
                if (f_objQuery == null)
                {
                    m_objLogger.Warn("LuceneSearcher -> Search :: empty query refused");
                    return null;
                }
                // Stored before the index is opened, so even a missing index replaces the type's
                // earlier results with none.
                SearchState f_objState = new SearchState { Clauses = f_lstClauses };
                lock (m_dicSearchStates)
                    m_dicSearchStates[p_SearchParams.itemType] = f_objState;

                string f_strPath = string.IsNullOrEmpty(p_SearchParams.IndexPath) ? IndexPath : p_SearchParams.IndexPath;
                if (!System.IO.Directory.Exists(f_strPath))
                    return f_objReturn;
                using (LuceneDirectory f_objDirectory = FSDirectory.Open(f_strPath))
                {
                    if (!DirectoryReader.IndexExists(f_objDirectory))
                        return f_objReturn;
                    using (DirectoryReader f_objReader = DirectoryReader.Open(f_objDirectory))
                    {
                        IndexSearcher f_objSearcher = new IndexSearcher(f_objReader);
                        // All hits are fetched at once, and paging then happens in memory from the
                        // stored list. Math.Max keeps the count at 1 when MaxDoc is 0.
                        TopDocs f_objTopDocs = f_objSearcher.Search(f_objQuery, Math.Max(1, f_objReader.MaxDoc));
                        HashSet<string> f_setHashes = new HashSet<string>();
                        foreach (ScoreDoc f_objScoreDoc in f_objTopDocs.ScoreDocs)
                        {
                            if (m_bStopSearch)
                                break;
                            Document f_objDoc = f_objSearcher.Doc(f_objScoreDoc.Doc);
                            // A quoted phrase can match loosely in Lucene, so hits that fail the
                            // exact check are dropped here.
                            if (!MatchesExactly(f_lstClauses, f_objDoc))
                                continue;
                            // With RemoveDuplicateResults, the first hit of each MD5 is kept,
                            // which is the highest scored.
                            if (p_SearchParams.RemoveDuplicateResults && !f_setHashes.Add(f_objDoc.Get(FIELD_MD5)))
                                continue;
                            f_objState.Results.Add(new Result
                            {
                                ItemID = f_objDoc.Get(FIELD_ITEM_ID),
                                FilePath = f_objDoc.Get(FIELD_FILE_PATH),
                                MD5 = f_objDoc.Get(FIELD_MD5),
                                EMLHashCode = f_objDoc.Get(FIELD_EML_HASH)
                            });
                        }
                    }
                }
                // TotalHits counts the hits left after filtering; after StopSearch it counts only
                // those gathered so far.
                f_objReturn.TotalHits = f_objState.Results.Count;
                f_objReturn.Results = GetPage(f_objState.Results, 0, true);
                HasResult = f_objReturn.TotalHits > 0;
            }
            catch (Exception ex)
            {
                m_objLogger.Error("LuceneSearcher -> Search", ex);
            }
            finally
            {
                if (f_bLocked)
                    Monitor.Exit(m_objSearchLock);
            }
            return f_objReturn;
        }

        private List<Clause> BuildClauses(SearchParams p_SearchParams)
        {
            List<Clause> f_lstClauses = new List<Clause>();
            Filter[] f_arrFilters;
            // Without a Fields filter the list stays empty, and Search returns null.
            if (p_SearchParams.DicFilterObj == null || !p_SearchParams.DicFilterObj.TryGetValue(SearchFilterItem.Fields, out f_arrFilters) || f_arrFilters == null)
                return f_lstClauses;
            // Null filters are skipped. SeqNo sets the join order, and equal numbers keep their
            // array order.
            foreach (Filter f_objFilter in f_arrFilters.Where(f => f != null).OrderBy(f => f.SeqNo))
            {
                Clause f_objClause = new Clause
                {
                    Field = string.IsNullOrEmpty(f_objFilter.Operand1) ? FIELD_ALL : f_objFilter.Operand1,
                    Conjuntion = f_objFilter.Conjuntion == Conjuntions.NONE ? Common.globalConjunction : f_objFilter.Conjuntion
                };
                if (f_objFilter.Type == SearchType.DateTime)
                    f_objClause.Query = BuildDateQuery(f_objClause.Field, f_objFilter);
                else
                    f_objClause.Query = BuildTextQuery(f_objClause, f_objFilter, p_SearchParams.objSearchMode);
                // A filter is dropped when it has no searchable text, or when all its words vanish
                // in analysis so that QueryBuilder gives null.
                if (f_objClause.Query != null)
                    f_lstClauses.Add(f_objClause);
            }
            return f_lstClauses;
        }

        private Query BuildTextQuery(Clause p_objClause, Filter p_objFilter, SearchMode p_enmMode)
        {
            string f_strText = ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote(p_objFilter.Operand2);
            // Blank text, or text made only of quotes such as "\"  \"", gives no query.
            if (string.IsNullOrWhiteSpace(f_strText) || f_strText.Trim().Trim('"', '\'').Trim().Length == 0)
                return null;
            string f_strField = p_objClause.Field;
            ExactQuotedSearch.ExactQuery f_objExact;
            // A fully quoted query becomes a phrase query on its inner text, and its matcher later
            // checks the raw text.
            if (ExactQuotedSearch.TryCreate(f_strText, out f_objExact))
            {
                p_objClause.ExactMatcher = f_objExact.Matcher;
                return new QueryBuilder(m_objQueryAnalyzer).CreatePhraseQuery(f_strField, f_objExact.InnerText);
            }
            f_strText = f_strText.Trim();
            switch (p_enmMode)
            {
                case SearchMode.WildcardSearch:
                    // Each word becomes its own wildcard term, lower-cased to meet the lower-cased
                    // index terms: "Inv* rep?rt" gives two clauses joined by GetOccur.
                    return JoinWords(f_strText, w => new WildcardQuery(new Term(f_strField, w.ToLowerInvariant())));
                case SearchMode.FuzzySearch:
                    return JoinWords(f_strText, w => new FuzzyQuery(new Term(f_strField, w.ToLowerInvariant())));
                case SearchMode.RegularExpressionSearch:
                    // The expression is matched, as typed and without lower-casing, against single
                    // indexed terms.
                    return new RegexpQuery(new Term(f_strField, f_strText));
                case SearchMode.StemSearch:
                    return new QueryBuilder(m_objStemAnalyzer).CreateBooleanQuery(f_strField, f_strText, GetOccur());
                case SearchMode.ProximitySearch:
                    int f_nSlop;
                    if (!int.TryParse(p_objFilter.Operand3, out f_nSlop))
                        f_nSlop = PROXIMITY_SLOP;
                    // Operand3 gives the word distance when it is an integer; otherwise
                    // PROXIMITY_SLOP is used.
                    return new QueryBuilder(m_objQueryAnalyzer).CreatePhraseQuery(f_strField, f_strText, f_nSlop);
                default:
                    // The default operator follows the global conjunction, and a leading wildcard
                    // such as "*port" is accepted.
                    QueryParser f_objParser = new QueryParser(VERSION, f_strField, m_objQueryAnalyzer)
                    {
                        DefaultOperator = Common.globalConjunction == Conjuntions.And ? Operator.AND : Operator.OR,
                        AllowLeadingWildcard = true
                    };
                    try
                    {
                        return f_objParser.Parse(f_strText);
                    }
                    catch (ParseException)
                    {
                        // Text the parser rejects is escaped and parsed again, so "a(b" is
                        // searched with the parenthesis taken literally.
                        return f_objParser.Parse(QueryParserBase.Escape(f_strText));
                    }
            }
        }

        /// <summary>
        /// Dates are indexed by day; Operand3 names the Operators value (EqualTo when empty).
        /// </summary>
        private static Query BuildDateQuery(string p_strField, Filter p_objFilter)
        {
            if (string.IsNullOrWhiteSpace(p_objFilter.Operand2))
                return null;
            // The date is parsed with the invariant culture and cut to the day, the form Index
            // stores, so the terms compare equal.
            string f_strDate = DateTools.DateToString(DateTime.Parse(p_objFilter.Operand2, CultureInfo.InvariantCulture), DateResolution.DAY);
            // Operand3 is matched to an Operators name ignoring case; an unknown name throws.
            Operators f_enmOperator = string.IsNullOrEmpty(p_objFilter.Operand3) ? Operators.EqualTo : (Operators)Enum.Parse(typeof(Operators), p_objFilter.Operand3, true);
            switch (f_enmOperator)
            {
                case Operators.GreaterThan:
                    // A null bound leaves that end open. Day strings sort in date order, so string
                    // ranges work.
                    return TermRangeQuery.NewStringRange(p_strField, f_strDate, null, false, false);
                case Operators.GreaterThanEqualto:
                    return TermRangeQuery.NewStringRange(p_strField, f_strDate, null, true, false);
                case Operators.LessThan:
                    return TermRangeQuery.NewStringRange(p_strField, null, f_strDate, false, false);
                case Operators.LessThanEqualTo:
                    return TermRangeQuery.NewStringRange(p_strField, null, f_strDate, false, true);
                case Operators.NotEqualTo:
                    // MatchAllDocsQuery gives the MUST_NOT clause something to subtract from,
                    // because a BooleanQuery with only a negative clause matches nothing.
                    return new BooleanQuery { { new MatchAllDocsQuery(), Occur.MUST }, { new TermQuery(new Term(p_strField, f_strDate)), Occur.MUST_NOT } };
                default:
                    return new TermQuery(new Term(p_strField, f_strDate));
            }
        }

        private static Query JoinWords(string p_strText, Func<string, Query> p_fnQuery)
        {
            BooleanQuery f_objQuery = new BooleanQuery();
            foreach (string f_strWord in Regex.Split(p_strText, @"\s+").Where(w => w.Length > 0))
                f_objQuery.Add(p_fnQuery(f_strWord), GetOccur());
            // A single word is returned on its own rather than wrapped.
            return f_objQuery.Clauses.Count == 1 ? f_objQuery.Clauses[0].Query : f_objQuery;
        }

        private static Occur GetOccur()
        {
            // And makes every part required; any other value lets any part match.
            return Common.globalConjunction == Conjuntions.And ? Occur.MUST : Occur.SHOULD;
        }

        /// <summary>
        /// Joins the clauses in order, then limits the hits to the item type and to the Folders and
        /// ReaderIds filters.
        /// </summary>
        private static Query CombineClauses(List<Clause> p_lstClauses, SearchParams p_SearchParams)
        {
            Query f_objQuery = null;
            foreach (Clause f_objClause in p_lstClauses)
            {
                BooleanQuery f_objJoined = new BooleanQuery();
                if (f_objQuery == null)
                {
                    // A first clause that is not Not is taken as it is. A first Not clause is
                    // subtracted from all documents, because a lone negative clause would match
                    // nothing.
                    if (f_objClause.Conjuntion != Conjuntions.Not)
                    {
                        f_objQuery = f_objClause.Query;
                        continue;
                    }
                    f_objJoined.Add(new MatchAllDocsQuery(), Occur.MUST);
                }
                else
                    f_objJoined.Add(f_objQuery, f_objClause.Conjuntion == Conjuntions.Or ? Occur.SHOULD : Occur.MUST);
                f_objJoined.Add(f_objClause.Query, f_objClause.Conjuntion == Conjuntions.Or ? Occur.SHOULD : f_objClause.Conjuntion == Conjuntions.Not ? Occur.MUST_NOT : Occur.MUST);
                f_objQuery = f_objJoined;
            }
            if (f_objQuery == null)
                return null;

            // Wrapped as required, so the item-type and id limits below must also hold.
            BooleanQuery f_objResult = new BooleanQuery { { f_objQuery, Occur.MUST } };
            // NONE searches every item type.
            if (p_SearchParams.itemType != MessagingItemType.NONE)
                f_objResult.Add(new TermQuery(new Term(FIELD_ITEM_TYPE, p_SearchParams.itemType.ToString())), Occur.MUST);
            AddIdFilter(f_objResult, p_SearchParams, SearchFilterItem.Folders, FIELD_FOLDER_ID);
            AddIdFilter(f_objResult, p_SearchParams, SearchFilterItem.ReaderIds, FIELD_READER_ID);
            return f_objResult;
        }

        private static void AddIdFilter(BooleanQuery p_objQuery, SearchParams p_SearchParams, SearchFilterItem p_enmItem, string p_strField)
        {
            Filter[] f_arrFilters;
            if (p_SearchParams.DicFilterObj == null || !p_SearchParams.DicFilterObj.TryGetValue(p_enmItem, out f_arrFilters) || f_arrFilters == null || f_arrFilters.Length == 0)
                return;
            BooleanQuery f_objIds = new BooleanQuery();
            foreach (Filter f_objFilter in f_arrFilters.Where(f => f != null))
                f_objIds.Add(new TermQuery(new Term(p_strField, f_objFilter.Operand1 ?? string.Empty)), Occur.SHOULD);
            p_objQuery.Add(f_objIds, Occur.MUST);
        }

        /// <summary>
        /// Lucene finds a quoted phrase loosely (case, punctuation and stop words aside); the hit is
        /// kept only when its raw text holds the phrase exactly, as the clauses are joined.
        /// </summary>
        private static bool MatchesExactly(List<Clause> p_lstClauses, Document p_objDoc)
        {
            bool f_bMatch = true;
            for (int i = 0; i < p_lstClauses.Count; i++)
            {
                Clause f_objClause = p_lstClauses[i];
                // Lucene's verdict stands for the other clauses: a Not clause did not match, the rest may have.
                bool f_bClause = f_objClause.Conjuntion != Conjuntions.Not;
                if (f_objClause.ExactMatcher != null)
                {
                    // For FIELD_ALL the stored raw copy is read. Any other field is read through
                    // its own stored value, and an unstored field yields "" and fails the check.
                    string f_strText = p_objDoc.Get(f_objClause.Field == FIELD_ALL ? FIELD_ALL_NOT_ANALYSED : f_objClause.Field) ?? string.Empty;
                    f_bClause = f_objClause.ExactMatcher.IsMatch(f_strText);
                }
                // Evaluated left to right like CombineClauses: an exact clause A that fails,
                // followed by an Or clause B that matched, gives false || true = true.
                if (i == 0)
                    f_bMatch = f_objClause.Conjuntion == Conjuntions.Not ? !f_bClause : f_bClause;
                else if (f_objClause.Conjuntion == Conjuntions.Or)
                    f_bMatch = f_bMatch || f_bClause;
                else if (f_objClause.Conjuntion == Conjuntions.Not)
                    f_bMatch = f_bMatch && !f_bClause;
                else
                    f_bMatch = f_bMatch && f_bClause;
            }
            return f_bMatch;
        }

        private static List<Result> GetPage(List<Result> p_lstResults, int p_nStart, bool p_bConsiderPaging)
        {
            // Locks the list itself. A negative start counts as zero, and with paging off a copy
            // of the whole list is returned.
            lock (p_lstResults)
                return p_bConsiderPaging ? p_lstResults.Skip(Math.Max(0, p_nStart)).Take(PAGE_SIZE).ToList() : new List<Result>(p_lstResults);
        }

        /// <summary>
        /// Hits of the last search of the item type: PAGE_SIZE of them from StartCount, or all of
        /// them when ConsiderPaging is off.
        /// </summary>
        public override List<Result> GetResult(GetResultsParams p_GetResultParams)
        {
            try
            {
                SearchState f_objState;
                lock (m_dicSearchStates)
                    m_dicSearchStates.TryGetValue(p_GetResultParams.itemType, out f_objState);
                // A type never searched, or one cleared by ResetSearch, gives an empty list.
                if (f_objState != null)
                    return GetPage(f_objState.Results, p_GetResultParams.StartCount, p_GetResultParams.ConsiderPaging);
            }
            catch (Exception ex)
            {
                m_objLogger.Error("LuceneSearcher -> GetResult", ex);
            }
            return new List<Result>();
        }

        public override void ResetSearch()
        {
            // Clears the stored results and clauses of every item type.
            lock (m_dicSearchStates)
                m_dicSearchStates.Clear();
            m_bStopSearch = false;
            HasResult = false;
        }

        /// <summary>
        /// Stops a running Search; the hits gathered so far are kept.
        /// </summary>
        public override void StopSearch()
        {
            // The Search loop reads it before each hit; the hits already gathered stay stored.
            m_bStopSearch = true;
        }

        /// <summary>
        /// The texts of Body that the last search of the item type hit, one a line, each once: the
        /// exact phrase of a quoted query, else each word the query matches (so a wildcard, fuzzy or
        /// stem query gives the body's own words). Empty when there was no search.
        /// </summary>
        public override string GetHighlightedToken(string Body, MessagingItemType ItemType)
        {
            List<string> f_lstTokens = new List<string>();
            try
            {
                SearchState f_objState;
                lock (m_dicSearchStates)
                    m_dicSearchStates.TryGetValue(ItemType, out f_objState);
                if (f_objState == null || string.IsNullOrEmpty(Body))
                    return string.Empty;
                // Not clauses describe what a hit lacks, so they add no tokens.
                foreach (Clause f_objClause in f_objState.Clauses.Where(c => c.Conjuntion != Conjuntions.Not))
                {
                    if (f_objClause.ExactMatcher != null)
                    {
                        // Each exact occurrence of the phrase in Body is added once, as written
                        // there.
                        foreach (Match f_objMatch in f_objClause.ExactMatcher.Matches(Body))
                        {
                            if (!f_lstTokens.Contains(f_objMatch.Value))
                                f_lstTokens.Add(f_objMatch.Value);
                        }
                        continue;
                    }
                    TokenCollector f_objCollector = new TokenCollector();
                    // The scorer takes only the query terms on the clause's field. NullFragmenter
                    // keeps Body as one fragment, and MaxDocCharsToAnalyze lets the whole body be
                    // read rather than stopping at the highlighter's default limit.
                    Highlighter f_objHighlighter = new Highlighter(f_objCollector, new QueryScorer(f_objClause.Query, f_objClause.Field))
                    {
                        TextFragmenter = new NullFragmenter(),
                        MaxDocCharsToAnalyze = Body.Length
                    };
                    // Body is tokenised with the index analyser, so its words and stems line up
                    // with the query's terms. The returned fragment is discarded; the collector
                    // holds the result.
                    f_objHighlighter.GetBestFragment(m_objIndexAnalyzer, f_objClause.Field, Body);
                    f_lstTokens.AddRange(f_objCollector.Tokens.Where(t => !f_lstTokens.Contains(t)));
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error("LuceneSearcher -> GetHighlightedToken", ex);
            }
            // The tokens are joined one a line; the string is empty when nothing matched or an
            // error was logged.
            return string.Join(TOKEN_SEPARATOR, f_lstTokens);
        }
        #endregion
    }
}
