using System.Drawing;
using DataDynamics.ActiveReports;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    /// <summary>
    /// The Topaz One features sub-report: one row per memoryInfoSet
    /// record of a Topaz One memory: the characteristic's name and its value.
    /// </summary>
    internal class TopazOneFeaturesSubReport : AutoSizingActiveReport
    {
        internal TopazOneFeaturesSubReport()
        {
            Label labelTitle = new Label();
            labelTitle.DataField = "@type";
            labelTitle.Font = new Font("Arial", 6f);
            labelTitle.Size = new SizeF(1.45f, 0.13f);
            TextBox textBoxValue = new TextBox();
            textBoxValue.DataField = "@value";
            textBoxValue.Font = new Font("Arial", 6f);
            textBoxValue.Location = new PointF(1.5f, 0f);
            textBoxValue.Size = new SizeF(2.2f, 0.13f);
            detail.Controls.Add(labelTitle);
            detail.Controls.Add(textBoxValue);
            detail.Height = 0.13f;
            PrintWidth = 3.75f;
            Sections.Add(detail);
        }
    }
}
