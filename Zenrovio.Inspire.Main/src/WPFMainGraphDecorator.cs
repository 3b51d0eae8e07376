/*
 * Builds and runs the WPF upper graph area of the fitting screen: one shared upper-graphs view
 * model and, for each side the fitting includes, a graph view model, a side grid and the graph
 * controls placed in that grid. The constructor and every instrument change run the same rebuild.
 * The rebuild resolves view models from MEF child containers created by the controller, links the
 * two sides and shows again whichever graph type was last requested. Decorate and UnDecorate
 * switch the view models' activity, the view's data context and its visibility. Adjustment
 * decorators made by the factory methods are kept in a list, so rebuilds and highlight calls reach
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Inspire.FittingViews.WPF.UpperGraphs;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.Patterns;
using Rectangle = System.Drawing.Rectangle;
using IAudiometerManager = Zenrovio.Inspire.Framework.Communications.IAudiometerManager;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Also serves as the current-graph-type provider for both side view models: the rebuild gives
    /// each new side view model a reference to this object, so it can query which graph type is
    /// shown.
    /// </summary>
    public class WPFMainGraphDecorator : FittingDecoratorBase, IMainGraphDecorator, ICurrentGraphTypeProvider
    {
        /// <summary>
        /// Replaced by a new instance on every rebuild, so any holder of an older reference must
        /// read it again after UpdateOnInstrumentChanged.
        /// </summary>
        public UpperGraphsViewModel UpperGraphsViewModel { get; private set; } // Shared by both graphs

        /// <summary>
        /// Returned by Content. Wrapping the view keeps the same outer object in place for the host
        /// while the view's graphs and data context change underneath.
        /// </summary>
        private ContentControl _UpperGraphsViewContainer;
        private UpperGraphsView _UpperGraphsView = null;
        /// <summary>
        /// Child container that supplied UpperGraphsViewModel. Dispose and
        /// UpdateOnInstrumentChanged dispose it. The per-side containers in the rebuild are
        /// disposed as soon as their view model is resolved.
        /// </summary>
        private CompositionContainer _Container = null;

        /// <summary>
        /// Per-side memory-button override. Null means no override; a value forces
        /// EnableMemoryButtons to use it in place of the requested state.
        /// </summary>
        private readonly GenericPair<bool?> _OverrideEnabledState = new GenericPair<bool?>(null, null);

        private FittingGraphViewModel _rightGraphViewModel = null;
        private FittingGraphViewModel _leftGraphViewModel = null;

        /// <summary>
        /// Each side grid holds every graph control for that side, stacked, and only one is visible
        /// at a time. In a CROS fitting the unsupported side's grid may hold just a watermark
        /// graph.
        /// </summary>
        private Grid _rightGraphContainer = null;
        private Grid _leftGraphContainer = null;

        private FittingGraph _rightGraph = null;
        private FittingGraph _leftGraph = null;

        /// <summary>
        /// The frequency translation, verify-comfort, tinnitus and audiometer graphs are created
        /// lazily by ShowGraphsBasedOnCurrentViewType. The rebuild sets them back to null, so they
        /// are made again inside the new grids on their next use.
        /// </summary>
        private FrequencyTranslationFittingGraph _rightFrequencyTranslationGraph;
        private FrequencyTranslationFittingGraph _leftFrequencyTranslationGraph;

        private VerifyComfortFittingGraph _rightVerifyComfortFittingGraph;
        private VerifyComfortFittingGraph _leftVerifyComfortFittingGraph;

        private TinnitusFittingGraph _rightTinnitusFittingGraph;
        private TinnitusFittingGraph _leftTinnitusFittingGraph;

        private AudiometerFittingGraph _rightAudiometerFittingGraph;
        private AudiometerFittingGraph _leftAudiometerFittingGraph;

        /// <summary>
        /// Guards Decorate and UnDecorate so that repeated calls do nothing until the opposite call
        /// has run.
        /// </summary>
        private bool _IsDecorated;
        /// <summary>
        /// The type being shown. The previous type is kept only so that the next switch knows which
        /// control to hide on each side.
        /// </summary>
        private FittingGraphType _fittingGraphType;
        private FittingGraphType _previousFittingGraphType;

        /// <summary>
        /// Every decorator built by the factory methods below. UpdateOnInstrumentChanged hands them
        /// the new side view models, and the multicurve highlight calls are forwarded to those
        /// currently decorated.
        /// </summary>
        private List<WpfPanelAdjustmentDecoratorBase> _adjustmentDecorators = new List<WpfPanelAdjustmentDecoratorBase>();

        public WPFMainGraphDecorator(InspireFittingController controller)
            : base(controller)
        {
            // NaN width and height leave the size to WPF layout, so the view fills its container.
            // The view stays hidden until Decorate makes it visible.
            _UpperGraphsView = new UpperGraphsView(true)
            {
                Width = double.NaN,
                Height = double.NaN,
                Visibility = Visibility.Hidden
            };

            _UpperGraphsViewContainer = new ContentControl
            {
                Content = _UpperGraphsView
            };

            // Builds the graphs before the first Decorate, which needs UpperGraphsViewModel to
            // exist.
            CreateGraphsAndViewModels();
        }

        private void CreateGraphsAndViewModels()
        {
            // Drops every graph reference first so the lazily created controls are built again for
            // the new view models. Each old side view model also loses its provider link to this
            // object before it is released.
            _leftGraph = null;
            _leftFrequencyTranslationGraph = null;
            _leftVerifyComfortFittingGraph = null;
            _leftTinnitusFittingGraph = null;
            _leftAudiometerFittingGraph = null;
            _leftGraphContainer = null;

            if (_leftGraphViewModel != null)
            {
                _leftGraphViewModel.CurrentGraphTypeProvider = null;
            }

            _leftGraphViewModel = null;

            _rightGraph = null;
            _rightFrequencyTranslationGraph = null;
            _rightVerifyComfortFittingGraph = null;
            _rightTinnitusFittingGraph = null;
            _rightAudiometerFittingGraph = null;
            _rightGraphContainer = null;

            if (_rightGraphViewModel != null)
            {
                _rightGraphViewModel.CurrentGraphTypeProvider = null;
            }

            _rightGraphViewModel = null;

            // Clears the legend objects held for graphs that are no longer loaded, before the old
            // graphs are replaced.
            LegendHelper.ClearUnloadedGraphLegendObjects();

            // A new child container on every rebuild, so UpperGraphsViewModel is a fresh instance
            // rather than the one from the previous instrument.
            _Container = Controller.CreateFittingChildContainer();
            UpperGraphsViewModel = _Container.GetExportedValue<UpperGraphsViewModel>();

            // Left-only fitting with a right-side CROS transmitter: the right grid gets just a
            // watermark graph for the right side. The left-side block further down handles the
            // mirrored case.
            if (State.SupportedSide == Side.Left && State.CrosTransmitterSide == Side.Right)
            {
                CrosWatermarkGraph crosWatermarkGraph = new CrosWatermarkGraph();

                var crosWatermarkGraphViewModel = new CrosWatermarkGraphViewModel
                {
                    Side = Side.Right
                };

                crosWatermarkGraph.DataContext = crosWatermarkGraphViewModel;

                _rightGraphContainer = new Grid();
                _rightGraphContainer.Children.Add(crosWatermarkGraph);
            }


            if (State.SupportedSide.IsSideIncluded(Side.Right))
            {
                // Composing Side.Right into a throwaway child container makes the
                // FittingGraphViewModel it exports belong to that side. The using block disposes
                // the container right after resolution, while the view model itself is kept.
                using (var container = Controller.CreateFittingChildContainer())
                {
                    AttributedModelServices.ComposeExportedValue(container, Side.Right);
                    _rightGraphViewModel = container.GetExportedValue<FittingGraphViewModel>();
                    _rightGraphViewModel.CurrentGraphTypeProvider = this;
                }

                UpperGraphsViewModel.RightGraphViewModel = _rightGraphViewModel;

                _rightGraph = new FittingGraph
                {
                    Width = double.NaN,
                    Height = double.NaN,
                    DataContext = _rightGraphViewModel
                };

                // A new grid is made here, so a watermark grid set just above for this side would
                // be replaced by one holding the main fitting graph.
                _rightGraphContainer = new Grid();
                _rightGraphContainer.Children.Add(RightGraph);
            }

            if (State.SupportedSide == Side.Right && State.CrosTransmitterSide == Side.Left)
            {
                CrosWatermarkGraph crosWatermarkGraph = new CrosWatermarkGraph();

                var crosWatermarkGraphViewModel = new CrosWatermarkGraphViewModel
                {
                    Side = Side.Left
                };

                crosWatermarkGraph.DataContext = crosWatermarkGraphViewModel;

                _leftGraphContainer = new Grid();
                _leftGraphContainer.Children.Add(crosWatermarkGraph);
            }

            if (State.SupportedSide.IsSideIncluded(Side.Left))
            {
                using (var container = Controller.CreateFittingChildContainer())
                {
                    AttributedModelServices.ComposeExportedValue(container, Side.Left);
                    _leftGraphViewModel = container.GetExportedValue<FittingGraphViewModel>();
                    _leftGraphViewModel.CurrentGraphTypeProvider = this;
                }

                UpperGraphsViewModel.LeftGraphViewModel = _leftGraphViewModel;

                _leftGraph = new FittingGraph
                {
                    Width = double.NaN,
                    Height = double.NaN,
                    DataContext = _leftGraphViewModel
                };

                _leftGraphContainer = new Grid();
                _leftGraphContainer.Children.Add(LeftGraph);
            }

            // Either container may be null when a side is neither fitted nor shown as a CROS
            // watermark.
            _UpperGraphsView.RightGraph = RightGraphContainer;
            _UpperGraphsView.LeftGraph = LeftGraphContainer;

            // The two view models are cross-linked only when both sides exist. On a one-sided
            // fitting, OtherGraphViewModel keeps whatever value the view model was created with.
            if (_leftGraphViewModel != null && _rightGraphViewModel != null)
            {
                _rightGraphViewModel.OtherGraphViewModel = _leftGraphViewModel;
                _leftGraphViewModel.OtherGraphViewModel = _rightGraphViewModel;
            }

            //setup the graphs so that they will show the correct view type if it changed behind the scenes
            ShowGraphsBasedOnCurrentViewType(_fittingGraphType);
        }

        /// <summary>
        /// Detaches the side grids from the view before the composition container and the base
        /// decorator are released.
        /// </summary>
        public override void Dispose()
        {
            _UpperGraphsView.RightGraph = null;
            _UpperGraphsView.LeftGraph = null;

            if (_Container != null)
            {
                _Container.Dispose();
            }

            base.Dispose();
        }

        #region IMainGraphDecorator Members #################################################################

        public object Content { get { return _UpperGraphsViewContainer; } }

        /// <summary>
        /// Rebuilds everything for a new instrument while keeping the visible state. It captures
        /// the old upper view model and its active flag, deactivates, rebuilds, copies the
        /// user-facing settings back, hands the new side view models to every adjustment decorator,
        /// then restores the activity and rebinds the view.
        /// </summary>
        public void UpdateOnInstrumentChanged()
        {
            // The rebuild below creates another child container and assigns it to this field as
            // well.
            _Container.Dispose();
            _Container = Controller.CreateFittingChildContainer();

            var oldUpperGraphsViewModel = UpperGraphsViewModel;

            // Must be read before SetViewModelsActive(false) clears it, so the original state can
            // be restored at the end.
            bool isActive = UpperGraphsViewModel.IsActive;
            SetViewModelsActive(false);

            CreateGraphsAndViewModels();

            // restore all properties that have changed.

            UpperGraphsViewModel.RequiredMemoryButtonBottomOffset = oldUpperGraphsViewModel.RequiredMemoryButtonBottomOffset;
            // Copies the explicitly enabled memory-button side, so any sides enabled or disabled
            // by EnableMemoryButtons survive the rebuild.
            UpperGraphsViewModel.MemoryButtonsExplicitlyEnabledSide = oldUpperGraphsViewModel.MemoryButtonsExplicitlyEnabledSide;

            // Binaural support is carried over only when the old feature side was Both. Otherwise
            // the new view model keeps its default.
            if (oldUpperGraphsViewModel.FeatureSupportedSide == Side.Both)
            {
                UpperGraphsViewModel.SetIsBinauralSupported(oldUpperGraphsViewModel.IsBinauralSupported);
            }

            // The decorators were built with the old side view models and would otherwise keep
            // working on graphs that are no longer displayed.
            foreach (WpfPanelAdjustmentDecoratorBase adjuster in _adjustmentDecorators)
            {
                adjuster.UpdateViewModels(LeftGraphViewModel, RightGraphViewModel);
            }

            SetViewModelsActive(isActive);
            // Sets the data context even when the decorator is not decorated. UnDecorate is the
            // path that clears it.
            _UpperGraphsView.DataContext = UpperGraphsViewModel;
        }

        public void SetBinauralSelectEnabled(bool value)
        {
            // Binaural selection turns on only when the feature covers both sides. For example,
            // with FeatureSupportedSide Left and value true, false is passed.
            UpperGraphsViewModel.SetIsBinauralSupported(UpperGraphsViewModel.FeatureSupportedSide == Side.Both && value);
        }

        /// <summary>
        /// Set the mediator for the Tinnitus cues, or clear it by passing a null reference.
        /// </summary>
        /// <param name="mediator"></param>
        public void SetTinnitusCuesMediator(ITinnitusCuesMediator mediator)
        {
            if (RightGraphViewModel != null)
            {
                RightGraphViewModel.TinnitusCuesMediator = mediator;
            }

            if (LeftGraphViewModel != null)
            {
                LeftGraphViewModel.TinnitusCuesMediator = mediator;
            }
        }

        /// <summary>
        /// Set the mediator for the Music Tools cues, or clear it by passing a null reference.
        /// </summary>
        /// <param name="mediator"></param>
        public void SetMusicCuesMediator(IMusicCuesMediator mediator)
        {
            if (RightGraphViewModel != null)
            {
                RightGraphViewModel.MusicCuesMediator = mediator;
            }

            if (LeftGraphViewModel != null)
            {
                LeftGraphViewModel.MusicCuesMediator = mediator;
            }
        }

        public FittingGraphViewModel RightGraphViewModel { get { return _rightGraphViewModel; } }

        public FittingGraphViewModel LeftGraphViewModel { get { return _leftGraphViewModel; } }

        public Grid RightGraphContainer { get { return _rightGraphContainer; } }

        public Grid LeftGraphContainer { get { return _leftGraphContainer; } }

        public FittingGraph RightGraph { get { return _rightGraph; } }

        public FittingGraph LeftGraph { get { return _leftGraph; } }

        public FrequencyTranslationFittingGraph RightFrequencyTranslationGraph { get { return _rightFrequencyTranslationGraph; } }

        public FrequencyTranslationFittingGraph LeftFrequencyTranslationGraph { get { return _leftFrequencyTranslationGraph; } }

        public VerifyComfortFittingGraph RightVerifyComfortFittingGraph { get { return _rightVerifyComfortFittingGraph; } }

        public VerifyComfortFittingGraph LeftVerifyComfortFittingGraph { get { return _leftVerifyComfortFittingGraph; } }

        public TinnitusFittingGraph RightTinnitusFittingGraph { get { return _rightTinnitusFittingGraph; } }

        public TinnitusFittingGraph LeftTinnitusFittingGraph { get { return _leftTinnitusFittingGraph; } }

        public AudiometerFittingGraph RightAudiometerFittingGraph { get { return _rightAudiometerFittingGraph; } }

        public AudiometerFittingGraph LeftAudiometerFittingGraph { get { return _leftAudiometerFittingGraph; } }

        /// <summary>
        /// Writes straight into the shared upper view model, so the rebuild resets it to that
        /// instance's own value.
        /// </summary>
        public void SetBestFitTargetMatchVisible(bool value) { UpperGraphsViewModel.BestFitControlViewModel.IsDisplayed = value; }

        public void ChangeMemoryBalloonShowMode(Side side, bool onlyShowCurrentItem)
        {
            // The flag lives on the single memory view model shared by both sides, so every pass
            // of the loop writes the same value.
            foreach (Side singleSide in side.GetSingleSideIterator())
            {
                UpperGraphsViewModel.MemoryBarViewModel.MemoryStandardViewModel.IsShowingCurrentEnvironmentOnly = onlyShowCurrentItem;
            }
        }

        /// <summary>
        /// Overrides the Audilink memory absense on setting the enabled state of the
        /// memory buttons. If the doOverride parameter is true, then the when an
        /// ENABLE call is issued on this button, it won't do it. If the parameter
        /// is false, it will clear that override and work as normal.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="enabledState"></param>
        /// <param name="doOverride"></param>
        public void SetOverrideEnabledStateOfAllMemoryButtons(Side side, bool enabledState, bool doOverride)
        {
            // Each side in the argument is handled separately, so Side.Both stores the override
            // for left and right alike. When doOverride is false, null is stored, which clears the
            // override. For example, (Left, false, true) stores false for Left, and later enable
            // requests for Left are then treated as disables.
            foreach (Side singleSide in side.GetSingleSideIterator())
            {
                _OverrideEnabledState.SetValue(singleSide, doOverride ? enabledState : (bool?)null);
                EnableMemoryButtons(singleSide, enabledState);
            }
        }

        /// <summary>
        /// Go ahead and set the enabled state of all the memory buttons
        /// </summary>
        /// <param name="side"></param>
        /// <param name="enabledState"></param>
        public void SetEnableStateOfAllMemoryButtons(Side side, bool enabledState)
        {
            foreach (Side singleSide in side.GetSingleSideIterator())
            {
                EnableMemoryButtons(singleSide, enabledState);
            }
        }

        /// <summary>
        /// Adds the side to, or removes it from, the explicitly enabled side kept by the upper view
        /// model. It starts from the current value and changes only this side, so the other side's
        /// state is kept.
        /// </summary>
        private void EnableMemoryButtons(Side side, bool enable)
        {
            // override this enabled state if it has overridden
            if (_OverrideEnabledState.GetValue(side).HasValue)
            {
                // A stored override replaces the requested state, whatever the caller asked for.
                enable = _OverrideEnabledState.GetValue(side).Value;
            }

            var sh = new SideHelper(UpperGraphsViewModel.MemoryButtonsExplicitlyEnabledSide);


            if (enable && State != null)
            {
                // Even an enable request only adds the side once the instrument read for that side
                // reports all memories ready. Until then the side is removed.
                if (Controller.Model.IsInstrumentReadComplete(side, rc => rc.AreAllMemoriesReady))
                {
                    sh.Add(side);
                }
                else
                {
                    sh.Remove(side);
                }
            }
            else
            {
                // A disable request, including one forced by an override, or a missing State
                // always removes the side.
                sh.Remove(side);
            }

            UpperGraphsViewModel.MemoryButtonsExplicitlyEnabledSide = sh.Side;
        }

        public void ExplicitlyDisableAutoStreamMemoryButton(bool disable)
        {
            UpperGraphsViewModel.IsAutoStreamingMemoryButtonExplicitlyDisabled = disable;
        }
        public void ExplicitlyDisableCustomMemoryButton(bool disable)
        {
            UpperGraphsViewModel.IsCustomMemoryButtonExplicitlyDisabled = disable;
        }
        #endregion

        #region IDecorator Members #################################################################

        /// <summary>
        /// The order matters: view models are activated before they become the data context, and
        /// the view is shown only after it is bound.
        /// </summary>
        public override void Decorate()
        {
            if (_IsDecorated)
            {
                return;
            }

            _IsDecorated = true;

            SetViewModelsActive(true);
            _UpperGraphsView.DataContext = UpperGraphsViewModel;
            _UpperGraphsView.Visibility = Visibility.Visible;

            base.Decorate();
        }

        /// <summary>
        /// The reverse order of Decorate: hide first, unbind, then deactivate the view models.
        /// </summary>
        public override void UnDecorate()
        {
            if (!_IsDecorated)
            {
                return;
            }

            _IsDecorated = false;

            _UpperGraphsView.Visibility = Visibility.Hidden;
            _UpperGraphsView.DataContext = null;
            SetViewModelsActive(false);

            base.UnDecorate();
        }

        /// <summary>
        /// The director supplies the feature side for both SupportedSide and FeatureSupportedSide.
        /// FeatureSupportedSide must be set before SetBinauralSelectEnabled, which reads it.
        /// </summary>
        protected override void OnDirectorChanged()
        {
            base.OnDirectorChanged();

            UpperGraphsViewModel.SupportedSide = BaseDirector.FeatureSupportedSide;

            UpperGraphsViewModel.FeatureSupportedSide = BaseDirector.FeatureSupportedSide;
            SetBinauralSelectEnabled(BaseDirector.BinauralSupported);
        }

        #endregion

        #region Graph light up methods below

        /// <summary>
        ///  Gets the current view that the graph is displaying as given to it by the tab container.
        /// </summary>
        /// <returns></returns>
        public FittingGraphType GetCurrentlyDisplayedGraphType()
        {
            // The side view models query this through their provider reference. It returns the
            // type most recently passed to ShowGraphsBasedOnCurrentViewType.
            return _fittingGraphType;
        }

        /// <summary>
        /// Changes the different view options that the main graph can display based on the fitting graph type given.
        /// </summary>
        /// <param name="graphType">Graph type that should be diplayed.</param>
        internal void ShowGraphsBasedOnCurrentViewType(FittingGraphType graphType)
        {
            // When both arguments are the same type, as in the rebuild, the control is hidden
            // below and then shown again, and ends up visible.
            _previousFittingGraphType = _fittingGraphType;
            _fittingGraphType = graphType;

            // Derived from State every call, so a side's grid and main graph are assumed to exist
            // whenever its flag is true.
            bool showRight = State.SupportedSide.IsSideIncluded(Side.Right);
            bool showLeft = State.SupportedSide.IsSideIncluded(Side.Left);

            // Hides only the control for the previous type. The other lazily created controls stay
            // hidden in the grid and are reused when their type is chosen again.
            if (showLeft)
            {
                switch (_previousFittingGraphType)
                {
                    case FittingGraphType.Graph:
                        LeftGraph.Visibility = Visibility.Hidden;
                        break;

                    case FittingGraphType.FrequencyAlteration:
                        if (LeftFrequencyTranslationGraph != null)
                        {
                            LeftFrequencyTranslationGraph.Visibility = Visibility.Hidden;
                        }
                        break;

                    case FittingGraphType.VerifyComfort:
                        if (LeftVerifyComfortFittingGraph != null)
                        {
                            LeftVerifyComfortFittingGraph.Visibility = Visibility.Hidden;
                        }
                        break;

                    case FittingGraphType.Tinnitus:
                        if (LeftTinnitusFittingGraph != null)
                        {
                            LeftTinnitusFittingGraph.Visibility = Visibility.Hidden;
                        }
                        break;

                    case FittingGraphType.Audiometer:
                        if (LeftAudiometerFittingGraph != null)
                        {
                            LeftAudiometerFittingGraph.Visibility = Visibility.Hidden;
                        }
                        break;
                }
            }

            if (showRight)
            {
                switch (_previousFittingGraphType)
                {
                    case FittingGraphType.Graph:
                        RightGraph.Visibility = Visibility.Hidden;
                        break;

                    case FittingGraphType.FrequencyAlteration:
                        if (RightFrequencyTranslationGraph != null)
                        {
                            RightFrequencyTranslationGraph.Visibility = Visibility.Hidden;
                        }
                        break;

                    case FittingGraphType.VerifyComfort:
                        if (RightVerifyComfortFittingGraph != null)
                        {
                            RightVerifyComfortFittingGraph.Visibility = Visibility.Hidden;
                        }
                        break;

                    case FittingGraphType.Tinnitus:
                        if (RightTinnitusFittingGraph != null)
                        {
                            RightTinnitusFittingGraph.Visibility = Visibility.Hidden;
                        }
                        break;

                    case FittingGraphType.Audiometer:
                        if (RightAudiometerFittingGraph != null)
                        {
                            RightAudiometerFittingGraph.Visibility = Visibility.Hidden;
                        }
                        break;
                }
            }

            // Shows the new type on each included side. Non-main controls are created on first use
            // and added to the side grid. Main, tinnitus and audiometer views also auto-center the
            // vertical axis; the frequency alteration and verify-comfort views do not.
            switch (graphType)
            {
                case FittingGraphType.Graph:
                    if (showLeft)
                    {
                        LeftGraph.Visibility = Visibility.Visible;
                        LeftGraphViewModel.VerticalAxisRange.PerformAutoCenter(true);
                    }

                    if (showRight)
                    {
                        RightGraph.Visibility = Visibility.Visible;
                        RightGraphViewModel.VerticalAxisRange.PerformAutoCenter(true);
                    }

                    break;

                case FittingGraphType.FrequencyAlteration:
                    if (showLeft)
                    {
                        // First use since the last rebuild. The control shares the side's main
                        // view model as its data context.
                        if (LeftFrequencyTranslationGraph == null)
                        {
                            _leftFrequencyTranslationGraph = new FrequencyTranslationFittingGraph
                            {
                                Width = double.NaN,
                                Height = double.NaN,
                                DataContext = _leftGraphViewModel
                            };

                            _leftGraphContainer.Children.Add(LeftFrequencyTranslationGraph);
                        }

                        LeftFrequencyTranslationGraph.Visibility = Visibility.Visible;
                    }

                    if (showRight)
                    {
                        if (RightFrequencyTranslationGraph == null)
                        {
                            _rightFrequencyTranslationGraph = new FrequencyTranslationFittingGraph
                            {
                                Width = double.NaN,
                                Height = double.NaN,
                                DataContext = _rightGraphViewModel
                            };

                            _rightGraphContainer.Children.Add(RightFrequencyTranslationGraph);
                        }

                        RightFrequencyTranslationGraph.Visibility = Visibility.Visible;
                    }

                    break;

                case FittingGraphType.VerifyComfort:
                    if (showLeft)
                    {
                        if (LeftVerifyComfortFittingGraph == null)
                        {
                            _leftVerifyComfortFittingGraph = new VerifyComfortFittingGraph
                            {
                                Width = double.NaN,
                                Height = double.NaN,
                                DataContext = _leftGraphViewModel
                            };

                            _leftGraphContainer.Children.Add(LeftVerifyComfortFittingGraph);
                        }

                        LeftVerifyComfortFittingGraph.Visibility = Visibility.Visible;
                    }

                    if (showRight)
                    {
                        if (RightVerifyComfortFittingGraph == null)
                        {
                            _rightVerifyComfortFittingGraph = new VerifyComfortFittingGraph
                            {
                                Width = double.NaN,
                                Height = double.NaN,
                                DataContext = _rightGraphViewModel
                            };

                            _rightGraphContainer.Children.Add(RightVerifyComfortFittingGraph);
                        }

                        RightVerifyComfortFittingGraph.Visibility = Visibility.Visible;
                    }

                    break;

                case FittingGraphType.Tinnitus:
                    if (showLeft)
                    {
                        if (LeftTinnitusFittingGraph == null)
                        {
                            // The tinnitus graph alone sets a top margin when it is created.
                            _leftTinnitusFittingGraph = new TinnitusFittingGraph
                            {
                                Width = double.NaN,
                                Height = double.NaN,
                                DataContext = _leftGraphViewModel,
                                TopMargin = 45
                            };

                            _leftGraphContainer.Children.Add(LeftTinnitusFittingGraph);
                        }

                        LeftTinnitusFittingGraph.Visibility = Visibility.Visible;
                        LeftGraphViewModel.VerticalAxisRange.PerformAutoCenter(true);
                    }

                    if (showRight)
                    {
                        if (RightTinnitusFittingGraph == null)
                        {
                            _rightTinnitusFittingGraph = new TinnitusFittingGraph
                            {
                                Width = double.NaN,
                                Height = double.NaN,
                                DataContext = _rightGraphViewModel,
                                TopMargin = 45
                            };

                            _rightGraphContainer.Children.Add(RightTinnitusFittingGraph);
                        }

                        RightTinnitusFittingGraph.Visibility = Visibility.Visible;
                        RightGraphViewModel.VerticalAxisRange.PerformAutoCenter(true);
                    }

                    break;

                case FittingGraphType.Audiometer:
                    if (showLeft)
                    {
                        if (LeftAudiometerFittingGraph == null)
                        {
                            _leftAudiometerFittingGraph = new AudiometerFittingGraph
                            {
                                Width = double.NaN,
                                Height = double.NaN,
                                DataContext = _leftGraphViewModel
                            };

                            _leftGraphContainer.Children.Add(LeftAudiometerFittingGraph);
                        }

                        LeftAudiometerFittingGraph.Visibility = Visibility.Visible;
                        LeftGraphViewModel.VerticalAxisRange.PerformAutoCenter(true);
                    }

                    if (showRight)
                    {
                        if (RightAudiometerFittingGraph == null)
                        {
                            _rightAudiometerFittingGraph = new AudiometerFittingGraph
                            {
                                Width = double.NaN,
                                Height = double.NaN,
                                DataContext = _rightGraphViewModel
                            };

                            _rightGraphContainer.Children.Add(RightAudiometerFittingGraph);
                        }

                        RightAudiometerFittingGraph.Visibility = Visibility.Visible;
                        RightGraphViewModel.VerticalAxisRange.PerformAutoCenter(true);
                    }

                    break;
            }

            //update all visibilities of fitting curve visuals
            if (LeftGraphViewModel != null)
            {
                // Each existing side view model is told its curve sets' visibility may have
                // changed, for whichever type is now shown.
                LeftGraphViewModel.FrequencyTranslationCurves.GraphVisibilityChanged();
                LeftGraphViewModel.ResponseCurves.GraphVisibilityChanged();
                LeftGraphViewModel.VerifyComfort.GraphVisibilityChanged();
            }

            if (RightGraphViewModel != null)
            {
                RightGraphViewModel.FrequencyTranslationCurves.GraphVisibilityChanged();
                RightGraphViewModel.ResponseCurves.GraphVisibilityChanged();
                RightGraphViewModel.VerifyComfort.GraphVisibilityChanged();
            }

        }

        #endregion

        #region Private methods ###################################################################

        /// <summary>
        /// Resets both supported sides to Both, the opposite of the narrowing done in
        /// OnDirectorChanged.
        /// </summary>
        public void RestoreBinauralSupportedSide()
        {
            UpperGraphsViewModel.SupportedSide = Side.Both;
            UpperGraphsViewModel.FeatureSupportedSide = Side.Both;
        }

        /// <summary>
        /// The upper view model is always set. Side view models are set only where they exist, as
        /// on one-sided fittings the other is null.
        /// </summary>
        private void SetViewModelsActive(bool active)
        {
            UpperGraphsViewModel.IsActive = active;

            if (_leftGraphViewModel != null)
            {
                _leftGraphViewModel.IsActive = active;
            }

            if (_rightGraphViewModel != null)
            {
                _rightGraphViewModel.IsActive = active;
            }
        }

        public void SuspendPainting()
        {
            // Not implemented for WPF.
        }

        public void ResumePainting()
        {
            // See comment for SuspendPainting.
        }

        public void ResyncDecorators()
        {

        }

        #endregion


        #region IMainGraphDecorator Members


        public void HighlightMulticurveFrequencies(VisualCuesUpdatedEventArgs e)
        {
            // Only decorators that are currently decorated are told about the highlight, so
            // inactive panels do not react.
            foreach (var decorator in _adjustmentDecorators)
            {
                if (decorator.IsDecorated)
                {
                    decorator.OnHighlightMulticurveFrequencies(e);
                }
            }
        }

        public void HighlightMulticurveFrequencies(VisualCuesMediator vcm)
        {
            foreach (var decorator in _adjustmentDecorators)
            {
                if (decorator.IsDecorated)
                {
                    decorator.OnHighlightMulticurveFrequencies(vcm);
                }
            }
        }

        public void HighlightStandardFrequencies(VisualCuesUpdatedEventArgs e)
        {
        }



        public void HighlightStandardFrequencies(VisualCuesMediator vcm)
        {
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Each factory gives its decorator the side view models that exist now. Registering it in
        /// the list lets UpdateOnInstrumentChanged swap those view models for new ones later.
        /// </summary>
        public IDecorator CreateWpfQuickFitPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            var adjuster = new WpfQuickFitAdjustmentDecorator(
                this._leftGraphViewModel,
                this._rightGraphViewModel,
                this.Controller,
                this,
                visualCuesMediatorManager);

            _adjustmentDecorators.Add(adjuster);

            return adjuster;
        }

        public IDecorator CreateFrequencyFittingPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager,
            IGraphicalAdjustmentInfo[] graphicalAdjustmentInfo)
        {
            // Built from the same inputs as the other panel decorators. The adjustment info array
            // is not passed on.
            var adjuster = new WpfFrequencyFittingAdjustmentDecorator(
                this._leftGraphViewModel,
                this._rightGraphViewModel,
                this.Controller,
                this,
                visualCuesMediatorManager);

            _adjustmentDecorators.Add(adjuster);
            return adjuster;
        }

        public IDecorator CreateFineTuningTablesPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            var adjuster = new FineTuningTablesAdjustmentDecorator(
                this._leftGraphViewModel,
                this._rightGraphViewModel,
                this.Controller,
                this,
                visualCuesMediatorManager);

            _adjustmentDecorators.Add(adjuster);
            return adjuster;

        }




        public IDecorator CreateSoundViewAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            var adjuster = new WpfSoundViewAdjustmentDecorator(
                this._leftGraphViewModel,
                this._rightGraphViewModel,
                this.Controller,
                this,
                visualCuesMediatorManager);

            _adjustmentDecorators.Add(adjuster);

            return adjuster;
        }

        public IDecorator CreateMaxOutputAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            // This decorator kind is not provided for the WPF graph and always throws.
            throw new InvalidOperationException();
        }

        public IDecorator CreateBandAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            throw new InvalidOperationException(); // This is an obselete concept.
        }

        public IDecorator CreateChannelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            throw new InvalidOperationException(); // This is an obselete concept.
        }

        public void RemoveStandardDecorations()
        {
            // not implemented.
        }

        public IVerifyLoudnessGraphDecorator CreateVerifyLoudnessDecorator(Side singleSide, IAudiometerManager audiometerManager, VisualCuesMediatorManager visualCuesMediatorManager)
        {
            // Each verify-loudness decorator gets only its own side's view model, with null for
            // the other side.
            if (singleSide == Side.Left)
            {
                var decorator = new VerifyLoudnessGraphDecorator(singleSide, audiometerManager, _leftGraphViewModel, null, Controller, this, visualCuesMediatorManager);
                _adjustmentDecorators.Add(decorator);
                return decorator;
            }

            if (singleSide == Side.Right)
            {
                var decorator = new VerifyLoudnessGraphDecorator(singleSide, audiometerManager, null, _rightGraphViewModel, Controller, this, visualCuesMediatorManager);
                _adjustmentDecorators.Add(decorator);
                return decorator;
            }

            // Any side other than exactly Left or Right, such as Both, throws.
            throw new InvalidOperationException();
        }

        public void SetAudiometerManager(InSituAudiometerManager sideAudiometerManager, Side side, InSituAudiometerManager oppositeSideAudiometerManager)
        {
            // Only the view model of the named side changes, and only if it exists. It receives
            // the opposite side's manager first, then its own.
            if (RightGraphViewModel != null && side == Side.Right)
            {
                RightGraphViewModel.OppositeInSituAudiometerManager = oppositeSideAudiometerManager;
                RightGraphViewModel.InSituAudiometerManager = sideAudiometerManager;
            }

            if (LeftGraphViewModel != null && side == Side.Left)
            {
                LeftGraphViewModel.OppositeInSituAudiometerManager = oppositeSideAudiometerManager;
                LeftGraphViewModel.InSituAudiometerManager = sideAudiometerManager;
            }
        }

        public InSituAudiometerManager LeftAudiometerManager { get; private set; }
        public InSituAudiometerManager RightAudiometerManager { get; private set; }

        #endregion
    }
}
