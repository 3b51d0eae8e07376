/*
 * Turns the featuresCommonData XML fragment into a two-column table built in code. For each
 * feature element it adds one row with the feature's name and its value followed by a percent
 * sign. Rows stack 0.13 apart in the detail section, whose height and the print width are then set
 * to fit them.
 */
using System.Drawing;
using System.Globalization;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    /// <summary>
    /// The adaptive feature usage report. It reads the
    /// featuresCommonData element and lists each feature's share of the logged time.
    /// </summary>
    internal class AdaptiveFeatureUsagePie : AutoSizingActiveReport
    {
        internal AdaptiveFeatureUsagePie(string outerXml)
        {
            FeaturesCommonDataSet featuresCommonDataSet = SerializationUtils.GetFeaturesCommonDataSet(outerXml);
            float top = 0f;
            // When the parsed set has no featureCommonData array, the loop is skipped and the
            // detail height stays zero.
            if (featuresCommonDataSet.featureCommonData != null)
            {
                foreach (FeatureCommonDataElement element in featuresCommonDataSet.featureCommonData)
                {
                    Label lblFeature = new Label();
                    lblFeature.Font = new Font("Arial", 6f);
                    lblFeature.Location = new PointF(0f, top);
                    lblFeature.Size = new SizeF(1.5f, 0.13f);
                    lblFeature.Text = element.featureName;
                    Label lblValue = new Label();
                    lblValue.Font = new Font("Arial", 6f);
                    lblValue.Location = new PointF(1.5f, top);
                    lblValue.Size = new SizeF(0.5f, 0.13f);
                    // The value is a byte and prints as a whole number, so 37 gives "37%".
                    lblValue.Text = string.Format(CultureInfo.CurrentCulture, "{0}%", element.featureValue);
                    detail.Controls.Add(lblFeature);
                    detail.Controls.Add(lblValue);
                    // Rows stack by running height: three features sit at 0, 0.13 and 0.26, and
                    // the detail ends 0.39 high.
                    top += 0.13f;
                }
            }
            detail.Height = top;
            // Equals the two column widths, 1.5 plus 0.5.
            PrintWidth = 2f;
            Sections.Add(detail);
        }
    }
}
