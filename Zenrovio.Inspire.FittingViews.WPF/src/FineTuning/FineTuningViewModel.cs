/*
 * Drives the fine-tuning screen of a fitting. It has a basic view that adjusts gain and max output
 * over the selected frequency ranges, and an advanced view that shows one curve's adjustment for
 * every range. The constructor chooses legend entries and modeling-data factories based on whether
 * the current side's instrument supports dual compression ratios. Choosing a legend entry sets
 * `_currentAdvancedAdjustmentGetter`. That one delegate decides which per-range contexts are
 * built, which modeled curves are drawn and which curves are highlighted. `SetActive` and
 * `SetInactive` add and remove event handlers and restore or save the view preference. Frequency
 * selections are parked in the visual cues mediator while the advanced panel is open and restored
 * when it closes, and preview commands push selected and hovered indices to that mediator.
 */
using InspireStringEnums;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// Exported to MEF with a non-shared creation policy, so each import gets its own instance with
    /// its own selection and preview state.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FineTuningViewModel : FrequencyRangeFittingViewModel
    {
        /// <summary>
        /// A generic prefix that stands for three real prefixes. `TranslateAdjustmentPrefix`
        /// expands it to GSoft, Band and GLoud, `RefreshAdjustmentContext` tags Opal2All contexts
        /// with it, and the advanced mediator update hides the up/down arrows for it.
        /// </summary>
        public const string Opal2All_AdjustmentName = "Opal2All";

        /// <summary>
        /// Prefix of the advanced context picked when exactly one range was selected.
        /// `ClearRegionSelections` reuses it to clear that region, and `LogDataTrackingEvent` puts
        /// it in front of event names. It stays null until the first single-range selection, so
        /// clearing does nothing before then.
        /// </summary>
        private string _lastAdjustmentPrefix;
        /// <summary>
        /// Remembered so that leaving a hover clears the same prefix the last hover set. It is null
        /// before any hover.
        /// </summary>
        private string _lastHoverAdjustmentPrefix;
        /// <summary>
        /// The getter of the selected advanced legend entry. Code throughout compares it by
        /// reference against the static getter fields below, so it must hold one of those exact
        /// delegate instances.
        /// </summary>
        private GetUpDownAdjustmentByIndex _currentAdvancedAdjustmentGetter;
        /// <summary>
        /// Legend entries of the advanced view. The selection rules deselect all but one of them,
        /// and the first entry with `IsSelected` set decides the initial getter.
        /// </summary>
        private ObservableCollection<ModelingDataViewModel> _visibleAdvancedModelingData;

        /// <summary>
        /// Computed once in the constructor from the instrument on `CurrentSide`. A change of
        /// instrument or side afterwards does not update it.
        /// </summary>
        public bool SupportsDualCompressionRatios { get; protected set; }

        public INavigationCommands NavCommands { get; private set; }

        /// <summary>
        /// Holds the hidden preferences that remember whether fine tuning opens in the advanced
        /// view. Reads happen in `SetActive` and writes in `SetInactive`.
        /// </summary>
        private HiddenUserPreferencesFacade HiddenUserPreferencesFacade = new HiddenUserPreferencesFacade();

        /// <summary>
        /// The order matters: index 0 is max output, 1 is loud, 2 is medium and 3 is soft.
        /// `OverrideModelingDataInclusion` identifies factories by these indexes, and the
        /// constructor swaps index 2 in place. Field initializers run before the constructor body,
        /// so the list already exists when the swap happens.
        /// </summary>
        private List<IModelingDataFactory> _ModelingDataFactories = new List<IModelingDataFactory>
        {
            new MaxOutputDataFactory(IsInOCLPlusZone),
            new ModelingDataFactory(targetPrefs => targetPrefs.TargetLevelLoud, curves => curves.LoudCurve, GetLoudSoundsUpDownAdjustment),
            new ModelingDataFactory(targetPrefs => targetPrefs.TargetLevelMedium, curves => curves.MediumCurve, GetAllSoundsUpDownAdjustment),
            new ModelingDataFactory(targetPrefs => targetPrefs.TargetLevelSoft, curves => curves.SoftCurve, GetSoftSoundsUpDownAdjustment)
        };

        #region Constructor
        /// <summary>
        /// Base construction runs first, so `GetInstrument`, `CurrentSide`, `SupportedSide` and
        /// `FrequencyRangeSelectionGridViewModel` can be used here. The imported properties further
        /// down are not set yet at this point.
        /// </summary>
        [ImportingConstructor]
        public FineTuningViewModel(VolumeControlViewModel volumeControlViewModel, IVisualCuesMediatorService visualCuesMediatorService, IFittingViewModelContext context, INavigationCommands navCommands)
            : base(visualCuesMediatorService, context)
        {
            NavCommands = navCommands;

            // Only the instrument on `CurrentSide` is consulted. In a binaural fitting the other
            // side's capability is not checked.
            SupportsDualCompressionRatios = GetInstrument(CurrentSide).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompressionRatios);
            if (SupportsDualCompressionRatios)
            {
				// Replaces the medium factory with one whose `IsMax` state comes from the average
				// adjustment instead of the band adjustment. It stays at index 2 so the index
				// comparisons in `OverrideModelingDataInclusion` still match.
				_ModelingDataFactories.RemoveAt(2);
                _ModelingDataFactories.Insert(2, new ModelingDataFactory(targetPrefs => targetPrefs.TargetLevelMedium, curves => curves.MediumCurve, GetAverageSoundsUpDownAdjustment));
			}

			// These colors are shared by the legend entries in both layouts, so each curve keeps
			// the same color whichever legend is built.
			var tableMaxOutputColor = Color.FromRgb(39, 39, 39);
            var tableLoudSoundsColor = Color.FromRgb(87, 87, 87);
            var modelAverageSoundsColor = Color.FromRgb(132, 191, 68);
            var modelSoftSoundsColor = Color.FromRgb(55, 109, 181);

            if (SupportsDualCompressionRatios)
            {
                // A horizontal gradient whose stops come in pairs with equal offsets, which gives
                // hard edges. Loud color runs from 0 to 0.30, a gap from 0.30 to 0.35, average
                // color from 0.35 to 0.65, a gap from 0.65 to 0.70, and soft color from 0.70 to
                // the end. The swatch shows the three curves that Opal2All stands for.
                var brush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 0) };
                brush.GradientStops = new GradientStopCollection
                {
                    new GradientStop { Color = tableLoudSoundsColor, Offset = 0 },
                    new GradientStop { Color = tableLoudSoundsColor, Offset = 0.30 },
                    new GradientStop { Color = Colors.Transparent, Offset = 0.30 },
                    new GradientStop { Color = Colors.Transparent, Offset = 0.35 },
                    new GradientStop { Color = modelAverageSoundsColor, Offset = 0.35 },
                    new GradientStop { Color = modelAverageSoundsColor, Offset = 0.65 },
                    new GradientStop { Color = Colors.Transparent, Offset = 0.65 },
                    new GradientStop { Color = Colors.Transparent, Offset = 0.70 },
                    new GradientStop { Color = modelSoftSoundsColor, Offset = 0.70 }
                };

                // Five legend entries for dual compression: Opal2All, loud, average, soft and max
                // output. The Opal2All entry gets its own rule method, but every rule ends in
                // `EnforceSingletonAdvancedModelingSelectionRuleImpl`.
                _visibleAdvancedModelingData = new ObservableCollection<ModelingDataViewModel>
                {
                    new ModelingDataViewModel(GetOpal2AllSoundsUpDownAdjustment, UITranslator.GetString(InspireStringKeys.UpGainAdjLabel),
                                              UITranslator.GetString(InspireStringKeys.UpGainQHAllTooltip), true, brush, false, false,
                                              new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule_Opal2All), true),

					new ModelingDataViewModel(GetLoudSoundsUpDownAdjustment, UITranslator.GetString(InspireStringKeys.TargetQHLoudLabel), 
                                              UITranslator.GetString(InspireStringKeys.TargetQHLoudTooltip), false, tableLoudSoundsColor, true, false,
                                              new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule)),

					new ModelingDataViewModel(GetAverageSoundsUpDownAdjustment, UITranslator.GetString(InspireStringKeys.UpGainAvgAdjLabel),
					                          UITranslator.GetString(InspireStringKeys.UpGainAvgAdjTooltip), false, modelAverageSoundsColor, true, false,
					                          new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule)),

					new ModelingDataViewModel(GetSoftSoundsUpDownAdjustment, UITranslator.GetString(InspireStringKeys.TargetQHSoftLabel), 
                                              UITranslator.GetString(InspireStringKeys.TargetQHSoftTooltip), false, modelSoftSoundsColor, true, false, 
                                              new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule)),

                    new ModelingDataViewModel(GetMaxOutputUpDownAdjustment, UITranslator.GetString(InspireStringKeys.TargetSSIOLLabel), 
                                              UITranslator.GetString(InspireStringKeys.TargetSSIOLTooltip), false, tableMaxOutputColor, false, true, 
                                              new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule), false, true)
                };
            }
            else
            {
                // Four legend entries without dual compression: max output, loud, all sounds and
                // soft. Neither the average entry nor the Opal2All entry exists here, so those
                // getters can only become current in dual mode.
                _visibleAdvancedModelingData = new ObservableCollection<ModelingDataViewModel>
				{
                    new ModelingDataViewModel(GetMaxOutputUpDownAdjustment, UITranslator.GetString(InspireStringKeys.TargetSSIOLLabel), 
                                              UITranslator.GetString(InspireStringKeys.TargetSSIOLTooltip), false, tableMaxOutputColor, false, true, 
                                              new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule), true),

                    new ModelingDataViewModel(GetLoudSoundsUpDownAdjustment, UITranslator.GetString(InspireStringKeys.TargetQHLoudLabel), 
                                              UITranslator.GetString(InspireStringKeys.TargetQHLoudTooltip), false, tableLoudSoundsColor, true, false, 
                                              new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule)),

                    new ModelingDataViewModel(GetAllSoundsUpDownAdjustment, UITranslator.GetString(InspireStringKeys.UpGainQHAllLabel), 
                                              UITranslator.GetString(InspireStringKeys.UpGainQHAllTooltip), true, modelAverageSoundsColor, true, false, 
                                              new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule)),

                    new ModelingDataViewModel(GetSoftSoundsUpDownAdjustment, UITranslator.GetString(InspireStringKeys.TargetQHSoftLabel), 
                                              UITranslator.GetString(InspireStringKeys.TargetQHSoftTooltip), false, modelSoftSoundsColor, true, false, 
                                              new ModelingDataViewModelSelectionRule(EnforceSingletonAdvancedModelingSelectionRule), false, true)
                };
            }

            // Takes the getter of the first legend entry that starts out selected. If none does,
            // the field stays null, and `RefreshAdjustmentContext` reaches its final else branch
            // and throws once the view is active.
            _currentAdvancedAdjustmentGetter = GetSelectedAdvancedAdjustmentGetter();
            // Lets the view react when the advanced panel is opened or closed by anything that
            // sets the grid's `IsAdvancedViewExpanded`.
            FrequencyRangeSelectionGridViewModel.PropertyChanged += FrequencySelectionGridContext_PropertyChanged;

            // Starts at `None` and adds each single side whose instrument reports `BroadbandOCL`.
            // For example, if only the left instrument supports it the result is `Left`, and if
            // both do the two sides are combined with `AddSide`.
            OsloSubbandOCLSupportedSide = Side.None;
            foreach (Side s in SupportedSide.GetSingleSideIterator())
            {
                if (this.GetInstrument(s).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BroadbandOCL))
                {
                    OsloSubbandOCLSupportedSide = OsloSubbandOCLSupportedSide.AddSide(s);
                }
            }
        }

        /// <summary>
        /// Filled only by the constructor loop, so it reflects the instruments present when this
        /// view model was created.
        /// </summary>
        public Side OsloSubbandOCLSupportedSide { get; private set; }

        // Default our _currentAdvanceAdjustmentGetter to one of the supported
        // advanced modes
        private GetUpDownAdjustmentByIndex GetSelectedAdvancedAdjustmentGetter()
        {
            // Find the first selected option and return its associated getter.
            foreach (ModelingDataViewModel modelingData in _visibleAdvancedModelingData)
            {
                // Entries are checked in legend order. An entry that is selected but has a null
                // getter is skipped, and the method returns null if no entry qualifies.
                if (modelingData.IsSelected
                    && modelingData.AdjustmentGetter != null)
                {
                    return modelingData.AdjustmentGetter;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the curve level to its getter and marks the matching legend entry as selected. In
        /// dual mode `Medium` maps to the average entry, never to Opal2All. Levels other than the
        /// four handled in `GetAdjustmentGetterFromCurveInputLevel` throw, and they throw inside
        /// the loop for the first entry.
        /// </summary>
        public override void ForceSelectedAdvancedView(CurveInputLevel cil)
        {
            foreach (ModelingDataViewModel modelingData in _visibleAdvancedModelingData)
            {
                // The mapping is recomputed for each entry, and delegates are compared against the
                // static fields, so only the legend entry built from that exact getter matches.
                if (modelingData.AdjustmentGetter == GetAdjustmentGetterFromCurveInputLevel(cil)
                    && !modelingData.IsSelected)
                {
                    modelingData.IsSelected = true;
                }
            }
        }
        #endregion
        #region FrequencyRangeFittingViewModel overrides
        private void FrequencySelectionGridContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches the property by its literal name, so renaming `IsAdvancedViewExpanded` would
            // silently stop the panel transition handling.
            if (e.PropertyName == "IsAdvancedViewExpanded")
            {
                RefreshFrequencySelectionsDuringFineTuningPanelTransitions();
            }
        }

        /// <summary>
        /// Moves frequency selections between the grid and the mediator. On expanding, it parks the
        /// basic-view selection under every prefix, clears the grid and highlights the current
        /// curve. On collapsing, it restores the parked ranges. It is also called from
        /// `RefreshAdjustmentViewModels`, so it runs outside actual transitions too.
        /// </summary>
        protected void RefreshFrequencySelectionsDuringFineTuningPanelTransitions()
        {
            bool pullFromVCM = false;
            if (FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded)
            {
                // Every selected range is added under all four prefixes. For example, with ranges
                // 2 and 3 selected, the Band, GLoud, GSoft and MaxOutput lists each receive 2 and
                // 3.
                foreach (string adjPrefix in GetAdjustmentNames())
                {
                    foreach (FrequencyRange f in FrequencyRangeMapping.FrequencyRanges)
                    {
                        if (f.IsSelected == true)
                        {
                            _VisualCuesServiceProvider.FrequenciesSelectedInBasic(adjPrefix).Add(f);
                        }
                    }
                }

                // We clear out the selections in a separate step from the 
                // states above for basic mode because the act of clearing out
				// the basic selection state, clears out the states economically
                DeselectAllFrequencies();

                // Fully highlights the curves of the current advanced getter. Opal2All gives loud,
                // soft and medium, and max output gives only max output.
                _VisualCuesServiceProvider.SetFullyHighlightedCurves(GetCurveTypeFromAdjustmentGetter(_currentAdvancedAdjustmentGetter));
                // The all-ranges option is unavailable while the advanced view is open. Advanced
                // preview acts only when exactly one range is selected.
                FrequencyRangeMapping.AllFrequencyRanges.IsAvailable = false;
                // Runs after the deselection so the previously previewed advanced region is
                // cleared through a null-context preview command.
                ClearRegionSelections();
            }
            else
            {
                foreach (string adjPrefix in GetAdjustmentNames())
                {
                    // Only non-empty parked lists are restored. Each list is cleared right after
                    // use so a later collapse cannot bring back stale ranges, and `pullFromVCM`
                    // records that the grid selection changed.
                    if (_VisualCuesServiceProvider.FrequenciesSelectedInBasic(adjPrefix).Count > 0)
                    {
                        _ignoreFrequencyUpdatedEvent = true;
                        FrequencyRangeMapping.SelectFrequencyRanges(_VisualCuesServiceProvider.FrequenciesSelectedInBasic(adjPrefix));
                        _VisualCuesServiceProvider.FrequenciesSelectedInBasic(adjPrefix).Clear();
                        pullFromVCM = true;
                    }
                }
                // Passing `None` removes the full-curve highlighting, since the basic view does
                // not highlight whole curves.
                _VisualCuesServiceProvider.SetFullyHighlightedCurves(CurveInputLevel.None);
                FrequencyRangeMapping.AllFrequencyRanges.IsAvailable = true;
            }

            // Runs in both branches, after the grid selection is final, so the mediator's
            // highlighted ranges match what is now selected.
            RefreshVCMHighlightRanges();

            UpdateAllVisualCuesMediators();

            // The basic up/down view models depend on the selected range indices, so they are
            // rebuilt only when a parked selection was restored.
            if (pullFromVCM)
            {
                RefreshFrequencyRangeDependentAdjustmentContexts();
            }
        }

        /// <summary>
        /// Selecting from an empty array leaves no frequency range selected.
        /// </summary>
        private void DeselectAllFrequencies()
        {
            FrequencyRange[] noRanges = new FrequencyRange[] { };
            FrequencyRangeMapping.SelectFrequencyRanges(noRanges);
        }

        /// <summary>
        /// Sends a preview command with a null context for the last single-range prefix. That makes
        /// `UpdateVisualCuesMediatorForAdvanced` clear the selected indices of that prefix, or of
        /// all three Opal2All prefixes.
        /// </summary>
        private void ClearRegionSelections()
        {
            if(!String.IsNullOrEmpty(_lastAdjustmentPrefix))
            {
                // `default(Side)` is the side that goes with the null context. The null context
                // alone is what selects the clearing branch.
                DoAdvancedPreviewCommand(null, default(Side), _lastAdjustmentPrefix);
            }
        }

        /// <summary>
        /// Adds the memory, preference and fitting data handlers, sets the starting panel state and
        /// refreshes the navigation bindings, then calls the base activation last. `SetInactive`
        /// removes the same handlers.
        /// </summary>
        protected override void SetActive()
        {
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;

            UserPrefs.DisplayMaxOutputCurveChanged += UserPrefs_DisplayMaxOutputCurveChanged;

            if (SupportsDualCompressionRatios)
            {
                // At the current time only Opal2 fittings support dual compression ratios - and 
                // these will ALWAYS display the Advanced view.
                FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded = true;
            }
            else
            {
                // Outside dual-compression fittings, the panel reopens in whichever view was saved
                // by the last `SetInactive`, and that choice is logged as "Advanced" or
                // "Standard".
                bool isAdvancedEnabled = HiddenUserPreferencesFacade.DefaultFineTuningToAdvancedView;
                FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded = isAdvancedEnabled;
                TrackData.FineTuningView(isAdvancedEnabled ? "Advanced" : "Standard");
            }

            // A side with no fitting instrument is skipped. The null checks here and in
            // `SetInactive` keep adding and removing handlers balanced.
            if (_LeftFI != null)
                _LeftFI.FittingDataChanged += _LeftFI_FittingDataChanged;

            if (_RightFI != null)
                _RightFI.FittingDataChanged += _RightFI_FittingDataChanged;

            // Raises the button selection properties again, because the panel state may have just
            // changed without the command handlers running.
            FireIntegratedNavigationPropertyChangedEvents();
            RaisePropertyChanged(() => IsDedicatedMusic);
            RaisePropertyChanged(() => IsEnabled);

            base.SetActive();
        }

        /// <summary>
        /// Reflects the `ViewMode` of whichever side last raised `FittingDataChanged`, so in a
        /// binaural fitting the last event wins.
        /// </summary>
        public bool IsGainMode
		{
			get
			{
				return _isGainMode;
			}
			set
			{
				_isGainMode = value;
				RaisePropertyChanged(() => IsGainMode);
			}
		}
		private bool _isGainMode;

        private void _RightFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Gain mode holds only when the model view is `Gain`. Any other `ViewMode` reads as
            // false.
            IsGainMode = _RightFI.ModelAndTargetParameters.ViewMode == ViewMode.Gain;
        }

        private void _LeftFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            IsGainMode = _LeftFI.ModelAndTargetParameters.ViewMode == ViewMode.Gain;
        }

        /// <summary>
        /// Removes the memory handlers, saves the panel preference and collapses the basic panel,
        /// then deactivates the base class. Preference and fitting data handlers are removed only
        /// after the base call.
        /// </summary>
        protected override void SetInactive()
        {
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;

            //
            // Only Opal2 supports a dual compression ratio and that screen will always be Advanced.
            // Therefore if this model supports dual compression rations - we should NOT preserve 
            // the state of the Fine Tuning panel so that this fitter always opens in Advanced mode.
            //
            if (SupportsDualCompressionRatios)
            {
                // In dual mode the stored flag is always set to true, whatever the panel state
                // was. The commit writes it together with any other pending preference updates.
                HiddenUserPreferencesFacade.DefaultFineTuningForOpal2TablesVsSliders = true;
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
            }
            else
            {
                // The expansion state is saved before the panel is collapsed below. Reversed, the
                // saved default would always be false.
                HiddenUserPreferencesFacade.DefaultFineTuningToAdvancedView = FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded;
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
                FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded = false;
            }

            base.SetInactive();

            UserPrefs.DisplayMaxOutputCurveChanged -= UserPrefs_DisplayMaxOutputCurveChanged;

            if (_LeftFI != null)
                _LeftFI.FittingDataChanged -= _LeftFI_FittingDataChanged;

            if (_RightFI != null)
                _RightFI.FittingDataChanged -= _RightFI_FittingDataChanged;
        }

		/// <summary>
		/// Outside the advanced view, inclusion falls back to each factory's own `IsActive`: a
		/// target level above zero, or the display-max-output preference.
		/// </summary>
		protected override bool OverrideModelingDataInclusion(IModelingDataFactory factory)
        {
            // If in the advanced selection, we will decide
            // which modeling data elements should be shown
            // based on the selection.
            if (FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded)
            {
                if (factory is MaxOutputDataFactory)
                {
                    // The max output factory is recognized by its type rather than its index, and
                    // it is drawn only when max output is the advanced selection.
                    return _currentAdvancedAdjustmentGetter == GetMaxOutputUpDownAdjustment;
                } else if (factory == _ModelingDataFactories[1])
                {
                    return _currentAdvancedAdjustmentGetter == GetLoudSoundsUpDownAdjustment;
                } else if (factory == _ModelingDataFactories[2])
                {
                    if (SupportsDualCompressionRatios)
                    {
                        // In dual mode, Opal2All draws only the medium modeled curve. Example:
                        // with Opal2All selected, factories 1 and 3 return false and factory 2
                        // returns true, although loud, soft and medium are all highlighted.
                        return _currentAdvancedAdjustmentGetter == GetAverageSoundsUpDownAdjustment ||
                               _currentAdvancedAdjustmentGetter == GetOpal2AllSoundsUpDownAdjustment;
					}
                    else
                    {
                        return _currentAdvancedAdjustmentGetter == GetAllSoundsUpDownAdjustment;
                    }
                }
                else if (factory == _ModelingDataFactories[3])
                {
                    return _currentAdvancedAdjustmentGetter == GetSoftSoundsUpDownAdjustment;
                }
            }
            // Reached in the basic view, and for any factory that matches none of the checks
            // above.
            return factory.IsActive;
        }
        #endregion
        #region FrequencyRange Dependent Adjustments

        /// <summary>
        /// The basic view's gain-for-all-sounds adjustment over the selected ranges. It is rebuilt
        /// by `RefreshFrequencyRangeDependentAdjustmentContexts` and listed under "Band" in
        /// `UpDownContextDictionary`.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel GainForAllSoundsAdjustment
        {
            get { return _GainForAllSoundsAdjustment; }
            private set
            {
                _GainForAllSoundsAdjustment = value;
                OnPropertyChanged("GainForAllSoundsAdjustment");
            }
        }
        private UpDownBinauralAdjustmentViewModel _GainForAllSoundsAdjustment;

        /// <summary>
        /// The basic view's loud-sounds adjustment, listed under "GLoud". It may be null until the
        /// first refresh.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel GainForLoudSoundsAdjustment
        {
            get { return _GainForLoudSoundsAdjustment; }
            private set
            {
                _GainForLoudSoundsAdjustment = value;
                OnPropertyChanged("GainForLoudSoundsAdjustment");
            }
        }
        private UpDownBinauralAdjustmentViewModel _GainForLoudSoundsAdjustment;

        /// <summary>
        /// The basic view's soft-sounds adjustment, listed under "GSoft". It may be null until the
        /// first refresh.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel GainForSoftSoundsAdjustment
        {
            get { return _GainForSoftSoundsAdjustment; }
            private set
            {
                _GainForSoftSoundsAdjustment = value;
                OnPropertyChanged("GainForSoftSoundsAdjustment");
            }
        }
        private UpDownBinauralAdjustmentViewModel _GainForSoftSoundsAdjustment;

        /// <summary>
        /// The basic view's max output adjustment, listed under "MaxOutput". It may be null until
        /// the first refresh.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel MaxOutputAdjustment
        {
            get { return _MaxOutputAdjustment; }
            private set
            {
                _MaxOutputAdjustment = value;
                OnPropertyChanged("MaxOutputAdjustment");
            }
        }
        private UpDownBinauralAdjustmentViewModel _MaxOutputAdjustment;

        /// <summary>
        /// One entry per frequency range in `FrequencyRangeMapping` order.
        /// `OnSelectedFrequencyRangesChanged` and `OnHoveredFrequencyRangesChanged` look entries up
        /// by range index, so position and range index must line up.
        /// </summary>
        public IEnumerable<FineTuningBinauralPositionAdjustmentViewModel> AdvancedAdjustmentsContext
        {
			get { return _AdvancedAdjustmentsContext; }
            private set
            {
                _AdvancedAdjustmentsContext = value;
                // While inactive the value changes silently. The next activation rebuilds it
                // through `RefreshAdjustmentViewModels`.
                if(IsActive)
                    OnPropertyChanged("AdvancedAdjustmentsContext");
            }
		}
		private IEnumerable<FineTuningBinauralPositionAdjustmentViewModel> _AdvancedAdjustmentsContext;

        /// <summary>
        /// Disposes the previous contexts, then builds one left/right/binaural entry per range for
        /// the given up/down getter. While inactive it returns null, so
        /// `AdvancedAdjustmentsContext` becomes null. Example: the loud getter gives prefix "GLoud"
        /// with the loud tooltip, and `GetLoudSoundsAdjustment` supplies the per-side adjustments.
        /// </summary>
        private IEnumerable<FineTuningBinauralPositionAdjustmentViewModel> RefreshAdjustmentContext(IEnumerable<FineTuningBinauralPositionAdjustmentViewModel> contextsToDispose, GetUpDownAdjustmentByIndex getUpDownAdjustment)
        {
            Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentBindingUtilities.AttemptDisposeAll(contextsToDispose);

            if (!IsActive)
            {
                return null;
            }

            GetPositionAdjustmentByIndex getPositionAdjustment;
            string adjustText;
            string prefix;

            // Getters are matched by reference to the static fields. A null getter or any other
            // delegate instance falls through to the exception.
            if (getUpDownAdjustment == GetMaxOutputUpDownAdjustment)
            {
                adjustText = UITranslator.GetString(InspireStringKeys.TargetAdjustMaxOutputTooltip);
                getPositionAdjustment = GetMaxOutputAdjustment;
                prefix = "MaxOutput";
            }
            else if (getUpDownAdjustment == GetAllSoundsUpDownAdjustment)
            {
                adjustText = UITranslator.GetString(InspireStringKeys.TargetAdjustAllSoundsTooltip);
                getPositionAdjustment = GetAllSoundsAdjustment;
                prefix = "Band";
            }
            else if(getUpDownAdjustment == GetLoudSoundsUpDownAdjustment)
            {
                adjustText = UITranslator.GetString(InspireStringKeys.TargetAdjustLoudSoundsTooltip);
                getPositionAdjustment = GetLoudSoundsAdjustment;
                prefix = "GLoud";
            }
            else if(getUpDownAdjustment == GetAverageSoundsUpDownAdjustment)
            {
                adjustText = UITranslator.GetString(InspireStringKeys.TargetAdjustAverageSoundsTooltip);
                getPositionAdjustment = GetAverageSoundsAdjustment;
                // Both the average getter and the all-sounds getter use the "Band" prefix, so the
                // mediator treats them as the same region.
                prefix = "Band";
            }
            else if(getUpDownAdjustment == GetSoftSoundsUpDownAdjustment)
            {
                adjustText = UITranslator.GetString(InspireStringKeys.TargetAdjustSoftSoundsTooltip);
                getPositionAdjustment = GetSoftSoundsAdjustment;
                prefix = "GSoft";
            }
            else if(getUpDownAdjustment == GetOpal2AllSoundsUpDownAdjustment)
            {
                adjustText = UITranslator.GetString(InspireStringKeys.UpGainOpal2AllLabel);
                getPositionAdjustment = GetOpal2AllSoundsAdjustment;
                // Uses the generic Opal2All prefix, which the mediator updates later expand into
                // three real prefixes.
                prefix = Opal2All_AdjustmentName;
            }
            else
            {
                throw new Exception("Unable to get proper up down adjustment set for the fine tuning advanced screen");
            }

            ObservableCollection<FineTuningBinauralPositionAdjustmentViewModel> advancedAdjustmentsContext = new ObservableCollection<FineTuningBinauralPositionAdjustmentViewModel>();
            foreach (FrequencyRange range in FrequencyRangeMapping.FrequencyRanges)
            {
                // A side whose instrument is not active gets a null context, so entries can hold a
                // null left or right half.
                PositionAdjustmentViewModel leftContext = CreateAdjustmentViewModel(_LeftFI, getPositionAdjustment, range, adjustText);
                PositionAdjustmentViewModel rightContext = CreateAdjustmentViewModel(_RightFI, getPositionAdjustment, range, adjustText);
                // The binaural control is limited to this one range's index. Each advanced entry
                // adjusts a single range.
                UpDownBinauralAdjustmentViewModel binauralAdjustment = CreateBinauralAdjustmentViewModel(adjustText, getUpDownAdjustment, 
                    new int[] { range.Index });

                FineTuningBinauralPositionAdjustmentViewModel trippleAdjustment =
                    new FineTuningBinauralPositionAdjustmentViewModel(leftContext, rightContext, binauralAdjustment,
                        range, prefix, range.Index);

                // `CurrentSide` is copied when the entry is built. A later side change reaches
                // these entries only when they are rebuilt.
                trippleAdjustment.CurrentSide = CurrentSide;
                advancedAdjustmentsContext.Add(trippleAdjustment);
            }

            return advancedAdjustmentsContext;
        }

        /// <summary>
        /// Reads the position adjustment from the instrument's current memory at the range's index.
        /// Returns null for an inactive instrument.
        /// </summary>
        private PositionAdjustmentViewModel CreateAdjustmentViewModel(FittingInstrument fi, GetPositionAdjustmentByIndex adjustmentGetter, FrequencyRange range, string toolTipText)
        {
            if (IsInstrumentActive(fi))
            {
                return new FineTuningAdjustmentViewModel(fi, adjustmentGetter(fi.CurrentMemory, range.Index), toolTipText);
            }
            return null;
        }

        /// <summary>
        /// Rebuilds all four basic view models for the currently selected range indices. The
        /// previous model is passed in so the base helper can replace it, and each property set
        /// raises its own change notification.
        /// </summary>
        protected override void RefreshFrequencyRangeDependentAdjustmentContexts()
        {
            IEnumerable<int> selectedIndices = GetSelectedFrequencyRangeIndices();

            GainForLoudSoundsAdjustment = RefreshAdjustmentViewModel(UITranslator.GetString(InspireStringKeys.TargetAdjustLoudSoundsTooltip), GainForLoudSoundsAdjustment, GetLoudSoundsUpDownAdjustment, selectedIndices);
            GainForSoftSoundsAdjustment = RefreshAdjustmentViewModel(UITranslator.GetString(InspireStringKeys.TargetAdjustSoftSoundsTooltip), GainForSoftSoundsAdjustment, GetSoftSoundsUpDownAdjustment, selectedIndices);
            MaxOutputAdjustment = RefreshAdjustmentViewModel(UITranslator.GetString(InspireStringKeys.TargetAdjustMaxOutputTooltip), MaxOutputAdjustment, GetMaxOutputUpDownAdjustment, selectedIndices);
            GainForAllSoundsAdjustment = RefreshAdjustmentViewModel(UITranslator.GetString(InspireStringKeys.TargetAdjustAllSoundsTooltip), GainForAllSoundsAdjustment, GetAllSoundsUpDownAdjustment, selectedIndices);
        }

        /// <summary>
        /// The four real adjustment prefixes. They match the keys of `UpDownContextDictionary` and
        /// the prefixes set in `RefreshAdjustmentContext`, apart from Opal2All. Each enumeration
        /// yields them in the same order.
        /// </summary>
        public IEnumerable<string> GetAdjustmentNames()
        {
            yield return "Band";
            yield return "GLoud";
            yield return "GSoft";
            yield return "MaxOutput";
        }

        // This replaces the generic adjustment prefix "Opal2All" with the list of actual
        // prefixes
        public IEnumerable<string> TranslateAdjustmentPrefix(string adjPrefix)
        {
            // Any other prefix, including null or an unknown name, comes back unchanged as a
            // one-element list. MaxOutput is not part of the Opal2All expansion.
            if (adjPrefix == Opal2All_AdjustmentName)
                return new List<string>()
                {
                    "GSoft", "Band", "GLoud"
                };
            else
                return new List<string>()
                {
                    adjPrefix
                };
        }
        #endregion
        #region FrequencyRangeFittingViewModel overrides. Handles adjustment models and things confined to area in Screen
        /// <summary>
        /// Runs in this order: basic contexts, advanced contexts for the current getter, panel
        /// selection sync (which may rebuild the basic contexts again), then the OCL+ toggle.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            RefreshFrequencyRangeDependentAdjustmentContexts();
            AdvancedAdjustmentsContext = RefreshAdjustmentContext(AdvancedAdjustmentsContext, _currentAdvancedAdjustmentGetter);
            RefreshFrequencySelectionsDuringFineTuningPanelTransitions();

            string tooltipText = UITranslator.GetString(InspireStringKeys.InfoBtn_OCLPlus);
            Func<FittingInstrument, IAdjustment> getOclPlus = GetOCLPlusAdjustment;
            // The OCL+ toggle is built with the `OR` binaural mode from the
            // "WidebandOCLPlusEnabled" adjustment of each instrument.
            OCLPlusAdjustmentContext = RefreshAdjustmentViewModel(
                OCLPlusAdjustmentContext,
                new BooleanAdjustmentViewModelFactory(BinauralIsSelectedMode.OR)
                {
                    Name = tooltipText
                }, new GetAdjustment(getOclPlus));

            if (OCLPlusAdjustmentContext != null)
            {
                // `ShowImageWhenSingleSide` is true only when the current side is binaural. The
                // null check covers the case where the refresh produced no context.
                OCLPlusAdjustmentContext.ShowImageWhenSingleSide = (CurrentSide == Side.Binaural);
            }
            // Raised explicitly because `OCLPlusAdjustmentContext` is an auto-property that does
            // not notify by itself.
            RaisePropertyChanged(() => OCLPlusAdjustmentContext);
        }

        /// <summary>
        /// Acts only in the advanced view with exactly one range selected. Example: if range index
        /// 3 is selected, the fourth advanced entry is taken, its prefix is remembered, and it is
        /// previewed for `CurrentSide`. Two or more selected ranges are ignored.
        /// </summary>
        protected override void OnSelectedFrequencyRangesChanged()
        {
            if (FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded
                && GetSelectedFrequencyRangeIndices().Count() == 1)
            {
                int rangeIndex = GetSelectedFrequencyRangeIndices().ElementAt(0);
                // Relies on `AdvancedAdjustmentsContext` having been built while active. It is
                // null while inactive.
                FineTuningBinauralPositionAdjustmentViewModel advModel = AdvancedAdjustmentsContext.ElementAt(rangeIndex);
                _lastAdjustmentPrefix = advModel.AdjustmentPrefix;

                DoAdvancedPreviewCommand(advModel, CurrentSide, advModel.AdjustmentPrefix);
            }
        }

		protected override void OnHoveredFrequencyRangesChanged()
		{
            // Uses only the first hovered index. When nothing is hovered, the hover is cleared
            // under the last hovered prefix, which is null before any hover happened.
            if (AdvancedAdjustmentsContext != null &&
                PreviewedFrequencies != null && PreviewedFrequencies.Count > 0)
			{
				var advModel = AdvancedAdjustmentsContext.ElementAt(PreviewedFrequencies[0]);
				_lastHoverAdjustmentPrefix = advModel.AdjustmentPrefix;

				UpdateVisualCuesMediatorForHover(advModel.AdjustmentPrefix);
			}
			else
			{
				ClearVisualCuesMediatorForHover(_lastHoverAdjustmentPrefix);
			}
		}

		/// <summary>
		/// Compares the previewed command's adjustment by reference with this view model. On a
		/// match, the selected ranges and the increase/decrease flags are shown for the command's
		/// side and kept when the graph loses focus. Otherwise the prefix's selection is emptied
		/// and set to clear on focus loss.
		/// </summary>
		private void UpdateVisualCuesMediator(UpDownBinauralAdjustmentViewModel adjustmentVM, string adjustment)
        {
            if (PreviewedAdjustmentCommand != null && PreviewedAdjustmentCommand.Adjustment == adjustmentVM)
            {
                _VisualCuesServiceProvider.SetSelectedAdjustmentIndices(adjustment, PreviewedAdjustmentCommand.Side, Side.None, SelectedFrequencies,
                    PreviewedAdjustmentCommand.IncreaseIncluded, PreviewedAdjustmentCommand.DecreaseIncluded);

                _VisualCuesServiceProvider.ClearSelectionWhenGraphLosesFocus(adjustment, false);
            }
            else
            {
                _VisualCuesServiceProvider.SetSelectedAdjustmentIndices(adjustment, Side.None, new List<int>());

                _VisualCuesServiceProvider.ClearSelectionWhenGraphLosesFocus(adjustment, true);
            }
        }

        /// <summary>
        /// Runs on every assignment of `AdvancedPreviewedAdjustmentCommand`. A non-null context
        /// marks the selected ranges under each translated prefix, and a null context clears them.
        /// Example: Opal2All with a context sets GSoft, Band and GLoud with the arrows hidden.
        /// </summary>
        private void UpdateVisualCuesMediatorForAdvanced()
        {
            AdvancedPreviewedAdjustmentCommandInfo info = AdvancedPreviewedAdjustmentCommand;
            // `DoAdvancedPreviewCommand` always builds a new info object, so this exception is
            // reached only if something assigns null directly.
            if (info == null)
            {
                throw new Exception("In the Advanced view the previewedAdjustmentCommand can never be null. " +
                    "It is needed to rollback region adjustments via the VisualCuesMediator");
            }

            if (info.Adjustment != null)
            {
                // For all adjustments except for the generic "Opal2All", we want to show the up/down arrows
                // over the currently selected adjustment since it can be increased/decreased
                bool showUpDownArrows = info.AdjustmentPrefix != Opal2All_AdjustmentName ? true : false;
                foreach (string adjPrefix in TranslateAdjustmentPrefix(info.AdjustmentPrefix))
                {
                    _VisualCuesServiceProvider.SetSelectedAdjustmentIndices(adjPrefix, info.Side, Side.None, SelectedFrequencies, showUpDownArrows, showUpDownArrows);
                    _VisualCuesServiceProvider.ClearSelectionWhenGraphLosesFocus(adjPrefix, false);
                }
            }
            else
            {
                // The clearing branch, reached through `ClearRegionSelections`. It empties and
                // releases each translated prefix the same way `UpdateVisualCuesMediator` does.
                foreach (string adjPrefix in TranslateAdjustmentPrefix(info.AdjustmentPrefix))
                {
                    _VisualCuesServiceProvider.SetSelectedAdjustmentIndices(adjPrefix, Side.None, new List<int>());
                    _VisualCuesServiceProvider.ClearSelectionWhenGraphLosesFocus(adjPrefix, true);
                }
            }
        }

        /// <summary>
        /// Marks the hovered ranges for the given prefix on the current side.
        /// </summary>
        private void UpdateVisualCuesMediatorForHover(string adjPrefix)
        {
            _VisualCuesServiceProvider.SetHoveredAdjustmentIndices(adjPrefix, CurrentSide, PreviewedFrequencies);
        }

        private void ClearVisualCuesMediatorForHover(string adjPrefix)
        {
            // An empty index list removes the hover marks for that prefix.
            _VisualCuesServiceProvider.SetHoveredAdjustmentIndices(adjPrefix, CurrentSide, new List<int>());
        }

        private void UserPrefs_DisplayMaxOutputCurveChanged()
        {
            // Max output modeling is included according to that preference (see
            // `MaxOutputDataFactory.IsActive`), so all modeling is recomputed when it changes.
            RefreshAllModeling();
        }

        /// <summary>
        /// Exposes the factory list from the constructor, including the swapped-in average factory
        /// in dual mode.
        /// </summary>
        protected override IEnumerable<IModelingDataFactory> ModelingDataFactories
        {
            get { return _ModelingDataFactories; }
        }

        /// <summary>
        /// Every assignment updates the mediator, even when the same value is assigned again.
        /// </summary>
        public AdvancedPreviewedAdjustmentCommandInfo AdvancedPreviewedAdjustmentCommand
        {
            get { return _AdvancedPreviewedAdjustmentCommand; }
            private set
            {
                _AdvancedPreviewedAdjustmentCommand = value;
                OnPropertyChanged("_AdvancedPreviewedAdjustmentCommand");
                UpdateVisualCuesMediatorForAdvanced();
            }
        }
		private AdvancedPreviewedAdjustmentCommandInfo _AdvancedPreviewedAdjustmentCommand = null;

        /// <summary>
        /// Every assignment, including null, refreshes the mediator for all four basic prefixes.
        /// </summary>
        public PreviewedAdjustmentCommandInfo PreviewedAdjustmentCommand
        {
            get { return _PreviewedAdjustmentCommand; }
            private set 
            { 
                _PreviewedAdjustmentCommand = value;
                OnPropertyChanged("PreviewedAdjustmentCommand");
                UpdateAllVisualCuesMediators();
            }

        }
        private PreviewedAdjustmentCommandInfo _PreviewedAdjustmentCommand = null;

        /// <summary>
        /// A null or empty prefix is ignored, so nothing is previewed or cleared before a prefix
        /// has been recorded.
        /// </summary>
        private void DoAdvancedPreviewCommand(object context, Side side, string adjustmentPrefix)
        {
            if (string.IsNullOrEmpty(adjustmentPrefix))
            {
                return;
            }
            AdvancedPreviewedAdjustmentCommand = new AdvancedPreviewedAdjustmentCommandInfo(context, side, adjustmentPrefix);
        }

        /// <summary>
        /// Builds a new dictionary on every read. The values may be null before the first refresh,
        /// and `UpdateVisualCuesMediator` then compares the command's adjustment against null.
        /// </summary>
        protected override Dictionary<string, UpDownBinauralAdjustmentViewModel> UpDownContextDictionary
        {
            get
            {
                return new Dictionary<string, UpDownBinauralAdjustmentViewModel>
                {
                    { "Band", GainForAllSoundsAdjustment },
                    { "GLoud", GainForLoudSoundsAdjustment },
                    { "GSoft", GainForSoftSoundsAdjustment },
                    { "MaxOutput", MaxOutputAdjustment }
                };
            }
        }

        /// <summary>
        /// Basic view only. It scans the four basic adjustments for a previewed increment or
        /// decrement and publishes the result. Within each adjustment it checks binaural, then
        /// right, then left, so a later match overwrites an earlier one. Example: a previewed left
        /// increment on the loud adjustment gives (loud, increase=true, decrease=false, Left).
        /// </summary>
        protected override void AdjustmentCommand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
                return;
            if (e.PropertyName == "IsCommandPreviewed")
            {
                if (FrequencyRangeSelectionGridViewModel == null)
                    return;

                if (FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded)
                {
                    return;
                }

                PreviewedAdjustmentCommandInfo previewedCommand = null;

                foreach (UpDownBinauralAdjustmentViewModel adj in new UpDownBinauralAdjustmentViewModel[] { GainForAllSoundsAdjustment, GainForLoudSoundsAdjustment, GainForSoftSoundsAdjustment, MaxOutputAdjustment })
                {
                    // If any of the four is not built yet, the handler leaves without changing the
                    // current preview.
                    if (adj == null)
                        return;

                    if (adj.BinauralAdjustment != null)
                    {
                        // Decrement is checked before increment, so a side with both previewed
                        // reports a decrease.
                        if (adj.BinauralAdjustment.DecrementCommand.IsCommandPreviewed == true)
                        {
                            previewedCommand = new PreviewedAdjustmentCommandInfo(adj, false, true, Side.Binaural);
                        }
                        else if (adj.BinauralAdjustment.IncrementCommand.IsCommandPreviewed == true)
                        {
                            previewedCommand = new PreviewedAdjustmentCommandInfo(adj, true, false, Side.Binaural);
                        }
                    }

                    if (adj.RightAdjustment != null)
                    {
                        if (adj.RightAdjustment.DecrementCommand.IsCommandPreviewed == true)
                        {
                            previewedCommand = new PreviewedAdjustmentCommandInfo(adj, false, true, Side.Right);
                        }
                        else if (adj.RightAdjustment.IncrementCommand.IsCommandPreviewed == true)
                        {
                            previewedCommand = new PreviewedAdjustmentCommandInfo(adj, true, false, Side.Right);
                        }
                    }

                    if (adj.LeftAdjustment != null)
                    {
                        if (adj.LeftAdjustment.DecrementCommand.IsCommandPreviewed == true)
                        {
                            previewedCommand = new PreviewedAdjustmentCommandInfo(adj, false, true, Side.Left);
                        }
                        else if (adj.LeftAdjustment.IncrementCommand.IsCommandPreviewed == true)
                        {
                            previewedCommand = new PreviewedAdjustmentCommandInfo(adj, true, false, Side.Left);
                        }
                    }
                }

                // If nothing was previewed this assigns null, which clears every basic prefix in
                // the mediator.
                PreviewedAdjustmentCommand = previewedCommand;
            }
        }

        /// <summary>
        /// An immutable record of an advanced preview. A null `Adjustment` means the prefix's
        /// region is to be cleared rather than selected.
        /// </summary>
        public class AdvancedPreviewedAdjustmentCommandInfo
        {
            public AdvancedPreviewedAdjustmentCommandInfo(object adjustment, Side side, string adjustmentPrefix)
			{
                Adjustment = adjustment;
                Side = side;
                AdjustmentPrefix = adjustmentPrefix;
            }
            
            public object Adjustment { get; private set; }
            public Side Side { get; private set; }
            public string AdjustmentPrefix { get; private set; }
        }

        /// <summary>
        /// An immutable record of a basic preview. Every construction here sets exactly one of the
        /// increase and decrease flags.
        /// </summary>
        public class PreviewedAdjustmentCommandInfo
        {
            public PreviewedAdjustmentCommandInfo(object adjustment, bool increaseIncluded, bool decreaseIncluded, Side side)
            {
                Adjustment = adjustment;
                IncreaseIncluded = increaseIncluded;
                DecreaseIncluded = decreaseIncluded;
                Side = side;
            }

            public object Adjustment { get; private set; }
            public bool IncreaseIncluded { get; private set; }
            public bool DecreaseIncluded { get; private set; }
            public Side Side { get; private set; }
        }
        #endregion
        #region Advanced Finetuning modeling and things related to window layout
        /// <summary>
        /// The legend entries that the advanced view binds to. The selection rules keep at most one
        /// of them selected.
        /// </summary>
        public ObservableCollection<ModelingDataViewModel> VisibleAdvancedModelingData { get { return _visibleAdvancedModelingData; } }
        /// <summary>
        /// Selection rule attached to every legend entry except Opal2All.
        /// </summary>
        private void EnforceSingletonAdvancedModelingSelectionRule(ModelingDataViewModel selectedValue)
        {
            // Deselect everything else as described in our rule.
            EnforceSingletonAdvancedModelingSelectionRuleImpl(selectedValue);
        }

        /// <summary>
        /// Selection rule attached only to the Opal2All legend entry.
        /// </summary>
        private void EnforceSingletonAdvancedModelingSelectionRule_Opal2All(ModelingDataViewModel selectedValue)
        {
            // We use a duplicated function during assignment.  We've put the implementation in another
            // function so that we can duplicate the reference.
            EnforceSingletonAdvancedModelingSelectionRuleImpl(selectedValue);
        }

        // A singleton still means that we can have 0 selected.
        private void EnforceSingletonAdvancedModelingSelectionRuleImpl(ModelingDataViewModel selectedValue)
        {
            // Every other entry is deselected. The entry that raised the rule keeps its state, so
            // deselecting it leaves zero entries selected and the current getter unchanged.
            foreach(ModelingDataViewModel viewModel in _visibleAdvancedModelingData)
            {
                if(selectedValue != viewModel)
                {
                    viewModel.IsSelected = false;
                }
            }
            // The getter is stored first because `OverrideModelingDataInclusion` and
            // `RefreshAllModeling` read the field. Then the contexts are rebuilt, ranges
            // deselected, the old region cleared (using the previous prefix), the new curves
            // highlighted and modeling redrawn.
            if(selectedValue.IsSelected && selectedValue.AdjustmentGetter != null)
            {
                _currentAdvancedAdjustmentGetter = selectedValue.AdjustmentGetter;
                AdvancedAdjustmentsContext = RefreshAdjustmentContext(AdvancedAdjustmentsContext, selectedValue.AdjustmentGetter);
                DeselectAllFrequencies();
                ClearRegionSelections();
                _VisualCuesServiceProvider.SetFullyHighlightedCurves(GetCurveTypeFromAdjustmentGetter(selectedValue.AdjustmentGetter));
                RefreshAllModeling();
            }
        }

        /// <summary>
        /// Translates a getter into the curves to highlight. Opal2All gives Loud, Soft and Medium
        /// in that order. A null or unknown getter gives an empty list.
        /// </summary>
        private List<CurveInputLevel> GetCurveTypeFromAdjustmentGetter(GetUpDownAdjustmentByIndex adjustmentGetter)
        {
            List<CurveInputLevel> curveLevels = new List<CurveInputLevel>();

            if (adjustmentGetter == GetLoudSoundsUpDownAdjustment ||
               adjustmentGetter == GetOpal2AllSoundsUpDownAdjustment)
            {
                curveLevels.Add(CurveInputLevel.Loud);
            }
            if(adjustmentGetter == GetSoftSoundsUpDownAdjustment ||
               adjustmentGetter == GetOpal2AllSoundsUpDownAdjustment)
            {
                curveLevels.Add(CurveInputLevel.Soft);
            }
            if (adjustmentGetter == GetAllSoundsUpDownAdjustment ||
                adjustmentGetter == GetAverageSoundsUpDownAdjustment ||
                adjustmentGetter == GetOpal2AllSoundsUpDownAdjustment)
            {
                curveLevels.Add(CurveInputLevel.Medium);
            }
            if (adjustmentGetter == GetMaxOutputUpDownAdjustment)
            {
                curveLevels.Add(CurveInputLevel.MaxOutput);
            }

            return curveLevels;
        }

        /// <summary>
        /// The reverse of the mapping above for the four single curves. Medium resolves to the
        /// average getter in dual mode and to all-sounds otherwise. Any other level throws.
        /// </summary>
        private GetUpDownAdjustmentByIndex GetAdjustmentGetterFromCurveInputLevel(CurveInputLevel cil)
        {
            switch (cil)
            {
                case CurveInputLevel.Loud:
                    return GetLoudSoundsUpDownAdjustment;
                case CurveInputLevel.Soft:
                    return GetSoftSoundsUpDownAdjustment;
                case CurveInputLevel.MaxOutput:
                    return GetMaxOutputUpDownAdjustment;
                case CurveInputLevel.Medium:
                    if (SupportsDualCompressionRatios)
                        return GetAverageSoundsUpDownAdjustment;
                    else
                        return GetAllSoundsUpDownAdjustment;
                default:
                    throw new Exception("Unable to get the adjustment getter string from the curve type");
            }
        }

        /// <summary>
        /// Reads `UpDownContextDictionary` once for its keys and once per key, so it builds five
        /// dictionaries on each call. Each prefix is updated against the current preview.
        /// </summary>
        protected void UpdateAllVisualCuesMediators()
        {
            foreach (string key in UpDownContextDictionary.Keys)
            {
                UpdateVisualCuesMediator(UpDownContextDictionary[key], key);
            }
        }
        #endregion

        internal void LogDataTrackingEvent(string dataTrackingEvent)
        {
            // Example: with prefix "GLoud" and event name E, the tracked string is "GLoud_E".
            // Before any single-range selection it starts with "_".
            TrackData.TrackFineTuningSliderInteraction(_lastAdjustmentPrefix + "_" + dataTrackingEvent);
        }

        /// <summary>
        /// Re-reads enablement when the memory index changes, and returns to the basic tables
        /// screen if the new memory is a dedicated music memory.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
            RaisePropertyChanged(() => IsDedicatedMusic);

            if (IsDedicatedMusic)
            {
                //Navigate back to Basic Tables
                NavCommands.NavigateToFineTuningTables.Execute(null);
            }
        }

        /// <summary>
        /// Same handling as a memory index change, triggered when the environment of the current
        /// memory changes instead.
        /// </summary>
        private void MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
            RaisePropertyChanged(() => IsDedicatedMusic);

            if (IsDedicatedMusic)
            {
                //Navigate back to Basic Tables
                NavCommands.NavigateToFineTuningTables.Execute(null);
            }
        }
        /// <summary>
        /// The screen is disabled exactly while the current memory is a dedicated music memory.
        /// </summary>
        public bool IsEnabled { get { return !IsDedicatedMusic; } }

        private bool IsDedicatedMusic
        {
            get
            {
                // True only when the instrument supports dedicated music memories and the memory
                // at the current index has the Music environment. `GetACurrentFittingInstrument`
                // is called once for each condition.
                return GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DedicatedMusicMemory)
                    && GetACurrentFittingInstrument().Instrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex).MemoryEnvironment == MemoryEnvironment.Music;
            }
        }

        #region Imports

        /// <summary>
        /// MEF sets imported properties after the importing constructor returns, so these are first
        /// used in `SetActive` and in the event handlers.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; private set; }

        [Import]
        public IMemoryEnvironmentProvider MemoryEnvironmentProvider { get; private set; }

        #endregion

        #region Dual Compression Ratio Properties

        /// <summary>
        /// Created on first access. In dual mode it logs the toggle and navigates to the
        /// fine-tuning tables; otherwise it collapses the advanced panel. Either way the button
        /// selection properties are raised again.
        /// </summary>
        public DelegateCommand LeftModeButtonCommand
        {
            get { return _leftModeButtonCommand ?? (_leftModeButtonCommand = new DelegateCommand(obj => { if (SupportsDualCompressionRatios) { TrackData.TrackFineTuningModeToggle(true); NavCommands.NavigateToFineTuningTables.Execute(null); } else { FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded = false; } FireIntegratedNavigationPropertyChangedEvents(); })); }
        }
        private DelegateCommand _leftModeButtonCommand;

        public string LeftModeButtonLabel
        {
            // In dual mode the left button is labelled as the tables button; otherwise it is the
            // basic view button.
            get { return SupportsDualCompressionRatios ? UITranslator.GetString(InspireStringKeys.Table) : UITranslator.GetString(InspireStringKeys.NoahMain_Fitting_BasicButton_Label); }
        }

        public bool LeftModeButtonSelected
        {
            // Never selected in dual mode, where the panel is always advanced.
            get { return SupportsDualCompressionRatios ? false : !FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded; }
        }

        public DelegateCommand RightModeButtonCommand
        {
            // In dual mode it navigates to the fine-tuning screen; otherwise it expands the
            // advanced panel here.
            get { return _rightModeButtonCommand ?? (_rightModeButtonCommand = new DelegateCommand(obj => { if (SupportsDualCompressionRatios) { NavCommands.NavigateToFineTuning.Execute(null); } else { FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded = true; } FireIntegratedNavigationPropertyChangedEvents(); })); }
        }
        private DelegateCommand _rightModeButtonCommand;

        public string RightModeButtonLabel
        {
            get { return UITranslator.GetString(InspireStringKeys.NoahMain_Fitting_AdvancedButton_Label); }
        }

        public bool RightModeButtonSelected
        {
            // Always selected in dual mode. Otherwise it follows the panel expansion.
            get { return SupportsDualCompressionRatios ? true : FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded; }
        }

        public DelegateCommand NavToQuickFitCommand
        {
            // Logs the toggle before navigating to the quick fit screen.
            get { return _navToQuickFitCommand ?? (_navToQuickFitCommand = new DelegateCommand(obj => { TrackData.TrackQuickFitFTToggle(true); NavCommands.NavigateToQuickFit.Execute(null); })); }
        }
        private DelegateCommand _navToQuickFitCommand;

        /// <summary>
        /// Constant values that `FireIntegratedNavigationPropertyChangedEvents` raises together
        /// with the button states, so their bindings are re-read at the same moments.
        /// </summary>
        public bool AlwaysFalse { get { return false; } }

        public bool AlwaysTrue { get { return true; } }

        public DelegateCommand NullCommand
        {
            // Does nothing except raise the navigation properties again.
            get { return _nullCommand ?? (_nullCommand = new DelegateCommand(obj => { FireIntegratedNavigationPropertyChangedEvents(); })); }
        }
        private DelegateCommand _nullCommand;

        /// <summary>
        /// Raises the two constants and both button selection states, in that order.
        /// </summary>
        private void FireIntegratedNavigationPropertyChangedEvents()
        {
            RaisePropertyChanged(() => AlwaysFalse);
            RaisePropertyChanged(() => AlwaysTrue);
            RaisePropertyChanged(() => RightModeButtonSelected);
            RaisePropertyChanged(() => LeftModeButtonSelected);
        }
        #endregion
       
        /// <summary>
        /// Set by `RefreshAdjustmentViewModels`, which also raises its change notification.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel OCLPlusAdjustmentContext { get; private set; }

		private IAdjustment GetOCLPlusAdjustment(FittingInstrument fi)
        {
            // Looks the adjustment up by name in the instrument's adjustment collection.
            return fi.Instrument.Adjustments["WidebandOCLPlusEnabled"];
        }

        /// <summary>
        /// True only when the instrument and max output adjustment are both present, the instrument
        /// lacks `BroadbandOCL`, a "WidebandOCLPlusEnabled" adjustment exists at position 1, and
        /// max output reports being in the OCL+ zone.
        /// </summary>
        public static bool IsInOCLPlusZone(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai, Zenrovio.Hia.Audiology.Instrument.IMaxOutputAdjustment iMaxOutput)
        {
            // Special case :
            // already have OSLO-subband OCL, NO WB OCL+ possible
            if (ai == null)
                return false;
            if (iMaxOutput == null)
                return false;
            if (ai.Has(AudiologyFeature.BroadbandOCL))
                return false;
            var oclPlusAdj = ai.Adjustments["WidebandOCLPlusEnabled"];
            if (oclPlusAdj == null)
                return false;

            // The adjustment found by name is cast to `IPositionAdjustment`. Its position must
            // equal 1 for the zone check to count.
            return ((IPositionAdjustment)oclPlusAdj).Position == 1 && iMaxOutput.IsInOCLPlusZone;
        }

        #region Private Statics

        /// <summary>
        /// Static delegates shared by every instance and compared by reference everywhere in this
        /// class. Each maps a memory and a range index to an adjustment. Up/down and position
        /// versions read the same properties.
        /// </summary>
        public static GetUpDownAdjustmentByIndex GetMaxOutputUpDownAdjustment =
            (mem, index) => mem.Channels[index].Adjustments["MaxOutput"];

        public static GetUpDownAdjustmentByIndex GetLoudSoundsUpDownAdjustment =
            (mem, index) => mem.Channels[index].LoudFineTuningAdjustment;

        public static GetUpDownAdjustmentByIndex GetSoftSoundsUpDownAdjustment =
            (mem, index) => mem.Channels[index].SoftFineTuningAdjustment;

        public static GetUpDownAdjustmentByIndex GetAllSoundsUpDownAdjustment =
            (mem, index) => mem.Bands[index].FineTuningAdjustment;

        /// <summary>
        /// Casts the channel to `IDualCompressionChannel`. On a channel that is not one, C# throws
        /// `InvalidCastException`, so this getter belongs only to dual-compression fittings.
        /// </summary>
        public static GetUpDownAdjustmentByIndex GetAverageSoundsUpDownAdjustment =
            (mem, index) => ((IDualCompressionChannel)mem.Channels[index]).AverageFineTuningAdjustment;

        /// <summary>
        /// Casts the band to the concrete `Band` type before reading `FineTuningAdjustment`.
        /// </summary>
        public static GetUpDownAdjustmentByIndex GetOpal2AllSoundsUpDownAdjustment =
            (mem, index) => ((Zenrovio.Hia.Audiology.Instrument.Band)mem.Bands[index]).FineTuningAdjustment;

        public static GetPositionAdjustmentByIndex GetMaxOutputAdjustment =
            (mem, index) => mem.Channels[index].Adjustments["MaxOutput"];
        public static GetPositionAdjustmentByIndex GetLoudSoundsAdjustment =
            (mem, index) => mem.Channels[index].LoudFineTuningAdjustment;

        public static GetPositionAdjustmentByIndex GetAllSoundsAdjustment =
            (mem, index) => mem.Bands[index].FineTuningAdjustment;
        public static GetPositionAdjustmentByIndex GetSoftSoundsAdjustment =
            (mem, index) => mem.Channels[index].SoftFineTuningAdjustment;

        public static GetPositionAdjustmentByIndex GetAverageSoundsAdjustment =
            (mem, index) => ((IDualCompressionChannel)mem.Channels[index]).AverageFineTuningAdjustment;

        public static GetPositionAdjustmentByIndex GetOpal2AllSoundsAdjustment =
            (mem, index) => ((Zenrovio.Hia.Audiology.Instrument.Band)mem.Bands[index]).FineTuningAdjustment;

        /// <summary>
        /// Static preference facades shared by every instance and by the nested factories below.
        /// </summary>
        private static GeneralTabUserPreferencesFacade UserPrefs = new GeneralTabUserPreferencesFacade();

        private static TargetTabUserPreferencesFacade TargetPrefs = new TargetTabUserPreferencesFacade();
        #endregion

        #region Private Types
        /// <summary>
        /// Models one target-level curve. Its `IsActive` and legend text come from the target
        /// preference, and its curve and max state come from the fitting instrument.
        /// </summary>
        private class ModelingDataFactory : IModelingDataFactory
        {
            private readonly Func<TargetAccessUserPreferencesFacade, int> _GetLevelPreference;
            private readonly Func<IResponseCurves, Curve> _GetModelCurve;
            private readonly GetUpDownAdjustmentByIndex _GetAssociatedAdjustment;

            public ModelingDataFactory(Func<TargetAccessUserPreferencesFacade, int> getLevelPreference, Func<IResponseCurves, Curve> getModelCurve,
                GetUpDownAdjustmentByIndex getAssociatedAdjustment)
            {
                _GetLevelPreference = getLevelPreference;
                _GetModelCurve = getModelCurve;
                _GetAssociatedAdjustment = getAssociatedAdjustment;
            }

            public bool IsActive
            {
                get
                {
                    // Active only when the target level preference is above zero. A level of 0
                    // hides the curve.
                    return _GetLevelPreference(TargetPrefs) > 0;
                }
            }

            public FrequencyRangeSelectionGridViewModel.TextAndToolTip TextAndToolTip
            {
                get
                {
                    return new FrequencyRangeSelectionGridViewModel.TextAndToolTip
                    {
                        Text = string.Format(CultureInfo.CurrentCulture, "{0} dB", _GetLevelPreference(TargetPrefs))
                    };
                }
            }

            public ModelingData CreateModelingData(FittingInstrument fi, FrequencyRange range)
            {
                IResponseCurves responseCurves;

                // Gain view uses the gain model curves and output view uses the output curves. Any
                // other mode throws.
                switch (fi.ModelAndTargetParameters.ViewMode)
                {
                    case ViewMode.Gain:
                        responseCurves = fi.GetModelCurves<ModelGainCurves>();
                        break;
                    case ViewMode.OutPut:
                        responseCurves = fi.GetModelCurves<ModelOutputCurves>();
                        break;
                    default:
                        throw new Exception("Unknown ViewMode");
                }

                // Interpolates the curve at the range's center frequency. `IsMax` comes from the
                // associated adjustment at the range's index, and the current memory's enabled
                // state is passed along with the "##0" format.
                return new ModelingData(_GetModelCurve(responseCurves).InterpolateToFrequency(range.Center),
                                        _GetAssociatedAdjustment(fi.CurrentMemory, range.Index).IsMax, "##0", 
                                        fi.CurrentMemory.Enabled, false);
            }
        }

		/// <summary>
		/// Models the max output curve from the output model curves, whatever the view mode, and
		/// marks each point with the OCL+ zone result.
		/// </summary>
		private class MaxOutputDataFactory : IModelingDataFactory
		{
            private Func<IAudiologyInstrument, IMaxOutputAdjustment, bool> _oclPlusFunc;

            public MaxOutputDataFactory(Func<IAudiologyInstrument, IMaxOutputAdjustment, bool> oclPlusFunc)
			{
                _oclPlusFunc = oclPlusFunc;
			}
            /// <summary>
            /// Follows the user preference for displaying the max output curve.
            /// </summary>
            public bool IsActive { get { return UserPrefs.DisplayMaxOutputCurve; } }

            public FrequencyRangeSelectionGridViewModel.TextAndToolTip TextAndToolTip
            {
                get { return new FrequencyRangeSelectionGridViewModel.TextAndToolTip { Text = UITranslator.GetString(InspireStringKeys.MaxOutputLegendLabel) }; }
            }

            public ModelingData CreateModelingData(FittingInstrument fi, FrequencyRange range)
            {
                IUpDownAdjustment maxOutputAdjustment = GetMaxOutputUpDownAdjustment(fi.CurrentMemory, range.Index);

				// Output curves are cast to `MainstayModelCurves` to reach `MaxCurve`.
				var modelOutput = (MainstayModelCurves)fi.GetModelCurves<ModelOutputCurves>();
				// The `as` cast yields null when the adjustment is not an `IMaxOutputAdjustment`,
				// and `IsInOCLPlusZone` returns false for null.
				return new ModelingData(modelOutput.MaxCurve.InterpolateToFrequency(range.Center),
										maxOutputAdjustment.IsMax, "##0", fi.CurrentMemory.Enabled, 
										_oclPlusFunc(fi.Instrument, maxOutputAdjustment as IMaxOutputAdjustment));                
			}
		}
        #endregion
    }
}
