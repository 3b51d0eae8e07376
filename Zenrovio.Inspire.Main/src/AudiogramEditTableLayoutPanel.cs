/*
 * Builds an editable grid of audiogram values: a header row of frequencies, then one row per entry
 * in curveNames, where NR rows hold check boxes and the other rows hold text boxes. LoadAudiogram
 * clears every cell and fills it from the ATL, UCL and bone threshold curves of one side.
 * SaveAudiogram reads the cells back into three new curves and stores them on the audiogram. Both
 * methods find cells by fixed grid positions, so they depend on the row order the constructor
 * builds from curveNames and on the column order of frequencies.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main {
	public class AudiogramEditTableLayoutPanel : UserControl {
		private readonly TableLayoutPanel panel = new DoubleBufferedTableLayoutPanel();
		/// <summary>
		/// Sets the row order of the grid: entry n lands on row n + 1, so ACL is row 1, its NR
		/// check boxes row 2, UCL row 3, BCL row 4 and its NR check boxes row 5. The load and save
		/// methods hardcode these row numbers, so reordering this array means changing them too.
		/// </summary>
		private static String[] curveNames = new String[] { "ACL", "NR", "UCL", "BCL", "NR" };
		/// <summary>
		/// Frequency i is shown in column i + 1; column 0 holds the row labels.
		/// </summary>
		private static int[] frequencies = Audiogram.FREQUENCIES;

		public AudiogramEditTableLayoutPanel() {
			DoubleBuffered = true;
			panel.AutoSize = true;
			panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panel.Dock = DockStyle.Fill;
			panel.RowCount = 1 + curveNames.Length;
			// The header row takes 25 percent and each of the five curve rows takes 15 percent, so
			// the rows total 100 percent.
			panel.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			panel.ColumnCount = 1 + frequencies.Length;
			// Column 0 sizes to its widest label, and each frequency column then gets an equal 10
			// percent share.
			panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			for (int n = 0; n < frequencies.Length; n++) {
				panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
				string freqName = frequencies[n].ToString(CultureInfo.CurrentCulture);

				Label freqLabel = CreateLabel(freqName);
				freqLabel.TextAlign = ContentAlignment.BottomCenter;
				panel.Controls.Add(freqLabel, n + 1, 0);
			}

			for (int n = 0; n < curveNames.Length; n++) {
				// Rows are chosen by the text "NR", so both NR rows get check boxes and every
				// other name gets text boxes.
				if (curveNames[n] == "NR") {
					panel.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
					Label nrLabel = CreateLabel("NR");
					nrLabel.TextAlign = ContentAlignment.MiddleRight;
					panel.Controls.Add(nrLabel, 0, n + 1);
					for (int i = 0; i < frequencies.Length; i++) {
						CheckBox checkBox = CreateCheckBox();
						panel.Controls.Add(checkBox, i + 1, n + 1);
					}
				} else {
					panel.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
					Label curveLabel = CreateLabel(curveNames[n]);
					curveLabel.TextAlign = ContentAlignment.MiddleRight;
					panel.Controls.Add(curveLabel, 0, n + 1);
					for (int i = 0; i < frequencies.Length; i++) {
						TextBox textBox = CreateTextBox();
						panel.Controls.Add(textBox, i + 1, n + 1);
					}
				}
			}
            this.Controls.Add(panel);
		}
		private static TextBox CreateTextBox() {
			TextBox textboxToUse = new TextBox();
			textboxToUse.Dock = DockStyle.Fill;
			textboxToUse.Width = 25;
			return textboxToUse;
		}

		private static Label CreateLabel(string text) {
			Label labelToUse = new Label();
			labelToUse.AutoSize = true;
			labelToUse.Dock = DockStyle.Fill;
			labelToUse.Text = text;
			return labelToUse;
		}

		private static CheckBox CreateCheckBox() {
			CheckBox checkboxToUse = new CheckBox();
			checkboxToUse.AutoSize = true;
			checkboxToUse.Dock = DockStyle.Fill;
			checkboxToUse.CheckAlign = ContentAlignment.MiddleCenter;
			return checkboxToUse;
		}


        public void LoadAudiogram(Audiogram audiogram, Side side) {

            // Clear all of the boxes/items
            foreach (Control c in panel.Controls) {

                // Clearing first keeps values from an earlier load out of any frequency that the
                // new curves lack.
                if (c is TextBox) {
                    ((TextBox)c).Text = "";
                }

                if (c is CheckBox) {
                    ((CheckBox)c).Checked = false;
                }
            }

			// With a null audiogram the grid is still cleared, and the curves are read from a
			// newly constructed Audiogram instead.
			if (audiogram == null) {
				audiogram = new Audiogram();
			}

			// The array order is the switch index below: 0 is ATL, 1 is UCL and 2 is bone
			// threshold.
			AudiogramCurve[] curves = new AudiogramCurve[] { audiogram.GetATLCurve(side), audiogram.GetUCLCurve(side), audiogram.GetBoneThresholdCurve(side) };

			for (int n = 0; n < curves.Length; n++) {
				for (int i = 0; i < frequencies.Length; i++) {
					int freq = frequencies[i];
					// A frequency missing from a curve stays blank, and points at frequencies
					// outside the column list are never shown.
					if (curves[n].ContainsKey(freq)) {
						switch (n) {
							case 0:
								// The ATL value goes to row 1, and its NoResponse flag goes to the
								// check box under it in row 2.
								panel.GetControlFromPosition(i + 1, 1).Text = curves[n][freq].Value.ToString(CultureInfo.CurrentCulture);
								(panel.GetControlFromPosition(i + 1, 2) as CheckBox).Checked = curves[n][freq].AudiogramPointType == AudiogramPointType.NoResponse;
								break;
							case 1:
								// UCL has no NR row, so the type of a UCL point is not shown.
								panel.GetControlFromPosition(i + 1, 3).Text = curves[n][freq].Value.ToString(CultureInfo.CurrentCulture);
								break;
							case 2:
								// Bone threshold values go to row 4, and their NoResponse flag
								// goes to row 5.
								panel.GetControlFromPosition(i + 1, 4).Text = curves[n][freq].Value.ToString(CultureInfo.CurrentCulture);
								(panel.GetControlFromPosition(i + 1, 5) as CheckBox).Checked = curves[n][freq].AudiogramPointType == AudiogramPointType.NoResponse;
								break;
						}
					}
				}
			}
		}

		public void SaveAudiogram(Zenrovio.Hia.Audiology.Audiogram audiogram, Zenrovio.Hia.Audiology.Side side) {
			// Starting from new curves replaces the side's curves whole, so a frequency with an
			// empty cell is absent from the saved curve.
			var curves = new Zenrovio.Hia.Audiology.AudiogramCurve[] { new Zenrovio.Hia.Audiology.AudiogramCurve(), new Zenrovio.Hia.Audiology.AudiogramCurve(), new Zenrovio.Hia.Audiology.AudiogramCurve() };
			for (int n = 0; n < curves.Length; n++) {
				for (int i = 0; i < frequencies.Length; i++) {
					string value = "";
					switch (n) {
						case 0:
							value = panel.GetControlFromPosition(i + 1, 1).Text;
							// Text is parsed with the current culture, so "42,5" reads as 42.5
							// under a comma-decimal culture. Any text that does not parse,
							// including text of only spaces, throws before any Set call and leaves
							// the audiogram unchanged.
							if (value != "") {
								// A checked box in row 2 makes the point NoResponse; for example,
								// "60" with the box checked saves 60 as NoResponse.
								curves[0][frequencies[i]] = new AudiogramPoint(double.Parse(value, CultureInfo.CurrentCulture), (panel.GetControlFromPosition(i + 1, 2) as CheckBox).Checked ? AudiogramPointType.NoResponse : AudiogramPointType.Normal);
							}
							break;
						case 1:
							value = panel.GetControlFromPosition(i + 1, 3).Text;
							if (value != "") {
								// UCL points are always saved as Normal.
								curves[1][frequencies[i]] = new AudiogramPoint(Double.Parse(value, CultureInfo.CurrentCulture), AudiogramPointType.Normal);
							}
							break;
						case 2:
							value = panel.GetControlFromPosition(i + 1, 4).Text;
							if (value != "") {
								curves[2][frequencies[i]] = new AudiogramPoint(Double.Parse(value, CultureInfo.CurrentCulture), (panel.GetControlFromPosition(i + 1, 5) as CheckBox).Checked ? AudiogramPointType.NoResponse : AudiogramPointType.Normal);
							}
							break;
					}
				}
			}
			// The curves are set only after the loops, once every cell has parsed.
			audiogram.SetATLCurve(side, curves[0]);
			audiogram.SetUCLCurve(side, curves[1]);
			audiogram.SetBoneThresholdCurve(side, curves[2]);
		}
	}
}
