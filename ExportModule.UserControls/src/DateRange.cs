using System;
using System.Windows.Forms;

namespace ExportModule.UserControls
{
    /// <summary>
    /// The dialog that adds one date range to the date filter. OK hands the range to every
    /// listener of EventAddDateRange.
    /// </summary>
    public partial class DateRange : Form
    {
        public delegate void addDateRange(DateTime startdate, DateTime enddate);
        public static event addDateRange EventAddDateRange;

        public DateRange()
        {
            InitializeComponent();
            dateTimePicker_Start.Value = DateTime.Today;
            dateTimePicker_End.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (EventAddDateRange != null)
                EventAddDateRange(dateTimePicker_Start.Value, dateTimePicker_End.Value);
            DialogResult = DialogResult.OK;
        }
    }
}
