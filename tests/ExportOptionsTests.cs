/*
 * Drives the export options dialog from a temporary settings XML. Open writes the XML, points the
 * static Settings at it, clears the shared date ranges and shows a new ExportOptionView. The other
 * helpers then act on that view and read the outcome back from Settings: clicking OK, adding
 * ranges through the DateRange dialog, and removing grid rows. Ranges pairs the stored from and to
 * dates for comparison. Every helper needs Open to have run first in the same test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ExportModule;
using ExportModule.UserControls;
using Xunit;

// The window tests share the export settings and the display: no two test classes run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EDB_Recovery.Tests
{
    /// <summary>
    /// The export options dialog (ExportModule.UserControls) loaded from a settings XML; needs a display (Xvfb).
    /// </summary>
    public class ExportOptionsTests : IDisposable
    {
        /// <summary>
        /// Each name becomes one AttachmentType element in the XML; only pdf can ever be written as
        /// ticked.
        /// </summary>
        private static readonly string[] Types = "pdf xls xlsx doc docx rtf text jpg jpeg gif png bmp tif tiff dib ppt pptx html htm mdb accdb eml msg csv".Split(' ');
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temporary file, and
        /// Dispose deletes it.
        /// </summary>
        private readonly string m_strXml = Path.GetTempFileName();
        private ExportOptionView m_objView;

        public void Dispose()
        {
            m_objView?.Dispose();
            File.Delete(m_strXml);
        }

        /// <summary>
        /// dateFilter and attachmentFilter become the Value of DateFilter and AttachmentFileType;
        /// starts and ends are written into StartDate and EndDate exactly as given.
        /// </summary>
        private ExportOptionView Open(bool dateFilter, string starts, string ends, bool attachmentFilter = false, bool pdf = true)
        {
            // A bool interpolates as True or False, so Value is True only for pdf, and only when
            // pdf is set.
            string strTypes = string.Concat(Types.Select(t => $"<AttachmentType Name=\"{t}\" Font=\"Tahoma\" ForeColor=\"Black\" Visibility=\"True\" Value=\"{t == "pdf" && pdf}\" />"));
            File.WriteAllText(m_strXml, "<ExportSettings>" +
                $"<DateFilter BackColor=\"White\" Font=\"Verdana\" Value=\"{dateFilter}\"><StartDate Value=\"{starts}\" /><EndDate Value=\"{ends}\" /></DateFilter>" +
                "<AttachmentNamingConvention BackColor=\"White\" Font=\"Tahoma\" ForeColor=\"Black\" DisplayName=\"N\" Value=\"A\"><NamingConvention Name=\"A\" Value=\"True\" /></AttachmentNamingConvention>" +
                $"<AttachmentFileType BackColor=\"White\" Font=\"Tahoma\" ForeColor=\"Black\" Value=\"{attachmentFilter}\">{strTypes}</AttachmentFileType></ExportSettings>");
            Settings.XMLDoc.m_strSettingsFile = m_strXml;
            Settings.GeneralSettings.m_strSelectedExportType = "MBOX";
            Settings.GeneralSettings.m_strDestinationPath = "/tmp/export";
            // The range lists live in static settings, so clearing them here keeps an earlier
            // test's ranges out of this test's Ranges.
            Settings.GeneralSettings.FromDateRange.Clear();
            Settings.GeneralSettings.ToDateRange.Clear();
            // A second Open in the same test replaces the earlier view.
            m_objView?.Dispose();
            m_objView = new ExportOptionView(new[] { "JSON", "MBOX", "vCard" });
            m_objView.Show();
            // DoEvents lets pending window messages run before the test reads the view or
            // Settings.
            Application.DoEvents();
            return m_objView;
        }

        private static bool ClickOK(ExportOptionView view)
        {
            // Resetting to None first means a result left by an earlier click cannot pass as OK.
            view.DialogResult = DialogResult.None;
            view.AcceptButton.PerformClick();
            return view.DialogResult == DialogResult.OK;
        }

        /// <summary>
        /// The dialog returns nothing to the caller; tests read what it added from Settings through
        /// Ranges.
        /// </summary>
        private static void AddRange(DateTime start, DateTime end)
        {
            using (DateRange objDialog = new DateRange())
            {
                objDialog.Show();
                ((DateTimePicker)objDialog.Controls["dateTimePicker_Start"]).Value = start;
                ((DateTimePicker)objDialog.Controls["dateTimePicker_End"]).Value = end;
                ((Button)objDialog.Controls["btnOK"]).PerformClick();
            }
        }

        private static void RemoveRow(ExportOptionView view, int row)
        {
            // Only the given row is selected, so the remove button acts on that row alone.
            DataGridView objGrid = view.dateRangeControl.DataGrid_DateRange;
            objGrid.ClearSelection();
            objGrid.Rows[row].Selected = true;
            ((Button)view.dateRangeControl.Controls.Find("btnRemoveDateRange", true)[0]).PerformClick();
        }

        /// <summary>
        /// Pairs the i-th from date with the i-th to date; Zip stops at the shorter list.
        /// </summary>
        private static (DateTime, DateTime)[] Ranges() =>
            Settings.GeneralSettings.FromDateRange.Zip(Settings.GeneralSettings.ToDateRange, (f, t) => (f, t)).ToArray();

        [Fact]
        public void DateFilterFromTheSettingsXmlKeepsEveryRangeAndOkLeavesTheChoices()
        {
            // Ranges are comma separated in day-month-year order, with an optional
            // hour-minute-second part: 01-06-2021-08-30-00 gives 1 June 2021 08:30:00.
            ExportOptionView view = Open(true, "01-01-2021,01-06-2021-08-30-00", "31-01-2021,30-06-2021");

            Assert.Equal(new[] { (new DateTime(2021, 1, 1), new DateTime(2021, 1, 31)), (new DateTime(2021, 6, 1, 8, 30, 0), new DateTime(2021, 6, 30)) }, Ranges());
            Assert.True(Settings.GeneralSettings.m_bApplyDateFilter);
            Assert.Equal(2, view.dateRangeControl.DataGrid_DateRange.Rows.Count);
            Assert.Equal("Date Filter", view.dateRangeControl.checkBox_DateRange.Text);

            Assert.True(ClickOK(view));
            Assert.Equal("MBOX", Settings.GeneralSettings.m_strSelectedExportType);
            Assert.Equal("/tmp/export", Settings.GeneralSettings.m_strDestinationPath);
            Assert.True(Settings.GeneralSettings.m_bAsSaveOnDisk);
        }

        [Fact]
        public void DateFilterOnWithNoRangeIsRefusedUntilSwitchedOff()
        {
            ExportOptionView view = Open(true, "", "");

            // With the filter on but no range, OK is refused and the settings are marked invalid;
            // unticking the filter lets OK through.
            Assert.False(ClickOK(view));
            Assert.True(Settings.Constant.m_IsInvalidSettings);

            view.dateRangeControl.checkBox_DateRange.Checked = false;
            Assert.True(ClickOK(view));
            Assert.False(Settings.GeneralSettings.m_bApplyDateFilter);
        }

        [Fact]
        public void AddedAndRemovedRangesStayPairedAndRemovingTheLastIsRefused()
        {
            ExportOptionView view = Open(true, "", "");
            DateTime jan1 = new DateTime(2021, 1, 1), jan31 = new DateTime(2021, 1, 31), feb28 = new DateTime(2021, 2, 28);

            AddRange(jan1, jan31);
            // Both ranges start on jan1, so only the end date tells them apart after a removal.
            AddRange(jan1, feb28);
            Assert.Equal(new[] { (jan1, jan31), (jan1, feb28) }, Ranges());
            Assert.True(ClickOK(view));

            // Removing row 0 must drop the first from date and the first to date together, leaving
            // the jan1 to feb28 pair.
            RemoveRow(view, 0);
            Assert.Equal(new[] { (jan1, feb28) }, Ranges());
            RemoveRow(view, 0);
            Assert.Empty(Ranges());
            // The filter is still ticked but no range is left, so OK is refused.
            Assert.False(ClickOK(view));
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void AttachmentTypeFilterFromTheSettingsXmlNeedsOneTypeTicked(bool pdfTicked, bool accepted)
        {
            // The date filter is off, so only the attachment filter decides; pdf is the only type
            // that can be ticked.
            ExportOptionView view = Open(false, "", "", attachmentFilter: true, pdf: pdfTicked);

            Assert.True(Settings.GeneralSettings.m_bApplyAttachmentFilter);
            Assert.Equal(!accepted, view.attachmentPreference.m_bInvalidSettings);
            Assert.Equal(accepted, ClickOK(view));
        }
    }
}
