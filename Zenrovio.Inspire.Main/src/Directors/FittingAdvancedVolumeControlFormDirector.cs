/*
 * Sets up a volume-range window for the left, right and binaural sides and builds the scale labels
 * shown beside its gauge. The constructor creates the two side sub-directors and the binaural
 * sub-director before hooking instrument changes and applying side rules. Show and Hide raise and
 * lower a shared incompatible-window count. The window title depends on whether the valid sides'
 * instruments use a physical volume control. CreateVolumeControlLabels picks a label set, and
 * CreateAdjustmentLabels places it in a one-column grid of measured label rows and stretching
 * spacer rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors {
	public class FittingAdvancedVolumeControlFormDirector : FittingMainDirector {
		public FittingAdvancedVolumeControlFormDirector(InspireFittingController controller)
			: base(controller) {
			// The left and right sides get separate instances of the same side director type, and
			// all three sub-directors exist before the two calls below run.
			LeftDirector = new FittingAdvancedVolumeControlFormDirectorSideBase(this);
			RightDirector = new FittingAdvancedVolumeControlFormDirectorSideBase(this);
			BinauralDirector = new FittingAdvancedVolumeControlFormBinauralDirector(this);

			ForceDirectorToListenToInstrumentChanged();
			EnforceSideRules();
		}

		public override void Show() {
			// The count on the shared singleton goes up here and down in Hide, so each Show needs
			// a matching Hide to keep it balanced.
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
			base.Show();
		}

		public override void Hide() {
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
			base.Hide();
		}
		
		protected override string GetTitle() {
			// An invalid side passes null instead of an instrument, so the physical-range title
			// depends only on the sides that are present.
			if (
				CommonFittingDataFunctions.AreAllInstrumentsPhysicalVolumeControl(
					_State.IsSideValid(Side.Left) ? _State.FittingDataManager.GetInstrument(Side.Left).Instrument : null,
					_State.IsSideValid(Side.Right)
						? _State.FittingDataManager.GetInstrument(Side.Right).Instrument
						: null)) {
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.VolumeControl_PhysicalRangeTitle);
			}

			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.VolumeControl_VolumeRangeTitle);
		}

		/// <summary>
		/// Listed top to bottom, from high to low, in the order the labels are placed.
		/// </summary>
		InspireStringEnums.InspireStringKeys[] _CustomVolumeControlLabelKeys = new[] {InspireStringEnums.InspireStringKeys.VolumePanel_HighVolume, InspireStringEnums.InspireStringKeys.VolumePanel_MediumVolume, InspireStringEnums.InspireStringKeys.VolumePanel_LowVolume};
		string[] _CustomVolumeControlLabels;
		string[] CustomVolumeControlLabels {
			get {
				// Translated once on first use and cached, so later language changes are not
				// picked up here.
				if (_CustomVolumeControlLabels == null) {
					_CustomVolumeControlLabels = new string[_CustomVolumeControlLabelKeys.Length];
					for (int iLabel = 0; iLabel < _CustomVolumeControlLabelKeys.Length; iLabel++) {
						_CustomVolumeControlLabels[iLabel] = UITranslator.GetString(_CustomVolumeControlLabelKeys[iLabel]);
					}
				}
				return _CustomVolumeControlLabels;
			}
		}

		string[] _StandardVolumeControlLabels;
		string[] StandardVolumeControlLabels {
			get {
				if (_StandardVolumeControlLabels == null) {
					_StandardVolumeControlLabels = new[] {"4", "3", "2", "1"};
				}
				return _StandardVolumeControlLabels;
			}
		}

		public Control CreateVolumeControlLabels(ProductType productType, int topToGuageOffset, int bottomToGuageOffset, bool volumeControlIsSupported) {
			if (volumeControlIsSupported) {
				if (productType == ProductType.Solano) {
					// Solano labels have no end points, so they sit between the gauge ends rather
					// than on them.
					return CreateAdjustmentLabels(false, CustomVolumeControlLabels, ThemeFont.AdvancedVolumePanelCustom, topToGuageOffset, bottomToGuageOffset);
				}
				return CreateAdjustmentLabels(true, StandardVolumeControlLabels, ThemeFont.AdvancedVolumePanelStandard, topToGuageOffset, bottomToGuageOffset);
			}
			// Unsupported volume control still returns a control: a 1x1 transparent placeholder.
			Label label = new Label();
			label.Size = new Size(1, 1);
			label.BackColor = Color.Transparent;
			return label;
		}

		Control CreateAdjustmentLabels(bool hasEndPoints, string[] textLabels, ThemeFont themeFont, int topToGuageOffset, int bottomToGuageOffset) {

			// With end points, n labels need 2n-1 rows (label, spacer, label ...), so 4 labels
			// give 7. Without them, 2n+1 rows (spacer, label ... spacer), so 3 labels give 7.
			int numRows = textLabels.Length;

			if (hasEndPoints) {
				numRows += textLabels.Length - 1;
			}
			else {
				numRows += textLabels.Length + 1;
			}

			GridLayout tableManager = new GridLayout(numRows, 1, GridLayout.LayoutStyle.Fill, GridLayout.LayoutStyle.NaturalSize);
			tableManager.TableStyle.TopPadding = topToGuageOffset;
			tableManager.TableStyle.BottomPadding = bottomToGuageOffset;
			tableManager.DefaultCellStyle = new GridLayout.CellStyle(GridLayout.HAlign.Near, GridLayout.VAlign.Near);
			LayoutControl table = new LayoutControl(tableManager);
			table.Font = FontTheme.GetFont(themeFont);
			table.ForeColor = ColorTheme.GetColor(ThemeColor.InactiveFittingPanel);
			// The Graphics is used only to measure label text and is disposed once layout is done.
			using (Graphics g = table.CreateGraphics()) {
				using (new LayoutSentry(table, true)) {

					int row = 0;
					int iLabel = 0;
					AntiAliasLabel label = null;

					if (hasEndPoints) {
						label = CreateExactSizedLabel(g, table.Font, textLabels[iLabel++]);
						table.Controls.Add(label);
						// Half the label height is taken off so the first label is centred on the
						// gauge top. For offset 20 and height 15, padding becomes 20-7=13, and
						// Math.Max keeps it from going negative.
						tableManager.TableStyle.TopPadding = Math.Max(0, topToGuageOffset - label.Height / 2);
						tableManager.SetRowResizeMode(row++, GridLayout.ResizeMode.Exact);
					}

					for (int iRemaining = iLabel; iRemaining < textLabels.Length; iRemaining++) {
						// A spacer row shares the free height before each label, which spaces the
						// labels evenly.
						tableManager.SetRowResizeMode(row++, GridLayout.ResizeMode.FractionalSpace);

						label = CreateExactSizedLabel(g, table.Font, textLabels[iRemaining]);
						// Moves past the spacer row so the label lands in the exact-height row
						// that follows.
						tableManager.GoTo(row, 0);
						table.Controls.Add(label);
						tableManager.SetRowResizeMode(row++, GridLayout.ResizeMode.Exact);
					}

					if (hasEndPoints) {
						if (label != null) {
							// The last label is centred on the gauge bottom in the same way as the
							// first one at the top.
							tableManager.TableStyle.BottomPadding = Math.Max(0, bottomToGuageOffset - label.Height / 2);
						}
					}
					else {
						// The closing spacer balances the leading one, so labels without end
						// points stay inside the gauge span.
						tableManager.SetRowResizeMode(row,GridLayout.ResizeMode.FractionalSpace);
					}

					table.Size = tableManager.MinimumLayoutSize;

				}
			}

			return table;
		}

		AntiAliasLabel CreateExactSizedLabel(Graphics g, Font font, string text) {
			AntiAliasLabel label = new AntiAliasLabel();
			label.Text = text;
			label.TextAlign = ContentAlignment.MiddleCenter;
			SizeF textSize = g.MeasureString(text, font);
			// Rounding up keeps the text from clipping; a width of 12.3 becomes 13.
			label.Width = Convert.ToInt32(Math.Ceiling(textSize.Width));
			label.Height = Convert.ToInt32(Math.Ceiling(textSize.Height));
			return label;
		}

	}
}
