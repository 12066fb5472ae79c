/*
 * Tests the search plug-in through the ISearch interface alone. The constructor asks SearchFactory
 * for a searcher built from the plug-in DLL beside the tests, with an index folder unique to this
 * instance, and Dispose deletes that folder. IndexMails runs the whole indexing cycle: CreateIndex
 * hands back a WorkerCounter, each mail is passed to Index carrying that counter, and CloseIndex
 * ends the cycle with the same counter, folder and store path. Search wraps a query as one filter
 * over all fields. The searcher keeps the hits of its last search for HasResult and GetResult
 * until ResetSearch clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PrinoVex.ISearch;
using Xunit;

namespace EDB_Recovery.Tests
{
    /// <summary>
    /// The search plug-in, loaded as the program loads it: SearchFactory.GetSearcher with the path of
    /// PrinoVex.LuceneSearch.dll beside the program.
    /// </summary>
    public class SearchPluginTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each test instance gets its own
        /// folder.
        /// </summary>
        private readonly string m_strIndexPath = Path.Combine(Path.GetTempPath(), "edb-search-" + Guid.NewGuid().ToString("N"));
        private readonly ISearch m_objSearcher;

        public SearchPluginTests()
        {
            string plugin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrinoVex.LuceneSearch.dll");
            // The searcher is built from the plug-in's file path; the first test checks that it is
            // not null.
            m_objSearcher = new SearchFactory().GetSearcher(plugin, m_strIndexPath);
        }

        public void Dispose()
        {
            if (Directory.Exists(m_strIndexPath))
                Directory.Delete(m_strIndexPath, true);
        }

        /// <summary>
        /// The id decides both the file path and the day of the month, which is id % 28 + 1: id 1
        /// gives day 2 and id 2 gives day 3, so the day stays between 1 and 28 for any id.
        /// </summary>
        private static IndexParams Mail(int id, string subject, string body)
        {
            return new IndexParams
            {
                Id = id,
                FilePath = "/mails/" + id + ".eml",
                FolderID = "Inbox",
                Fields = new Hashtable { { "Subject", subject }, { "Body", body } },
                DateFields = new Hashtable { { "Date", new DateTime(2024, 3, id % 28 + 1) } },
                ConcatAllSearchableFieldsIntoNewField = true,
                SearchableFieldNames = new List<string> { "Subject", "Body" }
            };
        }

        private void IndexMails(params IndexParams[] mails)
        {
            // Every cycle uses the same reader id, store path and folder Inbox, even when a mail's
            // own FolderID differs.
            m_objSearcher.CreateIndex(m_strIndexPath, "reader1", "/mails/store.dbx", out WorkerCounter counter, "Inbox");
            foreach (IndexParams mail in mails)
            {
                // Each mail must carry the counter CreateIndex handed back.
                mail.objWorkerCount = counter;
                m_objSearcher.Index(mail);
            }
            m_objSearcher.CloseIndex(counter, "Inbox", "/mails/store.dbx");
        }

        /// <summary>
        /// By default a general search over mail items.
        /// </summary>
        private SearchReturnTypeParams Search(string query, ISearch.SearchMode mode = ISearch.SearchMode.GeneralSearch,
            ISearch.MessagingItemType itemType = ISearch.MessagingItemType.MAIL)
        {
            return m_objSearcher.Search(new SearchParams
            {
                objSearchMode = mode,
                itemType = itemType,
                DicFilterObj = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>
                {
                    { ISearch.SearchFilterItem.Fields, new[] { new ISearch.Filter { Operand1 = ISearch.FIELD_ALL, Operand2 = query } } }
                }
            });
        }

        private static string[] Ids(SearchReturnTypeParams result)
        {
            // The ids are sorted as strings, so "10" would come before "2"; the tests that compare
            // these arrays use ids below 10.
            return result.Results.Select(r => r.ItemID.ToString()).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void IndexedMailIsFoundByAWordOfItsOwnAndItsHitsAreNamedForHighlighting()
        {
            Assert.NotNull(m_objSearcher);
            var events = new List<string>();
            m_objSearcher.eventReadytToIndex += () => events.Add("ready");
            m_objSearcher.eventFileIndexed += path => events.Add("indexed " + path);
            m_objSearcher.eventIndexComplete += (id, path) => events.Add("complete " + id + " " + path);

            IndexMails(Mail(1, "Lunch on Friday", "Shall we meet at noon?"),
                       Mail(2, "Budget draft", "The budgets for next year are attached."));

            // The events must come in this exact order: ready, one indexed event per mail, then
            // complete with the folder and the store path.
            Assert.Equal(new[] { "ready", "indexed /mails/1.eml", "indexed /mails/2.eml", "complete Inbox /mails/store.dbx" }, events);
            SearchReturnTypeParams result = Search("budget");
            // Only mail 2 holds "budget", in its subject and as "budgets" in its body.
            Assert.Equal(1, result.TotalHits);
            Assert.Equal("2", result.Results[0].ItemID.ToString());
            Assert.Equal("/mails/2.eml", result.Results[0].FilePath);
            Assert.True(m_objSearcher.HasResult);
            // The highlighted token keeps the case it has in the given text.
            Assert.Equal("Budget", m_objSearcher.GetHighlightedToken("Budget draft", ISearch.MessagingItemType.MAIL));
        }

        [Fact]
        public void QuotedQueryFindsTheExactPhraseOnlyAndAStrayLeadingQuoteIsTrimmed()
        {
            IndexMails(Mail(1, "Status", "The quarterly report is ready."),
                       Mail(2, "Status", "The quarterly numbers and the report."),
                       Mail(3, "Status", "Quarterly, report follows."));

            SearchReturnTypeParams exact = Search("\"quarterly report\"");
            // Only mail 1 holds the two words next to each other in this order.
            Assert.Equal(new[] { "1" }, Ids(exact));
            Assert.Equal(1, exact.TotalHits);
            Assert.Equal("quarterly report", m_objSearcher.GetHighlightedToken("the quarterly report, the report", ISearch.MessagingItemType.MAIL));
            // Without quotes, the words are matched separately, so all three mails match.
            Assert.Equal(new[] { "1", "2", "3" }, Ids(Search("quarterly report")));
            // A lone leading quote is dropped, and the rest is searched as a single word.
            Assert.Equal(new[] { "1", "2", "3" }, Ids(Search("\"quarterly")));
        }

        [Theory]
        [InlineData(ISearch.SearchMode.WildcardSearch, "quart*", "1", "quarterly")]
        [InlineData(ISearch.SearchMode.FuzzySearch, "quartrly", "1", "quarterly")]
        [InlineData(ISearch.SearchMode.StemSearch, "reporting", "1", "report")]
        [InlineData(ISearch.SearchMode.RegularExpressionSearch, "bud.et", "2", "budget")]
        [InlineData(ISearch.SearchMode.ProximitySearch, "report quarterly", "1", "quarterly\nreport")]
        public void EachSearchModeFindsItsMailAndNamesTheBodysOwnWords(ISearch.SearchMode mode, string query, string id, string tokens)
        {
            IndexMails(Mail(1, "Status", "The quarterly report is ready."),
                       Mail(2, "Plans", "Next budget and the plan are late."));

            Assert.Equal(new[] { id }, Ids(Search(query, mode)));
            // The highlighted tokens are taken from the body of the mail that matches.
            string body = id == "1" ? "The quarterly report is ready." : "Next budget and the plan are late.";
            Assert.Equal(tokens, m_objSearcher.GetHighlightedToken(body, ISearch.MessagingItemType.MAIL));
        }

        [Fact]
        public void FiltersJoinByTheirConjunctionAndLimitTheHitsByFolderAndDate()
        {
            IndexParams sent = Mail(2, "Budget", "The budget for travel.");
            // Mail 2 is moved to the Sent folder, so the folder filter can tell it apart.
            sent.FolderID = "Sent";
            IndexMails(Mail(1, "Budget", "The budget for hardware."), sent, Mail(3, "Travel", "Travel plans."));

            ISearch.Filter Word(string word, ISearch.Conjuntions conjunction) =>
                new ISearch.Filter { Operand2 = word, Conjuntion = conjunction, SeqNo = conjunction == ISearch.Conjuntions.NONE ? 0 : 1 };
            string[] Run(string folder, params ISearch.Filter[] fields)
            {
                var filters = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> { { ISearch.SearchFilterItem.Fields, fields } };
                if (folder != null)
                    filters[ISearch.SearchFilterItem.Folders] = new[] { new ISearch.Filter { Operand1 = folder } };
                // No search mode or item type is set, so the SearchParams defaults apply.
                return Ids(m_objSearcher.Search(new SearchParams { DicFilterObj = filters }));
            }

            // travel AND budget gives mail 2; budget OR travel gives all three; budget NOT travel
            // gives mail 1; and with the Inbox folder filter, budget gives mail 1 only.
            Assert.Equal(new[] { "2" }, Run(null, Word("travel", ISearch.Conjuntions.And), Word("budget", ISearch.Conjuntions.NONE)));
            Assert.Equal(new[] { "1", "2", "3" }, Run(null, Word("budget", ISearch.Conjuntions.NONE), Word("travel", ISearch.Conjuntions.Or)));
            Assert.Equal(new[] { "1" }, Run(null, Word("budget", ISearch.Conjuntions.NONE), Word("travel", ISearch.Conjuntions.Not)));
            Assert.Equal(new[] { "1" }, Run("Inbox", Word("budget", ISearch.Conjuntions.NONE)));
            // Keeps dates on or after the third of the month: mail 1 (day 2) is excluded and mail
            // 2 (day 3) is kept.
            var fromMarch3 = new ISearch.Filter { Operand1 = "Date", Operand2 = "2024-03-03", Operand3 = "GreaterThanEqualto", Type = ISearch.SearchType.DateTime, Conjuntion = ISearch.Conjuntions.And, SeqNo = 1 };
            Assert.Equal(new[] { "2" }, Run(null, Word("budget", ISearch.Conjuntions.NONE), fromMarch3));
        }

        [Fact]
        public void GetResultPagesThroughTheHitsOfTheLastSearch()
        {
            // 105 mails, each holding the word invoice.
            IndexMails(Enumerable.Range(1, 105).Select(i => Mail(i, "Invoice " + i, "Please pay invoice " + i)).ToArray());

            SearchReturnTypeParams result = Search("invoice");
            Assert.Equal(105, result.TotalHits);
            // TotalHits counts all 105, but a single page holds only 100 results.
            Assert.Equal(100, result.Results.Count);
            // Starting at 100 returns the remaining five, none of them already on the first page.
            List<ISearch.Result> rest = m_objSearcher.GetResult(new GetResultsParams { itemType = ISearch.MessagingItemType.MAIL, StartCount = 100 });
            Assert.Equal(5, rest.Count);
            Assert.Empty(result.Results.Select(r => r.ItemID).Intersect(rest.Select(r => r.ItemID)));
            // With ConsiderPaging false, all 105 come back even though a start of 100 is given.
            Assert.Equal(105, m_objSearcher.GetResult(new GetResultsParams { itemType = ISearch.MessagingItemType.MAIL, StartCount = 100, ConsiderPaging = false }).Count);
            // The last search found mails only, so asking for attachments returns none.
            Assert.Empty(m_objSearcher.GetResult(new GetResultsParams { itemType = ISearch.MessagingItemType.ATTACHMENT }));

            m_objSearcher.ResetSearch();
            Assert.False(m_objSearcher.HasResult);
            Assert.Empty(m_objSearcher.GetResult(new GetResultsParams { itemType = ISearch.MessagingItemType.MAIL }));
        }

        [Fact]
        public void EmptyQueryIsRefusedAndASearchBeforeIndexingFindsNothing()
        {
            // An empty query, a query of spaces around a quote, and a search with no filters all
            // return null rather than an empty result.
            Assert.Null(Search(""));
            Assert.Null(Search("  \"  "));
            Assert.Null(m_objSearcher.Search(new SearchParams()));

            // Searching an index that holds nothing yet returns a result with zero hits, not null.
            SearchReturnTypeParams result = Search("anything");
            Assert.Equal(0, result.TotalHits);
            Assert.Empty(result.Results);
            Assert.False(m_objSearcher.HasResult);
        }

        [Fact]
        public void AttachmentsAreCreatedIndexedAsTheirOwnItemsAndDeleted()
        {
            string attachFolder = Path.Combine(m_strIndexPath, "attach");
            var created = new List<AttachmentCreatedParam>();
            var existed = new List<bool>();
            // The bytes returned here are what gets indexed as the attachment's content, with the
            // handler's argument appended to the text.
            m_objSearcher.EventGetIndexAttachmentData += tag => Encoding.UTF8.GetBytes("minutes of the steering meeting " + tag);
            // Records whether the attachment file exists at the moment the event is raised.
            m_objSearcher.eventAttachmentCreated += p => { created.Add(p); existed.Add(File.Exists(p.p_AttachFilePath)); };
            IndexParams mail = Mail(1, "Minutes", "See the attached file.");
            mail.AttachFolderPath = attachFolder;
            // With this flag false, only a1, the .txt attachment, is created; the .jpg is not.
            mail.IsCreate_Unsupported_Attach = false;
            mail.AttachmentObj = new[]
            {
                new ISearch.AttachField { AttachID = "a1", AttachName = "minutes.txt", AttachExt = ".txt" },
                new ISearch.AttachField { AttachID = "a2", AttachName = "photo.jpg", AttachExt = ".jpg" }
            };
            IndexMails(mail);

            Assert.Equal(new[] { "a1" }, created.Select(p => p.p_UniqAttachId));
            Assert.Equal(new[] { true }, existed);
            // The created file is gone once indexing has finished.
            Assert.False(File.Exists(created[0].p_AttachFilePath));
            // The attachment's text does not make its mail a hit.
            Assert.Empty(Search("steering").Results);
            SearchReturnTypeParams hits = Search("steering", itemType: ISearch.MessagingItemType.ATTACHMENT);
            Assert.Equal(new[] { "a1" }, Ids(hits));
            // The attachment hit carries the file path of the mail it belongs to.
            Assert.Equal("/mails/1.eml", hits.Results[0].FilePath);
        }
    }
}
