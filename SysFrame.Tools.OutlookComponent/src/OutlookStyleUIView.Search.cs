using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.UI.MailPreview;
using SysFramework.Tools;
using TORTEZA.SysMessagingItems;
using ISearcher = PrinoVex.ISearch.ISearch;

namespace SysFrame.Tools.OutlookComponent
{
    /// <summary>
    /// Searching the opened stores: the search plug-in indexes the mails of the loaded folders, a query
    /// lists its hits in the mail list, and a hit's preview shows the query's words highlighted.
    /// </summary>
    public partial class OutlookStyleUIView
    {
        #region Constants
        /// <summary>The search plug-in, in the program's folder.</summary>
        private const string SEARCH_PLUGIN = "PrinoVex.LuceneSearch.dll";
        /// <summary>The mail's fields that are indexed, all of them searchable.</summary>
        private static readonly string[] m_arrSearchFields = { "From", "To", "CC", "BCC", "Subject", "Body" };
        /// <summary>Joins a mail's index id and an attachment's number into the attachment's index id.</summary>
        private const char ATTACHMENT_ID_SEPARATOR = '|';
        #endregion

        #region Declarations
        private readonly SearchFactory m_objSearchFactory = new SearchFactory();
        private ISearcher m_objSearcher;
        private string m_strIndexFolder;
        /// <summary>The indexed mails by their index id.</summary>
        private readonly Dictionary<string, Mail> m_dicIndexedMails = new Dictionary<string, Mail>();
        private readonly HashSet<TreeNode> m_setIndexedFolders = new HashSet<TreeNode>();
        private ISearcher.SearchMode m_enmSearchMode = ISearcher.SearchMode.GeneralSearch;
        private ToolStripComboBox cmbSearchMode;
        private int m_iIndexedCount, m_iIndexTotal;
        #endregion

        #region Protected Methods
        /// <summary>
        /// The searcher the plug-in beside the program gives, on an index folder of this window; null when
        /// the plug-in cannot be loaded.
        /// </summary>
        protected ISearcher GetSearcher()
        {
            if (m_objSearcher != null)
                return m_objSearcher;
            m_strIndexFolder = Path.Combine(Path.Combine(Path.GetTempPath(), "EDB_Recovery"), "Index_" + Guid.NewGuid().ToString());
            m_objSearcher = m_objSearchFactory.GetSearcher(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SEARCH_PLUGIN), m_strIndexFolder);
            if (m_objSearcher == null)
                return null;
            // The index holds the mails' words; it goes with the window.
            Disposed += (sender, e) => { if (Directory.Exists(m_strIndexFolder)) Directory.Delete(m_strIndexFolder, true); };
            m_objSearcher.eventReadytToIndex += () => ShowSearchStatus("Indexing the mails");
            m_objSearcher.eventFileIndexed += p_strFilePath =>
            {
                progressBar.Value = Math.Min(progressBar.Maximum, ++m_iIndexedCount * progressBar.Maximum / Math.Max(1, m_iIndexTotal));
                progressBar.Refresh();
            };
            m_objSearcher.eventIndexComplete += (f_ID, f_FilePath) => ShowSearchStatus("Indexed " + m_iIndexedCount + " of " + m_iIndexTotal + " mails");
            m_objSearcher.EventGetIndexAttachmentData += GetIndexAttachmentData;
            return m_objSearcher;
        }

