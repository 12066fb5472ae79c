/*
 * Builds the attachment settings page of the export options and moves its choices both into the
 * controls and into the shared Settings state. A caller passes XML nodes to
 * AttachmentNamingConvention and AttachmentFileType to style the controls and preset them. The
 * three radio handlers then keep Settings.GeneralSettings' three save-mode flags exclusive and
 * show either the naming panel or the file type group box, which share one position on the page.
 * The filter checkbox enables or disables the 24 type checkboxes. sysAttachmentgroupBox_Validated
 * raises an invalid-settings state when the filter is on and no type is ticked, and ticking any
 * type clears it again.
 */
#region Using Directives

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ExportModule.Classes.Commons;
using CommonObject = ExportModule.Classes.Commons.ClassObjects;
using SYSLocalLibrary;
using ExportModule.Classes;
using System.IO;
using SysFramework.Tools.SysGroupBox;
using SysFramework.Tools.SysCheckBox;
using SysFramework.Tools.SysLabel;
using ExportModule.Classes.CrossProcess;
#endregion

namespace ExportModule.UserControls
{
    public partial class AttachmentPreference : UserControl
    {
        #region Data Members

        // Named colors are kept in class color
        private System.Drawing.Color objColor;
        // Using ARGB color mode, if applicable
        private string[] f_colorCode = null;
        /// <summary>
        /// Local copy of the invalid state that is also written to
        /// Settings.Constant.m_IsInvalidSettings. It is set only by
        /// sysAttachmentgroupBox_Validated. It is cleared by sysAttachmentTypeCheck_CheckedChanged
        /// or by switching the filter off, and that handler tests this field, not the global one,
        /// before it clears anything.
        /// </summary>
        public bool m_bInvalidSettings = false;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor panel
        /// </summary>
        public AttachmentPreference()
        {
            // Must run first, because the label loader below writes Text on controls that
            // InitializeComponent creates; called in the other order, every property setter would
            // hit a null field.
            InitializeComponent();
            // Replaces the designer's English captions with strings for Strings.AppLanguage. The
            // resource manager is created on first use, so building this control is enough to set
            // it up for later callers.
            InitializeAttachmentPreferenceControlLabelsFromResourceFile();
        }

