using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysFramework.Tools;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace SysFrame.Tools.OutlookComponent
{
    /// <summary>
    /// Opening a store: the reader of the store's type scans it into the folder list, a selected folder
    /// lists its mails, and a selected mail is shown in the preview pane with its attachments.
    /// </summary>
    public partial class OutlookStyleUIView
    {
        #region Constants
        /// <summary>The key the readers' constructors check.</summary>
        private const string READER_KEY = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
        private const string SCAN_RESULT_FILE = "ScanResult.dat";
        /// <summary>The store types the program has readers for: type, open-dialog filter, reader assembly in the program's folder.</summary>
        private static readonly string[][] m_arrStoreTypes =
        {
            new[] { "EDB", "Exchange database (*.edb)|*.edb", "TORTEZA.EDBReader.dll" },
            new[] { "DBX", "Outlook Express store (*.dbx)|*.dbx", "TORTEZA.DBXReader.dll" }
        };
        #endregion

        #region Declarations
        /// <summary>The reader created for each opened store.</summary>
        protected readonly List<IReader> m_lstReaders = new List<IReader>();
        /// <summary>The Folder of each folder node of tvFolderList.</summary>
        protected readonly Dictionary<TreeNode, Folder> m_dicNodeFolders = new Dictionary<TreeNode, Folder>();
        /// <summary>The reader of each mailbox and folder node of tvFolderList.</summary>
        protected readonly Dictionary<TreeNode, IReader> m_dicNodeReaders = new Dictionary<TreeNode, IReader>();
        /// <summary>The mails of the listed folder, in the order of lvMails.</summary>
        protected readonly List<Mail> m_lstMails = new List<Mail>();

        private List<Mail> m_lstFoundMails;
        private Tarro.Windows.Forms.RichTextBox m_rtbPreview;
        private ListBox m_lstAttachments;
        private Panel m_pnlAttachments;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Creates the reader of the store's type from its assembly in the program's folder; null when
        /// the program holds no reader for that type.
        /// </summary>
        protected static IReader CreateReader(string p_strSourcePath, string p_strWorkFolder, string p_strStoreType)
        {
            string[] arrType = m_arrStoreTypes.FirstOrDefault(t => t[0] == p_strStoreType);
            string strAssemblyPath = arrType == null ? null : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, arrType[2]);
            if (strAssemblyPath == null || !File.Exists(strAssemblyPath))
                return null;
            Type objType = Assembly.LoadFrom(strAssemblyPath).GetTypes().First(t => !t.IsAbstract && typeof(IReader).IsAssignableFrom(t));
            return (IReader)Activator.CreateInstance(objType, p_strSourcePath, p_strWorkFolder, READER_KEY);
        }

        /// <summary>
        /// Scans a store (a store file, or a folder of .dbx files) with the reader of its type, into a
        /// mailbox node of the folder list. The reader writes to p_strWorkFolder. Returns the reader, or
        /// null when the store could not be scanned.
        /// </summary>
        protected IReader LoadStore(string p_strSourcePath, string p_strWorkFolder, ScanParams p_objScanParams, string p_strStoreType)
        {
            IReader objReader = CreateReader(p_strSourcePath, p_strWorkFolder, p_strStoreType);
            if (objReader == null)
                return null;
            InitializeOpenControls();
            Directory.CreateDirectory(p_strWorkFolder);
            TreeNode objMailboxNode = null;
            Dictionary<string, TreeNode> dicNodes = new Dictionary<string, TreeNode>();
            objReader.eGetMailbox += objMailbox =>
            {
                objMailboxNode = tvFolderList.Nodes.Add(objMailbox.m_strMailboxName);
                m_dicNodeReaders[objMailboxNode] = objReader;
                dicNodes[objMailbox.m_objMailboxID.m_strMailboxID] = objMailboxNode;
            };
            objReader.eGetFolder += objFolder =>
            {
                TreeNode objParent;
                if (objFolder.m_parentFolderID == null || !dicNodes.TryGetValue(objFolder.m_parentFolderID, out objParent))
                    objParent = objMailboxNode;
                TreeNode objNode = objParent.Nodes.Add(objFolder.m_strFolderName);
                m_dicNodeFolders[objNode] = objFolder;
                m_dicNodeReaders[objNode] = objReader;
                dicNodes[objFolder.m_objFolderID.m_strFolderID] = objNode;
            };
            objReader.eGetPercentage += ShowProgress;
            objReader.eGetMail += objMail =>
            {
                // A reader in demo mode hands on null for the mails past its limit.
                if (objMail != null && m_lstFoundMails != null)
                    m_lstFoundMails.Add(objMail);
            };
            ShowStartPage(false);
            lblStatus.Text = "Scanning " + p_strSourcePath;
            if (!objReader.Scan(p_objScanParams) || objMailboxNode == null)
            {
                lblStatus.Text = "The store could not be read: " + p_strSourcePath;
                return null;
            }
            if (SaveScanResult)
                objReader.Serialize(Path.Combine(p_strWorkFolder, SCAN_RESULT_FILE));
            m_lstReaders.Add(objReader);
            objMailboxNode.ExpandAll();
            lblStatus.Text = objMailboxNode.Text + ": " + m_dicNodeFolders.Keys.Count(n => m_dicNodeReaders[n] == objReader) + " folders";
            return objReader;
        }

        /// <summary>
        /// The mails of a folder node, read by its reader; none for a mailbox node. For an export, a
        /// reader in demo mode hands on only what its limits allow.
        /// </summary>
        protected List<Mail> GetFolderMails(TreeNode p_objNode, bool p_bExport = false)
        {
            List<Mail> lstMails = new List<Mail>();
            Folder objFolder;
            IReader2 objReader = m_dicNodeReaders.ContainsKey(p_objNode) ? m_dicNodeReaders[p_objNode] as IReader2 : null;
            if (objReader == null || !m_dicNodeFolders.TryGetValue(p_objNode, out objFolder))
                return lstMails;
            GetParams objGetParams = new GetParams();
            objGetParams.EnumMode = Mode.LOAD_DATA;
            objGetParams.AttachFilter = new AttachFilterOptions();
            objGetParams.IsLoaded = true;
            objGetParams.m_blISExportInDemoVersion = p_bExport;
            m_lstFoundMails = lstMails;
            try
            {
                objReader.GetFolderItems(objGetParams, objFolder.m_objFolderID);
            }
            finally
            {
                m_lstFoundMails = null;
            }
            return lstMails;
        }

        /// <summary>
        /// Lists the mails of a folder node in lvMails.
        /// </summary>
        protected void ListFolderMails(TreeNode p_objNode)
        {
            m_lstMails.Clear();
            m_lstMails.AddRange(GetFolderMails(p_objNode));
            lvMails.BeginUpdate();
            lvMails.Items.Clear();
            foreach (Mail objMail in m_lstMails)
                lvMails.Items.Add(NewMailItem(objMail));
            lvMails.EndUpdate();
            ShowMail(null);
            lblStatus.Text = p_objNode.Text + ": " + m_lstMails.Count + " mails";
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A mail's row of lvMails: its sender, subject and date.
        /// </summary>
        private static ListViewItem NewMailItem(Mail p_objMail)
        {
            ListViewItem objItem = new ListViewItem(new[] { string.IsNullOrEmpty(p_objMail.SenderName) ? p_objMail.SenderEmailAddress : p_objMail.SenderName,
                p_objMail.Subject, p_objMail.SentOn == DateTime.MinValue ? string.Empty : p_objMail.SentOn.ToString("g") });
            objItem.Tag = p_objMail;
            return objItem;
        }

        /// <summary>
        /// Asks for the store, then for what Form1's settings require (scan mode, work folder), and loads it.
        /// </summary>
        partial void OpenStore()
        {
            try
            {
                string[] arrFirst = m_arrStoreTypes.FirstOrDefault(t => t[0] == ScanTypeFilter);
                IEnumerable<string[]> lstTypes = m_arrStoreTypes.Where(t => t != arrFirst && File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, t[2])));
                string strSource;
                using (OpenFileDialog dlgOpen = new OpenFileDialog())
                {
                    dlgOpen.Filter = string.Join("|", (arrFirst == null ? lstTypes : new[] { arrFirst }.Concat(lstTypes)).Select(t => t[1]));
                    if (dlgOpen.ShowDialog(this) != DialogResult.OK)
                        return;
                    strSource = dlgOpen.FileName;
                }
                string strType = Path.GetExtension(strSource).TrimStart('.').ToUpperInvariant();
                ScanParams objScanParams = new ScanParams();
                objScanParams.m_bMaintainFolderHiearchy = true;
                objScanParams.m_blIsDemoVersion = Common.IsDemoVersion;
                if (IsScanModeRequired && strType == "DBX")
                {
                    strSource = ChooseScanMode(strSource, objScanParams);
                    if (strSource == null)
                        return;
                }
                string strWorkFolder = Path.Combine(Path.Combine(Path.GetTempPath(), "EDB_Recovery"), Guid.NewGuid().ToString());
                if (IsTmpPathRequired)
                {
                    using (FolderBrowserDialog dlgFolder = new FolderBrowserDialog())
                    {
                        dlgFolder.Description = "Choose the work folder the mails are extracted to";
                        if (dlgFolder.ShowDialog(this) != DialogResult.OK)
                            return;
                        strWorkFolder = dlgFolder.SelectedPath;
                    }
                }
                if (LoadStore(strSource, strWorkFolder, objScanParams, strType) == null)
                    SysUtil.ShowAlert(Text, "The store could not be read: " + strSource, Choice.OK, IconType.Error);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "OpenStore", ex);
            }
        }

        /// <summary>
        /// Offers the scan modes of a .dbx store: the selected file alone, or every .dbx file of its folder
        /// keeping the folder hierarchy, or all of them in one list. Returns the path to scan, null when cancelled.
        /// </summary>
        private string ChooseScanMode(string p_strFile, ScanParams p_objScanParams)
        {
            using (Form frmMode = new Form())
            {
                RadioButton rdbFile = new RadioButton { Text = "Only the selected file", Checked = true, AutoSize = true };
                RadioButton rdbHierarchy = new RadioButton { Text = "All .dbx files of its folder, keeping the folder hierarchy", AutoSize = true };
                RadioButton rdbFlat = new RadioButton { Text = "All .dbx files of its folder and subfolders, in one list", AutoSize = true };
                Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
                FlowLayoutPanel pnlModes = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
                pnlModes.Controls.AddRange(new Control[] { rdbFile, rdbHierarchy, rdbFlat, btnOK });
                frmMode.Controls.Add(pnlModes);
                frmMode.Text = "Scan mode";
                frmMode.AcceptButton = btnOK;
                frmMode.ClientSize = new Size(420, 150);
                frmMode.FormBorderStyle = FormBorderStyle.FixedDialog;
                frmMode.StartPosition = FormStartPosition.CenterParent;
                if (frmMode.ShowDialog(this) != DialogResult.OK)
                    return null;
                p_objScanParams.m_bMaintainFolderHiearchy = !rdbFlat.Checked;
                return rdbFile.Checked ? p_strFile : Path.GetDirectoryName(p_strFile);
            }
        }

        /// <summary>
        /// Builds the preview box and the attachment list in the preview pane, once.
        /// </summary>
        private void InitializeOpenControls()
        {
            if (m_rtbPreview != null)
                return;
            m_rtbPreview = new Tarro.Windows.Forms.RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BackColor = Color.White, Visible = false };
            m_lstAttachments = new ListBox { Dock = DockStyle.Fill };
            Button btnSaveAttachment = new Button { Text = "Save attachment", Dock = DockStyle.Right, Width = 130 };
            btnSaveAttachment.Click += btnSaveAttachment_Click;
            m_pnlAttachments = new Panel { Dock = DockStyle.Bottom, Height = 70, Visible = false };
            m_pnlAttachments.Controls.Add(m_lstAttachments);
            m_pnlAttachments.Controls.Add(btnSaveAttachment);
            pnlPreview.Controls.Add(m_rtbPreview);
            pnlPreview.Controls.Add(m_pnlAttachments);
            tvFolderList.AfterSelect += tvFolderList_AfterSelect;
            lvMails.SelectedIndexChanged += lvMails_ShowSelectedMail;
        }

        /// <summary>
        /// Shows a mail's headers, body and attachments; with no mail the pane shows its no-preview image.
        /// </summary>
        private void ShowMail(Mail p_objMail)
        {
            UpdatePreviewImage();
            m_rtbPreview.Visible = p_objMail != null;
            m_lstAttachments.Items.Clear();
            m_pnlAttachments.Visible = p_objMail != null && p_objMail.Attachments != null && p_objMail.Attachments.Count > 0;
            if (p_objMail == null)
                return;
            string strText = "From: " + (string.IsNullOrEmpty(p_objMail.SenderName) ? p_objMail.SenderEmailAddress : p_objMail.SenderName + " <" + p_objMail.SenderEmailAddress + ">")
                + "\nTo: " + p_objMail.To + (string.IsNullOrEmpty(p_objMail.CC) ? string.Empty : "\nCc: " + p_objMail.CC)
                + "\nDate: " + (p_objMail.SentOn == DateTime.MinValue ? string.Empty : p_objMail.SentOn.ToString("F"))
                + "\nSubject: " + p_objMail.Subject + "\n\n" + (p_objMail.Body ?? p_objMail.HTMLBody);
            new SelriVel.UI.MailPreview.HighlightTokens().HighLightRichTextBox(ref m_rtbPreview, strText, null, false);
            if (m_pnlAttachments.Visible)
                m_lstAttachments.Items.AddRange(p_objMail.Attachments.Select(a => (object)a.FileName).ToArray());
        }

        private void ShowProgress(int p_iPercentage)
        {
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, p_iPercentage));
            progressBar.Refresh();
        }
        #endregion

        #region Events
        private void tvFolderList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                ListFolderMails(e.Node);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "tvFolderList_AfterSelect", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void lvMails_ShowSelectedMail(object sender, EventArgs e)
        {
            ShowMail(lvMails.SelectedItems.Count == 0 ? null : (Mail)lvMails.SelectedItems[0].Tag);
        }

        private void btnSaveAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvMails.SelectedItems.Count == 0 || m_lstAttachments.SelectedIndex < 0)
                    return;
                Attachment objAttachment = ((Mail)lvMails.SelectedItems[0].Tag).Attachments[m_lstAttachments.SelectedIndex];
                using (SaveFileDialog dlgSave = new SaveFileDialog())
                {
                    dlgSave.FileName = objAttachment.FileName;
                    if (dlgSave.ShowDialog(this) == DialogResult.OK)
                        File.WriteAllBytes(dlgSave.FileName, objAttachment.AsArray ?? new byte[0]);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "btnSaveAttachment_Click", ex);
                SysUtil.ShowAlert(Text, ex.Message, Choice.OK, IconType.Error);
            }
        }
        #endregion
    }
}
