/*
 * Builds, lays out and keeps current the adaptive-feature combo boxes and the reference gain
 * control of a hearing aid test page, and paints bracket headers that tie related feature panels
 * together. Update stores the current side and memory index and returns early unless one of them
 * changed or a forced refresh was requested. Otherwise it lays out the adaptive features, using
 * panels that GetFeatureControlCache builds once per side through FeatureControlCreator, and then
 * replaces the reference gain control. The paint handler reads the panel fields that the layout
 * step sets. In binaural fittings, a composite undo on the directionality control suspends the
 * roll-off control's enabled processing until that composite ends.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Controls.General;
#endregion
namespace Zenrovio.Inspire.Main.FittingControllers
{
	/// <summary>
	/// Handles the HearingAidTestControl within the InspireFittingController.
	/// </summary>
	public class HearingAidTestController : FittingControllerBase
	{
		#region Feature enum definition
		/// <summary>
		/// Keys of a FeatureControlCache. Each key holds at most one panel per side, because the
		/// cache is filled with Dictionary.Add. LayoutAdaptiveFeatureControls gives each key a
		/// fixed grid cell.
		/// </summary>
		private enum Feature
		{
			Quiet,
			OtherSounds,
			DirectionalSpeechDetector,
			ActiveFeedbackIntercept,
			Wind,
			MechanicalSounds,
			DirectionalRollOff,
			Noise,
			SingleMicNoiseReduction,
			MonauralNoiseReduction,
			FrequencyTranslation,
			Music,
		}
		#endregion
		#region Fields
		/// <summary>
		/// Set only while a cache is built for Side.Both and the roll-off panel exists. It is null
		/// until then, and also when the control found is not a GenericBinauralAdjustmentControl.
		/// </summary>
		private GenericBinauralAdjustmentControl _BinauralRollOffAdjustmentControl;
		/// <summary>
		/// Set when a directionality composite undo begins and disposed and nulled when it ends. It
		/// is null outside that span.
		/// </summary>
		private IDisposable _PendingDisableBinauralRollOffControlTransaction;
		#endregion
		#region Factory Methods
		/// <summary>
		/// Builds label-plus-combo panels for one fitting state. The implementor it uses is fixed
		/// at construction, so a new creator is made for each cache build.
		/// </summary>
		private class FeatureControlCreator
		{
			private ControlCreationImplementorCommon _controlCreationImplementorCommon;

			public FeatureControlCreator(FittingModel state, InspireFittingController controller)
			{
				// Side.Both selects the binaural implementor and any single side selects the
				// per-side one. This decides whether the combo boxes it creates are binaural or
				// monaural.
				_controlCreationImplementorCommon = state.CurrentSide == Side.Both
					? (ControlCreationImplementorCommon)new ControlCreationImplementorBinaural(controller)
					: new ControlCreationImplementorSide(controller);
			}

			/// <summary>
			/// Makes a right-aligned, fixed-size label that takes no tab stop. The 3-pixel right
			/// margin keeps the text off the combo box in the next column.
			/// </summary>
			private AntiAliasLabel CreateLabel(string text, ThemeFont labelFont, int width, int height)
			{
				AntiAliasLabel label = new AntiAliasLabel();
				label.Text = text;
				label.BackColor = Color.Transparent;
				label.Font = FontTheme.GetFont(labelFont);
				label.ForeColor = ColorTheme.GetColor(ThemeColor.LabelText);
				label.TextAlign = ContentAlignment.MiddleRight;
				label.Size = new Size(width, height);
				label.TabStop = false;
				label.Margin = new Padding(0, 0, 3, 0);

				return label;
			}

			/// <summary>
			/// Resolves the string key through UITranslator and hands the text to the string
			/// overload.
			/// </summary>
			public TableLayoutPanel CreateAdaptiveFeatureControl(String adjustmentName, String alternativeAdjName, InspireStringEnums.InspireStringKeys stringID, ThemeFont labelFont, int width)
			{
				return CreateAdaptiveFeatureControl(adjustmentName, alternativeAdjName, UITranslator.GetString(stringID), labelFont, width);
			}

			/// <summary>
			/// Returns null when the instrument supports neither the adjustment nor its fallback,
			/// and callers then leave that feature out of the cache. The fallback is tried only
			/// when it is not string.Empty. Example: if QuietGainReduction is unsupported but
			/// Expansion is supported, the panel edits Expansion.
			/// </summary>
			public TableLayoutPanel CreateAdaptiveFeatureControl(String adjustmentName, String alternativeAdjName, string labelText, ThemeFont labelFont, int width)
			{
				Control adjustmentControl = null;
				if (_controlCreationImplementorCommon.IsMemoryAdjustmentSupported(adjustmentName))
				{
					adjustmentControl = _controlCreationImplementorCommon.CreateComboBoxMemoryAdjustmentControl(adjustmentName, FontTheme.GetFont(ThemeFont.ComboBoxDropdown));
				}
				else if (alternativeAdjName != string.Empty && _controlCreationImplementorCommon.IsMemoryAdjustmentSupported(alternativeAdjName))
				{
					adjustmentControl = _controlCreationImplementorCommon.CreateComboBoxMemoryAdjustmentControl(alternativeAdjName, FontTheme.GetFont(ThemeFont.ComboBoxDropdown));
				}
				// A null result means the feature is absent. No panel or label is created in that
				// case.
				if (adjustmentControl == null)
				{
					return null;
				}

				// Adjust the sizes so that we don't get truncation.
				adjustmentControl.Width = 90;
				// A zero margin lets the combo sit exactly in its fixed-width column.
				adjustmentControl.Margin = new Padding(0);

				// The panel has one row 50 high and two absolute columns: the label width passed
				// in and the combo width. AutoSize lets the panel size itself to those columns.
				TableLayoutPanel featurePanel = new DoubleBufferedTableLayoutPanel();
				featurePanel.AutoSize = true;
				featurePanel.Anchor = AnchorStyles.Left;
				featurePanel.ColumnCount = 2;
				// Example: a label width of 85 with the 90-wide combo gives columns of 85 and 90,
				// so the panel is 175 wide before margins.
				featurePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, width));
				featurePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, adjustmentControl.Width));
				// The name always comes from the primary adjustment name, even when the fallback
				// adjustment was used.
				featurePanel.Name = adjustmentName + "TableLayoutPanel";
				featurePanel.RowCount = 1;
				featurePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
				featurePanel.Margin = new Padding(0, 3, 0, 3);
				featurePanel.TabIndex = 0;

				// The wider the label, the farther to the right these features will lie.  A width of 110 yields a
				// Quiet label that is in line with the Reference Gain label.  A width of 85 makes Quiet labels in line
				// with Directionality, Roll-Off, and Feedback Cancellation.  A width of 80 aligns Noise Gain Reduction,
				// Active Wind, and Mechanical.  A width of 75 aligns Other Gain Reduction and Frequency Translation.
				AntiAliasLabel featureLabel = CreateLabel(labelText, labelFont, width, 50);
				// The label is added first and the combo second. The directionality code later
				// reads Controls[1] as the adjustment control, and GetControl scans these
				// children.
				featurePanel.Controls.Add(featureLabel, 0, 0);
				featurePanel.Controls.Add(adjustmentControl, 1, 0);

				return featurePanel;
			}

			/// <summary>
			/// Gates both the directionality panel and the roll-off panel in
			/// GetFeatureControlCache.
			/// </summary>
			public bool IsDirectionalitySupported
			{
				get
				{
					return _controlCreationImplementorCommon.IsFeatureSupported(CircuitFeatures.Directionality);
				}
			}

			/// <summary>
			/// Builds the Other Sounds panel on the OtherSpeechGainReduction adjustment, with
			/// NoiseManagement as fallback. Its label depends on whether the instrument also has
			/// NoiseOnlyGainReduction.
			/// </summary>
			public TableLayoutPanel CreateNoiseControl()
			{
				InspireStringEnums.InspireStringKeys label;
				if (_controlCreationImplementorCommon.IsMemoryAdjustmentSupported("NoiseOnlyGainReduction"))
				{
					label = InspireStringEnums.InspireStringKeys.FittingSetupTest_NoiseGainReduction;
				}
				else
				{
					label = InspireStringEnums.InspireStringKeys.FittingSetupTest_OtherGainReduction;
				}
				TableLayoutPanel featurePanel = CreateAdaptiveFeatureControl(
					"OtherSpeechGainReduction",
					"NoiseManagement",
					label,
					ThemeFont.ComboBoxDropdown,
					80);
				return featurePanel;
			}
		}
		#endregion
		#region FeatureCache
		/// <summary>
		/// Holds the feature panels built for one side. Dispose disposes only panels with no
		/// parent. Panels still placed in a container are left to it, because disposing a WinForms
		/// container disposes its child controls.
		/// </summary>
		private class FeatureControlCache : Dictionary<Feature, Control>, IDisposable
		{
			#region Implementation of IDisposable

			public void Dispose()
			{
				foreach (var ctrl in this.Values)
				{
					if (ctrl.Parent == null)
					{
						ctrl.Dispose();
					}
				}
				// Emptied so that the map holds no references to disposed controls.
				this.Clear();
			}
			#endregion
		}
		#endregion
		#region Fields

		/// <summary>
		/// The four panel fields are set during layout and read by the paint handler. They are
		/// reset to null at the start of every layout.
		/// </summary>
		private Control speechInNoisePanel;
		private Control noisePanel;
		private Control directionalityPanel;
		private Control rollOffPanel;
		/// <summary>
		/// True when the Other Sounds and Noise panels are both placed and the fitting lacks the
		/// SpeechInNoise feature. Paint then draws an unlabeled bracket beneath them.
		/// </summary>
		private bool _DrawLinkBetweenSpeechInNoiseAndNoise;
		/// <summary>
		/// One cache per side value, such as Left, Right or Both, built on first use. Switching
		/// back to a side reuses its panels instead of creating new ones.
		/// </summary>
		private Dictionary<Side, FeatureControlCache> _SideFeatureControlCache = new Dictionary<Side, FeatureControlCache>();
		/// <summary>
		/// The last side and memory index passed to Update. Side.None and -1 are the start values,
		/// so the first Update lays out unless the state reports exactly these values.
		/// </summary>
		private Side _Side = Side.None;
		private Int32 _CurrentMemoryIndex = -1;
		/// <summary>
		/// Replaced only when a new cache is built. Reusing a cached side keeps the header text
		/// from the most recent build.
		/// </summary>
		private string _DirectionalityHeader = string.Empty;

		#endregion

		#region Construction
		/// <summary>
		/// Create a HearingAidTestController object.
		/// </summary>
		/// <param name="container">Main container, this component must be
		/// added to.</param>
		public HearingAidTestController(System.ComponentModel.IContainer container)
			: base(container)
		{
			// Empty.
		}

		#endregion

		#region Public & Protected Properties

		/// <summary>
		/// Gets or sets the TableLayoutPanel for the Adaptive features of a hearing instrument.
		/// </summary>
		public TableLayoutPanel AdaptiveFeaturesTableLayoutPanel
		{
			// Must be assigned before the first Update that lays out, because the layout code uses
			// it directly.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the TableLayoutPanel for the Reference Gain.
		/// </summary>
		public TableLayoutPanel ReferenceGainTableLayoutPanel
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets whether the lowest amount should be force refreshed on the next state update.
		/// </summary>
		public bool ForceLowestLevelRefreshOnNextUpdate { get; set; }
		#endregion
		#region Public Methods
		/// <summary>
		/// Create an IUndoTransaction for disabling the use of binaural roll-off control.
		/// Calling Dispose on the transaction will re-enable the control.
		/// </summary>
		/// <returns>An IUndoTransaction to Dispose.</returns>
		public IDisposable CreateDisableBinauralRollOffControlTransaction()
		{
			// A transaction is returned even when no binaural roll-off control exists. In that
			// case its constructor and Dispose do nothing.
			return new DisableBinauralAdjustmentControlTransaction(_BinauralRollOffAdjustmentControl);
		}

		#endregion
		#region Overrides
		/// <summary>
		/// Updates the controller when fittingmodel state object is updated via
		/// main controller.
		/// </summary>
		/// <param name="state"></param>
		/// <param name="mainController"></param>
		public override void Update( FittingModel state, InspireFittingController mainController )
		{
			// The new side and memory index are stored before the early-return test, so a skipped
			// Update still records them. Example: same side and memory 2 again, with no forced
			// refresh, returns at once.
			var side = _Side;
			_Side = state.CurrentSide;

			var memoryIndex = _CurrentMemoryIndex;
			_CurrentMemoryIndex = state.CurrentMemoryIndex;

			if (!ForceLowestLevelRefreshOnNextUpdate && side == _Side && memoryIndex == _CurrentMemoryIndex)
			{
				return;
			}

			// A forced refresh empties the side map, so GetFeatureControlCache builds new panels
			// from the current instruments.
			if (ForceLowestLevelRefreshOnNextUpdate)
			{
				_SideFeatureControlCache.Clear();
			}

			LayoutAdaptiveFeatureControls(state, mainController);
			LayoutReferenceGainControls(state, mainController);

			// Cleared only after layout, so the next Update with unchanged side and memory returns
			// early again.
			ForceLowestLevelRefreshOnNextUpdate = false;

			base.Update( state, mainController );
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Returns the cached panels for the current side, or builds them. The cache is registered
		/// before it is filled. The noise group has three exclusive branches: NoiseManagement gives
		/// Speech and Noise plus Music; single-mic or noise reduction gives the Noise synonym plus
		/// Music; otherwise Other Sounds plus Noise Only. Every panel is added only when the
		/// creator returns one.
		/// </summary>
		private FeatureControlCache GetFeatureControlCache( FittingModel state, InspireFittingController controller )
		{
			var side = state.CurrentSide;
			// For Side.Both the right instrument supplies the synonyms used for labels and for the
			// header.
			var instrument = state.GetSideContext(side == Side.Both ? Side.Right : side).Instrument;

			if (_SideFeatureControlCache.ContainsKey(side))
			{
				return _SideFeatureControlCache[side];
			}

			_DirectionalityHeader = instrument.GetTranslatedSynonym(Synonyms.Directionality);

			FeatureControlCache cache = new FeatureControlCache();
			_SideFeatureControlCache.Add(side, cache);

			FeatureControlCreator featureControlCreator = new FeatureControlCreator(state, controller);

			// The label widths of 85, 80 and 75 used throughout set each feature's horizontal
			// alignment, as described in CreateAdaptiveFeatureControl.
			TableLayoutPanel featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("QuietGainReduction", "Expansion", InspireStringEnums.InspireStringKeys.FittingSetupTest_QuietGainReduction, ThemeFont.ComboBoxDropdown, 85);
			if (featurePanel != null)
			{
				cache.Add(Feature.Quiet, featurePanel);
			}

			// IsSupported is true when either instrument of the pair supports the feature.
			if (IsSupported(state, AudiologyFeature.NoiseManagement))
			{
				String noiseAndSpeech = "Speech and Noise";
				featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("MonauralNoiseReduction", string.Empty, noiseAndSpeech, ThemeFont.ComboBoxDropdown, 80);
				if (featurePanel != null)
				{
					cache.Add(Feature.MonauralNoiseReduction, featurePanel);
				}

				if (IsSupported(state, AudiologyFeature.Acoustic))
				{
					featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("MusicAdaptation", string.Empty, InspireStringEnums.InspireStringKeys.ControlCreationConstants_MusicAdaptation, ThemeFont.ComboBoxDropdown, 75);
					if (featurePanel != null)
					{
						cache.Add(Feature.Music, featurePanel);
					}
				}
			}
			else if (IsSupported(state, AudiologyFeature.SingleMicNoiseReduction) || IsSupported(state, AudiologyFeature.NoiseReduction))
			{
				// The label text is the fitting data manager's winning translated synonym for
				// Noise.
				String adjName = state.FittingDataManager.GetWinningTranslatedSynonym(Synonyms.Noise);

				featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("SingleMicNoiseReduction", string.Empty, adjName, ThemeFont.ComboBoxDropdown, 80);
				if (featurePanel != null)
				{
					cache.Add(Feature.SingleMicNoiseReduction, featurePanel);
				}

				if (IsSupported(state, AudiologyFeature.Acoustic))
				{
					featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("MusicAdaptation", string.Empty, InspireStringEnums.InspireStringKeys.ControlCreationConstants_MusicAdaptation, ThemeFont.ComboBoxDropdown, 75);
					if (featurePanel != null)
					{
						cache.Add(Feature.Music, featurePanel);
					}
				}
			}
			else
			{
				featurePanel = featureControlCreator.CreateNoiseControl();
				if (featurePanel != null)
				{
					cache.Add(Feature.OtherSounds, featurePanel);
				}

				featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("NoiseOnlyGainReduction", string.Empty, InspireStringEnums.InspireStringKeys.FittingSetupTest_NoiseOnlyGainReduction, ThemeFont.ComboBoxDropdown, 85);
				if (featurePanel != null)
				{
					cache.Add(Feature.Noise, featurePanel);
				}
			}

			if (featureControlCreator.IsDirectionalitySupported)
			{
				featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("Directionality", string.Empty, InspireStringEnums.InspireStringKeys.FittingSetupTest_Directionality, ThemeFont.ComboBoxDropdown, 85);
				if (featurePanel != null)
				{
					// Expects the adjustment control in column 1 to hold a DoubleComboBox as its
					// first child. This is the case for the combos built by the implementors.
					DoubleComboBox dblcmbBox = featurePanel.Controls[1].Controls[0] as DoubleComboBox;

					// 12 characters is the minimum length used for the width estimate.
					Int32 maxLength = 12;
					
					foreach (var element in dblcmbBox.Items)
					{
						string length = element.ToString();
						if (length.Length > maxLength)
						{
							maxLength = length.Length;
						}
					}

					int width = dblcmbBox.Width;
					
					// try to estimate how large cmB needs to be to display all options
					if ((maxLength * 6) > width)
					{
						width = maxLength * 6;
					}
					
					dblcmbBox.DropDownWidth = width;
					
					cache.Add(Feature.DirectionalSpeechDetector, featurePanel);

					// Only binaural fittings link directionality undo to the roll-off control. The
					// handlers are attached once per cache build.
					if (side == Side.Both)
					{
						GetControl(featurePanel).UndoCompositeTransactionBegin += DirectionalityAdjustmentControl_UndoCompositeTransactionBegin;
						GetControl(featurePanel).UndoCompositeTransactionEnd += DirectionalityAdjustmentControl_UndoCompositeTransactionEnd;
					}
				}
				featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("DirectionalLowFrequencyRollOff", string.Empty, InspireStringEnums.InspireStringKeys.FittingSetupTest_DirectionalLowFrequencyRollOff, ThemeFont.ComboBoxDropdown, 80);
				if (featurePanel != null)
				{
					cache.Add(Feature.DirectionalRollOff, featurePanel);

					if (side == Side.Both)
					{
						// The stored roll-off control is what
						// CreateDisableBinauralRollOffControlTransaction suspends during
						// directionality composite undos.
						_BinauralRollOffAdjustmentControl = GetControl( featurePanel ) as GenericBinauralAdjustmentControl;
					}
				}
			}

			// The Feedback and Mechanical labels use the instrument's translated synonyms rather
			// than fixed string keys.
			featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("FeedbackCancellation", string.Empty, instrument.GetTranslatedSynonym(Synonyms.Feedback), ThemeFont.ComboBoxDropdown, 85);
			if (featurePanel != null)
			{
				cache.Add(Feature.ActiveFeedbackIntercept, featurePanel);
			}

			featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("WindNoiseGainReduction", string.Empty, InspireStringEnums.InspireStringKeys.FittingSetupTest_WindNoiseGainReduction, ThemeFont.ComboBoxDropdown, 80);
			if (featurePanel != null)
			{
				cache.Add(Feature.Wind, featurePanel);
			}

			featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("MachineNoiseGainReduction", string.Empty, instrument.GetTranslatedSynonym(Synonyms.Mechanical), ThemeFont.ComboBoxDropdown, 75);
			if (featurePanel != null)
			{
				cache.Add(Feature.MechanicalSounds, featurePanel);
			}

			// The text is translated here, so the string overload is used.
			featurePanel = featureControlCreator.CreateAdaptiveFeatureControl("FrequencyTranslationEnabled", string.Empty, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSetupControl_FrequencyTranslation), ThemeFont.ComboBoxDropdown, 85);
			if (featurePanel != null)
			{
				cache.Add(Feature.FrequencyTranslation, featurePanel);
			}

			return cache;
		}

		/// <summary>
		/// A null instrument counts as not supporting the feature. The result is true if the
		/// predicate holds for either instrument in the pair.
		/// </summary>
		private static bool IsSupported(FittingModel fitting, AudiologyFeature audiologyFeature)
		{
			return fitting.GetGenericInstrumentPair().Either((ai, side) => ai != null && ai.Definition.SupportsAudiologyFeature(audiologyFeature));
		}

		/// <summary>
		/// Suspends the roll-off control's enabled processing for the whole directionality
		/// composite.
		/// </summary>
		private void DirectionalityAdjustmentControl_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
		{
			_PendingDisableBinauralRollOffControlTransaction = CreateDisableBinauralRollOffControlTransaction();
		}

		/// <summary>
		/// Resumes the roll-off control and clears the field. The null check makes an End without a
		/// matching Begin do nothing.
		/// </summary>
		private void DirectionalityAdjustmentControl_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
		{
			if (_PendingDisableBinauralRollOffControlTransaction != null)
			{
				_PendingDisableBinauralRollOffControlTransaction.Dispose();
				_PendingDisableBinauralRollOffControlTransaction = null;
			}
		}

		/// <summary>
		/// Places cached panels in a fixed grid. Row 0 holds Quiet in column 0 and the noise group
		/// in columns 1 and 2. Row 1 holds feedback, wind and mechanical. Row 2 holds
		/// directionality, roll-off and frequency translation. LayoutSentry wraps all placement.
		/// </summary>
		private void LayoutAdaptiveFeatureControls(FittingModel state, InspireFittingController controller)
		{
			var cache = GetFeatureControlCache(state, controller);

			using (new LayoutSentry(AdaptiveFeaturesTableLayoutPanel, true))
			{
				// Clear only removes the panels. They stay in the cache for reuse.
				AdaptiveFeaturesTableLayoutPanel.Controls.Clear();

				// Reset so that Paint never brackets panels from a previous side.
				speechInNoisePanel = null;
				noisePanel = null;
				directionalityPanel = null;
				rollOffPanel = null;

				if (cache.ContainsKey(Feature.Quiet))
				{
					var quietPanel = cache[Feature.Quiet];
					quietPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(quietPanel, 0, 0);
				}
				if (cache.ContainsKey(Feature.MonauralNoiseReduction))
				{
					var monauralPanel = cache[Feature.MonauralNoiseReduction];
					monauralPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(monauralPanel, 1, 0);
					if (cache.ContainsKey(Feature.Music))
					{
						var musicPanel = cache[Feature.Music];
						musicPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
						AdaptiveFeaturesTableLayoutPanel.Controls.Add(musicPanel, 2, 0);
					}
				}
				else if (cache.ContainsKey(Feature.SingleMicNoiseReduction))
				{
					var singlePanel = cache[Feature.SingleMicNoiseReduction];
					singlePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(singlePanel, 1, 0);
					if (cache.ContainsKey(Feature.Music))
					{
						var musicPanel = cache[Feature.Music];
						musicPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
						AdaptiveFeaturesTableLayoutPanel.Controls.Add(musicPanel, 2, 0);
					}
				}
				else
				{
					if (cache.ContainsKey(Feature.OtherSounds))
					{
						speechInNoisePanel = cache[Feature.OtherSounds];
						speechInNoisePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
						AdaptiveFeaturesTableLayoutPanel.Controls.Add(speechInNoisePanel, 1, 0);
					}

					if (cache.ContainsKey(Feature.Noise))
					{
						noisePanel = cache[Feature.Noise];
						noisePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
						AdaptiveFeaturesTableLayoutPanel.Controls.Add(noisePanel, 2, 0);
					}
				}

				if (cache.ContainsKey(Feature.ActiveFeedbackIntercept))
				{
					var feedbackPanel = cache[Feature.ActiveFeedbackIntercept];
					feedbackPanel.Anchor = AnchorStyles.Left;
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(feedbackPanel, 0, 1);
				}

				// Counts the directional panels placed, so frequency translation follows them.
				// Example: with both present it lands in column 2, and with neither it lands in
				// column 0.
				Int32 centerPanelIndex = 0;
				if (cache.ContainsKey(Feature.DirectionalSpeechDetector))
				{
					directionalityPanel = cache[Feature.DirectionalSpeechDetector];
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(directionalityPanel, 0, 2);
					++centerPanelIndex;
				}
				if (cache.ContainsKey(Feature.DirectionalRollOff))
				{
					rollOffPanel = cache[Feature.DirectionalRollOff];
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(rollOffPanel, 1, 2);
					++centerPanelIndex;
				}
				if (cache.ContainsKey(Feature.FrequencyTranslation))
				{
					var frequencyPanel = cache[Feature.FrequencyTranslation];
					frequencyPanel.Anchor = AnchorStyles.Left;
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(frequencyPanel, centerPanelIndex, 2);
				}
				if (cache.ContainsKey(Feature.Wind))
				{
					var windPanel = cache[Feature.Wind];
					windPanel.Anchor = AnchorStyles.Left;
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(windPanel, 1, 1);
				}
				if (cache.ContainsKey(Feature.MechanicalSounds))
				{
					var mechPanel = cache[Feature.MechanicalSounds];
					mechPanel.Anchor = AnchorStyles.Left;
					AdaptiveFeaturesTableLayoutPanel.Controls.Add(mechPanel, 2, 1);
				}

				_DrawLinkBetweenSpeechInNoiseAndNoise = !state.SupportsFeature(FittingFeatures.SpeechInNoise) && speechInNoisePanel != null && noisePanel != null;

				// Removing before adding keeps exactly one Paint subscription across repeated
				// layouts.
				AdaptiveFeaturesTableLayoutPanel.Paint -= AdaptiveFeaturesTableLayoutPanel_Paint;
				AdaptiveFeaturesTableLayoutPanel.Paint += AdaptiveFeaturesTableLayoutPanel_Paint;
			}
		}

		/// <summary>
		/// Draws a labelled bracket above directionality and roll-off when both are placed, and an
		/// unlabelled bracket below Other Sounds and Noise when the link flag is set.
		/// </summary>
		protected void AdaptiveFeaturesTableLayoutPanel_Paint(object sender, PaintEventArgs e)
		{
			if (directionalityPanel != null && rollOffPanel != null)
			{
				DrawHeader(directionalityPanel, rollOffPanel, true, _DirectionalityHeader, e);
			}

			if (_DrawLinkBetweenSpeechInNoiseAndNoise)
			{
				DrawHeader(speechInNoisePanel, noisePanel, false, string.Empty, e);
			}
		}

		/// <summary>
		/// Bracket ends sit 20% of a combo's width inside each end. Example: left panel at x 0 with
		/// its combo at 85 and 90 wide gives x1 = 85 + 18 = 103. On top, the ticks rise 6 pixels
		/// from the left panel's top. Otherwise they drop 6 pixels from 9 pixels above the left
		/// combo's bottom.
		/// </summary>
		private void DrawHeader(Control leftPanel, Control rightPanel, bool drawOnTop, String headerLabel, PaintEventArgs e )
		{
			var leftControl = GetControl( leftPanel );
			var rightControl = GetControl( rightPanel );

			Int32 x1 = leftPanel.Location.X + leftControl.Location.X + (Int32)(leftControl.Width*0.2);
			Int32 x2 = rightPanel.Location.X + rightPanel.Width - (int) ( rightControl.Width*0.2 ); 
			Int32 y1 = 0;
			Int32 y2 = 0;

			if ( drawOnTop )
			{
				y1 = leftPanel.Location.Y;
				y2 = y1-6;
			}
			else
			{
				y1 = leftPanel.Location.Y + leftControl.Height - 9;
				y2 = y1+6;
			}

			using ( Pen pen = new Pen( ColorTheme.GetColor( ThemeColor.BorderAccent1 ), 1.0F ) )
			{
				e.Graphics.DrawLine( pen, new Point( x1, y2 ), new Point( x2, y2 ) );
				e.Graphics.DrawLine( pen, new Point( x1, y1 ), new Point( x1, y2 ) );
				e.Graphics.DrawLine( pen, new Point( x2, y1 ), new Point( x2, y2 ) );
			}

			// The label is centred between x1 and x2 on a filled rectangle that hides the bar.
			// Example: x1 = 103, x2 = 400 and text 60 wide give left = 103 + 237/2 = 221.
			if ( headerLabel.Length > 0 )
			{
				var font = FontTheme.GetFont( ThemeFont.Default );
				var textWidth = (int)e.Graphics.MeasureString( headerLabel, font ).Width;
				var background = new SolidBrush( ColorTheme.GetColor( ThemeColor.TableText ) );
				var textBrush = new SolidBrush( ColorTheme.GetColor( ThemeColor.BorderAccent1 ) );

				var textRect = new RectangleF( x1 + ( x2 - x1 - textWidth ) / 2, y2 - 6, textWidth + 1, font.Height );
				e.Graphics.FillRectangle( background, textRect );
				var sf = new StringFormat { Alignment = StringAlignment.Center };

				e.Graphics.DrawString( headerLabel, font, textBrush, textRect, sf );
			}
		}

		/// <summary>
		/// Returns the first monaural or binaural combo adjustment child, skipping the label. It
		/// returns null when neither kind is present.
		/// </summary>
		private AdjustmentControlBase GetControl( Control panel )
		{
			foreach ( var ctrl in panel.Controls )
			{
				if ( ctrl is MonauralComboBoxAdjustmentControl )
				{
					return (MonauralComboBoxAdjustmentControl)ctrl;
				}
				else if ( ctrl is BinauralComboBoxAdjustmentControl )
				{
					return (BinauralComboBoxAdjustmentControl)ctrl;
				}
			}

			return null;
		}

		/// <summary>
		/// Removes and disposes the control at cell (1,0) on every call, then creates a new one.
		/// Binaural fittings use the volume control adjustment, falling back to the
		/// VirtualVolumeControl of the current memory. A single side uses its gain adjustment with
		/// the same fallback. With no adjustment the cell stays empty.
		/// </summary>
		private void LayoutReferenceGainControls(FittingModel state, InspireFittingController controller)
		{
			var referenceGain = this.ReferenceGainTableLayoutPanel.GetControlFromPosition(1, 0);
			if (referenceGain != null)
			{
				this.ReferenceGainTableLayoutPanel.Controls.Remove(referenceGain);

				// Only these two control types have their Adjustment cleared before disposal. Any
				// other type is disposed as is.
				if (referenceGain is ExpandingBinauralAdjustmentControl)
				{
					((ExpandingBinauralAdjustmentControl)referenceGain).Adjustment = null;
				}
				else if (referenceGain is MonauralAdjustmentControl)
				{
					((MonauralAdjustmentControl)referenceGain).Adjustment = null;
				}

				referenceGain.Dispose();
			}

			if (state.CurrentSide == Side.Both)
			{
				BinauralAdjustment adjustment = state.BinauralContext.GetVolumeControlAdjustment();
				if (adjustment == null)
				{
					adjustment = state.BinauralContext.GetMemoryAdjustment("VirtualVolumeControl", state.CurrentMemoryIndex);
				}

				if (adjustment == null)
				{
					// Returning here leaves the cell empty and skips the spacer labels below.
					return;
				}

				ExpandingBinauralAdjustmentControl adjustmentControl = new ExpandingBinauralAdjustmentControl();
				adjustmentControl.Adjustment = adjustment;
				adjustmentControl.TopLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSetup_ReferenceGain_Header);
				adjustmentControl.TopLabelVisible = true;
				adjustmentControl.SetToolTipText(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSetup_ReferenceGain_OS), UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSetup_ReferenceGain_OD), UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSetup_ReferenceGain_OU));
				referenceGain = adjustmentControl;
			}
			else
			{
				// When the side is not Both, CurrentContext is cast directly to SideContext.
				SideContext context = (SideContext)state.CurrentContext;
				IAdjustment adjustment = context.Instrument.VolumeControlManager.GainAdjustment;
				if (adjustment == null)
				{
					adjustment = context.Instrument.GetMemory(state.CurrentMemoryIndex).Adjustments["VirtualVolumeControl"];
				}

				if (adjustment == null)
				{
					return;
				}

				MonauralAdjustmentControl adjustmentControl = new MonauralAdjustmentControl();
				adjustmentControl.Adjustment = adjustment;
				adjustmentControl.TopLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSetup_ReferenceGain_Header);
				adjustmentControl.TopLabelVisible = true;
				adjustmentControl.SetToolTipText(adjustmentControl.TopLabel.Text, state.CurrentSide);     
				referenceGain = adjustmentControl;
			}

			// The control fills its cell and spans two rows, matching the 200-high spacer labels.
			referenceGain.Margin = new Padding(0);
			referenceGain.Dock = DockStyle.Fill;
			ReferenceGainTableLayoutPanel.Controls.Add(referenceGain, 1, 0);
			ReferenceGainTableLayoutPanel.SetRowSpan(referenceGain, 2);

			// This is workaround to position the adaptive feature labels, so they are properly aligned with the
			// memory adjustment control and the reference gain label.
			if (ReferenceGainTableLayoutPanel.GetControlFromPosition(0, 0) == null)
			{
				AntiAliasLabel labelLeft = new AntiAliasLabel();
				labelLeft.Width = 110;
				labelLeft.Height = 200;
				labelLeft.TextAlign = ContentAlignment.MiddleCenter;
				ReferenceGainTableLayoutPanel.Controls.Add(labelLeft, 0, 0);
				ReferenceGainTableLayoutPanel.SetRowSpan(labelLeft, 2);
			}
			if (ReferenceGainTableLayoutPanel.GetControlFromPosition(2, 0) == null)
			{
				AntiAliasLabel labelRight = new AntiAliasLabel();
				labelRight.Width = 110;
				labelRight.Height = 200;
				labelRight.TextAlign = ContentAlignment.MiddleCenter;
				ReferenceGainTableLayoutPanel.Controls.Add(labelRight, 2, 0);
				ReferenceGainTableLayoutPanel.SetRowSpan(labelRight, 2);
			}
		}

		/// <summary>
		/// Update the side of the reference controls based on the current fitting side.
		/// </summary>
		/// <param name="referenceGainSide">The instruments to be associated with the reference gain control.</param>
		public void UpdateReferenceControls(SideHelper referenceGainSide)
		{
			// Acts only when the fitting is binaural and the reference side is narrower. Each ear
			// not included is force-disabled. When the reference side is Both, the existing flags
			// are left as they are.
			if (_Side == Side.Both && referenceGainSide.Side != Side.Both)
			{
				ExpandingBinauralAdjustmentControl referenceGain = this.ReferenceGainTableLayoutPanel.GetControlFromPosition(1, 0) as ExpandingBinauralAdjustmentControl;
				if (referenceGain != null)
				{
					referenceGain.ForceLeftAdjustmentDisabled = !referenceGainSide.IsSideIncluded(Side.Left);
					referenceGain.ForceRightAdjustmentDisabled = !referenceGainSide.IsSideIncluded(Side.Right);
				}
			}
		}

		/// <summary>
		/// After the base class is disposed, each side cache disposes its unparented panels, and
		/// then the map is emptied.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);

			if (disposing)
			{
				foreach (FeatureControlCache cache in _SideFeatureControlCache.Values)
				{
					cache.Dispose();
				}

				_SideFeatureControlCache.Clear();
			}
		}

		#endregion

		/// <summary>
		/// Suspends enabled processing when constructed and resumes it, passing true, when
		/// disposed. A null control makes both steps do nothing.
		/// </summary>
		private class DisableBinauralAdjustmentControlTransaction : IDisposable
		{
			private readonly GenericBinauralAdjustmentControl _AdjustmentControl;

			public DisableBinauralAdjustmentControlTransaction( GenericBinauralAdjustmentControl adjustmentControl )
			{
				this._AdjustmentControl = adjustmentControl;
				if ( this._AdjustmentControl != null )
				{
					this._AdjustmentControl.SuspendEnabledProcessing();
				}
			}

			#region IDisposable Members
			public void Dispose()
			{
				if ( _AdjustmentControl != null )
				{
					_AdjustmentControl.ResumeEnabledProcessing( true );
				}
			}
			#endregion
		}

		/// <summary>
		/// Sets the ForceAdjustmentDisabled value for all combobox adjustment controls on the fitting setup page and on the side specified.
		/// </summary>
		/// <param name="side">The side of the combo box adjustment control to be changed.</param>
		/// <param name="forceDisabled">Whether to disable and enable.  Will be enabled if false is provided.</param>
		public void SetForceAdjustmentDisabled(Side side, bool forceDisabled)
		{
			// Returns unless the given side overlaps the current side, and touches only the
			// current side's cache, including panels that are not placed. Monaural combos change
			// only if their own side is included. Binaural combos always change. Example: current
			// Both, side Left: the Left monaural combos and all binaural combos are updated.
			SideHelper sideHelper = new SideHelper(side);
			if (!sideHelper.DoesSideIntersect(_Side))
			{
				return;
			}

			if (!_SideFeatureControlCache.ContainsKey(_Side))
			{
				return;
			}

			Dictionary<Feature, Control> cache = _SideFeatureControlCache[_Side];

			foreach (Control control in cache.Values)
			{
				if (control is DoubleBufferedTableLayoutPanel)
				{
					foreach (Control child in control.Controls)
					{
						if (child is MonauralComboBoxAdjustmentControl && sideHelper.IsSideIncluded(((MonauralComboBoxAdjustmentControl)child).Side))
						{
							((MonauralComboBoxAdjustmentControl)child).ForceAdjustmentDisabled = forceDisabled;
						}
						else if (child is BinauralComboBoxAdjustmentControl)
						{
							((BinauralComboBoxAdjustmentControl)child).ForceControlDisabled = forceDisabled;
						}
					}
				}
			}
		}
	}
}