        /// <summary>
        /// class constructor 
        /// </summary>
        /// <param name="xmlNode"></param>
        public AttachmentPreference(XmlNode xmlNode)
        {
            // Only the designer controls are built here, so captions keep their designer text
            // until InitializeAttachmentPreferenceControlLabelsFromResourceFile, which is public,
            // is called separately.
            InitializeComponent();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// get Attachment Naming convention information from Registry or xml and show it on real time
        /// </summary>
        /// <param name="xmlNode"></param>
        public void AttachmentNamingConvention(XmlNode xmlNode)
        {
            // Every step below sits in one try whose catch ignores all exceptions, so a missing
            // attribute (the attribute indexer then yields null) or bad text stops the method
            // partway. Controls already styled keep their new values and the rest keep their old
            // ones.
            try
            {
                //Panel
                if (xmlNode.Attributes[Settings.XMLDoc.m_strAttribBackColor].Value.ToString().Contains(","))
                {
                    // A comma in the back color attribute marks the numeric form. For example
                    // "255,128,0" splits into three parts, read in order as red, green and blue.
                    f_colorCode = xmlNode.Attributes[Settings.XMLDoc.m_strAttribBackColor].Value.ToString().Split(',');
                    // The three-int FromArgb overload gives full opacity, so "255,128,0" becomes
                    // an opaque orange-red. Fewer than three parts or a non-numeric part throws,
                    // and the catch below swallows it, leaving the panel colors unchanged.
                    objColor = System.Drawing.Color.FromArgb(int.Parse(f_colorCode[0]), int.Parse(f_colorCode[1]), int.Parse(f_colorCode[2]));
                }
                else
                {
                    // Without a comma the whole attribute is taken as a known color name, such as
                    // "White", through Color.FromName.
                    objColor = System.Drawing.Color.FromName(xmlNode.Attributes[Settings.XMLDoc.m_strAttribBackColor].Value.ToString());
                }
                // objColor is a field reused as scratch storage by both loader methods. Its value
                // matters only between the assignment and the use just after it.
                tblPanelAttachNamingConv.BackColor = objColor;
                // Only the font family comes from the XML. The size is fixed at 8.25 points and
                // the style at bold, whatever the node says.
                tblPanelAttachNamingConv.Font = new System.Drawing.Font(xmlNode.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Bold);
                // Unlike the back color, the fore color accepts only the named form, so a "r,g,b"
                // value here is not parsed as numbers.
                objColor = System.Drawing.Color.FromName(xmlNode.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                tblPanelAttachNamingConv.ForeColor = objColor;
                tblPanelAttachNamingConv.Text = xmlNode.Attributes[Settings.XMLDoc.m_strAttribDisplayName].Value.ToString();

                //ComboBox

                if (xmlNode.HasChildNodes)
                {
                    // Items are cleared first so that calling this method again replaces the list
                    // instead of appending duplicates.
                    cmbAttachNamingConvention.Items.Clear();
                    // i follows the position each name takes in Items. That lets a child flagged
                    // true be selected by index as soon as it is added.
                    var i = 0;
                    foreach (XmlNode node1 in xmlNode.ChildNodes)
                    {
                        cmbAttachNamingConvention.Items.Add(node1.Attributes[Settings.XMLDoc.m_strAttribName].Value.ToString());
                        // The value attribute must be boolean text such as "true" or "False". When
                        // several children are true, each one reselects in turn and the last one
                        // wins. Text that is not boolean throws, and the catch leaves a partly
                        // filled list.
                        if (Convert.ToBoolean(node1.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString()))
                        {
                            cmbAttachNamingConvention.SelectedIndex = i;
                        }
                        i++;
                    }
                }
                else
                {
                    // Without children the node supplies no names, so the list is filled from the
                    // shared settings document instead.
                    XmlNodeList nodes = null;
                    cmbAttachNamingConvention.Items.Clear();

                    // Every element with this tag in Settings.XMLDoc.m_xmlDoc contributes all of
                    // its children's name attributes. If the document holds two such elements,
                    // their names are concatenated into one list.
                    nodes = Settings.XMLDoc.m_xmlDoc.GetElementsByTagName("AttachmentNamingConvention");
                    foreach (XmlNode node1 in nodes)
                    {
                        foreach (XmlNode node in node1)
                        {
                            cmbAttachNamingConvention.Items.Add(node.Attributes[Settings.XMLDoc.m_strAttribName].Value.ToString());
                        }
                    }
                }
                // Runs on both branches and after the per-child selection, so the node's own value
                // attribute has the final say over which name is shown. That value is compared
                // against the item strings just added.
                cmbAttachNamingConvention.SelectedItem = xmlNode.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString();
            }
            catch (Exception )
            {
                // ignored
            }
        }

        /// <summary>
        /// get Attachment File type information from Registry or xml and show it on real time
        /// </summary>
        /// <param name="xmlNode"></param>
        public void AttachmentFileType(XmlNode xmlNode)
        {
            //Panel
            if (xmlNode.Attributes[Settings.XMLDoc.m_strAttribBackColor].Value.ToString().Contains(","))
            {
                // Same color rule as in AttachmentNamingConvention. Here, though, this part sits
                // outside the try, so a malformed color, font or missing attribute throws to the
                // caller before any type checkbox is touched.
                f_colorCode = xmlNode.Attributes[Settings.XMLDoc.m_strAttribBackColor].Value.ToString().Split(',');
                // "0,0,255" gives an opaque blue group box background. Any parts after the third,
                // such as a fourth in "10,20,30,40", are ignored.
                objColor = System.Drawing.Color.FromArgb(int.Parse(f_colorCode[0]), int.Parse(f_colorCode[1]), int.Parse(f_colorCode[2]));
            }
            else
            {
                objColor = System.Drawing.Color.FromName(xmlNode.Attributes[Settings.XMLDoc.m_strAttribBackColor].Value.ToString());
            }
            // The back color goes to the whole group box. The font and fore color below go only to
            // the filter checkbox, and each type checkbox gets its own styling from its child
            // node.
            sysAttachmentgroupBox.BackColor = objColor;
            // The filter caption uses the XML font family at 8.25 bold, the same fixed size and
            // style used for the naming panel.
            sysAttachfilter.Font = new System.Drawing.Font(xmlNode.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Bold);
            objColor = System.Drawing.Color.FromName(xmlNode.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
            sysAttachfilter.ForeColor = objColor;
            // bool.Parse accepts only "true" or "false" in any case. Assigning Checked raises
            // sysAttachfilter_CheckedChanged only when the value actually changes. For example,
            // the designer leaves the filter unchecked, so "false" raises nothing and the type
            // boxes stay disabled. "true" enables all 24 boxes and runs the validation
            // immediately.
            sysAttachfilter.Checked = bool.Parse(xmlNode.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
            // Mirrors the filter state into the shared settings, read after the handler above has
            // already run. Later user clicks on the filter do not update this flag, because only
            // this method writes it.
            Settings.GeneralSettings.m_bApplyAttachmentFilter = sysAttachfilter.Checked;

            // From here on, failures are swallowed. A bad child stops the loop, so the type nodes
            // after it keep their previous state.
            try
            {
                // A node with no children leaves every type checkbox as the filter handler above
                // left it.
                if (xmlNode.HasChildNodes)
                {
                    foreach (XmlNode node in xmlNode.ChildNodes)
                    {
                        // Only children whose element name is "attachmenttype", in any case, are
                        // applied. Other child elements are skipped silently.
                        if (node.Name.ToLower() == "attachmenttype")
                        {
                            // The type name is read by position, so it has to be the node's first
                            // attribute. A value matching no case, for example "zip", is ignored.
                            switch (node.Attributes[0].Value.ToString().ToLower())
                            {
                                // Every case follows the same pattern: regular 8.25 font with the
                                // family from the XML, a named fore color, visibility, and then
                                // Checked. Setting Checked raises sysAttachmentTypeCheck_CheckedChanged,
                                // which can hide the error label.
                                case "pdf":
                                    syspdfcheck.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    syspdfcheck.ForeColor = objColor;
                                    syspdfcheck.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    // Runs after the filter state was applied above, so the XML
                                    // value overrides the all-checked state that switching the
                                    // filter off forces. A box can end up unchecked while
                                    // disabled.
                                    syspdfcheck.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "xls":
                                    sysCheckXls.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckXls.ForeColor = objColor;
                                    sysCheckXls.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckXls.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "xlsx":
                                    sysCheckXlsx.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckXlsx.ForeColor = objColor;
                                    sysCheckXlsx.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckXlsx.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "doc":
                                    sysDocCheck.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysDocCheck.ForeColor = objColor;
                                    sysDocCheck.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysDocCheck.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "docx":
                                    sysCheckDocx.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckDocx.ForeColor = objColor;
                                    sysCheckDocx.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckDocx.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "rtf":
                                    sysCheckRtf.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckRtf.ForeColor = objColor;
                                    sysCheckRtf.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckRtf.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                // The TXT checkbox is matched by the word "text", not by its
                                // caption or the "txt" extension.
                                case "text":
                                    sysTextCheck.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysTextCheck.ForeColor = objColor;
                                    sysTextCheck.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysTextCheck.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "jpg":
                                    sysCheckJpg.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckJpg.ForeColor = objColor;
                                    sysCheckJpg.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckJpg.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "jpeg":
                                    sysCheckJpeg.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckJpeg.ForeColor = objColor;
                                    sysCheckJpeg.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckJpeg.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "gif":
                                    sysCheckGif.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckGif.ForeColor = objColor;
                                    sysCheckGif.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckGif.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "png":
                                    sysCheckPng.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckPng.ForeColor = objColor;
                                    sysCheckPng.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckPng.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "bmp":
                                    sysCheckBmp.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckBmp.ForeColor = objColor;
                                    sysCheckBmp.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckBmp.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                // "tif" and "tiff" drive two separate boxes, as do "jpg" and
                                // "jpeg" and "html" and "htm" below. Each needs its own node to be
                                // preset.
                                case "tif":
                                    sysChecktif.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysChecktif.ForeColor = objColor;
                                    sysChecktif.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysChecktif.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "tiff":
                                    sysCheckTiff.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckTiff.ForeColor = objColor;
                                    sysCheckTiff.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckTiff.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "dib":
                                    sysCheckDib.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckDib.ForeColor = objColor;
                                    sysCheckDib.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckDib.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "ppt":
                                    sysPptCheck.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysPptCheck.ForeColor = objColor;
                                    sysPptCheck.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysPptCheck.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "pptx":
                                    sysCheckPptx.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckPptx.ForeColor = objColor;
                                    sysCheckPptx.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckPptx.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "html":
                                    sysHtmlCheck.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysHtmlCheck.ForeColor = objColor;
                                    sysHtmlCheck.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysHtmlCheck.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "htm":
                                    sysCheckHtm.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckHtm.ForeColor = objColor;
                                    sysCheckHtm.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckHtm.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "mdb":
                                    sysCheckMdb.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckMdb.ForeColor = objColor;
                                    sysCheckMdb.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckMdb.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "accdb":
                                    sysCheckAccdb.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckAccdb.ForeColor = objColor;
                                    sysCheckAccdb.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckAccdb.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "eml":
                                    sysEmlCheck.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysEmlCheck.ForeColor = objColor;
                                    sysEmlCheck.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysEmlCheck.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "msg":
                                    sysMsgCheck.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysMsgCheck.ForeColor = objColor;
                                    sysMsgCheck.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysMsgCheck.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                                case "csv":
                                    sysCheckCsv.Font = new System.Drawing.Font(node.Attributes[Settings.XMLDoc.m_strAttribFont].Value.ToString(), 8.25f, System.Drawing.FontStyle.Regular);
                                    objColor = System.Drawing.Color.FromName(node.Attributes[Settings.XMLDoc.m_strAttribForeColor].Value.ToString());
                                    sysCheckCsv.ForeColor = objColor;
                                    sysCheckCsv.Visible = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strVisibility].Value.ToString());
                                    sysCheckCsv.Checked = Convert.ToBoolean(node.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception )
            {
                // ignored
            }
        }
        #endregion
        #region Controls Info Support

        /// <summary>
        /// To set grbMargine groupBox Text
        /// </summary>
        internal string grbMargineText
        {
            // Write-only captions filled by
            // InitializeAttachmentPreferenceControlLabelsFromResourceFile. There is no getter, so
            // code that needs the shown text has to read the control itself.
            set { grbMargine.Text = value; }
        }

        /// <summary>
        /// To set sysLabel1 Label Text
        /// </summary>
        internal string sysLabel1Text
        {
            set { sysLabel1.Text = value; }
        }

        /// <summary>
        /// To set chbx_CreateAttachFolder CheckBox Text
        /// </summary>
        internal string chbx_CreateAttachFolderText
        {
            set { chbx_CreateAttachFolder.Text = value; }
        }

        /// <summary>
        /// To set rdb_AttachmentAsPin RadioButton Text
        /// </summary>
        internal string rdb_AttachmentAsPinText
        {
            set { rdb_AttachmentAsPin.Text = value; }
        }

        /// <summary>
        /// To set sysLblEmbedAtt Label Text
        /// </summary>
        internal string sysLblEmbedAttText
        {
            set { sysLblEmbedAtt.Text = value; }
        }

        /// <summary>
        /// To set rdb_SaveOnDisk RadioButton Text
        /// </summary>
        internal string rdb_SaveOnDiskText
        {
            set { rdb_SaveOnDisk.Text = value; }
        }

        /// <summary>
        /// To set rdb_AppendAtt RadioButton Text
        /// </summary>
        internal string rdb_AppendAttText
        {
            set { rdb_AppendAtt.Text = value; }
        }

        /// <summary>
        /// To set sysLblAppendAtt Label Text
        /// </summary>
        internal string sysLblAppendAttText
        {
            set { sysLblAppendAtt.Text = value; }
        }

        /// <summary>
        /// To set sysLblSaveAtt Label Text
        /// </summary>
        internal string sysLblSaveAttText
        {
            set { sysLblSaveAtt.Text = value; }
        }

        /// <summary>
        /// Caption of the red message that sysAttachmentgroupBox_Validated shows when the filter is
        /// on and no type is ticked.
        /// </summary>
        internal string sysLblErrorText
        {
            set { sysLblError.Text = value; }
        }
        /// <summary>
        /// To set sysChkAttachmentFilterText CheckBox Text
        /// </summary>
        internal string sysChkAttachmentFilterText
        {
            // Sets the filter checkbox caption. The designer gives it no text, so until this runs
            // the box shows no caption of its own.
            set { sysAttachfilter.Text = value; }
        }

        /// <summary>
        /// To set syspdfcheck CheckBox Text
        /// </summary>
        internal string sysChkbxPdfText
        {
            set { syspdfcheck.Text = value; }
        }

        /// <summary>
        /// To set sysCheckXls CheckBox Text
        /// </summary>
        internal string sysChkbxXlsText
        {
            set { sysCheckXls.Text = value; }
        }

        /// <summary>
        /// To set sysCheckXlsx CheckBox Text
        /// </summary>
        internal string sysChkbxXlsxText
        {
            set { sysCheckXlsx.Text = value; }
        }

        /// <summary>
        /// To set sysDocCheck CheckBox Text
        /// </summary>
        internal string sysChkbxDocText
        {
            set { sysDocCheck.Text = value; }
        }

        /// <summary>
        /// To set sysCheckDocx CheckBox Text
        /// </summary>
        internal string sysChkbxDocxText
        {
            set { sysCheckDocx.Text = value; }
        }

        /// <summary>
        /// To set sysCheckRtf CheckBox Text
        /// </summary>
        internal string sysChkbxRtfText
        {
            set { sysCheckRtf.Text = value; }
        }

        /// <summary>
        /// To set sysTextCheck CheckBox Text
        /// </summary>
        internal string sysChkbxTxtText
        {
            set { sysTextCheck.Text = value; }
        }

        /// <summary>
        /// To set sysCheckJpg CheckBox Text
        /// </summary>
        internal string sysChkbxJpgText
        {
            set { sysCheckJpg.Text = value; }
        }

        /// <summary>
        /// To set sysCheckJpeg CheckBox Text
        /// </summary>
        internal string sysChkbxJpegText
        {
            set { sysCheckJpeg.Text = value; }
        }

        /// <summary>
        /// To set sysCheckGif CheckBox Text
        /// </summary>
        internal string sysChkbxGifText
        {
            set { sysCheckGif.Text = value; }
        }

        /// <summary>
        /// To set sysCheckPng CheckBox Text
        /// </summary>
        internal string sysChkbxPngText
        {
            set { sysCheckPng.Text = value; }
        }

        /// <summary>
        /// To set sysCheckBmp CheckBox Text
        /// </summary>
        internal string sysChkbxBmpText
        {
            set { sysCheckBmp.Text = value; }
        }

        /// <summary>
        /// To set sysChecktif CheckBox Text
        /// </summary>
        internal string sysChkbxTifText
        {
            set { sysChecktif.Text = value; }
        }

        /// <summary>
        /// To set sysCheckTiff CheckBox Text
        /// </summary>
        internal string sysChkbxTiffText
        {
            set { sysCheckTiff.Text = value; }
        }

        /// <summary>
        /// To set sysCheckDib CheckBox Text
        /// </summary>
        internal string sysChkbxDibText
        {
            set { sysCheckDib.Text = value; }
        }

        /// <summary>
        /// To set sysPptCheck CheckBox Text
        /// </summary>
        internal string sysChkbxPptText
        {
            set { sysPptCheck.Text = value; }
        }

        /// <summary>
        /// To set sysCheckPptx CheckBox Text
        /// </summary>
        internal string sysChkbxPptxText
        {
            set { sysCheckPptx.Text = value; }
        }

        /// <summary>
        /// To set sysHtmlCheck CheckBox Text
        /// </summary>
        internal string sysChkbxHtmlText
        {
            set { sysHtmlCheck.Text = value; }
        }

        /// <summary>
        /// To set sysCheckHtm CheckBox Text
        /// </summary>
        internal string sysChkbxHtmText
        {
            set { sysCheckHtm.Text = value; }
        }

        /// <summary>
        /// To set sysCheckMdb CheckBox Text
        /// </summary>
        internal string sysChkbxMdbText
        {
            set { sysCheckMdb.Text = value; }
        }

        /// <summary>
        /// To set sysCheckAccdb CheckBox Text
        /// </summary>
        internal string sysChkbxAccdbText
        {
            set { sysCheckAccdb.Text = value; }
        }

        /// <summary>
        /// To set sysMsgCheck CheckBox Text
        /// </summary>
        internal string sysChkbxMsgText
        {
            set { sysMsgCheck.Text = value; }
        }

        /// <summary>
        /// To set sysEmlCheck CheckBox Text
        /// </summary>
        internal string sysChkbxEmlText
        {
            set { sysEmlCheck.Text = value; }
        }

        /// <summary>
        /// To set sysCheckCsv CheckBox Text
        /// </summary>
        internal string sysChkbxCsvText
        {
            set { sysCheckCsv.Text = value; }
        }

        #endregion
        #region events

        /// <summary>
        /// To Hide or Show Attachment Naming Convention setting panel
        /// If Save attachment as Disk is checked show the panel else hide
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdb_SaveOnDisk_CheckedChanged(object sender, EventArgs e)
        {
            // The three radio buttons share tableLayoutPanel1, so ticking one unticks the other
            // two. Both handlers then run: the one newly checked sets the flags, and the one
            // losing its check only hides its panel.
            if (rdb_SaveOnDisk.Checked)
            {
                // The naming panel and the file type group box sit at the same position and both
                // start hidden. The radio handlers keep at most one of them visible.
                tblPanelAttachNamingConv.Visible = true;
                // Enabled is toggled together with Visible, so the combo box and folder checkbox
                // cannot take input while the panel is hidden.
                tblPanelAttachNamingConv.Enabled = true;

                // Exactly one of the three save-mode flags is true after any radio button is
                // checked. Each checked-branch writes all three flags.
                Settings.GeneralSettings.m_bAsSaveOnAppend = false;
                Settings.GeneralSettings.m_bAsSaveOnPin = false;
                Settings.GeneralSettings.m_bAsSaveOnDisk = true;
            }
            else
            {
                // Only the view is reset here. The flags are left for the handler of the newly
                // checked radio button to overwrite.
                tblPanelAttachNamingConv.Visible = false;
                tblPanelAttachNamingConv.Enabled = false;
            }
        }

        /// <summary>
        /// Save the attachment as Pin into PDF
        /// </summary>
        /// <param name="sender">Passed from radio button click event</param>
        /// <param name="e">EventArgs</param>
        private void rdb_AttachmentAsPin_CheckedChanged(object sender, EventArgs e)
        {
            // This handler has no unchecked branch because pin mode has no panel to hide. Its
            // flags are replaced when another radio button's handler runs.
            if (rdb_AttachmentAsPin.Checked)
            {
                Settings.GeneralSettings.m_bAsSaveOnAppend = false;
                Settings.GeneralSettings.m_bAsSaveOnPin = true;
                Settings.GeneralSettings.m_bAsSaveOnDisk = false;
            }
        }

        /// <summary>
        /// To Hide or Show Attachment file type setting panel
        /// // If Append Attachment is checked show the panel else hide
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdb_AppendAtt_CheckedChanged(object sender, EventArgs e)
        {
            if (rdb_AppendAtt.Checked)
            {
                // The file type group box appears only when the export type string is exactly
                // "PDF", compared case-sensitively. For any other type the flags below still
                // change, but the box stays hidden.
                if (Settings.GeneralSettings.m_strSelectedExportType == "PDF")
                    sysAttachmentgroupBox.Visible = true;

                // Append mode is recorded even when the group box stays hidden, so the choice of
                // mode does not depend on the export type.
                Settings.GeneralSettings.m_bAsSaveOnAppend = true;
                Settings.GeneralSettings.m_bAsSaveOnPin = false;
                Settings.GeneralSettings.m_bAsSaveOnDisk = false;
            }
            else
            {
                // Hiding the box does not touch the filter or the type checkboxes, so their state
                // returns as it was when Append is chosen again.
                sysAttachmentgroupBox.Visible = false;
            }
        }
        #endregion

        #region Initialize Resource string

        /// <summary>
        /// Set all the label, groupbox and check box text in different language
        /// </summary>
        public void InitializeAttachmentPreferenceControlLabelsFromResourceFile()
        {
            // The resource manager is a shared static, created only once. For this class the base
            // name resolves to "ExportModule.UserControls.ExportModule" inside the assembly of
            // ExportOptionView. Any manager already created elsewhere is reused as it is.
            if (CommonObject.ResourceStrManager == null)
                CommonObject.ResourceStrManager = new ClassResourceManager(GetType().Namespace + ".ExportModule", typeof(ExportOptionView).Assembly);

            // One catch covers all the lookups. If any GetString call throws, the captions after
            // it keep their designer or previous text, while those before it stay translated.
            try
            {
                // To set grbMargine groupBox Text
                grbMargineText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_GRBMARGINE", Strings.AppLanguage);
                // To set sysLabel1 Label Text
                sysLabel1Text = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSLABEL1", Strings.AppLanguage);
                // To set chbx_CreateAttachFolder CheckBox Text
                chbx_CreateAttachFolderText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_CHBX_CREATEATTACHFOLDER", Strings.AppLanguage);
                // To set rdb_AttachmentAsPin RadioButton Text
                rdb_AttachmentAsPinText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_RDB_ATTACHMENTASPIN", Strings.AppLanguage);
                // To set sysLblEmbedAtt Label Text
                sysLblEmbedAttText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSLBLEMBEDATT", Strings.AppLanguage);
                // To set rdb_SaveOnDisk RadioButton Text
                rdb_SaveOnDiskText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_RDB_SAVEONDISK", Strings.AppLanguage);
                // To set rdb_AppendAtt RadioButton Text
                rdb_AppendAttText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_RDB_APPENDATT", Strings.AppLanguage);
                // To set sysLblAppendAtt Label Text
                sysLblAppendAttText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSLBLAPPENDATT", Strings.AppLanguage);
                // To set sysLblSaveAtt Label Text
                sysLblSaveAttText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSLBLSAVEATT", Strings.AppLanguage);
                // To set sysLblError Label Text
                sysLblErrorText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSLBLERROR", Strings.AppLanguage);

                // To set sysChkAttachmentFilterText CheckBox Text
                sysChkAttachmentFilterText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKFILTERATTACHMENT", Strings.AppLanguage);
                // To set syspdfcheck CheckBox Text
                sysChkbxPdfText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXPDF", Strings.AppLanguage);
                // To set sysCheckXls CheckBox Text
                sysChkbxXlsText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXXLS", Strings.AppLanguage);
                // To set sysCheckXlsx CheckBox Text
                sysChkbxXlsxText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXXLSX", Strings.AppLanguage);
                // To set sysDocCheck CheckBox Text
                sysChkbxDocText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXDOC", Strings.AppLanguage);
                // To set sysCheckDocx CheckBox Text
                sysChkbxDocxText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXDOCX", Strings.AppLanguage);
                // To set sysCheckRtf CheckBox Text
                sysChkbxRtfText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXRTF", Strings.AppLanguage);
                // To set sysTextCheck CheckBox Text
                sysChkbxTxtText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXTXT", Strings.AppLanguage);
                // To set sysCheckJpg CheckBox Text
                sysChkbxJpgText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXJPG", Strings.AppLanguage);
                // To set sysCheckJpeg CheckBox Text
                sysChkbxJpegText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXJPEG", Strings.AppLanguage);
                // To set sysCheckGif CheckBox Text
                sysChkbxGifText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXGIF", Strings.AppLanguage);
                // To set sysCheckPng CheckBox Text
                sysChkbxPngText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXPNG", Strings.AppLanguage);
                // To set sysCheckBmp CheckBox Text
                sysChkbxBmpText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXBPM", Strings.AppLanguage);
                // To set sysChecktif CheckBox Text
                sysChkbxTifText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXTIF", Strings.AppLanguage);
                // To set sysCheckTiff CheckBox Text
                sysChkbxTiffText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXTIFF", Strings.AppLanguage);
                // To set sysCheckDib CheckBox Text
                sysChkbxDibText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXDIB", Strings.AppLanguage);
                // To set sysPptCheck CheckBox Text
                sysChkbxPptText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXPPT", Strings.AppLanguage);
                // To set sysCheckPptx CheckBox Text
                sysChkbxPptxText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXPPTX", Strings.AppLanguage);
                // To set sysHtmlCheck CheckBox Text
                sysChkbxHtmlText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXHTML", Strings.AppLanguage);
                // To set sysCheckHtm CheckBox Text
                sysChkbxHtmText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXHTM", Strings.AppLanguage);
                // To set sysCheckMdb CheckBox Text
                sysChkbxMdbText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXMDB", Strings.AppLanguage);
                // To set sysCheckAccdb CheckBox Text
                sysChkbxAccdbText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXACCDB", Strings.AppLanguage);
                // To set sysMsgCheck CheckBox Text
                sysChkbxMsgText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXMSG", Strings.AppLanguage);
                // To set sysEmlCheck CheckBox Text
                sysChkbxEmlText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXEML", Strings.AppLanguage);
                // To set sysCheckCsv CheckBox Text
                sysChkbxCsvText = CommonObject.ResourceStrManager.GetString("ATTACHMENTPREFERENCE_SYSCHKBXCSV", Strings.AppLanguage);
            }
            catch
            { }
        }
        #endregion

        /// <summary>
        /// While attachment filter is checked invalid all others control inside the group box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysAttachfilter_CheckedChanged(object sender, EventArgs e)
        {
            // The type checkboxes start disabled in the designer, so this handler is the only
            // place shown that makes them usable.
            if (sysAttachfilter.Checked)
            {
                // Each of the 24 type checkboxes is listed by hand, so a new type box must be
                // added here, in the disable list and in the validation condition.
                syspdfcheck.Enabled = true;
                sysCheckXls.Enabled = true;
                sysCheckXlsx.Enabled = true;
                sysDocCheck.Enabled = true;
                sysCheckDocx.Enabled = true;
                sysCheckRtf.Enabled = true;
                sysHtmlCheck.Enabled = true;
                sysCheckHtm.Enabled = true;
                sysEmlCheck.Enabled = true;
                sysCheckJpg.Enabled = true;
                sysCheckJpeg.Enabled = true;
                sysCheckGif.Enabled = true;
                sysCheckPng.Enabled = true;
                sysCheckBmp.Enabled = true;
                sysChecktif.Enabled = true;
                sysCheckTiff.Enabled = true;
                sysCheckDib.Enabled = true;
                sysPptCheck.Enabled = true;
                sysCheckPptx.Enabled = true;
                sysTextCheck.Enabled = true;
                sysCheckAccdb.Enabled = true;
                sysCheckMdb.Enabled = true;
                sysMsgCheck.Enabled = true;
                sysCheckCsv.Enabled = true;
                // Called directly rather than waiting for the group box's Validated event. For
                // example, switching the filter on while all 24 boxes are unchecked shows the
                // error at once.
                sysAttachmentgroupBox_Validated(sysAttachmentgroupBox, new EventArgs());
            }
            else
            {
                // The disabled boxes are then forced to checked below. Turning the filter off
                // therefore means every type is treated as included.
                syspdfcheck.Enabled = false;
                sysCheckXls.Enabled = false;
                sysCheckXlsx.Enabled = false;
                sysDocCheck.Enabled = false;
                sysCheckDocx.Enabled = false;
                sysCheckRtf.Enabled = false;
                sysHtmlCheck.Enabled = false;
                sysCheckHtm.Enabled = false;
                sysEmlCheck.Enabled = false;
                sysCheckJpg.Enabled = false;
                sysCheckJpeg.Enabled = false;
                sysCheckGif.Enabled = false;
                sysCheckPng.Enabled = false;
                sysCheckBmp.Enabled = false;
                sysChecktif.Enabled = false;
                sysCheckTiff.Enabled = false;
                sysCheckDib.Enabled = false;
                sysPptCheck.Enabled = false;
                sysCheckPptx.Enabled = false;
                sysTextCheck.Enabled = false;
                sysCheckAccdb.Enabled = false;
                sysCheckMdb.Enabled = false;
                sysMsgCheck.Enabled = false;
                sysCheckCsv.Enabled = false;


                // Each assignment raises sysAttachmentTypeCheck_CheckedChanged. The invalid state is also
                // cleared explicitly below, in case the error label was already hidden.
                syspdfcheck.Checked = true;
                sysCheckXls.Checked = true;
                sysCheckXlsx.Checked = true;
                sysDocCheck.Checked = true;
                sysCheckDocx.Checked = true;
                sysCheckRtf.Checked = true;
                sysHtmlCheck.Checked = true;
                sysCheckHtm.Checked = true;
                sysEmlCheck.Checked = true;
                sysCheckJpg.Checked = true;
                sysCheckJpeg.Checked = true;
                sysCheckGif.Checked = true;
                sysCheckPng.Checked = true;
                sysCheckBmp.Checked = true;
                sysChecktif.Checked = true;
                sysCheckTiff.Checked = true;
                sysCheckDib.Checked = true;
                sysPptCheck.Checked = true;
                sysCheckPptx.Checked = true;
                sysTextCheck.Checked = true;
                sysCheckAccdb.Checked = true;
                sysCheckMdb.Checked = true;
                sysMsgCheck.Checked = true;
                sysCheckCsv.Checked = true;
                Settings.Constant.m_IsInvalidSettings = false; // To keep Export button enable
                // Both the local and the shared flag are cleared together so that later calls to
                // sysAttachmentTypeCheck_CheckedChanged and other readers of the shared flag see
                // the same state.
                m_bInvalidSettings = false;
                // The error message is hidden explicitly. If it was already hidden, the checkbox
                // events above would not have touched it, since they only clear an invalid state
                // that was set.
                sysLblError.Visible = false;

            }
        }

        /// <summary>
        /// When the attachment filter is checked and without any checkbox checked in group box then
        /// prevent user to select export field
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysAttachmentgroupBox_Validated(object sender, EventArgs e)
        {
            // This check only ever sets the invalid state. Clearing it is left to
            // sysAttachmentTypeCheck_CheckedChanged and to switching the filter off.
            if (sysAttachfilter.Checked)
            {
                // The state becomes invalid only when all 24 type boxes are unchecked. With a
                // single box ticked, for example PDF alone, nothing here changes and any earlier
                // state is kept.
                if (!syspdfcheck.Checked && !sysCheckXls.Checked && !sysCheckXlsx.Checked && !sysDocCheck.Checked
                    && !sysCheckDocx.Checked && !sysCheckRtf.Checked && !sysCheckHtm.Checked && !sysHtmlCheck.Checked
                    && !sysCheckDib.Checked && !sysCheckPptx.Checked && !sysEmlCheck.Checked && !sysCheckJpg.Checked
                    && !sysCheckJpeg.Checked && !sysCheckGif.Checked && !sysCheckPng.Checked && !sysCheckBmp.Checked
                    && !sysChecktif.Checked && !sysCheckTiff.Checked && !sysPptCheck.Checked && !sysTextCheck.Checked
                    && !sysCheckAccdb.Checked && !sysCheckMdb.Checked && !sysMsgCheck.Checked && !sysCheckCsv.Checked)
                {
                    // The shared flag lets code outside this control see the invalid state. The
                    // local field below is the one this control's own handlers test.
                    Settings.Constant.m_IsInvalidSettings = true;
                    m_bInvalidSettings = true;
                    // The red message stays visible until a type box is ticked or the filter is
                    // switched off. Unticking further boxes never hides it.
                    sysLblError.Visible = true;
                }
            }
        }

        /// <summary>
        /// when atleast one attachment filter is checked then hide error message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysAttachmentTypeCheck_CheckedChanged(object sender, EventArgs e)
        {
            // The same handler is wired to all 24 type boxes, so the sender identifies which box
            // changed. The cast relies on each wired box being a CheckBox.
            var chkbox = (CheckBox)sender;
            // Only a box becoming checked while the state is invalid clears it. For example, with
            // the filter on and every box unchecked, the error shows; ticking DOCX hides it.
            // Unticking DOCX again does not restore the error until the group box is validated
            // once more.
            if (chkbox.Checked && m_bInvalidSettings)
            {
                // All three markers of the invalid state are reset together, matching what
                // sysAttachmentgroupBox_Validated sets.
                sysLblError.Visible = false;
                m_bInvalidSettings = false;
                Settings.Constant.m_IsInvalidSettings = false;
            }
        }
    }
}
