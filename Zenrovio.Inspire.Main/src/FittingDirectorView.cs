/*
 * Wraps one fitting screen director behind the view interface used by the fitting controller. The
 * constructor picks a concrete director from the view type and the model's feature support, and
 * Show, Hide, Dispose and SupportsFeature all forward to that single director. Screens that may
 * differ between ears are built as composite directors, each given a per-side factory, a predicate
 * checking whether both instruments support a feature alike, and a factory for a placeholder
 * screen. When switching between two of these views whose directors share a type other than Other,
 * only a light show or hide is done instead of a complete one.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.CounselingTools;
using Zenrovio.Inspire.Main.DataLogging;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Text;
using System.Windows.Threading;
using System.Configuration;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main
{
	public class FittingDirectorView : AbstractFittingView, IDirector, IDisposable
	{
		/// <summary>
		/// Set once in the constructor and readonly, so every call on this view reaches the same
		/// director instance for the view's whole lifetime.
		/// </summary>
		readonly FittingDirector _Director;

		internal FittingDirector Director
		{
			get { return _Director; }
		}

		public FittingDirectorView(InspireFittingController fittingController, FittingViewType viewType)
			: base(fittingController, viewType)
		{
			// Runs after the base constructor, and CreateDirector reads Controller, ViewType and
			// Model from the base class.
			_Director = CreateDirector();
		}

		FittingDirector CreateDirector()
		{
			// Every director below takes the concrete controller type, hence the cast of the base
			// Controller.
			InspireFittingController fittingController = (InspireFittingController)Controller;

            // View types not matched in this switch fall through to CreateWPFDirector at the
            // default branch.
            switch (ViewType)
			{
				case FittingViewType.QuickFit:
                    // Models with ReorganizedAcclimatizationAndQuickfit get the WPF quick fit
                    // director and others get the older panel director; the as cast gives both
                    // branches of the conditional a common type.
                    return Model.SupportsFeature(FittingFeatures.ReorganizedAcclimatizationAndQuickfit)
                        ? new WpfQuickFitPanelDirector(fittingController) as FittingDirector
					    : new QuickFitPanelDirector(fittingController);
				case FittingViewType.FrequencyTranslation:
					return new FrequencyTranslationPanelDirector(fittingController);
				case FittingViewType.AutoAcclimatization:
					return new AutoAcclimatizationDirector(fittingController);
				case FittingViewType.Audiometer:
                    // Same feature flag chooses between the newer audiometer director and the
                    // older form director.
                    return Model.SupportsFeature(FittingFeatures.ReorganizedAcclimatizationAndQuickfit) 
                        ? new AudiometerDirector(fittingController) as FittingDirector
						: new FittingAudiometerFormDirector(fittingController);
				case FittingViewType.Band:
					return new BandPanelDirector(fittingController);
				case FittingViewType.Channel:
					return new ChannelPanelDirector(fittingController);
				case FittingViewType.AdvancedTKCR:
					return new FittingAdvancedTKCRFormDirector(fittingController);
                case FittingViewType.ExpertAssistantAdvanced:
					// Both expert assistant views share one factory; the flag picks the advanced
					// or standard variant.
					return CreateExpertAssistantDirector(fittingController, true);
				case FittingViewType.ExpertAssistantStandard:
					return CreateExpertAssistantDirector(fittingController, false);
				case FittingViewType.RealTimeAdaptiveFeatures:
					return new FittingRealTimeAdaptiveFeaturesFormDirector(fittingController);
				case FittingViewType.Features:
					return new FittingFeaturesFormDirector(fittingController);
				case FittingViewType.VolumeControl:
					return new FittingAdvancedVolumeControlFormDirector(fittingController);
				case FittingViewType.Indicators:
					// Built per ear: CreateIndicatorsDirector supplies each side's screen, and the
					// composite also gets a BinauralFeatures match check and a placeholder factory
					// for when the two sides differ.
					return new CompositeDirector(fittingController, UITranslator.GetString(InspireStringEnums.InspireStringKeys.BinauralFeatures_Title),
							new Func<InspireFittingController, Side, FittingDirector>(CreateIndicatorsDirector),
							IsBinauralFeatureSupportIdentical(AudiologyFeature.BinauralFeatures),
							new Func<InspireFittingController, string, FittingDirector>(CreateCircuitsIncompatibleDirector));
				case FittingViewType.MaxOutput:
					return new MaxOutputPanelDirector(fittingController);

				case FittingViewType.DataLogDirectional:
					return new DataLoggingDirectionalityFormDirector(fittingController);
				case FittingViewType.DataLogQuiet:
					// The environment views share one director class, told apart only by the
					// EnvironmentType amount it is given.
					return new DataLoggingAdaptiveEnvironmentFormDirector(fittingController, EnvironmentType.QuietAmount);
				case FittingViewType.DataLogNoiseOnly:
					return new DataLoggingAdaptiveEnvironmentFormDirector(fittingController, EnvironmentType.NoiseAmount);
				case FittingViewType.DataLoggingEnvironmentMusic:
					return new DataLoggingAdaptiveEnvironmentFormDirector(fittingController, EnvironmentType.MusicAmount);
				case FittingViewType.DataLogSelfCheck:
					return new DataLoggingSelfDiagnosisFormDirector(fittingController);
				case FittingViewType.DataLogSummary:
					return new DataLoggingSummaryViewFormDirector(fittingController);
				case FittingViewType.DataLoggingEnvironmentActive:
					return new DataLoggingAdaptiveEnvironmentFormDirector(fittingController, EnvironmentType.ActiveAmount);
				case FittingViewType.DataLoggingEnvironmentOverall:
					return new DataLoggingAdaptiveEnvironmentFormDirector(fittingController, EnvironmentType.OverallAmount);
                case FittingViewType.SelfLearning:
                    return new SelfLearningDirector(fittingController);
                default:
					// Anything not matched above is resolved by the second switch.
					return CreateWPFDirector(fittingController);
			}
		}

		/// <summary>
		/// Second half of the view-type dispatch, reached only from the default branch of
		/// CreateDirector, so a type matched there never gets here.
		/// </summary>
		FittingDirector CreateWPFDirector(InspireFittingController fittingController)
		{
			switch (ViewType)
			{
                // The combined memories view and the separate standard and advanced views exclude
                // each other: each throws when the model's ReorganizedAcclimatizationAndQuickfit
                // support is the opposite of what it needs, so callers must request the memories
                // view that matches the model.
                case FittingViewType.Memories:
                    return Model.SupportsFeature(FittingFeatures.ReorganizedAcclimatizationAndQuickfit)
                        ? new MemoriesPanelDirector(fittingController) as FittingDirector
                        : throw new Exception("The combined Memories panel is not available for Destiny and zon.");
				// Throws for models with the reorganized feature; only older models build this
				// director.
				case FittingViewType.MemoriesStandard:
                    return Model.SupportsFeature(FittingFeatures.ReorganizedAcclimatizationAndQuickfit)
                        ? throw new Exception("Memories Standard has been combined with Memories Advanced for Topaz and forward.")
						: new FittingMemoryManagerStandardFormDirector(fittingController);
				case FittingViewType.MemoriesAdvanced:
                    return Model.SupportsFeature(FittingFeatures.ReorganizedAcclimatizationAndQuickfit)
                        ? throw new Exception("Memories Standard has been combined with Memories Advanced for Topaz and forward.")
						: new FittingMemoryManagerAdvancedFormDirector(fittingController);
				case FittingViewType.FineTuning:
					return new FineTuningPanelDirector(fittingController);
				case FittingViewType.FineTuningTables:
					return new FineTuningTablesPanelDirector(fittingController);
                case FittingViewType.Compression:
					return new CompressionPanelDirector(fittingController);
				case FittingViewType.WpfFeatures:
					// Here the placeholder for differing sides is built with isScreenSupported
					// true, and the sides must match on both InputLevelControlsAndTone and
					// BinauralTransmission.
					return new CompositeDirector(fittingController, UITranslator.GetString(InspireStringEnums.InspireStringKeys.Features_TabTitle),
                            new Func<InspireFittingController, Side, FittingDirector>(CreateWpfFeaturesDirector),
                            AreBothBinauralFeatureSupportIdentical(AudiologyFeature.InputLevelControlsAndTone, AudiologyFeature.BinauralTransmission),
                            new Func<InspireFittingController, string, FittingDirector>(CreateCiruitsIncompatibleDirectorSupported));
				case FittingViewType.FittingSummary:
					return new CompositeDirector(fittingController, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummary), 
							new Func<InspireFittingController, Side, FittingDirector>(CreateFittingSummaryDirector),
							IsBinauralFeatureSupportIdentical(AudiologyFeature.SpeechBasedCompression),
							new Func<InspireFittingController, string, FittingDirector>(CreateCircuitsIncompatibleDirector));
                case FittingViewType.WirelessConfigurationAccessories:
					return new CompositeDirector(fittingController, UITranslator.GetString(InspireStringEnums.InspireStringKeys.BinauralFeatures_Title),
							new Func<InspireFittingController, Side, FittingDirector>(CreateAccessoriesDirector),
							IsBinauralFeatureSupportIdentical(AudiologyFeature.BinauralFeatures),
							new Func<InspireFittingController, string, FittingDirector>(CreateCircuitsIncompatibleDirector));
				case FittingViewType.WpfDataLogSummary:
					return new DataLoggingSummaryPanelDirector(fittingController);
                case FittingViewType.WpfDataLogSelfCheck:
                    return new DataLoggingSelfCheckPanelDirector(fittingController);
                case FittingViewType.WpfDataLogDirectional:
                    return new DataLoggingDirectionalPanelDirector(fittingController);
                case FittingViewType.WpfDataLogEnvironmentalDetection:
					// Given an empty title and the data logging placeholder factory instead of the
					// general one.
					return new CompositeDirector(fittingController, "",
								new Func<InspireFittingController, Side, FittingDirector>(CreateDataLoggingEnvironmentalDetectionPanelDirector),
								IsBinauralFeatureSupportIdentical(AudiologyFeature.InputLevelControlsAndTone),
								new Func<InspireFittingController, string, FittingDirector>(CreateDataLogCircuitsIncompatibleDirector));
				case FittingViewType.TinnitusTables:
					return new TinnitusTablePanelDirector(fittingController);
		
				case FittingViewType.VerifyComfort:
					return new VerifyComfortDirector(fittingController);
                case FittingViewType.FeedbackCanceller:
                    return new FeedbackCancellerDirector(fittingController);
                case FittingViewType.SoundPoint:
                    return new SoundPointDirector(fittingController, false);
                case FittingViewType.SoundPointTinnitus:
                    return new SoundPointDirector(fittingController, true);
                case FittingViewType.UserControls:
                    return new UserControlsDirector(fittingController);
                case FittingViewType.UserControls_Sounds:
                // These three sub-views share one director that receives the view type to tell
                // them apart, while plain UserControls uses the constructor without it.
                case FittingViewType.UserControls_BoostLearning:
                case FittingViewType.UserControls_FindMySetting:
                    return new UserControlsDirector(fittingController, ViewType);
                case FittingViewType.CrosBiCros:
                    return new CrosDirector(fittingController);

				case FittingViewType.RealTimeData:
					return new RealTimeDirector(fittingController);

				case FittingViewType.HearingAidTest:
					return new HearingAidTestDirector(fittingController,false);
				case FittingViewType.Audiometer:
					return new AudiometerDirector(fittingController);
				case FittingViewType.PatientTools:
					return new PatientToolsDirector(fittingController);
				// A view type matched in neither switch ends up with the older quick fit panel
				// director rather than an error.
				default:
					return new QuickFitPanelDirector(fittingController);
			}
		}

		FittingDirector CreateExpertAssistantDirector(InspireFittingController fittingController, bool showAdvanced)
		{
			bool useNewExpertAssistant = false;

			// Only an UseNewExpertAssistant setting that parses as false selects the older
			// Fitting-prefixed directors; a missing, unparseable or true value falls through to
			// the newer ones. For example "False" picks the older pair, while "no" fails TryParse
			// and picks the newer pair.
			if (bool.TryParse(ConfigurationManager.AppSettings["UseNewExpertAssistant"], out useNewExpertAssistant) && useNewExpertAssistant == false)
			{
				return showAdvanced
					? new FittingExpertAssistantAdvancedFormDirector(fittingController)
					: new FittingExpertAssistantStandardFormDirector(fittingController);
			}
			return showAdvanced
				? new ExpertAssistantAdvancedFormDirector(fittingController)
				: new ExpertAssistantStandardFormDirector(fittingController);
		}

		/// <summary>
		/// Per-side factory for the indicators composite; it looks only at the instrument on the
		/// given side, so with mismatched ears each side may get a different implementation.
		/// </summary>
		FittingScreenDirector CreateIndicatorsDirector(InspireFittingController fittingController, Side side)
		{
			IAudiologyInstrument instrument = Model.FittingDataManager.GetInstrument(side).Instrument;
			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralFeatures))
			{				
				return new Directors.Wpf.IndicatorsPanelDirector(fittingController);
			}
			else
			{
				return new Directors.IndicatorsPanelDirector(fittingController);
			}
		}

        FittingScreenDirector CreateWpfFeaturesDirector(InspireFittingController fittingController, Side side)
        {
            IAudiologyInstrument instrument = Model.FittingDataManager.GetInstrument(side).Instrument;
            
            // Any one of these three features on this side's instrument selects the newer screens;
            // otherwise the older features panel is used.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InputLevelControlsAndTone) ||
                instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedFBC) ||
                instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SoundRelaxingTone))
            {
				// The model-level AcousticAnalyzer feature then picks between the analyzer and
				// noise control directors.
				return Model.SupportsFeature(FittingFeatures.AcousticAnalyzer)
                   ? new AcousticAnalyzerDirector(fittingController) as FittingScreenDirector
                   : new NoiseControlDirector(fittingController);
            }
            else
            {
                return new FeaturesPanelDirector(fittingController);
            }
        }

        FittingScreenDirector CreateFittingSummaryDirector(InspireFittingController fittingController, Side side)
        {
            IAudiologyInstrument instrument = Model.FittingDataManager.GetInstrument(side).Instrument;
            // Instruments without SpeechBasedCompression get a generic unsupported screen carrying
            // the fitting summary title.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpeechBasedCompression))
            {
                return new FittingSummaryDirector(fittingController);
            }
            else
            {
                return new UnsupportedFeatureDirector(fittingController, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummary));
            }
        }

		FittingScreenDirector CreateAccessoriesDirector(InspireFittingController fittingController, Side side)
		{
			IAudiologyInstrument instrument = Model.FittingDataManager.GetInstrument(side).Instrument;
			// AccessorySlots support on this side selects the slot-based accessory screen;
			// otherwise the wireless configuration screen is used.
			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessorySlots))
			{
				return new SlotBasedAccessoriesDirector(fittingController);
			}
			else
			{
				return new WirelessConfigurationAccessoriesDirector(fittingController);
			}
		}

		FittingDirector CreateDataLoggingEnvironmentalDetectionPanelDirector(InspireFittingController fittingController, Side side)
		{
			IAudiologyInstrument instrument = Model.FittingDataManager.GetInstrument(side).Instrument;
			// Returns the same director type for either side.
			return new DataLoggingEnvironmentalDetectionPanelDirector(fittingController);
		}		

		/// <summary>
		/// Returns a delegate instead of a value, so the check reads the left and right instruments
		/// each time the composite calls it, not once at view construction. True when both sides
		/// support the feature or both lack it.
		/// </summary>
		Func<bool> IsBinauralFeatureSupportIdentical(AudiologyFeature feature)
		{
			return () =>
			{
				return Model.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature) ==
						Model.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature);
			};
		}

		/// <summary>
		/// True when at least one of the two features is supported alike on both sides.
		/// </summary>
		Func<bool> IsEitherBinauralFeatureSupportIdentical(AudiologyFeature feature1, AudiologyFeature feature2)
		{
			return () =>
			{
				return (Model.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature1) == Model.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature1) ||
						Model.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature2) == Model.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature2));
			};
		}

		/// <summary>
		/// Stricter than the either-variant: both features must match across sides. Example: left
		/// supports f1 but not f2, right supports both; f1 matches and f2 does not, so this returns
		/// false while the either-variant returns true.
		/// </summary>
		Func<bool> AreBothBinauralFeatureSupportIdentical(AudiologyFeature feature1, AudiologyFeature feature2)
		{
			return () =>
			{
				return (Model.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature1) == Model.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature1) &&
						Model.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature2) == Model.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(feature2));
			};
		}

		FittingDirector CreateDataLogCircuitsIncompatibleDirector(InspireFittingController fittingController, string title)
		{
			return new DataLogBinauralCircuitsIncompatibleDirector(fittingController, title);
		}

		FittingDirector CreateCircuitsIncompatibleDirector(InspireFittingController fittingController, string title)
		{
			// False marks the placeholder screen as unsupported.
			return new BinauralCircuitsIncompatibleDirector(fittingController, title, false);
		}

		FittingDirector CreateCiruitsIncompatibleDirectorSupported(InspireFittingController fittingController, string title)
		{
			// Only the WpfFeatures composite uses this true variant.
			return new BinauralCircuitsIncompatibleDirector(fittingController, title, true);
		}

		public void Show(IView oldView)
		{
			// The formula control is made visible for both values of the second flag.
			InspireView.ToolbarVM.SetFittingFormulaVisible(true, false);
			InspireView.ToolbarVM.SetFittingFormulaVisible(true, true);
			InspireView.ToolbarVM.SetUndoRedoVisibile(true);
			// Cloud save shows for an asynchronous cloud fitting, or for a live fitting that has a
			// custom memory loaded into any instrument.
			InspireView.ToolbarVM.SetCloudSaveVisible(Director.State.IsAsynchronousCloudFitting || 
				(Director.State.IsThereALiveFitting && Director.State.IsCustomMemoryLoadedIntoAnyInstrument));

			// Coming from a view whose director has the same non-Other type, a plain Show is
			// enough; otherwise the director is shown completely.
			if (IsCompatibleFittingDirectorView(oldView))
			{
				_Director.Show();
			}
			else
			{
				_Director.ShowCompletely();
				// Benchmarks are only started on a complete show.
				if (BenchmarkController.CheckRunBenchmarks())
				{
					// Programmer handle is read now and captured by the queued action.
					string programmer = Director.Controller.CommServices.GetCommMgr().ProgrammerHandle;

					var action = new System.Action(() =>
						 {
							 BenchmarkController.OnQuickFitLoaded(programmer);
						 });

					// Queued at Loaded priority so the benchmark callback runs after pending
					// dispatcher work of higher priority, such as rendering of the newly shown
					// screen, rather than inside this call.
					Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, action);
				}
			}
		}

		public void Hide(IView newView)
		{
			InspireView.ToolbarVM.SetFittingFormulaVisible(false, false);
			InspireView.ToolbarVM.SetUndoRedoVisibile(false);
			InspireView.ToolbarVM.SetCloudSaveVisible(false);
			// Leaving the audiometer runs its leave logic only when the next view is a fitting or
			// counseling tools view; other destinations skip it.
			if (ViewType == FittingViewType.Audiometer)
			{
				if (newView is IFittingView || newView is ICounselingToolsView)
				{
					(Controller as InspireFittingController).DoAudiometerScreenLeaveLogic();
				}
			}

			// Mirrors Show: a light hide when the next view uses a director of the same non-Other
			// type, a complete hide otherwise.
			if (IsCompatibleFittingDirectorView(newView))
			{
				_Director.Hide();
			}
			else
			{
				_Director.HideCompletely();
			}
		}

		public override void Dispose()
		{
			// Director is disposed before the base view.
			_Director.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// False for null or non-FittingDirectorView views and whenever this director's type is
		/// Other, so two Other directors never count as compatible even though their types are
		/// equal.
		/// </summary>
		bool IsCompatibleFittingDirectorView(IView view)
		{
			var fittingDirectorView = view as FittingDirectorView;
			if (fittingDirectorView == null)
				return false;

			// Reads the other instance's private field directly, which C# allows within the same
			// class.
			var viewDirector = fittingDirectorView._Director;
			return ((_Director.FittingDirectorType != FittingDirectorType.Other) &&
				(viewDirector != null) &&
				(_Director.FittingDirectorType == viewDirector.FittingDirectorType));
		}

		public override bool IsViewType(object type)
		{
			// The is check guards the unboxing cast, so a value of another type returns false
			// instead of throwing.
			return ((type is FittingViewType) && (ViewType == (FittingViewType)type));
		}

		public override bool SupportsFeature(FittingFeatures feature)
		{
			// Feature support is answered by the director, not by the view.
			return this._Director.IsFeatureAvailable(feature);
		}

        /// <summary>
        /// Placeholder screen used by the composites when the two sides differ: it always reports
        /// incompatible circuits and shows the title it was given.
        /// </summary>
        class BinauralCircuitsIncompatibleDirector : Directors.NonGraphFittingScreenDirector
        {
            string _Title;
            bool _isScreenSupported;

            public BinauralCircuitsIncompatibleDirector(InspireFittingController fittingController, string title, bool isScreenSupported)
                : base(fittingController)
            {
                _Title = title;
                _isScreenSupported = isScreenSupported;
            }

            protected override bool AreCircuitsIncompatible()
            {
                return true;
            }


            protected override string GetTitle()
            {
                return _Title;
            }


            /// <summary>
            /// Comes from the factory that created it: true only from
            /// CreateCiruitsIncompatibleDirectorSupported.
            /// </summary>
            public override bool IsScreenSupported
            {
                get { return _isScreenSupported; }
            }
        }

        /// <summary>
        /// Data logging placeholder: reports the sides as not identical and the screen as
        /// unsupported, and supplies an empty content panel.
        /// </summary>
        class DataLogBinauralCircuitsIncompatibleDirector : DataLoggingDirector
        {
            public DataLogBinauralCircuitsIncompatibleDirector(InspireFittingController fittingController, string title)
                : base(fittingController)
            {

            }

            public override bool IsBinauralFeatureSupportIdentical
            {
                get { return false; }
            }

            protected override ContentControl CreateContentPanel()
            {
                return new ContentControl();
            }

            public override bool IsScreenSupported
            {
                get { return false; }
            }
        }



	}
}
