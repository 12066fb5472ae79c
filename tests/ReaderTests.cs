/*
 * Writes small .dbx stores on disk and drives the DBX reader as the main window's loader drives
 * it. View, a subclass of OutlookStyleUIView, exposes the CreateReader and LoadStore it inherits,
 * along with the window's folder tree and mail list. Scan creates a reader, subscribes to its
 * mailbox and folder events, runs its scan and hands back the folders by name; GetMails then asks
 * the reader for one folder's items through IReader2 and collects each mail raised during that
 * call. Folder ids come only from the scan's events, so a reader is scanned before its folders or
 * mails are asked for. Each test writes under its own GUID folder in the temp path, which Dispose
 * deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SysFrame.Tools.OutlookComponent;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EDB_Recovery.Tests
{
    /// <summary>
    /// The DBX reader, created as the main window creates it, on .dbx stores the tests write.
    /// </summary>
    public class ReaderTests : IDisposable
    {
        #region Store
        /// <summary>The first block lies past the part of the file the reader skips as the file's header.</summary>
        private const int FIRST_BLOCK = 0x10000;
        /// <summary>A block's 16-byte header and its 512 bytes of text.</summary>
        private const int BLOCK = 528;
        /// <summary>Where the reader's second read of a file starts: its 100000-byte chunks overlap by 16.</summary>
        private const int CHUNK_START = 99984;

        /// <summary>
        /// Byte i holds i * 7 truncated to a byte; for example i = 37 gives 259, stored as 3. The
        /// 700 bytes become 936 base64 characters, so the attachment alone spans more than one
        /// 512-byte block.
        /// </summary>
        private static readonly byte[] m_arrAttachment = Enumerable.Range(0, 700).Select(i => (byte)(i * 7)).ToArray();
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own root folder.
        /// </summary>
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "ReaderTests", Guid.NewGuid().ToString());

        /// <summary>
        /// Writes a message store: the file signature, then each mail as a chain of blocks from
        /// p_iFirstBlock on, each block holding its own offset, 512, its text length and the next block's offset.
        /// </summary>
        private static void WriteDbx(string p_strPath, int p_iFirstBlock, params string[] p_arrMails)
        {
            using (BinaryWriter objWriter = new BinaryWriter(File.Create(p_strPath)))
            {
                // Writes the eight signature bytes at the start of the file.
                objWriter.Write(new byte[] { 0xCF, 0xAD, 0x12, 0xFE, 0xC5, 0xFD, 0x74, 0x6F });
                // Mails are written back to back: the first block of each mail follows the last
                // block of the one before.
                int iPos = p_iFirstBlock;
                foreach (byte[] arrMail in p_arrMails.Select(m => Encoding.ASCII.GetBytes(m)))
                {
                    // Each pass writes up to 512 bytes of text and moves iPos on by one block; a
                    // mail of 700 bytes at 0x10000 (65536) takes blocks at 65536 and 66064.
                    for (int i = 0; i < arrMail.Length; i += 512, iPos += BLOCK)
                    {
                        // Only the last block of a mail is short; in the 700-byte example its
                        // length is 188.
                        int iLength = Math.Min(512, arrMail.Length - i);
                        // Seeking past the end leaves the gap between the signature and the first
                        // block unwritten.
                        objWriter.Seek(iPos, SeekOrigin.Begin);
                        // Four ints in the machine's byte order: the block's offset, 512, the text
                        // length, and the next block's offset, or 0 in a mail's last block, which
                        // ends its chain.
                        objWriter.Write(new[] { iPos, 512, iLength, i + 512 < arrMail.Length ? iPos + BLOCK : 0 }.SelectMany(BitConverter.GetBytes).ToArray());
                        objWriter.Write(arrMail, i, iLength);
                    }
                }
                // iPos already points past the last block; one more block is skipped and an int 0
                // is written, so for the 700-byte example the file ends at 67120 + 4 = 67124
                // bytes.
                objWriter.Seek(iPos + BLOCK, SeekOrigin.Begin);
                objWriter.Write(0);
            }
        }

        private static string NewMail(string p_strFrom, string p_strTo, string p_strSubject, string p_strBody)
        {
            // Every mail gets the same fixed Date header; the body's length decides how many
            // blocks the mail takes.
            return "From: " + p_strFrom + "\r\nTo: " + p_strTo + "\r\nSubject: " + p_strSubject
                + "\r\nDate: Mon, 2 Jan 2023 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\n" + p_strBody + "\r\n";
        }

        private static string NewMailWithAttachment()
        {
            // A two-part mail with boundary b1: a text part, then data.bin as a base64 attachment.
            return "From: Carol <carol@example.com>\r\nTo: dave@example.com\r\nSubject: Report\r\nMIME-Version: 1.0\r\n"
                + "Content-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain\r\n\r\nSee the file.\r\n"
                + "--b1\r\nContent-Type: application/octet-stream; name=\"data.bin\"\r\nContent-Disposition: attachment; filename=\"data.bin\"\r\n"
                + "Content-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(m_arrAttachment, Base64FormattingOptions.InsertLineBreaks) + "\r\n--b1--\r\n";
        }

        /// <summary>A store folder holding Inbox.dbx (two mails) and, in its subfolder Archive, Sent.dbx (a mail with an attachment).</summary>
        private string WriteStore()
        {
            string strStore = Path.Combine(m_strRoot, "Store");
            // Creating Archive also creates Store, the folder the mailbox is named after.
            Directory.CreateDirectory(Path.Combine(strStore, "Archive"));
            WriteDbx(Path.Combine(strStore, "Inbox.dbx"), FIRST_BLOCK,
                NewMail("Alice Example <alice@example.com>", "Bob <bob@example.com>", "First", "One"),
                NewMail("Eve <eve@example.com>", "bob@example.com, Ann <ann@example.com>", "Second", "Two"));
            WriteDbx(Path.Combine(strStore, "Archive", "Sent.dbx"), FIRST_BLOCK, NewMailWithAttachment());
            return strStore;
        }

        public void Dispose()
        {
            try
            {
                // Deleting the root also removes the reader's Work folder and any saved state.
                Directory.Delete(m_strRoot, true);
            }
            catch (IOException)
            {
            }
        }
        #endregion

        #region Reader
        /// <summary>Reaches the window's reader loader and its load path.</summary>
        private class View : OutlookStyleUIView
        {
            /// <summary>
            /// A static pass-through to the window's own reader factory.
            /// </summary>
            public static IReader Create(string p_strSource, string p_strWorkFolder, string p_strType)
            {
                return CreateReader(p_strSource, p_strWorkFolder, p_strType);
            }

            public IReader Load(string p_strSource, string p_strWorkFolder)
            {
                // Uses the same hierarchy option and DBX type as Scan in this class.
                return LoadStore(p_strSource, p_strWorkFolder, new ScanParams { m_bMaintainFolderHiearchy = true }, "DBX");
            }

            /// <summary>
            /// Gives the tests access to the window's folder tree, its mail list and its
            /// folder-listing step.
            /// </summary>
            public TreeView Tree { get { return tvFolderList; } }
            public ListView Mails { get { return lvMails; } }
            public void List(TreeNode p_objNode) { ListFolderMails(p_objNode); }
        }

        private static GetParams LoadParams()
        {
            // The same parameters serve both listing a folder's items and fetching one mail.
            return new GetParams { EnumMode = Mode.LOAD_DATA, AttachFilter = new AttachFilterOptions(), IsLoaded = true };
        }

        /// <summary>Scans the store and returns the reader with the folders it raised, by name.</summary>
        private IReader Scan(string p_strSource, out Mailbox p_objMailbox, out Dictionary<string, Folder> p_dicFolders)
        {
            // All readers of a test share the Work folder under the root.
            IReader objReader = View.Create(p_strSource, Path.Combine(m_strRoot, "Work"), "DBX");
            Mailbox objMailbox = null;
            Dictionary<string, Folder> dicFolders = new Dictionary<string, Folder>();
            // The handlers are attached before Scan, because the mailbox and folder events are
            // raised while the scan runs.
            objReader.eGetMailbox += m => objMailbox = m;
            // Dictionary.Add throws if the reader raises the same folder name twice.
            objReader.eGetFolder += f => dicFolders.Add(f.m_strFolderName, f);
            Assert.True(objReader.Scan(new ScanParams { m_bMaintainFolderHiearchy = true }));
            p_objMailbox = objMailbox;
            p_dicFolders = dicFolders;
            return objReader;
        }

        private static List<Mail> GetMails(IReader p_objReader, Folder p_objFolder)
        {
            List<Mail> lstMails = new List<Mail>();
            // The handler is attached only for this call, so mails raised by any later request are
            // not collected.
            p_objReader.eGetMail += lstMails.Add;
            ((IReader2)p_objReader).GetFolderItems(LoadParams(), p_objFolder.m_objFolderID);
            // A method group converts to an equal delegate, so this removes the handler added
            // above.
            p_objReader.eGetMail -= lstMails.Add;
            return lstMails;
        }
        #endregion

        [Fact]
        public void ScanFindsTheMailboxAndItsFoldersInTheirHierarchy()
        {
            Mailbox objMailbox;
            Dictionary<string, Folder> dicFolders;
            Scan(WriteStore(), out objMailbox, out dicFolders);

            Assert.Equal("Store", objMailbox.m_strMailboxName);
            // Three folder events: Archive for the subfolder itself, and Inbox and Sent for the
            // two files, each named without its .dbx extension.
            Assert.Equal(new[] { "Archive", "Inbox", "Sent" }, dicFolders.Keys.OrderBy(k => k));
            Assert.Equal(objMailbox.m_objMailboxID.m_strMailboxID, dicFolders["Inbox"].m_parentFolderID);
            // Sent's parent is Archive's folder id, not the mailbox.
            Assert.Equal(dicFolders["Archive"].m_objFolderID.m_strFolderID, dicFolders["Sent"].m_parentFolderID);
        }

        [Fact]
        public void FolderMailsComeWithTheirSenderRecipientsAndSubject()
        {
            Mailbox objMailbox;
            Dictionary<string, Folder> dicFolders;
            IReader objReader = Scan(WriteStore(), out objMailbox, out dicFolders);

            // Sorted by subject, so the test does not depend on the order in which the reader
            // raises the mails.
            List<Mail> lstMails = GetMails(objReader, dicFolders["Inbox"]).OrderBy(m => m.Subject).ToList();

            Assert.Equal(new[] { "First", "Second" }, lstMails.Select(m => m.Subject));
            Assert.Equal("Alice Example", lstMails[0].SenderName);
            Assert.Equal("alice@example.com", lstMails[0].SenderEmailAddress);
            // To is matched as a substring, since it may hold a display name as well.
            Assert.Contains("bob@example.com", lstMails[0].To);
            Assert.Equal("eve@example.com", lstMails[1].SenderEmailAddress);
            Assert.Contains("ann@example.com", lstMails[1].To);
            Assert.Equal("One", lstMails[0].Body.Trim());
        }

        [Fact]
        public void GetMailAnswersTheMailAskedFor()
        {
            Mailbox objMailbox;
            Dictionary<string, Folder> dicFolders;
            IReader objReader = Scan(WriteStore(), out objMailbox, out dicFolders);
            List<Mail> lstMails = GetMails(objReader, dicFolders["Inbox"]);

            foreach (Mail objMail in lstMails)
                Assert.Equal(objMail.Subject, ((IReader2)objReader).GetMail(LoadParams(), objMail.m_objMailID).Subject);
        }

        [Fact]
        public void AMailOfSeveralBlocksAcrossTheReadChunkBoundaryComesBackWhole()
        {
            // Sixty lines of over 20 characters each make a mail of several 512-byte blocks.
            string strBody = string.Join("\r\n", Enumerable.Range(0, 60).Select(i => "Line " + i + " of a long mail"));
            string strFile = Path.Combine(m_strRoot, "Long.dbx");
            Directory.CreateDirectory(m_strRoot);
            // The second block's header starts where the reader's second chunk starts.
            WriteDbx(strFile, CHUNK_START - BLOCK, NewMail("a@example.com", "b@example.com", "Long", strBody));
            Mailbox objMailbox;
            Dictionary<string, Folder> dicFolders;
            IReader objReader = Scan(strFile, out objMailbox, out dicFolders);

            Mail objMail = Assert.Single(GetMails(objReader, dicFolders["Long"]));

            Assert.Equal("Long", objMail.Subject);
            // Line endings are made uniform and trailing whitespace is trimmed before the
            // comparison.
            Assert.Equal(strBody.Replace("\r\n", "\n"), objMail.Body.Replace("\r\n", "\n").TrimEnd());
        }

        [Fact]
        public void AMailWhoseLastFoundBlockPointsOnIsNotListed()
        {
            string strFile = Path.Combine(m_strRoot, "Cut.dbx");
            Directory.CreateDirectory(m_strRoot);
            // The headers plus the 1700 body characters come to more than three blocks of 512, so
            // the mail takes four blocks.
            WriteDbx(strFile, FIRST_BLOCK, NewMail("a@example.com", "b@example.com", "Cut", new string('x', 1700)));
            // The fourth and last block's header is lost, so the chain ends at a third block that still points on.
            using (FileStream objStream = File.OpenWrite(strFile))
            {
                // FIRST_BLOCK + 3 * BLOCK is the offset of the fourth block.
                objStream.Position = FIRST_BLOCK + 3 * BLOCK;
                objStream.Write(new byte[16], 0, 16);
            }
            Mailbox objMailbox;
            Dictionary<string, Folder> dicFolders;
            IReader objReader = Scan(strFile, out objMailbox, out dicFolders);

            Assert.Empty(GetMails(objReader, dicFolders["Cut"]));
        }

        [Fact]
        public void AMailPastTheDemoCacheIsAnsweredByItsId()
        {
            string strFile = Path.Combine(m_strRoot, "Many.dbx");
            Directory.CreateDirectory(m_strRoot);
            // 26 mails, one more than the 25 the demo scan keeps.
            WriteDbx(strFile, FIRST_BLOCK, Enumerable.Range(0, 26).Select(i => NewMail("a@example.com", "b@example.com", "Mail " + i, "Body")).ToArray());
            IReader objReader = View.Create(strFile, Path.Combine(m_strRoot, "Work"), "DBX");
            Folder objFolder = null;
            objReader.eGetFolder += f => objFolder = f;
            // The demo flag is set here, unlike in Scan.
            Assert.True(objReader.Scan(new ScanParams { m_bMaintainFolderHiearchy = true, m_blIsDemoVersion = true }));

            // Only the first 25 mails are kept; the last is read again from the store.
            Mail objLast = GetMails(objReader, objFolder).Last();

            // Uses IReader's one-argument GetMail, not the IReader2 form.
            Assert.Equal(objLast.Subject, objReader.GetMail(objLast.m_objMailID).Subject);
        }

        [Fact]
        public void AReaderResumedFromItsSavedStateKeepsItsIdAndFolders()
        {
            string strStore = WriteStore();
            string strWork = Path.Combine(m_strRoot, "Work");
            IReader objReader = View.Create(strStore, strWork, "DBX");
            Mailbox objMailbox = null;
            objReader.eGetMailbox += m => objMailbox = m;
            Assert.True(objReader.Scan(new ScanParams { m_bMaintainFolderHiearchy = true }));
            List<Folder> lstFolders = new List<Folder>();
            // The handler is attached after the scan, so only the folders raised by GetAllFolders
            // are collected.
            objReader.eGetFolder += lstFolders.Add;
            objReader.GetAllFolders(objMailbox.m_objMailboxID);
            // GetAllFolders on the mailbox raises only its top folder, Archive.
            Assert.Equal(new[] { "Archive" }, lstFolders.Select(f => f.m_strFolderName));
            string strState = Path.Combine(m_strRoot, "State.dat");
            // The reader's state is saved so a second reader can be built from it.
            Assert.True(objReader.Serialize(strState));

            // The second reader is built from the same concrete type, using the source, work
            // folder and state file.
            IReader objResumed = (IReader)Activator.CreateInstance(objReader.GetType(),
                new DeSerialiseParams { m_strSourcePath = strStore, m_strDestinationPath = strWork, m_strDeserialiseFilePath = strState },
                "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}");

            // The resumed reader must report the same reader GUID as the one that saved its state.
            Assert.Equal(objReader.GetReaderGuid(), objResumed.GetReaderGuid());
        }

        [Fact]
        public void ProgressRisesWhileAFileOfSeveralReadChunksIsScanned()
        {
            string strFile = Path.Combine(m_strRoot, "Big.dbx");
            Directory.CreateDirectory(m_strRoot);
            // The mail starts at 99984 * 2 = 199968, so the scan needs three chunk reads to reach
            // it.
            WriteDbx(strFile, CHUNK_START * 2, NewMail("a@example.com", "b@example.com", "Big", "Body"));
            Mailbox objMailbox;
            Dictionary<string, Folder> dicFolders;
            IReader objReader = Scan(strFile, out objMailbox, out dicFolders);
            List<int> lstPercentages = new List<int>();
            // Subscribed after Scan, so only the percentages reported while the mail list is read
            // are collected.
            objReader.eGetPercentage += lstPercentages.Add;

            GetMails(objReader, dicFolders["Big"]);

            // The scan of the file's bytes reports its own share, before the mails are linked (25 on).
            Assert.True(lstPercentages.Count(p => p < 25) >= 2, string.Join(",", lstPercentages));
            // The reported values must never go down.
            Assert.Equal(lstPercentages.OrderBy(p => p), lstPercentages);
            Assert.Equal(100, lstPercentages.Last());
        }

        [Fact]
        public void AnAttachmentIsReadWithItsBytes()
        {
            Mailbox objMailbox;
            Dictionary<string, Folder> dicFolders;
            IReader objReader = Scan(WriteStore(), out objMailbox, out dicFolders);
            Mail objMail = Assert.Single(GetMails(objReader, dicFolders["Sent"]));

            Attachment objListed = Assert.Single(objMail.Attachments);
            // The attachment is fetched again by the id listed with its mail.
            Attachment objRead = objReader.GetAttachment(objListed.Attachment_ID);

            Assert.Equal("data.bin", objRead.FileName);
            Assert.Equal(m_arrAttachment, objRead.AsArray);
            // Both the listed attachment and the fetched one must hold all 700 original bytes.
            Assert.Equal(m_arrAttachment, objListed.AsArray);
        }

        [Fact]
        public void TheWindowLoadsTheStoreIntoTheFolderListAndListsAFoldersMails()
        {
            using (View objView = new View())
            {
                // Load must return a reader and fill the window's folder tree.
                Assert.NotNull(objView.Load(WriteStore(), Path.Combine(m_strRoot, "Work")));

                TreeNode objMailbox = Assert.Single(objView.Tree.Nodes.Cast<TreeNode>());
                Assert.Equal("Store", objMailbox.Text);
                Assert.Equal(new[] { "Archive", "Inbox" }, objMailbox.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                // Sent appears as the only child of Archive, keeping the folders on disk as the
                // tree's hierarchy.
                Assert.Equal("Sent", Assert.Single(objMailbox.Nodes.Cast<TreeNode>().First(n => n.Text == "Archive").Nodes.Cast<TreeNode>()).Text);
                objView.List(objMailbox.Nodes.Cast<TreeNode>().First(n => n.Text == "Inbox"));
                // Each item in the mail list shows the sender's name.
                Assert.Equal(new[] { "Alice Example", "Eve" }, objView.Mails.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
            }
        }
    }
}
