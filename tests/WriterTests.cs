/*
 * Exercises the JSON, mbox and vCard writer plug-ins as the program loads them, through
 * IWriterFactory on an assembly file in the base directory, and the main window's export of a
 * generated .dbx store. Each writer is created on a per-test root, wired to record success,
 * failure and drive-full reports into the shared lists and counter, and given an Inbox folder
 * before any item is added. Items go in as CreateParams aimed at that Inbox, and the files written
 * are read back and compared. The full-drive tests mount a 64 KB tmpfs over the Inbox and return
 * early where mounting fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using CreateParams = TORTEZA.Writer.CreateParams;
using ExportModule;
using SysFrame.Tools.OutlookComponent;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace EDB_Recovery.Tests
{
    /// <summary>
    /// The writer plug-ins (JSON, mbox, vCard), each created through the IWriterFactory found in its
    /// assembly beside the program, as the program creates it. The JSON writer builds its paths with
    /// '\', so under Mono these run with MONO_IOMAP=all.
    /// </summary>
    public class WriterTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, named with a dashless GUID; Dispose deletes it
        /// together with everything the writers made.
        /// </summary>
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "edb-writer-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by the writers' success and failure events in call order, so tests can check
        /// which items were reported and with what details.
        /// </summary>
        private readonly List<ItemInfo> m_lstSaved = new List<ItemInfo>(), m_lstFailed = new List<ItemInfo>();
        /// <summary>
        /// Counts drive-full events; in both full-drive tests one oversized item raises it twice.
        /// </summary>
        private int m_iDriveFull;

        public void Dispose()
        {
            if (Directory.Exists(m_strRoot))
                Directory.Delete(m_strRoot, true);
        }

        /// <summary>
        /// Loads the writer assembly by file name from the base directory and creates a writer
        /// rooted at m_strRoot. DiskFullContinue and the three report handlers are set before any
        /// item is added, and the Inbox folder is added and asserted made, since Item aims every
        /// item into it.
        /// </summary>
        private IWriter Create(string p_strAssembly)
        {
            IWriter objWriter = IWriterFactory.GetFactory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p_strAssembly))
                .CreateInstance(new CreateWriterParams { p_strPath = m_strRoot });
            objWriter.DiskFullContinue = true;
            objWriter.OnExportSuccess += m_lstSaved.Add;
            objWriter.OnExportFailure += m_lstFailed.Add;
            objWriter.OnExportDriveFull += () => m_iDriveFull++;
            Assert.True(objWriter.AddFolder(new Folder { m_folderPath = "Inbox" }));
            return objWriter;
        }

        /// <summary>
        /// Wraps an item for AddItem: the Inbox as destination, the file name without extension, a
        /// temp folder under the root, and whether the JSON writer gathers the folder's items into
        /// one file.
        /// </summary>
        private CreateParams Item(GenericMessageItem p_objItem, string p_strName, bool p_bSingleFile = false)
        {
            return new CreateParams
            {
                objGenericMsgItem = p_objItem,
                DestinationFolderPath = Path.Combine(m_strRoot, "Inbox"),
                DestinationFileNameWithoutExtension = p_strName,
                TempStorageFolderPath = Path.Combine(m_strRoot, "temp"),
                ExportIntoSingleJSON = p_bSingleFile
            };
        }

        /// <summary>
        /// A mail with a fixed sender, recipient, importance 2 and a fixed UTC sent time; its
        /// MailID carries reader1, which the success reports are expected to echo as ReaderID.
        /// </summary>
        private static Mail Mail(string p_strSubject, string p_strBody, params Attachment[] p_arrAttachments)
        {
            return new Mail
            {
                Subject = p_strSubject,
                SenderName = "Ann",
                SenderEmailAddress = "ann@example.org",
                To = "bob@example.org",
                SentOn = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc),
                Importance = 2,
                Body = p_strBody,
                Attachments = p_arrAttachments.ToList(),
                m_objMailID = new MailID("reader1", "box1", "folder1", p_strSubject)
            };
        }

        private static Dictionary<string, object> ReadJson(string p_strPath)
        {
            // JavaScriptSerializer returns a JSON object as a Dictionary<string, object>, so keys
            // such as "Subject:" can be looked up directly; a top level that is not an object
            // would fail the cast.
            return (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(File.ReadAllText(p_strPath));
        }

        [Fact]
        public void JsonWritesEachItemToItsFileWithAttachmentsBeside()
        {
            IWriter objWriter = Create("JSONWriter.dll");
            Attachment objAttachment = new Attachment { FileName = "a.txt", Extension = ".txt", AsArray = new byte[] { 65, 66 } };

            // An attachment without a name is passed over, not the ones after it.
            Assert.True(objWriter.AddItem(null, Item(Mail("Hi \"there\"", "line1\r\nline2", new Attachment { FileName = "", AsArray = new byte[] { 67 } }, objAttachment), "mail1")));
            Assert.True(objWriter.AddItem(null, Item(new ContactItem { Subject = "Ann Lee", SenderEmailAddress = "ann@example.org", Contact_ID = new ContactID() }, "contact1")));
            Assert.True(objWriter.AddItem(null, Item(new TaskItem { Subject = "Call", Priority = 2, Body = "soon", Task_ID = new TaskID() }, "task1")));

            string strInbox = Path.Combine(m_strRoot, "Inbox");
            Dictionary<string, object> objMail = ReadJson(Path.Combine(strInbox, "mail1.json"));
            Assert.Equal("Ann <ann@example.org>", objMail["From:"]);
            Assert.Equal("Hi \"there\"", objMail["Subject:"]);
            // Importance 2 is written as High, and the task's Priority 2 below likewise.
            Assert.Equal("High", objMail["Importance:"]);
            Assert.Equal("a.txt", objMail["Attachments:"]);
            // The body's CRLF comes back as a bare LF.
            Assert.Equal("line1\nline2", objMail["Body:"]);
            // The attachment's two bytes land in a.txt inside a folder named after the item's file
            // name, beside mail1.json.
            Assert.Equal("AB", File.ReadAllText(Path.Combine(strInbox, "mail1", "a.txt")));
            Assert.Equal("Ann Lee", ReadJson(Path.Combine(strInbox, "contact1.json"))["Subject:"]);
            Dictionary<string, object> objTask = ReadJson(Path.Combine(strInbox, "task1.json"));
            Assert.Equal("High", objTask["Priority:"]);
            Assert.Equal("soon", objTask["Body:"]);

            // The report of the mail names the saved file and the reader.
            Assert.Equal(new[] { ItemType.Mail, ItemType.Contact, ItemType.Task }, m_lstSaved.Select(i => i.Type).ToArray());
            // The reported path is turned to the platform separator before it is compared with
            // Path.Combine's result.
            Assert.Equal(Path.Combine(strInbox, "mail1.json"), m_lstSaved[0].SavedFilePath.Replace('\\', Path.DirectorySeparatorChar));
            Assert.Equal("reader1", m_lstSaved[0].ReaderID);
            Assert.Empty(m_lstFailed);
        }

        [Fact]
        public void JsonSingleFileHoldsOneArrayPerFolder()
        {
            IWriter objWriter = Create("JSONWriter.dll");
            // With ExportIntoSingleJSON set, each item is appended to one array in Inbox.json
            // rather than written to a file of its own.
            Assert.True(objWriter.AddItem(null, Item(Mail("first", "a", new Attachment { FileName = "a.txt", AsArray = new byte[] { 77 } }), "m1", true)));
            Assert.True(objWriter.AddItem(null, Item(Mail("second", "b"), "m2", true)));
            // A destination folder given with a trailing '\' names the same array.
            CreateParams objNote = Item(new NoteItem { Subject = "note", Note_ID = new NoteID(), Attachments = new List<Attachment> { new Attachment { FileName = "a.txt", AsArray = new byte[] { 78 } } } }, "n1", true), objTask = Item(new TaskItem { Subject = "task", Task_ID = new TaskID() }, "t1", true);
            objNote.DestinationFolderPath += "\\";
            objTask.DestinationFolderPath += "\\";
            Assert.True(objWriter.AddItem(null, objNote));
            Assert.True(objWriter.AddItem(null, objTask));

            string strInbox = Path.Combine(m_strRoot, "Inbox");
            // Only Inbox.json is a file in Inbox; the attachments sit in the Inbox subfolder,
            // which GetFiles does not list.
            Assert.Equal(new[] { "Inbox.json" }, Directory.GetFiles(strInbox).Select(Path.GetFileName));
            object[] arrItems = (object[])new JavaScriptSerializer().DeserializeObject(File.ReadAllText(Path.Combine(strInbox, "Inbox.json")));
            Assert.Equal(new[] { "first", "second", "note", "task" }, arrItems.Select(o => ((Dictionary<string, object>)o)["Subject:"]));
            // The items share one attachment folder, where a taken name is kept as name(n).
            Assert.Equal(new[] { "M", "N" }, new[] { "a.txt", "a(1).txt" }.Select(f => File.ReadAllText(Path.Combine(strInbox, "Inbox", f))));
        }

        [Fact]
        public void JsonRefusesUnknownItemsAndAWriterWithoutParameters()
        {
            IWriter objWriter = Create("JSONWriter.dll");
            // Unknown kinds and a missing item are refused without a report.
            Assert.False(objWriter.AddItem(null, Item(new DistListItem(), "d")));
            Assert.False(objWriter.AddItem(null, null));
            Assert.Empty(m_lstSaved.Concat(m_lstFailed));
            Assert.Empty(Directory.GetFiles(Path.Combine(m_strRoot, "Inbox")));
            // A folder too long to be made is not reported as made.
            Assert.False(objWriter.AddFolder(new Folder { m_folderPath = new string('f', 240) }));
            // Creating an instance without parameters answers null instead of a writer.
            Assert.Null(IWriterFactory.GetFactory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JSONWriter.dll")).CreateInstance(null));
        }

        [Fact]
        public void JsonReportsAFullDrive()
        {
            IWriter objWriter = Create("JSONWriter.dll");
            string strInbox = Path.Combine(m_strRoot, "Inbox");
            // mount needs root and tmpfs support; a nonzero exit or a failed start ends the test
            // early, so there it passes without checking anything.
            if (Run("mount", "-t tmpfs -o size=64k tmpfs " + strInbox) != 0)
                return;
            try
            {
                // The 200000-character body cannot fit in 64 KB, so AddItem fails, the drive-full
                // event fires twice and the mail is reported once as failed.
                Assert.False(objWriter.AddItem(null, Item(Mail("big", new string('x', 200000)), "m")));
                Assert.Equal(2, m_iDriveFull);
                Assert.Equal("big", m_lstFailed.Single().Subject);
            }
            finally
            {
                // Unmounting in finally restores the Inbox even when an assertion throws, so
                // Dispose can delete the root.
                Run("umount", strInbox);
            }
        }

        [Fact]
        public void MboxHoldsEachFoldersMailsWithFromLinesQuoted()
        {
            IWriter objWriter = Create("TORTEZA.MboxWriter.dll");
            string strEml = Path.Combine(m_strRoot, "kept.eml");
            // An EML file with one body line starting with From and one already quoted as >From,
            // so quoting can be checked on both.
            File.WriteAllText(strEml, "From: x@example.org\r\nSubject: kept\r\n\r\nFrom the reader\r\n>From quoted\r\n");
            Mail objKept = Mail("kept", null);
            // The mbox writer copies the message from this EML file, as the quoted lines checked
            // below show; the Mail's own body is null.
            objKept.m_strEMLFilePath = strEml;

            Assert.True(objWriter.AddItem(null, Item(objKept, "kept")));
            Assert.True(objWriter.AddItem(null, Item(Mail("built", "From me\nbye"), "built")));
            Assert.False(objWriter.AddItem(null, Item(new ContactItem(), "c")));

            string strMbox = Path.Combine(m_strRoot, "Inbox", "Inbox.mbox");
            string[] arrLines = File.ReadAllText(strMbox).Split('\n');
            // Each mail gets a separator line of the sender address and an asctime-style date with
            // the day padded to two places; only these two lines start with "From " because body
            // lines were quoted.
            Assert.Equal(new[] { "From ann@example.org Thu Jan  2 03:04:05 2020", "From ann@example.org Thu Jan  2 03:04:05 2020" }, arrLines.Where(l => l.StartsWith("From ")));
            Assert.Contains(">From the reader", arrLines);
            // A line already quoted gains one more '>', so >From becomes >>From.
            Assert.Contains(">>From quoted", arrLines);
            Assert.Contains(">From me", arrLines);
            Assert.Contains("Subject: built", arrLines);
            // The whole mbox uses LF line ends, so the CRLF lines of the EML file and the headers
            // are converted.
            Assert.DoesNotContain(File.ReadAllText(strMbox), "\r");
            // Both successes report the one mbox file as their saved path.
            Assert.Equal(new[] { strMbox, strMbox }, m_lstSaved.Select(i => i.SavedFilePath));
            Assert.Equal("reader1", m_lstSaved[0].ReaderID);
        }

        [Fact]
        public void MboxReportsAFullDriveAndLeavesNoHalfMail()
        {
            IWriter objWriter = Create("TORTEZA.MboxWriter.dll");
            // A 64 KB file system stands for a full drive where one can be mounted (root under Linux).
            string strInbox = Path.Combine(m_strRoot, "Inbox");
            if (Run("mount", "-t tmpfs -o size=64k tmpfs " + strInbox) != 0)
                return;
            try
            {
                Assert.True(objWriter.AddItem(null, Item(Mail("small", "b"), "m1")));
                // The length after the small mail; it must be unchanged after the big mail fails,
                // showing no partial message is left in the file.
                long lLength = new FileInfo(Path.Combine(strInbox, "Inbox.mbox")).Length;
                Assert.False(objWriter.AddItem(null, Item(Mail("big", new string('x', 200000)), "m2")));
                Assert.Equal(2, m_iDriveFull);
                Assert.Equal("big", m_lstFailed.Single().Subject);
                Assert.Equal(lLength, new FileInfo(Path.Combine(strInbox, "Inbox.mbox")).Length);
            }
            finally
            {
                Run("umount", strInbox);
            }
        }

        [Fact]
        public void VcardWritesEachContactToItsFile()
        {
            IWriter objWriter = Create("TORTEZA.VcardWriter.dll");
            List<ExportFileInfo> lstRenamed = new List<ExportFileInfo>();
            objWriter.onExportFileNameChanged += lstRenamed.Add;
            // The comma in the name and the newline in the body test vCard escaping: FN gets \,
            // and NOTE gets \n.
            ContactItem objContact = new ContactItem { Subject = "Lee, Ann", SenderEmailAddress = "ann@example.org", Body = "line1\nline2", Contact_ID = new ContactID() };

            Assert.True(objWriter.AddItem(null, Item(objContact, "Ann")));
            // Adding the same contact under the same name again makes the writer choose Ann(1).vcf
            // and raise onExportFileNameChanged.
            Assert.True(objWriter.AddItem(null, Item(objContact, "Ann")));
            // A mail is refused by the vCard writer.
            Assert.False(objWriter.AddItem(null, Item(Mail("s", "b"), "m")));

            string strInbox = Path.Combine(m_strRoot, "Inbox");
            // vCard lines end in CRLF, so splitting on it leaves an empty last element and
            // END:VCARD is second from last.
            string[] arrLines = File.ReadAllText(Path.Combine(strInbox, "Ann.vcf")).Split(new[] { "\r\n" }, StringSplitOptions.None);
            Assert.Equal("BEGIN:VCARD", arrLines[0]);
            Assert.Contains("FN:Lee\\, Ann", arrLines);
            Assert.Contains("EMAIL;TYPE=INTERNET:ann@example.org", arrLines);
            Assert.Contains("NOTE:line1\\nline2", arrLines);
            Assert.Equal("END:VCARD", arrLines[arrLines.Length - 2]);
            Assert.True(File.Exists(Path.Combine(strInbox, "Ann(1).vcf")));
            // Only the second save is flagged as renamed.
            Assert.Equal(new[] { false, true }, m_lstSaved.Select(i => i.FileNameChanged));
            Assert.Equal(Path.Combine(strInbox, "Ann(1).vcf"), lstRenamed.Single().ChangedFileName);
        }

        /// <summary>
        /// Runs a command directly, without the shell, waits for it and answers its exit code; a
        /// failure to start, such as a missing command, gives -1.
        /// </summary>
        private static int Run(string p_strCommand, string p_strArguments)
        {
            try
            {
                using (System.Diagnostics.Process objProcess = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(p_strCommand, p_strArguments) { UseShellExecute = false, RedirectStandardError = true }))
                {
                    objProcess.WaitForExit();
                    return objProcess.ExitCode;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Export from the main window: a .dbx store opened as the window opens it, its folders written by
    /// the writer of the chosen type with the date filter of the export options. Needs a display (Xvfb).
    /// </summary>
    public class ExportWindowTests : IDisposable
    {
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "edb-export-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Reaches the window's load, export and status members so the test can drive an export
        /// without clicking through the UI.
        /// </summary>
        private class View : OutlookStyleUIView
        {
            public void Load(string p_strSource, string p_strWorkFolder)
            {
                LoadStore(p_strSource, p_strWorkFolder, new ScanParams { m_bMaintainFolderHiearchy = true }, "DBX");
            }

            public int Export(string p_strType, string p_strDestination)
            {
                // Selecting the first root node makes the export take the whole store, Inbox and
                // Archive/Sent alike.
                tvFolderList.SelectedNode = tvFolderList.Nodes[0];
                return ExportFolders(p_strType, p_strDestination, GetSelectedFolderNodes());
            }

            public string Status { get { return lblStatus.Text; } }
        }

        /// <summary>
        /// The date filter lives in shared static settings; it is reset here so it does not carry
        /// into other tests.
        /// </summary>
        public void Dispose()
        {
            Settings.GeneralSettings.m_bApplyDateFilter = false;
            Settings.GeneralSettings.FromDateRange.Clear();
            Settings.GeneralSettings.ToDateRange.Clear();
            if (Directory.Exists(m_strRoot))
                Directory.Delete(m_strRoot, true);
        }

        /// <summary>A .dbx store as the reader reads it: the signature, then from 0x10000 each mail as a chain of 528-byte blocks.</summary>
        private static void WriteDbx(string p_strPath, params string[] p_arrMails)
        {
            using (BinaryWriter objWriter = new BinaryWriter(File.Create(p_strPath)))
            {
                // The eight signature bytes at offset 0, written as given.
                objWriter.Write(new byte[] { 0xCF, 0xAD, 0x12, 0xFE, 0xC5, 0xFD, 0x74, 0x6F });
                int iPos = 0x10000;
                foreach (byte[] arrMail in p_arrMails.Select(m => Encoding.ASCII.GetBytes(m)))
                {
                    // Each block is a 16-byte header of four ints (its own position, 512, data
                    // length, next block or 0) then up to 512 data bytes, 528 bytes per slot, and
                    // all mails' blocks run back to back from 0x10000. For example, a 700-byte
                    // mail takes a block at 0x10000 with length 512 and next 0x10210, then one at
                    // 0x10210 with length 188 and next 0.
                    for (int i = 0; i < arrMail.Length; i += 512, iPos += 528)
                    {
                        int iLength = Math.Min(512, arrMail.Length - i);
                        objWriter.Seek(iPos, SeekOrigin.Begin);
                        objWriter.Write(new[] { iPos, 512, iLength, i + 512 < arrMail.Length ? iPos + 528 : 0 }.SelectMany(BitConverter.GetBytes).ToArray());
                        objWriter.Write(arrMail, i, iLength);
                    }
                }
                // After the loop iPos is the next free slot; a zero int written one slot beyond it
                // extends the file past the last written block.
                objWriter.Seek(iPos + 528, SeekOrigin.Begin);
                objWriter.Write(0);
            }
        }

        /// <summary>
        /// The body's first line starts with From, so the mbox export can be checked for quoting.
        /// </summary>
        private static string NewMail(string p_strSubject, string p_strDate)
        {
            return "From: Ann <ann@example.org>\r\nTo: bob@example.org\r\nSubject: " + p_strSubject + "\r\nDate: " + p_strDate
                + "\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\nFrom the store\r\n";
        }

        [Fact]
        public void ExportWritesTheSelectedFoldersMailsInTheDateRanges()
        {
            string strStore = Path.Combine(m_strRoot, "Store");
            Directory.CreateDirectory(Path.Combine(strStore, "Archive"));
            // Inbox holds an Old and a New mail and Archive/Sent.dbx one more; the date range set
            // below keeps only New and Sent, which is why two items are exported.
            WriteDbx(Path.Combine(strStore, "Inbox.dbx"), NewMail("Old", "Mon, 2 Jan 2023 10:00:00 +0000"), NewMail("New", "Tue, 5 Mar 2024 09:30:00 +0000"));
            WriteDbx(Path.Combine(strStore, "Archive", "Sent.dbx"), NewMail("Sent", "Wed, 6 Mar 2024 09:30:00 +0000"));
            Settings.GeneralSettings.m_bApplyDateFilter = true;
            Settings.GeneralSettings.FromDateRange.Add(new DateTime(2024, 1, 1));
            Settings.GeneralSettings.ToDateRange.Add(new DateTime(2024, 12, 31));
            string strOut = Path.Combine(m_strRoot, "Out");
            using (View objView = new View())
            {
                objView.Load(strStore, Path.Combine(m_strRoot, "Work"));

                Assert.Equal(2, objView.Export("JSON", strOut));
                Assert.Equal("JSON export to " + strOut + ": 2 of 2 items written", objView.Status);
                // Paths are cut to be relative to Out/Store by skipping strOut plus the seven
                // characters of separator, "Store" and separator; the hierarchy is kept, each .dbx
                // file becoming a folder of its own name.
                Assert.Equal(new[] { "Archive/Sent/Sent.json", "Inbox/New.json" },
                    Directory.GetFiles(Path.Combine(strOut, "Store"), "*", SearchOption.AllDirectories).Select(f => f.Substring(strOut.Length + 7).Replace('\\', '/')).OrderBy(f => f));

                Assert.Equal(2, objView.Export("MBOX", strOut));
                Assert.Contains(">From the store", File.ReadAllText(Path.Combine(strOut, "Store", "Inbox", "Inbox.mbox")));
                // vCard holds no mails, so nothing is written and the status names both items as
                // of a kind it does not hold.
                Assert.Equal(0, objView.Export("vCard", strOut));
                Assert.EndsWith("2 of a kind vCard does not hold", objView.Status);
                // An unknown export type answers -1.
                Assert.Equal(-1, objView.Export("PDF", strOut));
            }
        }
    }
}
