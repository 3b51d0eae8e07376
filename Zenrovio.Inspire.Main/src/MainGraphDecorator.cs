namespace Zenrovio.Inspire.Main {
    using Hia.Audiology;
    using Graphing.GraphControl;
    using Zenrovio.Inspire.Controls.General;
    using Inspire.Framework.FittingLogicCore;
    using Inspire.Framework.MVC;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Windows.Media;
    using WPF = System.Windows;
    using WPF_C = System.Windows.Controls;
    using Interop = System.Windows.Interop;
    using Integration = System.Windows.Forms.Integration;
    using System.ComponentModel.Composition.Hosting;
    using FittingViews.WPF.UpperGraphs;
    using Controls.General.WPF;
    using Inspire.FittingViews.WPF;
    using System.Windows.Threading;

    /// <summary>
    /// This class decorates the controls that we need to place on the main graph.
    /// </summary>
    public class MainGraphDecorator : LegacyMainGraphDecoratorBase
                                      , IMainGraphDecorator
                                      , IDisposable {
        #region Data Members
        // Main view and content that is decorated by this class.
        private WPF_C.ContentControl _UpperGraphsViewContainer;
        private UpperGraphsView _UpperGraphsView;
        private CompositionContainer _Container;
        /// <summary>
        /// This viewmodel is the central point for allthe controls we must add to the main graph
        /// </summary>
        private UpperGraphsViewModel _UpperGraphsViewModel;
        

        // Formerly the controls that were placed on the graphs, but now they are only references to the views in the viewmodel
        private NoFlickerWindowsFormsHost _RightGraphHost;
        private MainGraphControl _RightGraph;

        private NoFlickerWindowsFormsHost _LeftGraphHost;
        private MainGraphControl _LeftGraph;

        private int _CompositionTarget_RenderingCounter;
        private VerticalGraphScrollingDecorator _VerticalGraphScrollingDecorator;
        private bool _IsDecorated;

        /// <summary>
        /// Indicates that we want to override the default enabled state of the memory buttons on the specified side
        /// </summary>
        /// <remarks>
        /// If we are explicitly required to change the enabled state of the memory buttons
        /// We do not want to override that state
        /// </remarks>
        private GenericPair<bool?> _OverrideEnabledState = new GenericPair<bool?>(null, null);
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Creates a new instance of a MainGraphDecorator.
        /// </summary>
        public MainGraphDecorator(InspireFittingController controller)
            : base(controller) {
            // NaN width and height let the view size itself to its container.
            _UpperGraphsView = new UpperGraphsView(false) {
                Width = double.NaN, // Automatically stretch across the screen
                Height = double.NaN,
                Visibility = System.Windows.Visibility.Hidden // Initially hidden so that partial data doesn't flash on the screen
            };
            _UpperGraphsViewContainer = new WPF_C.ContentControl() { Content = _UpperGraphsView };
            InitializeContainer();
            _UpperGraphsViewModel = _Container.GetExportedValue<UpperGraphsViewModel>();

            // Right graph
            _RightGraph = new MainGraphControl();
            InitializeGraph(Side.Right, (InteractiveGraphControl)RightGraph);
            _RightGraphHost = WrapInWindowsFormsHost(_RightGraph);
            // An aspect ratio of 1 keeps each graph square as the view stretches.
            var decorator = new AspectRatioDecorator() { AspectRatio = 1 };
            decorator.Child = _RightGraphHost;
            _UpperGraphsView.RightGraph = decorator;

            // The graph for the CROS transmitter side is collapsed when transmitter data is not
            // shown. This is evaluated only here, at construction.
            if (State.CrosTransmitterSide == Side.Right && State.ShowCrosTransmitterData == false) {
                decorator.Visibility = WPF.Visibility.Collapsed;
            }


            // Left graph
            _LeftGraph = new MainGraphControl();
            InitializeGraph(Side.Left, (InteractiveGraphControl)LeftGraph);
            _LeftGraphHost = WrapInWindowsFormsHost(_LeftGraph);

            decorator = new AspectRatioDecorator() { AspectRatio = 1 };
            decorator.Child = _LeftGraphHost;
            _UpperGraphsView.LeftGraph = decorator;

            if (State.CrosTransmitterSide == Side.Left && State.ShowCrosTransmitterData == false) {
                decorator.Visibility = WPF.Visibility.Collapsed;
            }

            // Only one graph feeds the shared offset: the right graph whenever the right side is
            // supported, otherwise the left. If both were subscribed, the last graph to resize
            // would decide the value.
            if (State.SupportedSide.IsSideIncluded(Side.Right)) {
                RightGraph.GraphRectangleResized += Graph_GraphRectangleResized;
            }
            else {
                LeftGraph.GraphRectangleResized += Graph_GraphRectangleResized;
            }
            _VerticalGraphScrollingDecorator = new VerticalGraphScrollingDecorator(controller, LeftGraph, RightGraph, false);
            AddDecorator(_VerticalGraphScrollingDecorator);

            CreateGraphDecorators();

        }

        private void InitializeContainer() {
            _Container = Controller.CreateFittingChildContainer();
        }

        /// <summary>
        /// React to a change in the graph's area (e.g. screen resolution change) and
        /// make sure our MemoryBar is positioned properly.
        /// </summary>
        private void Graph_GraphRectangleResized(object sender, GraphRectangleResizedEventArgs e) {
            // Bottom offset for the memory buttons: the space between the bottom of the plotting
            // area and the bottom of the control. With Height 300, GraphRectangle.Top 20 and
            // GraphRectangle.Height 250 the bottom is 271, giving 300 - 271 = 29. Convert.ToInt32
            // rounds the bottom edge to a whole number first.
            _UpperGraphsViewModel.RequiredMemoryButtonBottomOffset = ((MainGraphControl)sender).Height - Convert.ToInt32(((MainGraphControl)sender).GraphRectangle.Top + ((MainGraphControl)sender).GraphRectangle.Height + 1);

        }
        #endregion

        #region Properties
        /// <summary>
        /// The content used by the main graph decorator.
        /// </summary>
        public object Content {
            get { return _UpperGraphsViewContainer; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The graphs are detached from the view before their hosts are disposed. The child
        /// container goes last before the base class.
        /// </summary>
        public override void Dispose() {
            _VerticalGraphScrollingDecorator.Dispose();

            _UpperGraphsView.RightGraph = null;
            _RightGraphHost.Dispose();

            _UpperGraphsView.LeftGraph = null;
            _LeftGraphHost.Dispose();

            _Container.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Enforces all the rules we want to make sure are in place on the graphs
        /// </summary>
        public void EnforceSideRules(FittingModel fittingModel) {
            bool leftSideIncluded = fittingModel.CurrentSide.IsSideIncluded(Side.Left);
            bool rightSideIncluded = fittingModel.CurrentSide.IsSideIncluded(Side.Right);

            _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, rightSideIncluded);
            _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, leftSideIncluded);

            EnableGraphTitleInteractive(RightGraph, rightSideIncluded);
            EnableGraphTitleInteractive(LeftGraph, leftSideIncluded);
        }

        /// <summary>
        /// Handles behavior that needs to occur when the Instrument changes
        /// </summary>
        public void UpdateOnInstrumentChanged() {
            //reregister the events on the instrument change

            //this looks to recreate the DataStack and thus the GraphControl decorators as well
            if ((VerticalGraphScrollingDecorator.IsDecorated)) {
                VerticalGraphScrollingDecorator.UnDecorate();
                VerticalGraphScrollingDecorator.Decorate();
            }

            // The child container owns the view model, so a new container yields a fresh
            // UpperGraphsViewModel for the new instrument. The old model object stays referenced
            // until the end of this method and is the only source for the values copied below.
            _Container.Dispose();
            InitializeContainer();
            UpperGraphsViewModel newUpperGraphsViewModel = _Container.GetExportedValue<UpperGraphsViewModel>();

            // Syncronize some collection view state even though we are going to recreate the view model
            //** FB18595:  Keep the RequiredMemoryButtonBottomOffset and MemoryButtonsExplicitlyEnabledSide values from the old instrument question **
            //** We cannot be sure that the old instrument is actually not ready, but we cannot assume its okay either   **
            newUpperGraphsViewModel.RequiredMemoryButtonBottomOffset = _UpperGraphsViewModel.RequiredMemoryButtonBottomOffset;
            newUpperGraphsViewModel.MemoryButtonsExplicitlyEnabledSide = _UpperGraphsViewModel.MemoryButtonsExplicitlyEnabledSide;

            // The binaural state is carried over only when the feature covers both sides, the same
            // condition SetBinauralSelectEnabled requires before it allows true.
            if (_UpperGraphsViewModel.FeatureSupportedSide == Side.Both) {
                //** FB18870: Keep the BinauralSelect button enabled state while we change out the models! **
                newUpperGraphsViewModel.SetIsBinauralSupported(_UpperGraphsViewModel.IsBinauralSupported);
            }

            // The new model takes over the old active state before it becomes the DataContext. The
            // old model is deactivated only afterwards, so the view is never bound to an inactive
            // model while the screen is active.
            newUpperGraphsViewModel.IsActive = _UpperGraphsViewModel.IsActive;
            _UpperGraphsView.DataContext = newUpperGraphsViewModel;
            _UpperGraphsViewModel.IsActive = false;
            _UpperGraphsViewModel = newUpperGraphsViewModel;

            if (State.SupportedSide.IsSideIncluded(Side.Right)) {
                RightGraph.Title.Value = State.GetInstrumentName(Side.Right);
            }
            if (State.SupportedSide.IsSideIncluded(Side.Left)) {
                LeftGraph.Title.Value = State.GetInstrumentName(Side.Left);
            }

            EnforceSideRules(State);
            UnDecorateOnInstrumentChanged();
        }

        protected override void OnDirectorChanged() {
            base.OnDirectorChanged();

            // The supported side and the feature side both follow the director.
            // RestoreBinauralSupportedSide resets both to Both.
            _UpperGraphsViewModel.SupportedSide = BaseDirector.FeatureSupportedSide;
            _UpperGraphsViewModel.FeatureSupportedSide = BaseDirector.FeatureSupportedSide;
            SetBinauralSelectEnabled(BaseDirector.BinauralSupported);
            EnforceSideRules(State);
        }

        public void RestoreBinauralSupportedSide() {
            _UpperGraphsViewModel.SupportedSide = Side.Both;
            _UpperGraphsViewModel.FeatureSupportedSide = Side.Both;
        }

        /// <summary>
        /// Re-evaluate and refresh the supported view, overriding any logic about the current state of the fitting view.
        /// </summary>
        private void RefreshUpperGraphArea() {
            // Toggling IsActive off and on forces the view model to re-evaluate. It is skipped
            // while undecorated, so a hidden screen's model is never activated.
            if (_IsDecorated) {
                _UpperGraphsViewModel.IsActive = false;
                _UpperGraphsViewModel.IsActive = true;
            }
        }

        public void SetBinauralSelectEnabled(bool value) {
            // Binaural select can be enabled only when the feature is supported on both sides;
            // otherwise it is forced off whatever value is passed.
            _UpperGraphsViewModel.SetIsBinauralSupported(_UpperGraphsViewModel.FeatureSupportedSide == Side.Both && value);
        }

        /// <summary>
        /// This method requests the Decorator to resync with the refreshed datastacks
        /// </summary>
        public override void ResyncDecorators() {
            RefreshUpperGraphArea();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The right graph.
        /// </summary>
        public override GraphControl RightGraph {
            get { return _RightGraph; }
        }

        /// <summary>
        /// The left graph.
        /// </summary>
        public override GraphControl LeftGraph {
            get { return _LeftGraph; }
        }
        #endregion

        #region Helper Methods
        protected override void InitializeGraph(Side side, InteractiveGraphControl graphControl) {

            base.InitializeGraph(side, graphControl);

            ((MainGraphControl)graphControl).ToolTip = PFSToolTip.CreateToolTip(graphControl);

            // The two sets of margins mirror each other, and each graph is aligned toward its own
            // side.
            if (side == Side.Right) {
                graphControl.GridLineLabelMargins = new Margins(5, 5, 1, 5);
                graphControl.HorizontalAlignment = Graphing.GraphControl.HorizontalAlignment.Right;
                graphControl.Name = "rightGraph";
            }
            else {
                graphControl.GridLineLabelMargins = new Margins(1, 5, 5, 5);
                graphControl.HorizontalAlignment = Graphing.GraphControl.HorizontalAlignment.Left;
                graphControl.Name = "leftGraph";
            }
        }

        /// <summary>
        /// Refreshes both graphs so that their colors reflect the current side.
        /// </summary>
        /// <param name="currentSide">The current side.</param>
        private void RefreshGraphColors(Side currentSide) {
            ForceWpfRepaintAndRefreshWinFormsControl(_RightGraph);
            ForceWpfRepaintAndRefreshWinFormsControl(_LeftGraph);

            // This works around an issue where the graph control background won't change until the next tab switch.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
                _RightGraphHost.PropertyMap.Apply("Background");
                _LeftGraphHost.PropertyMap.Apply("Background");
            }));
        }

        private void ForceWpfRepaintAndRefreshWinFormsControl(Control controlToRefresh) {
            controlToRefresh.Refresh();
        }

        private void DoNothing() { }

        private void CompositionTarget_Rendering(object sender, EventArgs e) {
            _CompositionTarget_RenderingCounter--;
            if (_CompositionTarget_RenderingCounter == 0) {
                CompositionTarget.Rendering -= CompositionTarget_Rendering;
            }
        }

        public void SetBestFitTargetMatchVisible(bool value) {
            _UpperGraphsViewModel.BestFitControlViewModel.IsDisplayed = value;
        }
        #endregion

        public override VerticalGraphScrollingDecorator VerticalGraphScrollingDecorator {
            get {
                return _VerticalGraphScrollingDecorator;
            }
        }

        public void ChangeMemoryBalloonShowMode(Side side, bool onlyShowCurrentItem) {
            foreach (Side singleSide in side.GetSingleSideIterator()) {
                _UpperGraphsViewModel.MemoryBarViewModel.MemoryStandardViewModel.IsShowingCurrentEnvironmentOnly = onlyShowCurrentItem;
            }
        }

        public void SetOverrideEnabledStateOfAllMemoryButtons(Side side, bool enabledState, bool doOverride) {
            foreach (Side singleSide in side.GetSingleSideIterator()) {
                // Passing doOverride false clears the override to null, but enabledState is still
                // applied once below.
                _OverrideEnabledState.SetValue(singleSide, doOverride ? (bool?)enabledState : null);

                EnableMemoryButtons(singleSide, enabledState);
            }
        }

        public void SetEnableStateOfAllMemoryButtons(Side side, bool enabledState) {
            foreach (Side singleSide in side.GetSingleSideIterator()) {
                EnableMemoryButtons(singleSide, enabledState);
            }
        }

        private void EnableMemoryButtons(Side side, bool enable) {
            // A stored override always wins over the requested state.
            if (_OverrideEnabledState.GetValue(side).HasValue) {
                enable = _OverrideEnabledState.GetValue(side).Value;
            }
            // Starts from the sides already enabled, so only the given side is changed. A side is
            // added only when enabling is requested, State exists and all memories of that side
            // have been read; in every other case it is removed.
            SideHelper sideHelper = new SideHelper(_UpperGraphsViewModel.MemoryButtonsExplicitlyEnabledSide);
            if (enable && (State != null) && Controller.Model.IsInstrumentReadComplete(side, rc => rc.AreAllMemoriesReady)) {
                sideHelper.Add(side);
            }
            else {
                sideHelper.Remove(side);
            }
            _UpperGraphsViewModel.MemoryButtonsExplicitlyEnabledSide = sideHelper.Side;
        }

        private NoFlickerWindowsFormsHost WrapInWindowsFormsHost(Control c) {
            NoFlickerWindowsFormsHost host = new NoFlickerWindowsFormsHost();
            host.Child = c;
            InspireView.ApplyDefaultFontToWindowsFormsHost(host);
            return host;
        }

        public override void Decorate() {
            // Repeated calls do nothing, so the event handlers below are attached only once per
            // Decorate/UnDecorate cycle.
            if (_IsDecorated) {
                return;
            }

            _IsDecorated = true;

            _UpperGraphsViewModel.IsActive = true;
            // The view is shown only after its DataContext is set, which keeps partial data off
            // the screen.
            _UpperGraphsView.DataContext = _UpperGraphsViewModel;
            _UpperGraphsView.Visibility = System.Windows.Visibility.Visible;
            State.SideChanging += State_SideChanging;
            State.SideChanged += State_SideChanged;
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.SoundViewDisplayStyleChanged += RealTimeDisplayManager_SoundViewDisplayStyleChanged;

            base.Decorate();

            EnforceSideRules(State); // HI-3877: evaluate side enablement after child decorators finish updating their max HA values
            ResyncDecorators();
        }

        public override void UnDecorate() {
            if (!_IsDecorated) {
                return;
            }

            _IsDecorated = false;

            // The view is hidden before its DataContext is cleared, so unbound content is never
            // shown.
            _UpperGraphsView.Visibility = System.Windows.Visibility.Hidden;
            _UpperGraphsView.DataContext = null;
            _UpperGraphsViewModel.IsActive = false;
            State.SideChanged -= State_SideChanged;
            State.SideChanging -= State_SideChanging;
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.SoundViewDisplayStyleChanged -= RealTimeDisplayManager_SoundViewDisplayStyleChanged;

            base.UnDecorate();
        }

        private void State_SideChanging(object sender, SideEventArgs e) {
            RefreshGraphColors(e.Side);
        }

        private void State_SideChanged(object sender, EventArgs e) {
            EnforceSideRules(State);
        }

        private void RealTimeDisplayManager_SoundViewDisplayStyleChanged(object sender, EventArgs e) {
            ResyncDecorators();
        }

        public void SetAudiometerManager(InSituAudiometerManager sideAudiometerManager, Side side, InSituAudiometerManager oppositeSideAudiometerManager) {
            throw new NotSupportedException();
        }
    }
}
