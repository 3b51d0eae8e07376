using System.Drawing;
using DataDynamics.ActiveReports;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    /// <summary>
    /// The audiogram sub-report: one row per audiogramInfo
    /// record: its values representation name, then the threshold at each test frequency
    /// (the frequency ids the fitting data writes), under a title bar in the side colour, with an
    /// optional no-response note.
    /// </summary>
    internal class AudiogramSubreport : AutoSizingActiveReport
    {
        private static readonly int[] Frequencies = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 };

        private readonly Label lblNRAsteriskNote = new Label();

        internal AudiogramSubreport(Side side)
        {
            GroupHeader groupHeaderTitle = new GroupHeader();
            Shape shapeTitle = new Shape();
            shapeTitle.BackColor = ReportTools.GetColorBySideID(side);
            shapeTitle.Size = new SizeF(7.5f, 0.16f);
            groupHeaderTitle.Controls.Add(shapeTitle);
            groupHeaderTitle.Height = 0.16f;

            TextBox textBoxName = new TextBox();
            textBoxName.DataField = "@valuesRepresentationName";
            textBoxName.Font = new Font("Arial", 6f);
            textBoxName.Size = new SizeF(2.5f, 0.13f);
            detail.Controls.Add(textBoxName);
            for (int i = 0; i < Frequencies.Length; i++)
            {
                TextBox textBoxValue = new TextBox();
                textBoxValue.DataField = string.Format(System.Globalization.CultureInfo.InvariantCulture, "ns:frequency[@id={0}]//ns:value", Frequencies[i]);
                textBoxValue.Font = new Font("Arial", 6f);
                textBoxValue.Location = new PointF(2.5f + 0.5f * i, 0f);
                textBoxValue.Size = new SizeF(0.5f, 0.13f);
                detail.Controls.Add(textBoxValue);
            }
            detail.Height = 0.13f;

            GroupFooter groupFooterNote = new GroupFooter();
            lblNRAsteriskNote.Font = new Font("Arial", 6f);
            lblNRAsteriskNote.Size = new SizeF(7.5f, 0.13f);
            lblNRAsteriskNote.Text = string.Empty;
            groupFooterNote.Controls.Add(lblNRAsteriskNote);
            groupFooterNote.Height = 0.13f;

            PrintWidth = 7.5f;
            Sections.Add(groupHeaderTitle);
            Sections.Add(detail);
            Sections.Add(groupFooterNote);
        }

        /// <summary>Shows the note explaining the asterisk of a no-response threshold.</summary>
        public void InsertNRAsteriskNote()
        {
            lblNRAsteriskNote.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DATELOGRPT_NRASTERISKNOTE);
        }
    }
}
