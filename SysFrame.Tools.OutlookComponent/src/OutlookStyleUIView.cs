/*
 * The main window's frame: the constructor builds the designer controls, then creates one
 * navigation panel and button for each attributed class found by reflection, then fills the
 * language combo. The public properties are switches set by the host program; most of them show,
 * hide, enable or disable a toolbar button and its menu twin together, so the two stay in step.
 * The navigation pane keeps three collections keyed by panel name (buttons, shown flags, panel
 * order) that the Show properties, ShowNavigationPanel and SelectNavigationPanel read and write
 * together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Logger;
using SYSLocalLibrary;
using SysFramework.Tools.SysButton;
using SysFramework.Tools.SysMVPCommon;

namespace SysFrame.Tools.OutlookComponent
{
    public enum LicType
    {
        Demo,
        Full
    }

    /// <summary>
    /// The Outlook-style main window: menu and toolbars, a navigation pane, a start page, a mail list with a
    /// preview pane and a status bar. Opening a store, exporting and searching are written in the partial
    /// files that implement OpenStore, ExportItems and SearchItems.
    /// </summary>
    public partial class OutlookStyleUIView : Form
    {
        #region Constants
        private const string CLASS_NAME = "OutlookStyleUIView";
        /// <summary>
        /// The value a class's NavigationInfoAttribute.ParentContainer must equal for
        /// BuildNavigationPane to put it in the pane.
        /// </summary>
        internal const string NAVIGATION_PANE = "NavigationPane";
        /// <summary>
        /// These names are keys into m_dicNavigationButtons and m_dicShownPanels and must equal
        /// some panel's NavigationInfoAttribute.Name; a Show property whose name no panel carries
        /// throws KeyNotFoundException.
        /// </summary>
        internal const string FOLDER_LIST = "Folder List";
        internal const string CALENDAR = "Calendar";
        internal const string CONTACTS = "Contacts";
        internal const string JOURNAL = "Journal";
        internal const string NOTES = "Notes";
        /// <summary>The cultures the language combo offers, those the program maps its Language setting to.</summary>
        private static readonly string[] m_arrLanguages = { "en-US", "de", "fr", "it", "es", "pt-PT", "nl", "da", "sv", "no", "pl", "cs", "hu", "ru", "tr", "ja", "zh", "id", "vi", "th" };
        #endregion

        #region Declarations
        /// <summary>Set before the window is built when the program was started already activated.</summary>
        public static bool PreActivatedbtn;
        /// <summary>
        /// Static, so every window of this class logs through the one logger.
        /// </summary>
        private static ExceptionLogger m_objLogFile = new ExceptionLogger(CLASS_NAME);

        protected ComboBox comboBxListOfLanguages;
        protected TreeView tvFolderList;
        protected ListView lvMails;
        protected Panel pnlPreview;
        protected Label lblStatus;
        protected ProgressBar progressBar;
        protected ToolStripTextBox txtSearch;

        private MenuStrip menuMain;
        private ToolStripMenuItem mnuFile, mnuOpen, mnuExport, mnuUpgradeToPro, mnuExit;
        private ToolStrip tsMain, tsSearch;
        private ToolStripButton btnOpen, btnExport, btnBack, btnTag, btnBuy, btnActivate, btnUpgradeToPro, btnUpgradeToProPlus, btnUpgradeToMailXaminer, btnSearch;
        private SplitContainer splitMain, splitMail;
        private Label lblNavigationHeader;
        private Panel pnlNavigationPanels, pnlNavigationButtons, pnlStartPage, pnlStatus;
        private PictureBox picSteps;

        private Image m_imgNoPreviewAvailable;
        private bool m_bShowExportOption, m_bUpgradeToProInFileManu, m_bFreeware, m_bIsEDBWithSearchOption;
        private string m_strSelectedPanel;
        /// <summary>
        /// Panel names in ascending metadata-token order; the first shown name in it is the panel
        /// selected whenever visibility changes.
        /// </summary>
        private readonly List<string> m_lstNavigationPanels = new List<string>();
        private readonly Dictionary<string, SysButton> m_dicNavigationButtons = new Dictionary<string, SysButton>();
        private readonly Dictionary<string, bool> m_dicShownPanels = new Dictionary<string, bool>();
        #endregion

        #region Partial Methods
        /// <summary>
        /// A partial method with no implementing part is removed together with every call to it, so
        /// the matching click then does nothing.
        /// </summary>
        partial void OpenStore();
        partial void ExportItems();
        partial void SearchItems();
        #endregion

        #region Constructor
        public OutlookStyleUIView()
        {
            // Must run first: BuildNavigationPane adds to pnlNavigationPanels and
            // pnlNavigationButtons, and FillLanguages fills comboBxListOfLanguages, all of which
            // exist only after this call.
            InitializeComponent();
            BuildNavigationPane();
            FillLanguages();
            // The static flag is read only here, so setting it after a window is built leaves that
            // window unchanged.
            if (PreActivatedbtn)
            {
                btnActivate.Text = "Activated";
                btnActivate.Enabled = false;
            }
        }
        #endregion

        #region Properties
        /// <summary>The licence type and code the program was started with.</summary>
        public string Exe_License_Type { get; set; }
        public string Exe_License_Code { get; set; }
        public LicType LicenceType { get; set; }

        // Options of the scan and the export, read by them.
        public bool IsAddFolderRequired { get; set; }
        public bool IsScanModeRequired { get; set; }
        public bool IsSTMTRequired { get; set; }
        public bool IsTmpPathRequired { get; set; }
        public bool SaveScanResult { get; set; }
        public string ScanTypeFilter { get; set; }
        public bool UseNewExportComponent { get; set; }

        /// <summary>The pages the upgrade options open.</summary>
        public string UpgradeToProLink { get; set; }
        public string UpgradeToProPlusLink { get; set; }

        public bool ShowExportOption
        {
            get { return m_bShowExportOption; }
            // The chained assignment gives the field, the toolbar button and the menu item the
            // same value.
            set { m_bShowExportOption = btnExport.Visible = mnuExport.Visible = value; }
        }

        public bool DisableExportOption
        {
            // Only the menu item is read; the setter keeps the button equal to it.
            get { return !mnuExport.Enabled; }
            set { btnExport.Enabled = mnuExport.Enabled = !value; }
        }

        public bool DisableBackOption
        {
            get { return !btnBack.Enabled; }
            set { btnBack.Enabled = !value; }
        }

        public bool DisableTagButton
        {
            get { return !btnTag.Enabled; }
            set { btnTag.Enabled = !value; }
        }

        public bool DisableBuyOption
        {
            get { return !btnBuy.Enabled; }
            set { btnBuy.Enabled = !value; }
        }

        public bool DisableUpgradeToProOption
        {
            get { return !mnuUpgradeToPro.Enabled; }
            set { btnUpgradeToPro.Enabled = mnuUpgradeToPro.Enabled = !value; }
        }

        public bool DisableUpgradeToProPlusOption
        {
            get { return !btnUpgradeToProPlus.Enabled; }
            set { btnUpgradeToProPlus.Enabled = !value; }
        }

        public bool DisableUpgradeToMailXaminerOption
        {
            get { return !btnUpgradeToMailXaminer.Enabled; }
            set { btnUpgradeToMailXaminer.Enabled = !value; }
        }

        /// <summary>Upgrade to Pro stands in the File menu instead of the toolbar.</summary>
        public bool UpgradeToProInFileManu
        {
            get { return m_bUpgradeToProInFileManu; }
            set
            {
                // Exactly one of the menu item and the toolbar button is visible for either value.
                m_bUpgradeToProInFileManu = mnuUpgradeToPro.Visible = value;
                btnUpgradeToPro.Visible = !value;
            }
        }

        /// <summary>A freeware copy has nothing to buy or activate.</summary>
        public bool FREEWARE
        {
            get { return m_bFreeware; }
            set
            {
                m_bFreeware = value;
                // Buy and Activate are hidden together for freeware and shown together otherwise.
                btnBuy.Visible = btnActivate.Visible = !value;
            }
        }

        public bool IsEDBWithSearchOption
        {
            get { return m_bIsEDBWithSearchOption; }
            // The search toolbar appears only when this is true.
            set { m_bIsEDBWithSearchOption = tsSearch.Visible = value; }
        }

        public bool ShowExNavigationFolderListPanel
        {
            // Reads the shown flag that ShowNavigationPanel records, not the button's Visible,
            // which also depends on the form being shown.
            get { return m_dicShownPanels[FOLDER_LIST]; }
            set { ShowNavigationPanel(FOLDER_LIST, value); }
        }

        public bool ShowExNavigationCalendarPanel
        {
            get { return m_dicShownPanels[CALENDAR]; }
            set { ShowNavigationPanel(CALENDAR, value); }
        }

        public bool ShowExNavigationContactsPanel
        {
            get { return m_dicShownPanels[CONTACTS]; }
            set { ShowNavigationPanel(CONTACTS, value); }
        }

        public bool ShowExNavigationJournalPanel
        {
            get { return m_dicShownPanels[JOURNAL]; }
            set { ShowNavigationPanel(JOURNAL, value); }
        }

        public bool ShowExNavigationNotesPanel
        {
            get { return m_dicShownPanels[NOTES]; }
            set { ShowNavigationPanel(NOTES, value); }
        }

        /// <summary>The image the preview pane shows while no mail is selected.</summary>
        public Image NoPreviewAvailablePath
        {
            get { return m_imgNoPreviewAvailable; }
            set
            {
                m_imgNoPreviewAvailable = value;
                // Applies the new image at once, in case no mail is selected.
                UpdatePreviewImage();
            }
        }

        /// <summary>The image of the steps on the start page.</summary>
        public Image StepImagePath
        {
            get { return picSteps.Image; }
            set { picSteps.Image = value; }
        }
        #endregion

        #region Protected Methods
        /// <summary>Shows the start page, or the mail list with its preview pane.</summary>
        protected void ShowStartPage(bool p_bShow)
        {
            pnlStartPage.Visible = p_bShow;
            splitMail.Visible = !p_bShow;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds one panel and one button for each class of this assembly that names the navigation pane as its parent.
        /// </summary>
        private void BuildNavigationPane()
        {
            // Every non-abstract type of this assembly is checked; the descending token order
            // combined with Insert(0) below leaves m_lstNavigationPanels in ascending order, e.g.
            // tokens 10 and 20 are visited as 20, 10 and the list becomes [10's name, 20's name].
            foreach (Type objType in typeof(OutlookStyleUIView).Assembly.GetTypes().Where(t => !t.IsAbstract).OrderByDescending(t => t.MetadataToken))
            {
                NavigationInfoAttribute objInfo = (NavigationInfoAttribute)Attribute.GetCustomAttribute(objType, typeof(NavigationInfoAttribute));
                if (objInfo == null || objInfo.ParentContainer != NAVIGATION_PANE)
                    continue;
                // The type must be a Control with a public parameterless constructor, or
                // Activator.CreateInstance or the cast throws and the window cannot be built.
                Control objPanel = (Control)Activator.CreateInstance(objType);
                objPanel.Name = objType.Name;
                objPanel.Dock = DockStyle.Fill;
                objPanel.Visible = false;
                pnlNavigationPanels.Controls.Add(objPanel);
                SysButton objButton = new SysButton();
                objButton.Name = "btn" + objType.Name;
                objButton.Text = objInfo.Name;
                objButton.Dock = DockStyle.Top;
                objButton.Height = 30;
                objButton.Visible = false;
                // The button carries its panel so SelectNavigationPanel can show it without a
                // lookup by name.
                objButton.Tag = objPanel;
                objButton.Click += NavigationButton_Click;
                pnlNavigationButtons.Controls.Add(objButton);
                // A second class with the same Name replaces the first in the dictionary, yet both
                // buttons and panels stay in the controls and the name goes into the list twice.
                m_dicNavigationButtons[objInfo.Name] = objButton;
                // Everything starts hidden; the host reveals panels through the ShowExNavigation
                // properties.
                m_dicShownPanels[objInfo.Name] = false;
                m_lstNavigationPanels.Insert(0, objInfo.Name);
            }
            // Requires a Folder List panel of type NavigationPanel; without one this line throws
            // and the window cannot be built.
            tvFolderList = ((NavigationPanel)m_dicNavigationButtons[FOLDER_LIST].Tag).m_tvFolders;
        }

        private void ShowNavigationPanel(string p_strName, bool p_bShow)
        {
            m_dicShownPanels[p_strName] = p_bShow;
            m_dicNavigationButtons[p_strName].Visible = p_bShow;
            // Each shown button is 30 pixels high, so three shown panels make the button strip 90
            // pixels.
            pnlNavigationButtons.Height = m_dicShownPanels.Count(p => p.Value) * 30;
            // The first shown panel in list order gets selected, not the one selected before; when
            // none is shown, null is passed and every panel is hidden.
            SelectNavigationPanel(m_lstNavigationPanels.FirstOrDefault(n => m_dicShownPanels[n]));
        }

        private void SelectNavigationPanel(string p_strName)
        {
            m_strSelectedPanel = p_strName;
            foreach (SysButton objButton in m_dicNavigationButtons.Values)
                ((Control)objButton.Tag).Visible = p_strName != null && objButton == m_dicNavigationButtons[p_strName];
            // A null name leaves the header empty.
            lblNavigationHeader.Text = p_strName;
        }

        private void FillLanguages()
        {
            foreach (string strLanguage in m_arrLanguages)
                comboBxListOfLanguages.Items.Add(new CultureInfo(strLanguage));
            // Matches the UI culture's exact name, so "de" is found but "de-DE" gives -1, which
            // Math.Max turns into 0, the first entry, en-US.
            comboBxListOfLanguages.SelectedIndex = Math.Max(0, Array.IndexOf(m_arrLanguages, Thread.CurrentThread.CurrentUICulture.Name));
            // Subscribed only after the initial selection, so filling the combo does not set the
            // program's language.
            comboBxListOfLanguages.SelectedIndexChanged += comboBxListOfLanguages_SelectedIndexChanged;
        }

        private void UpdatePreviewImage()
        {
            // The placeholder shows only while no mail is selected; otherwise the preview content
            // covers the panel.
            pnlPreview.BackgroundImage = lvMails.SelectedItems.Count == 0 ? m_imgNoPreviewAvailable : null;
        }

        private void OpenLink(string p_strLink)
        {
            try
            {
                // An empty link is skipped; a failing Process.Start is logged, not thrown.
                if (!string.IsNullOrEmpty(p_strLink))
                    Process.Start(p_strLink);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "OpenLink", ex);
            }
        }
        #endregion

        #region Events
        private void Open_Click(object sender, EventArgs e)
        {
            OpenStore();
        }

        private void Export_Click(object sender, EventArgs e)
        {
            ExportItems();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            SearchItems();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            ShowStartPage(true);
        }

        private void UpgradeToPro_Click(object sender, EventArgs e)
        {
            OpenLink(UpgradeToProLink);
        }

        private void btnUpgradeToProPlus_Click(object sender, EventArgs e)
        {
            OpenLink(UpgradeToProPlusLink);
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void NavigationButton_Click(object sender, EventArgs e)
        {
            // The button's text is the panel's NavigationInfoAttribute.Name, which is also the
            // dictionary key.
            SelectNavigationPanel(((SysButton)sender).Text);
        }

        private void lvMails_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdatePreviewImage();
        }

        private void comboBxListOfLanguages_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Passes the culture's name, e.g. "pt-PT" for Portuguese, as entered in
                // m_arrLanguages.
                ClassResourceManager.setLanguage = ((CultureInfo)comboBxListOfLanguages.SelectedItem).Name;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "comboBxListOfLanguages_SelectedIndexChanged", ex);
            }
        }
        #endregion
    }
}
