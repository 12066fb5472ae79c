using System.Drawing;
using System.Windows.Forms;
using SysFramework.Widgets.SysMessagingPreviewList.Contacts;
using SysPreviewControls.UserControls.Journal;

namespace SysFrame.Tools.OutlookComponent
{
    partial class OutlookStyleUIView
    {
        private void InitializeComponent()
        {
            this.menuMain = new MenuStrip();
            this.mnuFile = new ToolStripMenuItem("File");
            this.mnuOpen = new ToolStripMenuItem("Open");
            this.mnuExport = new ToolStripMenuItem("Export");
            this.mnuUpgradeToPro = new ToolStripMenuItem("Upgrade to Pro");
            this.mnuExit = new ToolStripMenuItem("Exit");
            this.tsMain = new ToolStrip();
            this.btnOpen = new ToolStripButton("Open");
            this.btnExport = new ToolStripButton("Export");
            this.btnBack = new ToolStripButton("Back");
            this.btnTag = new ToolStripButton("Tag");
            this.btnBuy = new ToolStripButton("Buy");
            this.btnActivate = new ToolStripButton("Activate");
            this.btnUpgradeToPro = new ToolStripButton("Upgrade to Pro");
            this.btnUpgradeToProPlus = new ToolStripButton("Upgrade to Pro Plus");
            this.btnUpgradeToMailXaminer = new ToolStripButton("Upgrade to MailXaminer");
            this.tsSearch = new ToolStrip();
            this.txtSearch = new ToolStripTextBox();
            this.btnSearch = new ToolStripButton("Search");
            this.comboBxListOfLanguages = new ComboBox();
            this.splitMain = new SplitContainer();
            this.lblNavigationHeader = new Label();
            this.pnlNavigationPanels = new Panel();
            this.pnlNavigationButtons = new Panel();
            this.pnlStartPage = new Panel();
            this.picSteps = new PictureBox();
            this.splitMail = new SplitContainer();
            this.lvMails = new ListView();
            this.pnlPreview = new Panel();
            this.pnlStatus = new Panel();
            this.lblStatus = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // menuMain
            this.mnuOpen.Click += Open_Click;
            this.mnuExport.Click += Export_Click;
            this.mnuUpgradeToPro.Click += UpgradeToPro_Click;
            this.mnuUpgradeToPro.Visible = false;
            this.mnuExit.Click += mnuExit_Click;
            this.mnuFile.DropDownItems.AddRange(new ToolStripItem[] { this.mnuOpen, this.mnuExport, this.mnuUpgradeToPro, new ToolStripSeparator(), this.mnuExit });
            this.menuMain.Items.Add(this.mnuFile);
            this.menuMain.Name = "menuMain";
            // tsMain
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Click += Open_Click;
            this.btnExport.Name = "btnExport";
            this.btnExport.Click += Export_Click;
            this.btnBack.Name = "btnBack";
            this.btnBack.Click += btnBack_Click;
            this.btnTag.Name = "btnTag";
            this.btnBuy.Name = "btnBuy";
            this.btnActivate.Name = "btnActivate";
            this.btnUpgradeToPro.Name = "btnUpgradeToPro";
            this.btnUpgradeToPro.Click += UpgradeToPro_Click;
            this.btnUpgradeToProPlus.Name = "btnUpgradeToProPlus";
            this.btnUpgradeToProPlus.Click += btnUpgradeToProPlus_Click;
            this.btnUpgradeToMailXaminer.Name = "btnUpgradeToMailXaminer";
            this.tsMain.Items.AddRange(new ToolStripItem[] { this.btnOpen, this.btnExport, this.btnBack, this.btnTag, new ToolStripSeparator(),
                this.btnBuy, this.btnActivate, this.btnUpgradeToPro, this.btnUpgradeToProPlus, this.btnUpgradeToMailXaminer });
            this.tsMain.Name = "tsMain";
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.Renderer = new MySR();
            // tsSearch
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new Size(300, 23);
            // Mono lays the item out at the width of its text box's minimum size.
            this.txtSearch.TextBox.MinimumSize = new Size(300, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += btnSearch_Click;
            this.tsSearch.Items.AddRange(new ToolStripItem[] { new ToolStripLabel("Search"), this.txtSearch, this.btnSearch });
            this.tsSearch.Name = "tsSearch";
            this.tsSearch.GripStyle = ToolStripGripStyle.Hidden;
            this.tsSearch.Renderer = new MySystemRenderer();
            this.tsSearch.Visible = false;
            // comboBxListOfLanguages
            this.comboBxListOfLanguages.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.comboBxListOfLanguages.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBxListOfLanguages.DisplayMember = "NativeName";
            this.comboBxListOfLanguages.Name = "comboBxListOfLanguages";
            this.comboBxListOfLanguages.Size = new Size(125, 21);
            // splitMain: the navigation pane and the start page or the mails
            this.splitMain.Dock = DockStyle.Fill;
            this.splitMain.FixedPanel = FixedPanel.Panel1;
            this.splitMain.Name = "splitMain";
            this.splitMain.Size = new Size(1000, 600);
            this.splitMain.SplitterDistance = 250;
            this.lblNavigationHeader.Dock = DockStyle.Top;
            this.lblNavigationHeader.Font = new Font(this.Font.FontFamily, 12F, FontStyle.Bold);
            this.lblNavigationHeader.Height = 30;
            this.lblNavigationHeader.Name = "lblNavigationHeader";
            this.lblNavigationHeader.TextAlign = ContentAlignment.MiddleLeft;
            this.pnlNavigationPanels.Dock = DockStyle.Fill;
            this.pnlNavigationPanels.Name = "pnlNavigationPanels";
            this.pnlNavigationButtons.Dock = DockStyle.Bottom;
            this.pnlNavigationButtons.Height = 0;
            this.pnlNavigationButtons.Name = "pnlNavigationButtons";
            this.splitMain.Panel1.Controls.Add(this.pnlNavigationPanels);
            this.splitMain.Panel1.Controls.Add(this.pnlNavigationButtons);
            this.splitMain.Panel1.Controls.Add(this.lblNavigationHeader);
            // pnlStartPage
            this.picSteps.Dock = DockStyle.Fill;
            this.picSteps.Name = "picSteps";
            this.picSteps.SizeMode = PictureBoxSizeMode.Zoom;
            this.pnlStartPage.BackColor = Color.White;
            this.pnlStartPage.Controls.Add(this.picSteps);
            this.pnlStartPage.Dock = DockStyle.Fill;
            this.pnlStartPage.Name = "pnlStartPage";
            // splitMail: the mail list and the preview pane
            this.lvMails.Columns.Add("From", 200);
            this.lvMails.Columns.Add("Subject", 300);
            this.lvMails.Columns.Add("Date", 150);
            this.lvMails.Dock = DockStyle.Fill;
            this.lvMails.FullRowSelect = true;
            this.lvMails.HideSelection = false;
            this.lvMails.Name = "lvMails";
            this.lvMails.View = View.Details;
            this.lvMails.SelectedIndexChanged += lvMails_SelectedIndexChanged;
            this.pnlPreview.BackColor = Color.White;
            this.pnlPreview.BackgroundImageLayout = ImageLayout.Center;
            this.pnlPreview.Dock = DockStyle.Fill;
            this.pnlPreview.Name = "pnlPreview";
            this.splitMail.Dock = DockStyle.Fill;
            this.splitMail.Name = "splitMail";
            this.splitMail.Size = new Size(740, 600);
            this.splitMail.SplitterDistance = 370;
            this.splitMail.Visible = false;
            this.splitMail.Panel1.Controls.Add(this.lvMails);
            this.splitMail.Panel2.Controls.Add(this.pnlPreview);
            this.splitMain.Panel2.Controls.Add(this.splitMail);
            this.splitMain.Panel2.Controls.Add(this.pnlStartPage);
            // pnlStatus
            this.lblStatus.Dock = DockStyle.Fill;
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.progressBar.Dock = DockStyle.Right;
            this.progressBar.Name = "progressBar";
            this.progressBar.Width = 200;
            this.pnlStatus.Controls.Add(this.lblStatus);
            this.pnlStatus.Controls.Add(this.progressBar);
            this.pnlStatus.Dock = DockStyle.Bottom;
            this.pnlStatus.Height = 24;
            this.pnlStatus.Name = "pnlStatus";
            // OutlookStyleUIView
            this.ClientSize = new Size(1000, 700);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.pnlStatus);
            this.Controls.Add(this.tsSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.menuMain);
            this.Controls.Add(this.comboBxListOfLanguages);
            this.comboBxListOfLanguages.BringToFront();
            this.MainMenuStrip = this.menuMain;
            this.Name = "OutlookStyleUIView";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