        /// <summary>
        /// Indexes the mails, with their attachments, of each loaded folder not indexed yet. Returns the
        /// number of mails indexed.
        /// </summary>
        protected int IndexLoadedMails()
        {
            ISearcher objSearcher = GetSearcher();
            List<TreeNode> lstNodes = m_dicNodeFolders.Keys.Where(n => !m_setIndexedFolders.Contains(n)).ToList();
            if (objSearcher == null || lstNodes.Count == 0)
                return 0;
            Dictionary<TreeNode, List<Mail>> dicMails = lstNodes.ToDictionary(n => n, n => GetFolderMails(n));
            m_iIndexedCount = 0;
            m_iIndexTotal = dicMails.Values.Sum(l => l.Count);
            foreach (TreeNode objNode in lstNodes)
            {
                Folder objFolder = m_dicNodeFolders[objNode];
                string strFolderID = objFolder.m_objFolderID.GetUniqueFolderID();
                WorkerCounter objCounter;
                objSearcher.CreateIndex(m_strIndexFolder, m_dicNodeReaders[objNode].GetReaderGuid().ToString(), objFolder.m_folderPath, out objCounter, strFolderID);
                foreach (Mail objMail in dicMails[objNode])
                {
                    string strID = objMail.m_objMailID == null ? strFolderID + "_" + m_dicIndexedMails.Count : objMail.m_objMailID.GetUniqueID();
                    m_dicIndexedMails[strID] = objMail;
                    Hashtable tblFields = new Hashtable();
                    tblFields["From"] = objMail.SenderName + " " + objMail.SenderEmailAddress;
                    tblFields["To"] = objMail.To;
                    tblFields["CC"] = objMail.CC;
                    tblFields["BCC"] = objMail.BCC;
                    tblFields["Subject"] = objMail.Subject;
                    tblFields["Body"] = objMail.Body ?? objMail.HTMLBody;
                    Hashtable tblDates = new Hashtable();
                    if (objMail.SentOn != DateTime.MinValue)
                        tblDates["SentOn"] = objMail.SentOn;
                    List<Attachment> lstAttachments = objMail.Attachments ?? new List<Attachment>();
                    objSearcher.Index(new IndexParams
                    {
                        Id = strID,
                        FilePath = objMail.m_strEMLFilePath ?? objFolder.m_folderPath,
                        FolderID = strFolderID,
                        Fields = tblFields,
                        DateFields = tblDates,
                        AttachmentObj = lstAttachments.Select((a, i) => new ISearcher.AttachField { AttachName = a.FileName, AttachExt = a.Extension, AttachID = strID + ATTACHMENT_ID_SEPARATOR + i }).ToArray(),
                        AttachFolderPath = Path.Combine(m_strIndexFolder, "Attachments"),
                        objWorkerCount = objCounter,
                        ConcatAllSearchableFieldsIntoNewField = true,
                        SearchableFieldNames = m_arrSearchFields.ToList()
                    });
                }
                objSearcher.CloseIndex(objCounter, strFolderID, objFolder.m_folderPath);
                m_setIndexedFolders.Add(objNode);
            }
            return m_iIndexTotal;
        }

