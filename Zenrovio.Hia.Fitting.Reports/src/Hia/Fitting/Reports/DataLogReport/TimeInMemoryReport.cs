/*
 * Turns the timeInMemoriesData XML fragment into a two-column table built in code. For each
 * timeInMemory element it adds one row with the memory number and its value followed by a percent
 * sign, the value drawn in the colour ReportTools gives for the passed side. Rows stack 0.13
 * apart, and the detail height and print width are then set to fit them.
 */
using System.Drawing;
using System.Globalization;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    /// <summary>
    /// The time-in-memory report. It reads the
    /// timeInMemoriesData element and shows one row per memory: its number and the percentage of
    /// time spent in it, in the instrument side's colour.
    /// </summary>
    internal class TimeInMemoryReport : AutoSizingActiveReport
    {
        internal TimeInMemoryReport(string outerXml, Side instrumentID)
        {
            TimeInMemorySet timeInMemorySet = SerializationUtils.GetTimeInMemorySet(outerXml);
            float top = 0f;
            // If the parsed set has no timeInMemory array, no rows are added and the detail height
            // stays zero.
            if (timeInMemorySet.timeInMemory != null)
            {
                foreach (TimeInMemoryElement element in timeInMemorySet.timeInMemory)
                {
                    Label lblMemory = new Label();
                    lblMemory.Font = new Font("Arial", 6f);
                    lblMemory.Location = new PointF(0f, top);
                    lblMemory.Size = new SizeF(0.5f, 0.13f);
                    lblMemory.Text = element.memoryID.ToString(CultureInfo.CurrentCulture);
                    Label lblValue = new Label();
                    lblValue.Font = new Font("Arial", 6f);
                    // Only the percentage column gets a ForeColor; the memory number label is left
                    // without one. The colour is looked up again for every row.
                    lblValue.ForeColor = ReportTools.GetColorBySideID(instrumentID);
                    lblValue.Location = new PointF(0.5f, top);
                    lblValue.Size = new SizeF(0.75f, 0.13f);
                    // The value is a byte, so 42 prints as "42%".
                    lblValue.Text = string.Format(CultureInfo.CurrentCulture, "{0}%", element.value);
                    detail.Controls.Add(lblMemory);
                    detail.Controls.Add(lblValue);
                    // With four memories the rows start at 0, 0.13, 0.26 and 0.39, and the detail
                    // ends 0.52 high.
                    top += 0.13f;
                }
            }
            detail.Height = top;
            // Equals the two column widths, 0.5 plus 0.75.
            PrintWidth = 1.25f;
            Sections.Add(detail);
        }
    }
}
