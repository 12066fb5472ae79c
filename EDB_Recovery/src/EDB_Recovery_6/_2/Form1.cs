/*
 * Main window of the converter. It takes the license type and code that Main checked, and the
 * designer code switches the inherited Outlook-style view's options on or off.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SysFrame.Tools.OutlookComponent;
using SysFramework.Tools.SysMVPCommon;
using EDB_Recovery;

namespace EDB_Recovery_6._2
{
	public class Form1 : OutlookStyleUIView
	{
		private IContainer components = null;

		public Form1(string p_LicenseType, string p_UniqueCode)
		{
			// The license values are stored on the base view before InitializeComponent runs its
			// designer settings.
			base.Exe_License_Code = p_UniqueCode;
			base.Exe_License_Type = p_LicenseType;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
			base.SuspendLayout();
			this.comboBxListOfLanguages.Location = new Point(1698, 0);
			this.comboBxListOfLanguages.Margin = new Padding(0, 2, 0, 3);
			base.AutoScaleDimensions = new SizeF(10f, 25f);
			base.ClientSize = new Size(1823, 1237);
			base.DisableBackOption = true;
			base.DisableBuyOption = false;
			base.DisableExportOption = false;
			base.DisableTagButton = true;
			base.DisableUpgradeToMailXaminerOption = true;
			base.DisableUpgradeToProOption = true;
			base.DisableUpgradeToProPlusOption = true;
			base.FREEWARE = false;
			base.IsAddFolderRequired = false;
			base.IsEDBWithSearchOption = true;
			base.IsScanModeRequired = true;
			base.IsSTMTRequired = true;
			base.IsTmpPathRequired = true;
			base.LicenceType = LicType.Full;
			base.Margin = new Padding(9, 13, 9, 13);
			base.Name = "Form1";
			base.NoPreviewAvailablePath = (Image)resources.GetObject("$this.NoPreviewAvailablePath");
			base.SaveScanResult = true;
			base.ScanTypeFilter = "EDB";
			base.ShowExNavigationCalendarPanel = true;
			base.ShowExNavigationContactsPanel = true;
			base.ShowExNavigationFolderListPanel = true;
			base.ShowExNavigationJournalPanel = true;
			base.ShowExNavigationNotesPanel = true;
			base.ShowExportOption = true;
			base.StepImagePath = (Image)resources.GetObject("$this.StepImagePath");
			this.Text = "   - FREEWARE";
			base.UpgradeToProInFileManu = false;
			base.UpgradeToProLink = "";
			base.UpgradeToProPlusLink = "";
			base.UseNewExportComponent = true;
			base.ResumeLayout(false);
		}
	}
}