        /// <summary>
        /// Indexes what is loaded and not indexed yet, searches it for the query and lists the mails hit,
        /// by their own words or their attachments'. Returns the number of mails listed, or -1 when the
        /// searcher refuses the query (nothing to search for) or there is no searcher.
        /// </summary>
        protected int SearchMails(string p_strQuery, ISearcher.SearchMode p_enmMode)
        {
            IndexLoadedMails();
            ISearcher objSearcher = GetSearcher();
            if (objSearcher == null)
                return -1;
            m_enmSearchMode = p_enmMode;
            List<string> lstIDs = new List<string>();
            foreach (ISearcher.MessagingItemType enmType in new[] { ISearcher.MessagingItemType.MAIL, ISearcher.MessagingItemType.ATTACHMENT })
            {
                SearchReturnTypeParams objReturn = objSearcher.Search(new SearchParams
                {
                    itemType = enmType,
                    objSearchMode = p_enmMode,
                    DicFilterObj = new Dictionary<ISearcher.SearchFilterItem, ISearcher.Filter[]>
                    {
                        { ISearcher.SearchFilterItem.Fields, new[] { new ISearcher.Filter { Operand1 = ISearcher.FIELD_ALL, Operand2 = p_strQuery } } }
                    }
                });
                if (objReturn == null)
                    return -1;
                List<ISearcher.Result> lstResults = new List<ISearcher.Result>(objReturn.Results);
                // The searcher hands out its hits a page at a time.
                while (lstResults.Count < objReturn.TotalHits)
                {
                    List<ISearcher.Result> lstPage = objSearcher.GetResult(new GetResultsParams { itemType = enmType, StartCount = lstResults.Count });
                    if (lstPage.Count == 0)
                        break;
                    lstResults.AddRange(lstPage);
                }
                foreach (ISearcher.Result objResult in lstResults)
                {
                    string strID = Convert.ToString(objResult.ItemID);
                    if (enmType == ISearcher.MessagingItemType.ATTACHMENT)
                        strID = strID.Substring(0, Math.Max(0, strID.LastIndexOf(ATTACHMENT_ID_SEPARATOR)));
                    if (m_dicIndexedMails.ContainsKey(strID) && !lstIDs.Contains(strID))
                        lstIDs.Add(strID);
                }
            }
            ListSearchHits(lstIDs);
            ShowSearchStatus(lstIDs.Count + " mails found for " + p_strQuery);
            return lstIDs.Count;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Searches for the words of the search box in the mode chosen beside it.
        /// </summary>
        partial void SearchItems()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                ISearcher.SearchMode enmMode = cmbSearchMode == null || cmbSearchMode.SelectedItem == null ? ISearcher.SearchMode.GeneralSearch : (ISearcher.SearchMode)cmbSearchMode.SelectedItem;
                if (SearchMails(txtSearch.Text, enmMode) < 0)
                    SysUtil.ShowAlert(Text, m_objSearcher == null ? "The search is not available." : "Type the words to search for.", Choice.OK, IconType.Stop);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "SearchItems", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Lists the mails hit in lvMails, each item named by its index id.
        /// </summary>
        private void ListSearchHits(List<string> p_lstIDs)
        {
            m_lstMails.Clear();
            m_lstMails.AddRange(p_lstIDs.Select(id => m_dicIndexedMails[id]));
            if (m_rtbPreview == null)
                return;
            lvMails.SelectedIndexChanged -= lvMails_HighlightHit;
            // Highlights after the preview pane has shown the selected mail.
            lvMails.SelectedIndexChanged += lvMails_HighlightHit;
            lvMails.BeginUpdate();
            lvMails.Items.Clear();
            foreach (string strID in p_lstIDs)
            {
                ListViewItem objItem = NewMailItem(m_dicIndexedMails[strID]);
                objItem.Name = strID;
                lvMails.Items.Add(objItem);
            }
            lvMails.EndUpdate();
            ShowStartPage(false);
        }

        /// <summary>
        /// Colours in the preview the words of the previewed mail that the last search hit.
        /// </summary>
        private void HighlightPreview()
        {
            HighlightTokens objHighlighter = new HighlightTokens();
            string strText = m_rtbPreview.Text;
            HighlightTokens[] arrTokens = m_objSearcher.GetHighlightedToken(strText, ISearcher.MessagingItemType.MAIL)
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select((t, i) => new HighlightTokens(t, objHighlighter.colorHighlightSequence[i % objHighlighter.colorHighlightSequence.Length], RegularExpressionTemplate.None, m_enmSearchMode))
                .ToArray();
            objHighlighter.HighLightRichTextBox(ref m_rtbPreview, strText, arrTokens, false);
        }

        /// <summary>
        /// An attachment's data for the index, by its index id.
        /// </summary>
        private object GetIndexAttachmentData(object p_objAttachID)
        {
            string strID = Convert.ToString(p_objAttachID);
            int iSeparator = strID.LastIndexOf(ATTACHMENT_ID_SEPARATOR);
            Mail objMail;
            if (iSeparator < 0 || !m_dicIndexedMails.TryGetValue(strID.Substring(0, iSeparator), out objMail))
                return null;
            return objMail.Attachments[int.Parse(strID.Substring(iSeparator + 1))].AsArray;
        }

        private void ShowSearchStatus(string p_strText)
        {
            lblStatus.Text = p_strText;
            lblStatus.Refresh();
        }
        #endregion

        #region Events
        /// <summary>
        /// Offers the search modes beside the search box.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (cmbSearchMode == null)
            {
                cmbSearchMode = new ToolStripComboBox("cmbSearchMode");
                cmbSearchMode.DropDownStyle = ComboBoxStyle.DropDownList;
                // Mono lays the item out at the width of its combo's minimum size.
                cmbSearchMode.ComboBox.MinimumSize = new Size(170, 0);
                cmbSearchMode.Items.AddRange(Enum.GetValues(typeof(ISearcher.SearchMode)).Cast<object>().ToArray());
                cmbSearchMode.SelectedItem = ISearcher.SearchMode.GeneralSearch;
                tsSearch.Items.Insert(tsSearch.Items.IndexOf(btnSearch), cmbSearchMode);
            }
            base.OnLoad(e);
        }

        private void lvMails_HighlightHit(object sender, EventArgs e)
        {
            try
            {
                if (lvMails.SelectedItems.Count > 0 && !string.IsNullOrEmpty(lvMails.SelectedItems[0].Name))
                    HighlightPreview();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "lvMails_HighlightHit", ex);
            }
        }
        #endregion
    }
}
