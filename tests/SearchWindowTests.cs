/*
 * Drives the main window from end to end: a .dbx store of 104 generated mails is written to a
 * temporary folder, opened through the window's load path, then searched in general, exact-phrase
 * and wildcard modes, and one hit is shown in the preview pane. A View subclass reaches the
 * window's load, search, list and preview members so the test can call them in order: search
 * before loading, load, search again, then select a row to fill the preview.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SysFrame.Tools.OutlookComponent;
using TORTEZA.MailExaminerCommon;
using Xunit;

namespace EDB_Recovery.Tests
{
    /// <summary>
    /// The main window's search over a .dbx store opened through its load path.
    /// </summary>
    [Collection("EDB_Recovery program")]
    public class SearchWindowTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, so runs do not share files,
        /// and Dispose removes it.
        /// </summary>
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "SearchWindowTests", Guid.NewGuid().ToString());

        private class View : OutlookStyleUIView
        {
            public void Load(string p_strSource, string p_strWorkFolder)
            {
                Assert.NotNull(LoadStore(p_strSource, p_strWorkFolder, new ScanParams { m_bMaintainFolderHiearchy = true }, "DBX"));
            }

            public int Search(string p_strQuery, ISearch.SearchMode p_enmMode = ISearch.SearchMode.GeneralSearch)
            {
                return SearchMails(p_strQuery, p_enmMode);
            }

            /// <summary>
            /// The subject is read from the second column of each row and sorted, so the assertions
            /// do not depend on the list's row order.
            /// </summary>
            public string[] Subjects { get { return lvMails.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).OrderBy(s => s).ToArray(); } }
            public ListView Mails { get { return lvMails; } }
            public Tarro.Windows.Forms.RichTextBox Preview { get { return pnlPreview.Controls.OfType<Tarro.Windows.Forms.RichTextBox>().Single(); } }
        }

        /// <summary>
        /// Builds a raw message; with an attachment it becomes multipart/mixed, with a text body
        /// part and a text/plain part named notes.txt, both delimited by boundary b1.
        /// </summary>
        private static string NewMail(string p_strSubject, string p_strBody, string p_strAttachment = null)
        {
            string strHead = "From: Carol <carol@example.com>\r\nTo: dave@example.com\r\nSubject: " + p_strSubject + "\r\nMIME-Version: 1.0\r\n";
            if (p_strAttachment == null)
                return strHead + "Content-Type: text/plain\r\n\r\n" + p_strBody + "\r\n";
            return strHead + "Content-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain\r\n\r\n" + p_strBody + "\r\n"
                + "--b1\r\nContent-Type: text/plain; name=\"notes.txt\"\r\nContent-Disposition: attachment; filename=\"notes.txt\"\r\n\r\n" + p_strAttachment + "\r\n--b1--\r\n";
        }

        /// <summary>
        /// An IOException during cleanup is swallowed so it cannot fail a test that has already
        /// passed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Directory.Delete(m_strRoot, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void TheOpenedStoreIsSearchedAndAHitIsPreviewedWithTheQueryHighlighted()
        {
            string strStore = Path.Combine(m_strRoot, "Store");
            Directory.CreateDirectory(strStore);
            // Calls the private static WriteDbx of ReaderTests through reflection, passing the
            // file, the offset 0x10000 and three mails plus 101 filler memos, 104 in all.
            typeof(ReaderTests).GetMethod("WriteDbx", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { Path.Combine(strStore, "Inbox.dbx"), 0x10000, new[] {
                NewMail("Budget", "The quarterly report is ready."),
                NewMail("Lunch", "The quarterly numbers and the report."),
                NewMail("Trip", "See the notes.", "Hotel booked near the harbour.") }.Concat(Enumerable.Range(0, 101).Select(i => NewMail("Memo " + i, "Filler"))).ToArray() });
            using (View objView = new View())
            {
                objView.Show();
                // Nothing is indexed before a store is opened.
                Assert.Equal(0, objView.Search("report"));
                objView.Load(strStore, Path.Combine(m_strRoot, "Work"));

                // Once a store is loaded, a query of blanks answers -1 rather than a count.
                Assert.Equal(-1, objView.Search(" "));
                Assert.Equal(1, objView.Search("\"quarterly report\""));
                Assert.Equal(new[] { "Budget" }, objView.Subjects);
                // quart* hits Budget and Lunch, whose bodies both hold "quarterly", while the
                // phrase search matched Budget only because Lunch's two words are apart.
                Assert.Equal(2, objView.Search("quart*", ISearch.SearchMode.WildcardSearch));
                // Found by its attachment's words.
                Assert.Equal(1, objView.Search("harbour"));
                Assert.Equal(new[] { "Trip" }, objView.Subjects);
                // More hits than the searcher's page.
                Assert.Equal(101, objView.Search("filler"));

                objView.Search("\"quarterly report\"");
                objView.Mails.Items[0].Selected = true;
                Tarro.Windows.Forms.RichTextBox objPreview = objView.Preview;
                int iHit = objPreview.Text.IndexOf("quarterly report");
                Assert.True(iHit > 0, objPreview.Text);
                // 16 is the length of "quarterly report"; the yellow back colour marks the query
                // highlighted, while the subject text below is left unmarked.
                objPreview.Select(iHit, 16);
                Assert.Equal(Color.Yellow, objPreview.SelectionBackColor);
                objPreview.Select(objPreview.Text.IndexOf("Budget"), 6);
                Assert.NotEqual(Color.Yellow, objPreview.SelectionBackColor);
            }
        }
    }
}
