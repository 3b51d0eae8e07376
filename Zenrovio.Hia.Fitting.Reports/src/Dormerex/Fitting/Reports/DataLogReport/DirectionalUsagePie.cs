using System.Drawing;
using System.Globalization;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.Schemas;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    /// <summary>
    /// The directional usage of one memory: it shows the
    /// memory number and its omni and directional shares; the directional share is in the side's
    /// colour. A share of 255 marks a memory without a value and is shown empty.
    /// </summary>
    internal class DirectionalUsagePie : AutoSizingActiveReport
    {
        internal DirectionalUsagePie(DirectionalUsageMemoryElement element, Side side)
        {
            float top = 0f;
            if (element != null)
            {
                AddRow(element.memoryID.ToString(CultureInfo.CurrentCulture), Color.Black, ref top);
                AddRow(FormatShare(element.omniValue), Color.Black, ref top);
                AddRow(FormatShare(element.directionalValue), ReportTools.GetColorBySideID(side), ref top);
            }
            detail.Height = top;
            PrintWidth = 1.1f;
            Sections.Add(detail);
        }

        private static string FormatShare(byte value)
        {
            return value == byte.MaxValue ? string.Empty : string.Format(CultureInfo.CurrentCulture, "{0}%", value);
        }

        private void AddRow(string text, Color color, ref float top)
        {
            Label label = new Label();
            label.Font = new Font("Arial", 6f);
            label.ForeColor = color;
            label.Location = new PointF(0f, top);
            label.Size = new SizeF(1.1f, 0.13f);
            label.Text = text;
            detail.Controls.Add(label);
            top += 0.13f;
        }
    }
}
