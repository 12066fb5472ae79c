using System;
using System.Windows.Forms;
using ExportModule.UserControls;

namespace ExportModule
{
    /// <summary>
    /// The export options dialog: format, destination folder, attachment settings and date filter.
    /// OK leaves the choices in Settings.GeneralSettings for the caller; options that a control
    /// marks invalid through Settings.Constant.m_IsInvalidSettings are refused.
    /// </summary>
    public partial class ExportOptionView : Form
    {
        #region Constructor
        /// <summary>
        /// Loads the controls from the settings XML (Settings.XMLDoc.m_strSettingsFile).
        /// </summary>
        /// <param name="p_strExportTypes">the format names of the writer plug-ins the program holds</param>
        public ExportOptionView(string[] p_strExportTypes)
        {
            InitializeComponent();
            Settings.Constant.m_IsInvalidSettings = false;
            Settings.XMLDoc.m_xmlDoc.Load(Settings.XMLDoc.m_strSettingsFile);

            dateRangeControl = new DateRangeControl(Settings.XMLDoc.m_xmlDoc.GetElementsByTagName("DateFilter")[0]);
            dateRangeControl.Location = new System.Drawing.Point(12, 76);
            attachmentPreference = new AttachmentPreference();
            // Its layout was designed at a larger font (939x640 at 9x20). Mono shrinks the controls to the
            // font but not the table rows, which squeezes the options: it is shown at its designed size,
            // with the naming row (the combo and its table) restored to its designed height.
            attachmentPreference.Scale(new System.Drawing.SizeF(939F / attachmentPreference.Width, 640F / attachmentPreference.Height));
            attachmentPreference.cmbAttachNamingConvention.Parent.Height = 44;
            attachmentPreference.cmbAttachNamingConvention.Height = 29;
            attachmentPreference.AttachmentNamingConvention(Settings.XMLDoc.m_xmlDoc.GetElementsByTagName("AttachmentNamingConvention")[0]);
            attachmentPreference.AttachmentFileType(Settings.XMLDoc.m_xmlDoc.GetElementsByTagName("AttachmentFileType")[0]);
            attachmentPreference.Location = new System.Drawing.Point(12, 204);
            Controls.Add(dateRangeControl);
            Controls.Add(attachmentPreference);

            cmbExportType.Items.AddRange(p_strExportTypes);
            cmbExportType.SelectedItem = Settings.GeneralSettings.m_strSelectedExportType;
            if (cmbExportType.SelectedIndex < 0 && cmbExportType.Items.Count > 0)
                cmbExportType.SelectedIndex = 0;
            txtDestination.Text = Settings.GeneralSettings.m_strDestinationPath;

            if (Settings.GeneralSettings.m_bAsSaveOnPin)
                attachmentPreference.rdb_AttachmentAsPin.Checked = true;
            else if (Settings.GeneralSettings.m_bAsSaveOnAppend)
                attachmentPreference.rdb_AppendAtt.Checked = true;
            else
                attachmentPreference.rdb_SaveOnDisk.Checked = true;
        }
        #endregion

        #region Events
        private void cmbExportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The attachment controls read the type (PDF shows the attachment type filter).
            Settings.GeneralSettings.m_strSelectedExportType = cmbExportType.Text;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
            {
                objDialog.SelectedPath = txtDestination.Text;
                if (objDialog.ShowDialog(this) == DialogResult.OK)
                    txtDestination.Text = objDialog.SelectedPath;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The controls check their own choices when validated.
            ValidateChildren(ValidationConstraints.None);
            if (Settings.Constant.m_IsInvalidSettings)
            {
                lblError.Text = "The export options are not valid: please correct the marked settings.";
                return;
            }
            if (txtDestination.Text.Trim().Length == 0)
            {
                lblError.Text = "Please select the destination folder.";
                return;
            }
            Settings.GeneralSettings.m_strSelectedExportType = cmbExportType.Text;
            Settings.GeneralSettings.m_strDestinationPath = txtDestination.Text.Trim();
            DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
