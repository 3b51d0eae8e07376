/*
 * Shows a left and a right graph for the advanced real-ear feature, each a Windows Forms graph
 * control wrapped in a WPF host, and attaches a chain of decorators to each. The constructor
 * builds the graphs, the shared main decorator and one base decorator per side; sides outside the
 * view model's FeatureSupportedSide get only the bare base template. Show switches each supported
 * side to its star-normal memory, sets the default display mode, decorates and subscribes to
 * events; Hide unsubscribes, undecorates and puts back the memory index saved by Show. Two flags,
 * _IsShowing and _AdvancedRealEarCommandInProgress, decide which speech decorators are drawn and
 * whether the base decorators are enabled. Dispose releases the visibility managers and both
 * hosts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms.Integration;
using InspireStringEnums;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    internal class AdvancedRealEarGraphDirector : Director, IDisposable
    {
        #region Fields

        private readonly InspireFittingController _Controller;
        private readonly AdvancedRealEarViewModel _AdvancedRealEarViewModel;
        private readonly AdvancedRealEarServicesProvider _AdvancedRealEarServicesProvider;
        private readonly MainAdvancedRealEarGraphDecorator _MainDecorator;
        private readonly MainGraphControl _LeftGraph;
        private readonly MainGraphControl _RightGraph;
        /// <summary>
        /// Filled once in the constructor for every side of BinauralSingleSideIterator, and Show,
        /// Hide and RefreshDecoratorEnabledStatus index it over those same sides, so each lookup
        /// finds its key.
        /// </summary>
        private Dictionary<Side, GraphDecoratorBase> _BaseDecorators = new Dictionary<Side, GraphDecoratorBase>();
        /// <summary>
        /// Only feature-supported sides add an entry here, and these decorators are switched on and
        /// off by ResyncDecorators apart from their base decorator.
        /// </summary>
        private List<SpeechBananaGraphDecorator> _SpeechSpectrumDecorators = new List<SpeechBananaGraphDecorator>();
        /// <summary>
        /// Collected while the decorators are built so that Dispose can dispose every threshold,
        /// target curve, target region and response visibility manager.
        /// </summary>
        private List<CurvesVisibilityManager> _VisibilityManagers = new List<CurvesVisibilityManager>();
        private WindowsFormsHost _LeftGraphHost;
        private WindowsFormsHost _RightGraphHost;
        /// <summary>
        /// Read from the model's CurrentMemoryIndex in Show, before the sides are moved to
        /// star-normal, and applied to each supported side in Hide; one value is used for both
        /// sides, not one per side.
        /// </summary>
        private int _CurrentMemoryIndexOnShow;
        /// <summary>
        /// True only between Show and Hide; ResyncDecorators keeps the speech decorators
        /// undecorated while this is false.
        /// </summary>
        private bool _IsShowing;
        /// <summary>
        /// Set by FeatureCommandInitiated and cleared by FeatureCommandCompleted; while it is true,
        /// both base decorators are disabled whatever the current side is.
        /// </summary>
        private bool _AdvancedRealEarCommandInProgress;
        
        #endregion

        #region CONSTRUCTOR

        public AdvancedRealEarGraphDirector(InspireFittingController controller, AdvancedRealEarViewModel advancedRealEarViewModel,
            AdvancedRealEarServicesProvider advancedRealEarServicesProvider)
            {
            _Controller = controller;
            _AdvancedRealEarViewModel = advancedRealEarViewModel;
            _AdvancedRealEarServicesProvider = advancedRealEarServicesProvider;
            _LeftGraph = new MainGraphControl(15, 4, 4, 19, 4)
            {
            };
            _RightGraph = new MainGraphControl(15, 4, 4, 19, 4)
            {
            };
            // Must be created before the loop below, because CreateDecorator hands this
            // decorator's AdvancedRealEarAutoCenterProvider to every response decorator.
            _MainDecorator = new MainAdvancedRealEarGraphDecorator(controller, _LeftGraph, _RightGraph);
            // These hosts are what GetGraphHost gives out for the view to place, and Dispose
            // disposes them.
            _LeftGraphHost = new NoFlickerWindowsFormsHost();
            _LeftGraphHost.Child = _LeftGraph;
            _RightGraphHost = new NoFlickerWindowsFormsHost();
            _RightGraphHost.Child = _RightGraph;

            foreach (Side side in SideHelper.BinauralSingleSideIterator)
                {
                _BaseDecorators.Add(side, CreateDecorator(side));
                }
            }

        #endregion CONSTRUCTOR

        #region METHODS

        public override void Show()
            {
            base.Show();
            _IsShowing = true;
            // Saved before the loop below changes the memories, so Hide can put the model back on
            // the memory that was current before Show.
            _CurrentMemoryIndexOnShow = _Controller.Model.CurrentMemoryIndex;
            foreach (Side side in new SideHelper(_AdvancedRealEarViewModel.FeatureSupportedSide).SingleSideIterator)
                {
                // Set to Star-Normal.
                SideContext context = _Controller.Model.GetSideContext(side);
                // Sides without a valid context keep their memory and are likewise skipped when
                // Hide restores it.
                if (context.IsValidContext)
                    {
                    context.SetCurrentMemory(context.Instrument.FindStarNormalMemoryIndex());
                    }
                }
          
           
            // Set the desired graph mode.
            _Controller.GraphDisplayModeMediator.SetDefaultDisplayMode(new GraphDisplayModeChange(
                InputStimulus.Soft, GraphDisplayType.FrequencyOutput, false, Coupler.ReferenceEar, null, null));

            // The main decorator goes first, then both base decorators; enabling and the speech
            // resync come after, so they act on decorators that are already in place.
            this._MainDecorator.Decorate();
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
                {
                this._BaseDecorators[side].Decorate(true);
                }
            RefreshDecoratorEnabledStatus();
            // Runs after _IsShowing was set above; earlier, it would undecorate the speech
            // decorators even with UnaidedSpeech selected.
            this.ResyncDecorators();
            this._AdvancedRealEarViewModel.DisplayOptionProperties.UnaidedSpeech.PropertyChanged += HostSpeechSpectrumDP_PropertyChanged;
            this._Controller.Model.SideChanged += Model_SideChanged;
            this.AdvancedRealEarCommandExecutor.FeatureCommandInitiated += AdvancedRealEarCommandExecutor_FeatureCommandInitiated;
            this.AdvancedRealEarCommandExecutor.FeatureCommandCompleted += AdvancedRealEarCommandExecutor_FeatureCommandCompleted;
            }

        public override void Hide()
            {
            base.Hide();
            // Events are unhooked before undecorating, so no handler runs against decorators that
            // are being removed.
            this._IsShowing = false;
            this._AdvancedRealEarViewModel.DisplayOptionProperties.UnaidedSpeech.PropertyChanged -= HostSpeechSpectrumDP_PropertyChanged;
            this._Controller.Model.SideChanged -= Model_SideChanged;
            this.AdvancedRealEarCommandExecutor.FeatureCommandInitiated -= AdvancedRealEarCommandExecutor_FeatureCommandInitiated;
            this.AdvancedRealEarCommandExecutor.FeatureCommandCompleted -= AdvancedRealEarCommandExecutor_FeatureCommandCompleted;
            this._MainDecorator.UnDecorate();
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
                {
                this._BaseDecorators[side].UnDecorate(true);
                }
            // Uses the same FeatureSupportedSide as Show, so only the sides moved to star-normal
            // are moved back.
            foreach (Side side in new SideHelper(_AdvancedRealEarViewModel.FeatureSupportedSide).SingleSideIterator)
                {
                    SideContext context = _Controller.Model.GetSideContext(side);
                    if (context.IsValidContext)
                    {
                        context.SetCurrentMemory(this._CurrentMemoryIndexOnShow);
                    }
                }
            }

        private IFeatureCommandExecutor AdvancedRealEarCommandExecutor
            {
            get
                {
                // Resolved through the model on every access instead of being stored.
                return _Controller.Model.FittingDataManager.AdvancedRealEarMeasurementManager.AdvancedRealEarCommandExecutor;
                }
            }

        private void RefreshDecoratorEnabledStatus()
            {
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
                {
                // Example: with the current side including only Left and no command running, Left
                // is enabled and Right disabled; once a command starts, both are disabled.
                bool shouldEnable = _Controller.Model.CurrentSide.IsSideIncluded(side) && !this._AdvancedRealEarCommandInProgress;
                this._BaseDecorators[side].Enable(shouldEnable, true);
                }
            }

        private MainGraphControl GetGraphControl(Side side)
            {
            // Every value other than Side.Left maps to the right graph.
            return Side.Left == side ? _LeftGraph : _RightGraph;
            }

        public WindowsFormsHost GetGraphHost(Side side)
            {
            return Side.Left == side ? _LeftGraphHost : _RightGraphHost;
            }

        /// <summary>
        /// Builds a composite: a base template, then threshold, current-setting string, speech,
        /// target curve with regions, response and watermark decorators added in that order;
        /// unsupported sides return the bare template. The braced blocks only scope each
        /// decorator's local variable.
        /// </summary>
        private GraphDecoratorBase CreateDecorator(Side side)
            {
            IGraphingData graphingData = (side == Side.Left) ? _Controller.LeftGraphingData : _Controller.RightGraphingData;
            MainGraphControl graphControl = GetGraphControl(side);

            // Create the "base Template" for this graph.
            var decorator = new GraphDecoratorBase(graphingData, side, graphControl);

            if (!_AdvancedRealEarViewModel.FeatureSupportedSide.IsSideIncluded(side))
                {
                // This graph's side does not support the feature - don't decorate more than the base template.
                return decorator;
                }

            // Add the Threshold curve/markers.
            {
            var thresholdDecorator = new ThresholdDecorator(graphingData, side, graphControl);
            // Each custom visibility manager gets the view model so the curves follow its display
            // options, and it is kept in _VisibilityManagers for disposal.
            thresholdDecorator.CustomCurvesVisibilityManager = new AREThresholdCurvesVisibilityManager(thresholdDecorator, this._AdvancedRealEarViewModel);
            _VisibilityManagers.Add(thresholdDecorator.CustomCurvesVisibilityManager);
            decorator.AddDecorator(thresholdDecorator);
            }

            // Add the CurrentSettingStringDecorator
            {
            var currentDecorator = new CurrentSettingStringDecorator(graphingData, side, graphControl);
            // Hides the current-settings text on these graphs.
            currentDecorator.AllowShowCurrentSettings = false;
            decorator.AddDecorator(currentDecorator);
            }
            
            // Add the speech in a noisy environment graph
            {
                var speechBananaDecorator = new SpeechBananaGraphDecorator(
                        graphingData,
                        side,
                        graphControl,
                        SpeechBananaDisplayMode.AddToTitleLine)
                    {
                        LegendText = UITranslator.GetString(InspireStringKeys.MeasureRealEar_SpeechNoisyEnvironment)
                    };
                    
            // Kept in the list so ResyncDecorators can add or remove it as UnaidedSpeech is
            // selected or cleared.
            this._SpeechSpectrumDecorators.Add(speechBananaDecorator);
            decorator.AddDecorator(speechBananaDecorator);
            }

            // Add the Target Curve and regions.
            {
            TargetCurveWithRegionDecorator targetCurveAndRegionDecorator = new TargetCurveWithRegionDecorator(graphingData,
                side,
                graphControl,
                12.0,
                18.0);

            targetCurveAndRegionDecorator.CustomCurvesVisibilityManager = new ARETargetCurvesVisibilityManager(targetCurveAndRegionDecorator, this._AdvancedRealEarViewModel);
            _VisibilityManagers.Add(targetCurveAndRegionDecorator.CustomCurvesVisibilityManager);
            // Target regions also get the side's graphing data, unlike the other visibility
            // managers.
            targetCurveAndRegionDecorator.CustomRegionsVisibilityManager = new ARETargetRegionsVisibilityManager(targetCurveAndRegionDecorator, this._AdvancedRealEarViewModel, graphingData);
            _VisibilityManagers.Add(targetCurveAndRegionDecorator.CustomRegionsVisibilityManager);
            decorator.AddDecorator(targetCurveAndRegionDecorator);
            }

            // Add the Response Curve.
            {
            AdvancedRealEarCurveDecorator responseDecorator = new AdvancedRealEarCurveDecorator(graphingData, 
                side, 
                graphControl,
                this._MainDecorator.AdvancedRealEarAutoCenterProvider);

            responseDecorator.CustomCurvesVisibilityManager = new AREResponseCurvesVisibilityManager(responseDecorator, this._AdvancedRealEarViewModel);
            _VisibilityManagers.Add(responseDecorator.CustomCurvesVisibilityManager);
            decorator.AddDecorator(responseDecorator);
            }

            //Add Watermark decorator.
            {
            AdvancedRealEarWatermarkDecorator watermarkDecorator = new AdvancedRealEarWatermarkDecorator(graphingData, side, graphControl, _AdvancedRealEarServicesProvider);
            // The small font is used only in the AutoPath container, the same case that moves the
            // Y-axis label below.
            watermarkDecorator.UseSmallFont = this._AdvancedRealEarViewModel.AREContainerType == AdvancedRealEarViewModel.AdvancedRealEarContainerType.AutoPath;
            decorator.AddDecorator(watermarkDecorator);
            }

            if (this._AdvancedRealEarViewModel.AREContainerType == AdvancedRealEarViewModel.AdvancedRealEarContainerType.AutoPath)
                {
                // Move the Y-axis text to the far edge to allow space for the middle controls.
            graphControl.YAxis.Label.Alignment = System.Drawing.StringAlignment.Far;
                }
 
            return decorator;
            }

        private void ResyncDecorators()
            {
            foreach (var specDecorator in this._SpeechSpectrumDecorators)
                {
                // Decorates only when UnaidedSpeech is selected and the director is showing;
                // example: selected but hidden gives UnDecorate, and so does showing but not
                // selected.
                if (this._AdvancedRealEarViewModel.DisplayOptionProperties.UnaidedSpeech.IsSelected
                    && this._IsShowing)
                    {
                    specDecorator.Decorate(true);
                    }
                else
                    {
                    specDecorator.UnDecorate(true);
                    }
                }
            }

        /// <summary>
        /// Reacts to every property change of UnaidedSpeech without checking the property name,
        /// re-evaluating all speech decorators each time.
        /// </summary>
        private void HostSpeechSpectrumDP_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
            this.ResyncDecorators();
            }

        private void AdvancedRealEarCommandExecutor_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
            {
            this._AdvancedRealEarCommandInProgress = false;
            RefreshDecoratorEnabledStatus();
            }

        private void AdvancedRealEarCommandExecutor_FeatureCommandInitiated(object sender, SideEventArgs e)
            {
            this._AdvancedRealEarCommandInProgress = true;
            RefreshDecoratorEnabledStatus();
            }

        /// <summary>
        /// Refresh the "disabelness" of the decorators when the side changes
        /// </summary>
        private void Model_SideChanged(object sender, EventArgs e)
            {
            RefreshDecoratorEnabledStatus();
            }
            
        public void Dispose()
            {
            // Visibility managers are disposed and the list cleared before the hosts are released.
            foreach (CurvesVisibilityManager visibilityManager in _VisibilityManagers)
                {
                visibilityManager.Dispose();
                }
            _VisibilityManagers.Clear();
                        
            this._LeftGraphHost.Dispose();
            this._LeftGraphHost = null;
            this._RightGraphHost.Dispose();
            this._RightGraphHost = null;
            }
            
        #endregion METHODS
        }
    }
