namespace ExportModule.UserControls
{
    partial class AttachmentPreference : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grbMargine = new System.Windows.Forms.GroupBox();
            this.sysAttachmentgroupBox = new SysFramework.Tools.SysGroupBox.SysGroupBox();
            this.sysCheckCsv = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckMdb = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckDib = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckHtm = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckPptx = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckTiff = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysChecktif = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckGif = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckBmp = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckPng = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckJpeg = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckRtf = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckDocx = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckXlsx = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysEmlCheck = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysMsgCheck = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckAccdb = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysHtmlCheck = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysLblError = new SysFramework.Tools.SysLabel.SysLabel();
            this.sysAttachfilter = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysTextCheck = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysPptCheck = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckJpg = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysDocCheck = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.sysCheckXls = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.syspdfcheck = new SysFramework.Tools.SysCheckBox.SysCheckBox();
            this.tblPanelAttachNamingConv = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.sysLabel1 = new SysFramework.Tools.SysLabel.SysLabel();
            this.cmbAttachNamingConvention = new System.Windows.Forms.ComboBox();
            this.chbx_CreateAttachFolder = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.rdb_AttachmentAsPin = new System.Windows.Forms.RadioButton();
            this.sysLblEmbedAtt = new SysFramework.Tools.SysLabel.SysLabel();
            this.rdb_SaveOnDisk = new System.Windows.Forms.RadioButton();
            this.rdb_AppendAtt = new System.Windows.Forms.RadioButton();
            this.sysLblAppendAtt = new SysFramework.Tools.SysLabel.SysLabel();
            this.sysLblSaveAtt = new SysFramework.Tools.SysLabel.SysLabel();
            this.attachmentPreferenceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1.SuspendLayout();
            this.grbMargine.SuspendLayout();
            this.sysAttachmentgroupBox.SuspendLayout();
            this.tblPanelAttachNamingConv.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.attachmentPreferenceBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grbMargine);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(944, 540);
            this.panel1.TabIndex = 0;
            // 
            // grbMargine
            // 
            this.grbMargine.Controls.Add(this.sysAttachmentgroupBox);
            this.grbMargine.Controls.Add(this.tblPanelAttachNamingConv);
            this.grbMargine.Controls.Add(this.tableLayoutPanel1);
            this.grbMargine.Dock = System.Windows.Forms.DockStyle.Top;
            this.grbMargine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbMargine.ForeColor = System.Drawing.Color.MidnightBlue;
            this.grbMargine.Location = new System.Drawing.Point(0, 0);
            this.grbMargine.Margin = new System.Windows.Forms.Padding(0);
            this.grbMargine.Name = "grbMargine";
            this.grbMargine.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grbMargine.Size = new System.Drawing.Size(944, 640);
            this.grbMargine.TabIndex = 5;
            this.grbMargine.TabStop = false;
            this.grbMargine.Text = "Attachment Settings";
            // 
            // sysAttachmentgroupBox
            // 
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckCsv);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckMdb);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckDib);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckHtm);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckPptx);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckTiff);
            this.sysAttachmentgroupBox.Controls.Add(this.sysChecktif);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckGif);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckBmp);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckPng);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckJpeg);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckRtf);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckDocx);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckXlsx);
            this.sysAttachmentgroupBox.Controls.Add(this.sysEmlCheck);
            this.sysAttachmentgroupBox.Controls.Add(this.sysMsgCheck);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckAccdb);
            this.sysAttachmentgroupBox.Controls.Add(this.sysHtmlCheck);
            this.sysAttachmentgroupBox.Controls.Add(this.sysLblError);
            this.sysAttachmentgroupBox.Controls.Add(this.sysAttachfilter);
            this.sysAttachmentgroupBox.Controls.Add(this.sysTextCheck);
            this.sysAttachmentgroupBox.Controls.Add(this.sysPptCheck);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckJpg);
            this.sysAttachmentgroupBox.Controls.Add(this.sysDocCheck);
            this.sysAttachmentgroupBox.Controls.Add(this.sysCheckXls);
            this.sysAttachmentgroupBox.Controls.Add(this.syspdfcheck);
            this.sysAttachmentgroupBox.GroupBoxBorderColor=System.Drawing.Color.Empty;
            this.sysAttachmentgroupBox.Location = new System.Drawing.Point(75, 288);
            this.sysAttachmentgroupBox.Name = "sysAttachmentgroupBox";
            this.sysAttachmentgroupBox.Size = new System.Drawing.Size(843, 219);
            this.sysAttachmentgroupBox.TabIndex = 2;
            this.sysAttachmentgroupBox.TabStop = false;
            this.sysAttachmentgroupBox.Visible = false;
            this.sysAttachmentgroupBox.Validated += new System.EventHandler(this.sysAttachmentgroupBox_Validated);
            // 
            // sysCheckCsv
            // 
            this.sysCheckCsv.AutoSize = true;
            this.sysCheckCsv.Enabled = false;
            this.sysCheckCsv.Location = new System.Drawing.Point(724, 161);
            this.sysCheckCsv.Name = "sysCheckCsv";
            this.sysCheckCsv.Size = new System.Drawing.Size(69, 25);
            this.sysCheckCsv.TabIndex = 25;
            this.sysCheckCsv.Text = "CSV";
            this.sysCheckCsv.UseVisualStyleBackColor = true;
            this.sysCheckCsv.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckMdb
            // 
            this.sysCheckMdb.AutoSize = true;
            this.sysCheckMdb.Enabled = false;
            this.sysCheckMdb.Location = new System.Drawing.Point(172, 161);
            this.sysCheckMdb.Name = "sysCheckMdb";
            this.sysCheckMdb.Size = new System.Drawing.Size(76, 25);
            this.sysCheckMdb.TabIndex = 24;
            this.sysCheckMdb.Text = "MDB";
            this.sysCheckMdb.UseVisualStyleBackColor = true;
            this.sysCheckMdb.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckDib
            // 
            this.sysCheckDib.AutoSize = true;
            this.sysCheckDib.Enabled = false;
            this.sysCheckDib.Location = new System.Drawing.Point(299, 123);
            this.sysCheckDib.Name = "sysCheckDib";
            this.sysCheckDib.Size = new System.Drawing.Size(69, 25);
            this.sysCheckDib.TabIndex = 23;
            this.sysCheckDib.Text = "DIB";
            this.sysCheckDib.UseVisualStyleBackColor = true;
            this.sysCheckDib.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckHtm
            // 
            this.sysCheckHtm.AutoSize = true;
            this.sysCheckHtm.Enabled = false;
            this.sysCheckHtm.Location = new System.Drawing.Point(50, 161);
            this.sysCheckHtm.Name = "sysCheckHtm";
            this.sysCheckHtm.Size = new System.Drawing.Size(74, 25);
            this.sysCheckHtm.TabIndex = 22;
            this.sysCheckHtm.Text = "HTM";
            this.sysCheckHtm.UseVisualStyleBackColor = true;
            this.sysCheckHtm.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckPptx
            // 
            this.sysCheckPptx.AutoSize = true;
            this.sysCheckPptx.Enabled = false;
            this.sysCheckPptx.Location = new System.Drawing.Point(588, 123);
            this.sysCheckPptx.Name = "sysCheckPptx";
            this.sysCheckPptx.Size = new System.Drawing.Size(80, 25);
            this.sysCheckPptx.TabIndex = 21;
            this.sysCheckPptx.Text = "PPTX";
            this.sysCheckPptx.UseVisualStyleBackColor = true;
            this.sysCheckPptx.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckTiff
            // 
            this.sysCheckTiff.AutoSize = true;
            this.sysCheckTiff.Enabled = false;
            this.sysCheckTiff.Location = new System.Drawing.Point(172, 123);
            this.sysCheckTiff.Name = "sysCheckTiff";
            this.sysCheckTiff.Size = new System.Drawing.Size(74, 25);
            this.sysCheckTiff.TabIndex = 20;
            this.sysCheckTiff.Text = "TIFF";
            this.sysCheckTiff.UseVisualStyleBackColor = true;
            this.sysCheckTiff.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysChecktif
            // 
            this.sysChecktif.AutoSize = true;
            this.sysChecktif.Enabled = false;
            this.sysChecktif.Location = new System.Drawing.Point(50, 123);
            this.sysChecktif.Name = "sysChecktif";
            this.sysChecktif.Size = new System.Drawing.Size(64, 25);
            this.sysChecktif.TabIndex = 19;
            this.sysChecktif.Text = "TIF";
            this.sysChecktif.UseVisualStyleBackColor = true;
            this.sysChecktif.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckGif
            // 
            this.sysCheckGif.AutoSize = true;
            this.sysCheckGif.Enabled = false;
            this.sysCheckGif.Location = new System.Drawing.Point(449, 83);
            this.sysCheckGif.Name = "sysCheckGif";
            this.sysCheckGif.Size = new System.Drawing.Size(67, 25);
            this.sysCheckGif.TabIndex = 18;
            this.sysCheckGif.Text = "GIF";
            this.sysCheckGif.UseVisualStyleBackColor = true;
            this.sysCheckGif.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckBmp
            // 
            this.sysCheckBmp.AutoSize = true;
            this.sysCheckBmp.Enabled = false;
            this.sysCheckBmp.Location = new System.Drawing.Point(724, 83);
            this.sysCheckBmp.Name = "sysCheckBmp";
            this.sysCheckBmp.Size = new System.Drawing.Size(74, 25);
            this.sysCheckBmp.TabIndex = 17;
            this.sysCheckBmp.Text = "BMP";
            this.sysCheckBmp.UseVisualStyleBackColor = true;
            this.sysCheckBmp.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckPng
            // 
            this.sysCheckPng.AutoSize = true;
            this.sysCheckPng.Enabled = false;
            this.sysCheckPng.Location = new System.Drawing.Point(588, 83);
            this.sysCheckPng.Name = "sysCheckPng";
            this.sysCheckPng.Size = new System.Drawing.Size(73, 25);
            this.sysCheckPng.TabIndex = 16;
            this.sysCheckPng.Text = "PNG";
            this.sysCheckPng.UseVisualStyleBackColor = true;
            this.sysCheckPng.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckJpeg
            // 
            this.sysCheckJpeg.AutoSize = true;
            this.sysCheckJpeg.Enabled = false;
            this.sysCheckJpeg.Location = new System.Drawing.Point(299, 83);
            this.sysCheckJpeg.Name = "sysCheckJpeg";
            this.sysCheckJpeg.Size = new System.Drawing.Size(79, 25);
            this.sysCheckJpeg.TabIndex = 15;
            this.sysCheckJpeg.Text = "JPEG";
            this.sysCheckJpeg.UseVisualStyleBackColor = true;
            this.sysCheckJpeg.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckRtf
            // 
            this.sysCheckRtf.AutoSize = true;
            this.sysCheckRtf.Enabled = false;
            this.sysCheckRtf.Location = new System.Drawing.Point(724, 40);
            this.sysCheckRtf.Name = "sysCheckRtf";
            this.sysCheckRtf.Size = new System.Drawing.Size(68, 25);
            this.sysCheckRtf.TabIndex = 14;
            this.sysCheckRtf.Text = "RTF";
            this.sysCheckRtf.UseVisualStyleBackColor = true;
            this.sysCheckRtf.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckDocx
            // 
            this.sysCheckDocx.AutoSize = true;
            this.sysCheckDocx.Enabled = false;
            this.sysCheckDocx.Location = new System.Drawing.Point(588, 40);
            this.sysCheckDocx.Name = "sysCheckDocx";
            this.sysCheckDocx.Size = new System.Drawing.Size(85, 25);
            this.sysCheckDocx.TabIndex = 13;
            this.sysCheckDocx.Text = "DOCX";
            this.sysCheckDocx.UseVisualStyleBackColor = true;
            this.sysCheckDocx.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckXlsx
            // 
            this.sysCheckXlsx.AutoSize = true;
            this.sysCheckXlsx.Enabled = false;
            this.sysCheckXlsx.Location = new System.Drawing.Point(299, 40);
            this.sysCheckXlsx.Name = "sysCheckXlsx";
            this.sysCheckXlsx.Size = new System.Drawing.Size(81, 25);
            this.sysCheckXlsx.TabIndex = 12;
            this.sysCheckXlsx.Text = "XLSX";
            this.sysCheckXlsx.UseVisualStyleBackColor = true;
            this.sysCheckXlsx.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysEmlCheck
            // 
            this.sysEmlCheck.AutoSize = true;
            this.sysEmlCheck.Enabled = false;
            this.sysEmlCheck.Location = new System.Drawing.Point(588, 161);
            this.sysEmlCheck.Name = "sysEmlCheck";
            this.sysEmlCheck.Size = new System.Drawing.Size(71, 25);
            this.sysEmlCheck.TabIndex = 11;
            this.sysEmlCheck.Text = "EML";
            this.sysEmlCheck.UseVisualStyleBackColor = true;
            this.sysEmlCheck.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysMsgCheck
            // 
            this.sysMsgCheck.AutoSize = true;
            this.sysMsgCheck.Enabled = false;
            this.sysMsgCheck.Location = new System.Drawing.Point(449, 161);
            this.sysMsgCheck.Name = "sysMsgCheck";
            this.sysMsgCheck.Size = new System.Drawing.Size(75, 25);
            this.sysMsgCheck.TabIndex = 10;
            this.sysMsgCheck.Text = "MSG";
            this.sysMsgCheck.UseVisualStyleBackColor = true;
            this.sysMsgCheck.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckAccdb
            // 
            this.sysCheckAccdb.AutoSize = true;
            this.sysCheckAccdb.Enabled = false;
            this.sysCheckAccdb.Location = new System.Drawing.Point(299, 161);
            this.sysCheckAccdb.Name = "sysCheckAccdb";
            this.sysCheckAccdb.Size = new System.Drawing.Size(95, 25);
            this.sysCheckAccdb.TabIndex = 9;
            this.sysCheckAccdb.Text = "ACCDB";
            this.sysCheckAccdb.UseVisualStyleBackColor = true;
            this.sysCheckAccdb.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysHtmlCheck
            // 
            this.sysHtmlCheck.AutoSize = true;
            this.sysHtmlCheck.Enabled = false;
            this.sysHtmlCheck.Location = new System.Drawing.Point(724, 123);
            this.sysHtmlCheck.Name = "sysHtmlCheck";
            this.sysHtmlCheck.Size = new System.Drawing.Size(84, 25);
            this.sysHtmlCheck.TabIndex = 8;
            this.sysHtmlCheck.Text = "HTML";
            this.sysHtmlCheck.UseVisualStyleBackColor = true;
            this.sysHtmlCheck.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysLblError
            // 
            this.sysLblError.AutoSize = true;
            this.sysLblError.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblError.ForeColor = System.Drawing.Color.Red;
            this.sysLblError.Location = new System.Drawing.Point(42, 189);
            this.sysLblError.Movable = false;
            this.sysLblError.Name = "sysLblError";
            this.sysLblError.Size = new System.Drawing.Size(327, 21);
            this.sysLblError.TabIndex = 1;
            this.sysLblError.Text = "Please select atleast one attachment type.";
            this.sysLblError.Visible = false;
            // 
            // sysAttachfilter
            // 
            this.sysAttachfilter.AutoSize = true;
            this.sysAttachfilter.Location = new System.Drawing.Point(6, 0);
            this.sysAttachfilter.Name = "sysAttachfilter";
            this.sysAttachfilter.Size = new System.Drawing.Size(22, 21);
            this.sysAttachfilter.TabIndex = 7;
            this.sysAttachfilter.UseVisualStyleBackColor = true;
            this.sysAttachfilter.CheckedChanged += new System.EventHandler(this.sysAttachfilter_CheckedChanged);
            // 
            // sysTextCheck
            // 
            this.sysTextCheck.AutoSize = true;
            this.sysTextCheck.Enabled = false;
            this.sysTextCheck.Location = new System.Drawing.Point(50, 83);
            this.sysTextCheck.Name = "sysTextCheck";
            this.sysTextCheck.Size = new System.Drawing.Size(68, 25);
            this.sysTextCheck.TabIndex = 6;
            this.sysTextCheck.Text = "TXT";
            this.sysTextCheck.UseVisualStyleBackColor = true;
            this.sysTextCheck.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysPptCheck
            // 
            this.sysPptCheck.AutoSize = true;
            this.sysPptCheck.Enabled = false;
            this.sysPptCheck.Location = new System.Drawing.Point(449, 123);
            this.sysPptCheck.Name = "sysPptCheck";
            this.sysPptCheck.Size = new System.Drawing.Size(68, 25);
            this.sysPptCheck.TabIndex = 5;
            this.sysPptCheck.Text = "PPT";
            this.sysPptCheck.UseVisualStyleBackColor = true;
            this.sysPptCheck.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckJpg
            // 
            this.sysCheckJpg.AutoSize = true;
            this.sysCheckJpg.Enabled = false;
            this.sysCheckJpg.Location = new System.Drawing.Point(172, 83);
            this.sysCheckJpg.Name = "sysCheckJpg";
            this.sysCheckJpg.Size = new System.Drawing.Size(69, 25);
            this.sysCheckJpg.TabIndex = 4;
            this.sysCheckJpg.Text = "JPG";
            this.sysCheckJpg.UseVisualStyleBackColor = true;
            this.sysCheckJpg.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysDocCheck
            // 
            this.sysDocCheck.AutoSize = true;
            this.sysDocCheck.Enabled = false;
            this.sysDocCheck.Location = new System.Drawing.Point(449, 40);
            this.sysDocCheck.Name = "sysDocCheck";
            this.sysDocCheck.Size = new System.Drawing.Size(73, 25);
            this.sysDocCheck.TabIndex = 3;
            this.sysDocCheck.Text = "DOC";
            this.sysDocCheck.UseVisualStyleBackColor = true;
            this.sysDocCheck.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // sysCheckXls
            // 
            this.sysCheckXls.AutoSize = true;
            this.sysCheckXls.Enabled = false;
            this.sysCheckXls.Location = new System.Drawing.Point(172, 40);
            this.sysCheckXls.Name = "sysCheckXls";
            this.sysCheckXls.Size = new System.Drawing.Size(69, 25);
            this.sysCheckXls.TabIndex = 2;
            this.sysCheckXls.Text = "XLS";
            this.sysCheckXls.UseVisualStyleBackColor = true;
            this.sysCheckXls.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // syspdfcheck
            // 
            this.syspdfcheck.AutoSize = true;
            this.syspdfcheck.Enabled = false;
            this.syspdfcheck.Location = new System.Drawing.Point(50, 40);
            this.syspdfcheck.Name = "syspdfcheck";
            this.syspdfcheck.Size = new System.Drawing.Size(70, 25);
            this.syspdfcheck.TabIndex = 1;
            this.syspdfcheck.Text = "PDF";
            this.syspdfcheck.UseVisualStyleBackColor = true;
            this.syspdfcheck.CheckedChanged += new System.EventHandler(this.sysAttachmentTypeCheck_CheckedChanged);
            // 
            // tblPanelAttachNamingConv
            // 
            this.tblPanelAttachNamingConv.ColumnCount = 1;
            this.tblPanelAttachNamingConv.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 61.3879F));
            this.tblPanelAttachNamingConv.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tblPanelAttachNamingConv.Controls.Add(this.chbx_CreateAttachFolder, 0, 1);
            this.tblPanelAttachNamingConv.Enabled = false;
            this.tblPanelAttachNamingConv.Location = new System.Drawing.Point(75, 288);
            this.tblPanelAttachNamingConv.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tblPanelAttachNamingConv.Name = "tblPanelAttachNamingConv";
            this.tblPanelAttachNamingConv.RowCount = 2;
            this.tblPanelAttachNamingConv.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanelAttachNamingConv.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 57F));
            this.tblPanelAttachNamingConv.Size = new System.Drawing.Size(843, 111);
            this.tblPanelAttachNamingConv.TabIndex = 1;
            this.tblPanelAttachNamingConv.Visible = false;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 44.96403F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55.03597F));
            this.tableLayoutPanel2.Controls.Add(this.sysLabel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbAttachNamingConvention, 1, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(4, 5);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(834, 44);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // sysLabel1
            // 
            this.sysLabel1.AutoSize = true;
            this.sysLabel1.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.sysLabel1.Location = new System.Drawing.Point(4, 0);
            this.sysLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sysLabel1.Movable = false;
            this.sysLabel1.Name = "sysLabel1";
            this.sysLabel1.Size = new System.Drawing.Size(314, 21);
            this.sysLabel1.TabIndex = 12;
            this.sysLabel1.Text = "Naming Convention for Attachment";
            // 
            // cmbAttachNamingConvention
            // 
            this.cmbAttachNamingConvention.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAttachNamingConvention.FormattingEnabled = true;
            this.cmbAttachNamingConvention.Location = new System.Drawing.Point(379, 5);
            this.cmbAttachNamingConvention.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbAttachNamingConvention.Name = "cmbAttachNamingConvention";
            this.cmbAttachNamingConvention.Size = new System.Drawing.Size(448, 29);
            this.cmbAttachNamingConvention.TabIndex = 13;
            // 
            // chbx_CreateAttachFolder
            // 
            this.chbx_CreateAttachFolder.AutoSize = true;
            this.chbx_CreateAttachFolder.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbx_CreateAttachFolder.Location = new System.Drawing.Point(4, 59);
            this.chbx_CreateAttachFolder.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chbx_CreateAttachFolder.Name = "chbx_CreateAttachFolder";
            this.chbx_CreateAttachFolder.Size = new System.Drawing.Size(573, 25);
            this.chbx_CreateAttachFolder.TabIndex = 14;
            this.chbx_CreateAttachFolder.Text = "Create Folder for Attachment According to Naming Convention";
            this.chbx_CreateAttachFolder.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.rdb_AttachmentAsPin, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.sysLblEmbedAtt, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.rdb_SaveOnDisk, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.rdb_AppendAtt, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.sysLblAppendAtt, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.sysLblSaveAtt, 0, 5);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(75, 49);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 53.06123F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 46.93877F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(843, 228);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // rdb_AttachmentAsPin
            // 
            this.rdb_AttachmentAsPin.AutoSize = true;
            this.rdb_AttachmentAsPin.Location = new System.Drawing.Point(4, 5);
            this.rdb_AttachmentAsPin.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.rdb_AttachmentAsPin.Name = "rdb_AttachmentAsPin";
            this.rdb_AttachmentAsPin.Size = new System.Drawing.Size(196, 25);
            this.rdb_AttachmentAsPin.TabIndex = 0;
            this.rdb_AttachmentAsPin.TabStop = true;
            this.rdb_AttachmentAsPin.Text = "Attachment On Pin";
            this.rdb_AttachmentAsPin.UseVisualStyleBackColor = true;
            this.rdb_AttachmentAsPin.CheckedChanged += new System.EventHandler(this.rdb_AttachmentAsPin_CheckedChanged);
            // 
            // sysLblEmbedAtt
            // 
            this.sysLblEmbedAtt.AutoSize = true;
            this.sysLblEmbedAtt.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.sysLblEmbedAtt.Location = new System.Drawing.Point(4, 40);
            this.sysLblEmbedAtt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sysLblEmbedAtt.Movable = false;
            this.sysLblEmbedAtt.Name = "sysLblEmbedAtt";
            this.sysLblEmbedAtt.Size = new System.Drawing.Size(288, 21);
            this.sysLblEmbedAtt.TabIndex = 9;
            this.sysLblEmbedAtt.Text = "(Add attachments in PDF as Pin)";
            // 
            // rdb_SaveOnDisk
            // 
            this.rdb_SaveOnDisk.AutoSize = true;
            this.rdb_SaveOnDisk.Location = new System.Drawing.Point(4, 152);
            this.rdb_SaveOnDisk.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.rdb_SaveOnDisk.Name = "rdb_SaveOnDisk";
            this.rdb_SaveOnDisk.Size = new System.Drawing.Size(181, 25);
            this.rdb_SaveOnDisk.TabIndex = 2;
            this.rdb_SaveOnDisk.TabStop = true;
            this.rdb_SaveOnDisk.Text = "Save Attachment";
            this.rdb_SaveOnDisk.UseVisualStyleBackColor = true;
            this.rdb_SaveOnDisk.CheckedChanged += new System.EventHandler(this.rdb_SaveOnDisk_CheckedChanged);
            // 
            // rdb_AppendAtt
            // 
            this.rdb_AppendAtt.AutoSize = true;
            this.rdb_AppendAtt.Location = new System.Drawing.Point(4, 81);
            this.rdb_AppendAtt.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.rdb_AppendAtt.Name = "rdb_AppendAtt";
            this.rdb_AppendAtt.Size = new System.Drawing.Size(206, 24);
            this.rdb_AppendAtt.TabIndex = 1;
            this.rdb_AppendAtt.TabStop = true;
            this.rdb_AppendAtt.Text = "Append Attachment";
            this.rdb_AppendAtt.UseVisualStyleBackColor = true;
            this.rdb_AppendAtt.CheckedChanged += new System.EventHandler(this.rdb_AppendAtt_CheckedChanged);
            // 
            // sysLblAppendAtt
            // 
            this.sysLblAppendAtt.AutoSize = true;
            this.sysLblAppendAtt.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.sysLblAppendAtt.Location = new System.Drawing.Point(4, 110);
            this.sysLblAppendAtt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sysLblAppendAtt.Movable = false;
            this.sysLblAppendAtt.Name = "sysLblAppendAtt";
            this.sysLblAppendAtt.Size = new System.Drawing.Size(587, 21);
            this.sysLblAppendAtt.TabIndex = 10;
            this.sysLblAppendAtt.Text = "(Convert attachments as PDF page and append at the end of email)";
            // 
            // sysLblSaveAtt
            // 
            this.sysLblSaveAtt.AutoSize = true;
            this.sysLblSaveAtt.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.sysLblSaveAtt.Location = new System.Drawing.Point(4, 184);
            this.sysLblSaveAtt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.sysLblSaveAtt.Movable = false;
            this.sysLblSaveAtt.Name = "sysLblSaveAtt";
            this.sysLblSaveAtt.Size = new System.Drawing.Size(483, 21);
            this.sysLblSaveAtt.TabIndex = 11;
            this.sysLblSaveAtt.Text = "(Save attachments in a folder in its original file format)";
            // 
            // AttachmentPreference
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "AttachmentPreference";
            this.Size = new System.Drawing.Size(939, 640);
            this.panel1.ResumeLayout(false);
            this.grbMargine.ResumeLayout(false);
            this.sysAttachmentgroupBox.ResumeLayout(false);
            this.sysAttachmentgroupBox.PerformLayout();
            this.tblPanelAttachNamingConv.ResumeLayout(false);
            this.tblPanelAttachNamingConv.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.attachmentPreferenceBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox grbMargine;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public System.Windows.Forms.RadioButton rdb_AppendAtt;
        public System.Windows.Forms.RadioButton rdb_AttachmentAsPin;
        private SysFramework.Tools.SysLabel.SysLabel sysLblEmbedAtt;
        private System.Windows.Forms.TableLayoutPanel tblPanelAttachNamingConv;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel1;
        public System.Windows.Forms.RadioButton rdb_SaveOnDisk;
        private SysFramework.Tools.SysLabel.SysLabel sysLblAppendAtt;
        internal System.Windows.Forms.ComboBox cmbAttachNamingConvention;
        internal System.Windows.Forms.CheckBox chbx_CreateAttachFolder;
        private System.Windows.Forms.BindingSource attachmentPreferenceBindingSource;
        internal SysFramework.Tools.SysLabel.SysLabel sysLblSaveAtt;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        internal SysFramework.Tools.SysGroupBox.SysGroupBox sysAttachmentgroupBox;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox syspdfcheck;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysTextCheck;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysPptCheck;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckJpg;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysDocCheck;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckXls;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysAttachfilter;
        internal SysFramework.Tools.SysLabel.SysLabel sysLblError;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckAccdb;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysHtmlCheck;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysEmlCheck;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysMsgCheck;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckXlsx;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckRtf;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckDocx;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckGif;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckBmp;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckPng;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckJpeg;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckTiff;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysChecktif;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckPptx;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckHtm;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckMdb;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckDib;
        internal SysFramework.Tools.SysCheckBox.SysCheckBox sysCheckCsv;


    }

}
