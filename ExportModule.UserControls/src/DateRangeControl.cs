/*
 * A WinForms user control that switches a date filter on or off and keeps the filter's date ranges
 * in a grid, with buttons to add and remove ranges. The ranges live in two static lists,
 * Settings.GeneralSettings.FromDateRange and ToDateRange, where index i of both lists forms one
 * range. The XML constructor fills those lists and then sets the check box, whose CheckedChanged
 * handler rebuilds the grid from them. New ranges arrive from a DateRange dialog through a static
 * event that AddDateRange handles. Removal uses IndexOfDateRange so both lists stay aligned, and
 * the invalid-settings flags are raised whenever the filter is on and no range is left.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Xml;
namespace ExportModule.UserControls
{
    public partial class DateRangeControl : UserControl
    {
        /// <summary>
        /// Static, so every instance logs through one logger, and each call to the XML constructor
        /// replaces it for all instances.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;
        /// <summary>
        /// True while the filter is on with no range; set together with
        /// Settings.Constant.m_IsInvalidSettings.
        /// </summary>
        public bool m_bInvalidSettings;
        Color objColor;
        /// <summary>
        /// Holds the pieces of a comma-separated BackColor value, such as "190,218,255" split into
        /// three strings.
        /// </summary>
        string[] f_colorCode;
        /// <summary>
        /// Does not subscribe to the DateRange event and reads no settings, so ranges added through
        /// the dialog never reach an instance built this way.
        /// </summary>
        public DateRangeControl()
        {
            InitializeComponent();
            m_bInvalidSettings = false;
            f_colorCode = null;
        }
        public DateRangeControl(XmlNode xmlNode)
        {
            InitializeComponent();
            // DateRange exposes a static event, so every control built with this constructor adds
            // its own handler. Each dialog confirmation reaches all of them until Dispose removes it.
            DateRange.EventAddDateRange += new DateRange.addDateRange(AddDateRange);
            m_bInvalidSettings = false;
            f_colorCode = null;
            m_objLogFile = new Logger.ExceptionLogger("DateRangeControl");
            try
            {
                // A value containing a comma is read as red, green and blue, so "190,218,255"
                // gives FromArgb(190, 218, 255). Any other value is treated as a color name, such
                // as "White".
                if (xmlNode.Attributes["BackColor"].Value.ToString().Contains(","))
                {
                    f_colorCode = xmlNode.Attributes["BackColor"].Value.ToString().Split(',');
                    objColor = Color.FromArgb(Int32.Parse(f_colorCode[0]), Int32.Parse(f_colorCode[1]), Int32.Parse(f_colorCode[2]));
                }
                else
                {
                    objColor = Color.FromName(xmlNode.Attributes["BackColor"].Value.ToString());
                }
                groupBox_daterange.BackColor = objColor;
                // Only the font family comes from the XML; the size stays 8.25 and the style bold.
                checkBox_DateRange.Font = new Font((xmlNode.Attributes["Font"].Value.ToString()), 8.25f, FontStyle.Bold);

         
              try
              {
                // Any parse failure in this block lands in the catch below, which logs it. Whatever the
                // lists held up to that point remains, and loading continues with the filter flag
                // and the labels.
                if (bool.Parse(xmlNode.Attributes[Settings.XMLDoc.m_strAttribValue].Value) == true)
                {
                  if (xmlNode.ChildNodes[0].Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString() != null && xmlNode.ChildNodes[1].Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString() != null)
                  {
                    // These lists are static settings, so clearing them drops any ranges that an
                    // earlier instance loaded.
                    Settings.GeneralSettings.FromDateRange.Clear();
                    string[] startDates = xmlNode.ChildNodes[0].Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (startDates != null)
                    {
                      // Empty pieces are dropped, so "01-02-2020,03-04-2021" and "01-02-2020,03-04-2021,"
                      // both yield two dates.
                      for (int i = 0; i < startDates.Length; i++)
                      {
                        DateTime dtstartdate = new DateTime();
                        // Each date is read as day-month-year, optionally followed by
                        // hour-minute-second. "05-03-2021-14-30-00" splits into 6 pieces and gives
                        // 5 March 2021 14:30:00, while "05-03-2021" gives midnight of that day.
                        // Any count other than 6 uses only the first three pieces, and fewer than
                        // three throws.
                        string[] date = startDates[i].ToString().Split('-');
                        if (date != null)
                        {
                          if (date.Length == 6)
                          {
                            dtstartdate = new DateTime(Int32.Parse(date[2]), Int32.Parse(date[1]), Int32.Parse(date[0]), Int32.Parse(date[3]), Int32.Parse(date[4]), Int32.Parse(date[5]));
                          }
                          else
                          {
                            dtstartdate = new DateTime(Int32.Parse(date[2]), Int32.Parse(date[1]), Int32.Parse(date[0]));
                          }
                        }
                        Settings.GeneralSettings.FromDateRange.Add(dtstartdate);
                      }
                    }
                    Settings.GeneralSettings.ToDateRange.Clear();
                    // End dates use the same format, and the n-th end date pairs with the n-th
                    // start date by position.
                    string[] endDates = xmlNode.ChildNodes[1].Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    if (endDates != null)
                    {
                      for (int i = 0; i < endDates.Length; i++)
                      {
                        DateTime dtenddate = new DateTime();
                        string[] date = endDates[i].ToString().Split('-');
                        if (date != null)
                        {
                          if (date.Length == 6)
                          {
                            dtenddate = new DateTime(Int32.Parse(date[2]), Int32.Parse(date[1]), Int32.Parse(date[0]), Int32.Parse(date[3]), Int32.Parse(date[4]), Int32.Parse(date[5]));
                          }
                          else
                          {
                            dtenddate = new DateTime(Int32.Parse(date[2]), Int32.Parse(date[1]), Int32.Parse(date[0]));
                          }

                        }
                        Settings.GeneralSettings.ToDateRange.Add(dtenddate);
                      }
                    }
                  }

                }

                // Assigning Checked raises CheckedChanged only when the value actually changes,
                // for example from the default false to true. That handler then fills the grid
                // from the lists loaded above.
                checkBox_DateRange.Checked = bool.Parse(xmlNode.Attributes[Settings.XMLDoc.m_strAttribValue].Value.ToString());

              }
              catch (Exception ex)
              {
                m_objLogFile.LogDebug("DateRangeControl", "DateFilterControl", ex);
              }
                // This line sits outside the inner try, so the filter flag follows the check box
                // even when range parsing failed part way.
                Settings.GeneralSettings.m_bApplyDateFilter = checkBox_DateRange.Checked;
                // Replaces the designer captions with localized text; an exception while reading
                // BackColor or Font skips this step.
                InitializeControlLableFromResourseFile();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("DateRangeControl", "DateFilterControl", ex);
            }
        }

        /// <summary>
        /// Runs when a DateRange dialog raises its add event. The grid row is always added. A range
        /// already in the lists is not added again.
        /// </summary>
        private void AddDateRange(DateTime startdate, DateTime enddate)
        {
            try
            {
                // If the same range is added twice, the grid shows two rows but the lists hold one
                // entry. Removing the first row removes that entry, and removing the second finds
                // no match.
                DataGrid_DateRange.Rows.Add(new object[] { startdate, enddate });
                if (IndexOfDateRange(startdate, enddate) < 0)
                {
                    Settings.GeneralSettings.FromDateRange.Add(startdate);
                    Settings.GeneralSettings.ToDateRange.Add(enddate);
                }
                // After a successful add the grid has at least one row, so this always clears the
                // invalid state that an empty list set.
                if (DataGrid_DateRange.Rows.Count > 0)
                {
                    btnRemoveDateRange.Enabled = true;
                    m_bInvalidSettings = false;
                    Settings.Constant.m_IsInvalidSettings = false;
                }
                // Counts every call, duplicates included, so it can exceed the number of entries
                // in the lists.
                Settings.GeneralSettings.countDateRange++;
                
                
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("DateRangeControl", "AddDateRange", ex);
            }
            
        }

        /// <summary>
        /// The dialog is modal. Ranges it confirms reach AddDateRange through the static event
        /// before ShowDialog returns, and the dialog is disposed when it closes.
        /// </summary>
        private void btnAddDateRange_Click(object sender, EventArgs e)
        {
            using (DateRange daterange = new DateRange())
                daterange.ShowDialog();
        }

        private void btnRemoveDateRange_Click(object sender, EventArgs e)
        {
            try
            {
                // The range of each selected row is removed from the lists, matched by its start
                // and end together, not by grid position.
                foreach (DataGridViewRow item in DataGrid_DateRange.SelectedRows)
                {
                   DataGrid_DateRange.Rows.RemoveAt(item.Index);

                   // The casts rely on the cells holding DateTime values, which is how
                   // AddDateRange and CheckedChanged add them.
                   int iIndex = IndexOfDateRange((DateTime)item.Cells[0].Value, (DateTime)item.Cells[1].Value);
                   if (iIndex >= 0)
                   {
                       Settings.GeneralSettings.FromDateRange.RemoveAt(iIndex);
                       Settings.GeneralSettings.ToDateRange.RemoveAt(iIndex);
                   }
                }
                // The button state follows the start list count, not the grid row count. With the
                // filter on and no range left, the settings are invalid until a range is added.
                if (Settings.GeneralSettings.FromDateRange.Count == 0)
                {
                    btnRemoveDateRange.Enabled = false;
                    Settings.Constant.m_IsInvalidSettings = true;
                    m_bInvalidSettings = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The index of the range (startdate, enddate) in the settings lists, or -1.
        /// </summary>
        private int IndexOfDateRange(DateTime startdate, DateTime enddate)
        {
            // A linear search that returns the first index where both dates match exactly, time
            // included. With From=[1 Jan, 1 Jan] and To=[5 Jan, 9 Jan], looking for (1 Jan, 9 Jan)
            // skips index 0 and returns 1.
            for (int i = 0; i < Settings.GeneralSettings.FromDateRange.Count; i++)
                if (Settings.GeneralSettings.FromDateRange[i] == startdate && Settings.GeneralSettings.ToDateRange[i] == enddate)
                    return i;
            return -1;
        }

        private void dateTimePicker_date_ValueChanged(object sender, EventArgs e)
        {
            
        }

        private void radioButton_date_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void radioButton_daterange_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Wired to the grid's CellContentClick event in the designer; the grid is read-only and
        /// this handler does nothing.
        /// </summary>
        private void DataGrid_DateRange_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
           
        }

        private void checkBox_DateRange_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The grid is cleared first so it is rebuilt from the lists rather than added to,
                // which avoids doubling rows when the box is toggled.
                DataGrid_DateRange.Rows.Clear();

                if (checkBox_DateRange.Checked)
                {
                    tableLayoutPanel1.Enabled = true;
                    Settings.GeneralSettings.m_bApplyDateFilter = true;
                    if (Settings.GeneralSettings.FromDateRange.Count != 0)
                    {
                        // Row i shows FromDateRange[i] and ToDateRange[i]; the loop is driven by
                        // the start list's count.
                        for (int i = 0; i != Settings.GeneralSettings.FromDateRange.Count; i++)
                        {
                            DataGrid_DateRange.Rows.Add(new object[] { Settings.GeneralSettings.FromDateRange[i], Settings.GeneralSettings.ToDateRange[i] });
                        }
                        tableLayoutPanel1.Enabled = true;
                        Settings.GeneralSettings.m_bApplyDateFilter = true;
                    }
                    else
                    {
                        btnRemoveDateRange.Enabled = false;
                    }               
                    // An empty list leaves the grid with no rows, so turning the filter on without
                    // a range marks the settings invalid until AddDateRange clears the flags.
                    if (DataGrid_DateRange.Rows.Count == 0)
                    {
                        Settings.Constant.m_IsInvalidSettings = true;
                        m_bInvalidSettings = true;
                        btnRemoveDateRange.Enabled = false;
                    }

                }
                else
                {
                    // Unchecking empties only the grid and keeps the lists, so checking the box
                    // again shows the same ranges.
                    DataGrid_DateRange.Rows.Clear();
                    Settings.Constant.m_IsInvalidSettings = false;
                    m_bInvalidSettings = false;
                    tableLayoutPanel1.Enabled = false;
                    Settings.GeneralSettings.m_bApplyDateFilter = false;
                    DataGrid_DateRange.Rows.Clear();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("DateRangeControl", "checkBox1_CheckedChanged", ex);
            }
        }

        internal void InitializeControlLableFromResourseFile()
        {
            // The resource manager is created once and shared through a static holder, so the
            // first control to run this creates it for the others.
            if (ExportModule.Classes.Commons.ClassObjects.ResourceStrManager == null)
                ExportModule.Classes.Commons.ClassObjects.ResourceStrManager = new SYSLocalLibrary.ClassResourceManager(this.GetType().Namespace + ".ExportModule", typeof(ExportOptionView).Assembly);

            try
            {
                // Each caption is looked up for the current application language. Because the
                // catch is empty, a failed lookup stops the remaining assignments, and those
                // controls keep their designer text.
                StartDate.HeaderText = ExportModule.Classes.Commons.ClassObjects.ResourceStrManager.GetString("STARTDATE_TOOLTIPTEXT", ExportModule.Classes.Commons.Strings.AppLanguage);
                EndDate.HeaderText = ExportModule.Classes.Commons.ClassObjects.ResourceStrManager.GetString("ENDDATE_TOOLTIPTEXT", ExportModule.Classes.Commons.Strings.AppLanguage);
                btnAddDateRange.Text = ExportModule.Classes.Commons.ClassObjects.ResourceStrManager.GetString("BTNADDDATERANGE_TEXT", ExportModule.Classes.Commons.Strings.AppLanguage);
                btnRemoveDateRange.Text = ExportModule.Classes.Commons.ClassObjects.ResourceStrManager.GetString("BTNREMOVEDATERANGE_TEXT", ExportModule.Classes.Commons.Strings.AppLanguage);
                checkBox_DateRange.Text = ExportModule.Classes.Commons.ClassObjects.ResourceStrManager.GetString("CHECKBOX_DATERANGE_TEXT", ExportModule.Classes.Commons.Strings.AppLanguage);
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
