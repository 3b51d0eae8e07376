using System.Windows.Forms;
using System.Drawing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.Widgets;
using System.Globalization;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// A panel with a grid like layout showing curve values for an audiogram.
    /// Currently this does not support showing a 3rd dimension (single/pair)
    /// </summary>
    public class AudiogramEditTableLayoutPanel : UserControl
    {
        /// <summary>
        /// Grid layout: row 0 holds frequency headers, column 0 holds curve names, and each other
        /// cell is a text box for one curve at one frequency.
        /// </summary>
        readonly TableLayoutPanel panel = new DoubleBufferedTableLayoutPanel();

        public AudiogramEditTableLayoutPanel()
            : base()
        {
            DoubleBuffered = true;

            // setup the layout
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.Dock = DockStyle.Fill;

            // setup rows
            panel.RowCount = 1 + curveNames.Length;
            // Rows share space by percentage; the header row and each curve row take 25 percent
            // each.
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));

            // setup columns
            panel.ColumnCount = 1 + frequencies.Length;
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            for (int colIndex = 0; colIndex < frequencies.Length; colIndex++)
            {
                panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));

                // add a frequency label at each column
                string freq = frequencies[colIndex].ToString(CultureInfo.CurrentCulture);
                Label freqLabel = CreateLabel(freq);
                freqLabel.TextAlign = ContentAlignment.BottomCenter;
                // Columns are offset by one because column 0 holds the row labels.
                panel.Controls.Add(freqLabel, colIndex + 1, 0);
            }

            // for each curve name add a label and create the text boxes for each frequency
            for (int rowIndex = 0; rowIndex < curveNames.Length; rowIndex++)
            {
                panel.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));

                // add current name label at the start of each row
                Label rowLabel = CreateLabel(curveNames[rowIndex]);
                rowLabel.TextAlign = ContentAlignment.MiddleRight;
                panel.Controls.Add(rowLabel, 0, rowIndex + 1);

                // add a text box for each frequency
                for (int colIndex = 0; colIndex < frequencies.Length; colIndex++)
                {
                    // add text box
                    TextBox tb = CreateTextBox();
                    panel.Controls.Add(tb, colIndex + 1, rowIndex + 1);
                }
            }

            Controls.Add(panel);
        }

        private static TextBox CreateTextBox()
        {
            TextBox tb = new TextBox();
            tb.Dock = DockStyle.Fill;
            tb.Width = 30;
            return tb;
        }

        private static Label CreateLabel(string text)
        {
            Label curveLabel = new Label();
            curveLabel.AutoSize = true;
            curveLabel.Dock = DockStyle.Fill;
            curveLabel.Text = text;

            return curveLabel;
        }

        public void LoadAudiogram(Audiogram audiogram, Side side)
        {
            // With a null audiogram, an empty one is used, so the cells are cleared.
            if (audiogram == null)
                audiogram = new Audiogram();

            // get the curves for this audiogram
            AudiogramCurve[] curves = new AudiogramCurve[]
                {
                    audiogram.GetATLCurve(side),
                    audiogram.GetUCLCurve(side),
                    audiogram.GetBoneThresholdCurve(side)
                };

            // fill in the values
            for (int i = 0; i < curves.Length; i++)
            {
                for (int j = 0; j < frequencies.Length; j++)
                {
                    int freq = frequencies[j];
                    // Frequencies missing from a curve have their cell cleared.
                    if (curves[i].ContainsKey(freq))
                    {
                        // Row order must match curveNames: ACL, UCL, then BCL.
                        panel.GetControlFromPosition(j + 1, i + 1).Text = curves[i][freq].Value.ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        panel.GetControlFromPosition(j + 1, i + 1).Text = string.Empty;
                    }
                }
            }
        }

        public void SaveAudiogram(Audiogram audiogram, Side side)
        {
            // Fresh curves are built, so saving replaces the stored curves completely; empty cells
            // become missing points.
            AudiogramCurve[] curves = new AudiogramCurve[]
                {
                    new AudiogramCurve(),
                    new AudiogramCurve(),
                    new AudiogramCurve()
                };

            // fill the curves with the user entered values
            for (int i = 0; i < curves.Length; i++)
            {
                for (int j = 0; j < frequencies.Length; j++)
                {
                    string val = panel.GetControlFromPosition(j + 1, i + 1).Text;
                    // Any non-empty text that is not a number in the current culture makes
                    // double.Parse throw, and nothing is saved in that case.
                    if (!string.IsNullOrEmpty(val))
                        curves[i][frequencies[j]] = new AudiogramPoint(double.Parse(val, CultureInfo.CurrentCulture), default(AudiogramPointType));
                }
            }

            // add curges to audiogram
            audiogram.SetATLCurve(side, curves[0]);
            audiogram.SetUCLCurve(side, curves[1]);
            audiogram.SetBoneThresholdCurve(side, curves[2]);
        }

        /// <summary>
        /// The order here sets the row order that LoadAudiogram and SaveAudiogram rely on.
        /// </summary>
        static string[] curveNames = new string[] { "ACL", "UCL", "BCL" }; 
        static int[] frequencies = Audiogram.FREQUENCIES;
    }
}
