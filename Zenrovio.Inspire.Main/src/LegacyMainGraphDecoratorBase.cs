/*
 * Coordinates the decorators drawn on a pair of right and left graph controls: one standard
 * decorator per side, an optional real-time decorator per side, and highlight and adjustment
 * helpers built on top of them. Subclasses supply the two graphs and ResyncDecorators, and must
 * call CreateGraphDecorators before anything that reaches the standard decorators. Decorate
 * subscribes to three mediator events, and each of them simply calls ResyncDecorators. Real-time
 * decorators are fetched lazily from the controller, registered with their side's standard
 * decorator the first time they are created, and linked to each other once both exist.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Main.GraphDecorators;
using System;
using System.Collections.Generic;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.Patterns;
using Zenrovio.Inspire.Main.FittingDecorators;
using System.Linq;

namespace Zenrovio.Inspire.Main
{
    public abstract class LegacyMainGraphDecoratorBase : MainGraphDecoratorBase
    {
        #region Members

        /// <summary>
        /// Guards Decorate and UnDecorate so that repeated calls neither subscribe the event
        /// handlers twice nor call the base class twice.
        /// </summary>
        private bool _IsDecorated = false;
        /// <summary>
        /// Stays null until the matching lazy property is first read; IsRealTimeDecoratorCreated
        /// treats null as "never created for this side".
        /// </summary>
        private RealTimeDecorator _RightRealTimeDecorator = null;
        private RealTimeDecorator _LeftRealTimeDecorator = null;
        /// <summary>
        /// Set only by CreateGraphDecorators; most members below dereference these without a null
        /// check, so that method must have run first.
        /// </summary>
        private StandardGraphDecorator _RightGraphDecorator = null;
        private StandardGraphDecorator _LeftGraphDecorator = null;

        #endregion

        public LegacyMainGraphDecoratorBase(InspireFittingController controller)
            : base(controller)
        {
        }

        #region Properties

        /// <summary>
        /// GetGraph and GetManagedGraphDecoratorBase map Side.Left to LeftGraph and any other
        /// accepted side to this graph.
        /// </summary>
        public abstract GraphControl RightGraph { get; }
        public abstract GraphControl LeftGraph { get; }
        public abstract VerticalGraphScrollingDecorator VerticalGraphScrollingDecorator { get; }

        #endregion

        /// <summary>
        /// Invoked by all three mediator event handlers and by UnDecorateOnInstrumentChanged to
        /// bring the decorations back in line with current state.
        /// </summary>
        public abstract void ResyncDecorators();

        /// <summary>
        /// The null checks let disposal proceed even when CreateGraphDecorators never ran; the
        /// real-time decorators are only undecorated through UnDecorate.
        /// </summary>
        public override void Dispose()
        {
            if (_LeftGraphDecorator != null)
            {
                _LeftGraphDecorator.UnDecorate(true);
            }

            if (_RightGraphDecorator != null)
            {
                _RightGraphDecorator.UnDecorate(true);
            }

            base.Dispose();
        }

        public override void Decorate()
        {
            if (_IsDecorated)
            {
                return;
            }

            base.Decorate();

            // Each of these subscriptions routes to a handler that only calls ResyncDecorators, so
            // any of the three changes triggers a full resync.
            Controller.RealTimePresentationMediator.RealTimeViewPresentedChanged += RealTimePresentationMediator_RealTimeViewPresentedChanged;
            Controller.RealTimePresentationMediator.AutoStartStopEnabledChanged += RealTimePresentationMediator_AutoStartStopEnabledChanged;
            Controller.GraphDisplayModeMediator.ShowingMultiCurveChanged += GraphDisplayModeMediator_ShowingMultiCurveChanged;

            _IsDecorated = true;
        }

        public override void UnDecorate()
        {
            if (!_IsDecorated)
            {
                return;
            }

            base.UnDecorate();

            // Mirrors the subscriptions in Decorate; the real-time decorators are undecorated but
            // their fields are kept, so later lookups still compare against the same instances.
            Controller.RealTimePresentationMediator.RealTimeViewPresentedChanged -= RealTimePresentationMediator_RealTimeViewPresentedChanged;
            Controller.RealTimePresentationMediator.AutoStartStopEnabledChanged -= RealTimePresentationMediator_AutoStartStopEnabledChanged;
            Controller.GraphDisplayModeMediator.ShowingMultiCurveChanged -= GraphDisplayModeMediator_ShowingMultiCurveChanged;

            if (_RightRealTimeDecorator != null)
            {
                _RightRealTimeDecorator.UnDecorate(true);
            }

            if (_LeftRealTimeDecorator != null)
            {
                _LeftRealTimeDecorator.UnDecorate(true);
            }

            _IsDecorated = false;
        }

        /// <summary>
        /// Acts on both graphs, right first; ResumePainting reverses it in the same order.
        /// </summary>
        public void SuspendPainting()
        {
            RightGraph.SuspendPainting();
            LeftGraph.SuspendPainting();
        }

        public void ResumePainting()
        {
            RightGraph.ResumePainting();
            LeftGraph.ResumePainting();
        }

        /// <summary>
        /// Both standard decorators share the controller's GraphDisplayModeMediator, and each gets
        /// its side's graphing data and graph.
        /// </summary>
        protected void CreateGraphDecorators()
        {
            _RightGraphDecorator = new StandardGraphDecorator(Controller.RightGraphingData,
                Side.Right, RightGraph, this.Controller.GraphDisplayModeMediator);

            _LeftGraphDecorator = new StandardGraphDecorator(Controller.LeftGraphingData,
                Side.Left, LeftGraph, this.Controller.GraphDisplayModeMediator);

            // The cross-links can only be set after both decorators exist, because each one needs
            // the other's instance.
            _RightGraphDecorator.SetOtherSideDecorators(_LeftGraphDecorator);
            _LeftGraphDecorator.SetOtherSideDecorators(_RightGraphDecorator);
        }

        /// <summary>
        /// Strips the standard decorations from both sides, then lets ResyncDecorators decide what
        /// to apply again for the new instrument.
        /// </summary>
        public void UnDecorateOnInstrumentChanged()
        {
            _RightGraphDecorator.UnDecorate(true);
            _LeftGraphDecorator.UnDecorate(true);

            // Re-decorate everything (selectively based on criteria) :
            ResyncDecorators();
        }

        /// <summary>
        /// Every read goes through GetManagedGraphDecoratorBase, which returns the controller's
        /// decorator and registers it with the right standard decorator on first creation. The two
        /// real-time decorators are linked to each other once both exist, whichever side is read
        /// second.
        /// </summary>
        private RealTimeDecorator RightRealTimeDecorator
        {
            get
            {
                // Passing the cached field lets GetManagedGraphDecoratorBase detect when the
                // controller hands back a different instance than before.
                _RightRealTimeDecorator = (RealTimeDecorator)GetManagedGraphDecoratorBase(Side.Right, typeof(RealTimeDecorator), _RightRealTimeDecorator, true);

                if (_LeftRealTimeDecorator != null)
                {
                    _RightRealTimeDecorator.OtherSideDecorator = _LeftRealTimeDecorator;
                    _LeftRealTimeDecorator.OtherSideDecorator = _RightRealTimeDecorator;
                }

                return _RightRealTimeDecorator;
            }
        }

        private RealTimeDecorator LeftRealTimeDecorator
        {
            get
            {
                _LeftRealTimeDecorator = (RealTimeDecorator)GetManagedGraphDecoratorBase(Side.Left, typeof(RealTimeDecorator), _LeftRealTimeDecorator, true);

                if (_RightRealTimeDecorator != null)
                {
                    _LeftRealTimeDecorator.OtherSideDecorator = _RightRealTimeDecorator;
                    _RightRealTimeDecorator.OtherSideDecorator = _LeftRealTimeDecorator;
                }

                return _LeftRealTimeDecorator;
            }
        }

        /// <summary>
        /// Gets the decorator of the requested type for a side's graph from the controller. A newly
        /// created one is added to that side's StandardGraphDecorator when addToMainGraphDecorator
        /// is true. Otherwise the result is compared with the one passed in. Example: the first
        /// call with a null previous value gets a new X, which is added. A later call passing X
        /// gets X back with created false and returns it. Had it got Y instead, it would throw.
        /// </summary>
        protected GraphDecoratorBase GetManagedGraphDecoratorBase(
            Side side,
            Type graphDecoratorBaseType,
            GraphDecoratorBase previousGraphDecoratorBase,
            bool addToMainGraphDecorator)
        {

            // Any Side value other than Left or Right is rejected before the controller is asked
            // for anything.
            if (side != Side.Left && side != Side.Right)
            {
                throw new Exception(
                    string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Invalid side fed to GetManagedGraphDecoratorBase {0}", side));
            }

            bool created = false;

            GraphDecoratorBase currGraphDecoratorBase =
                Controller.GetGraphDecorator(side, side == Side.Left ? LeftGraph : RightGraph, graphDecoratorBaseType, out created);

            if (created && addToMainGraphDecorator)
            {
                switch (side)
                {
                    case Side.Right:
                        _RightGraphDecorator.AddDecorator(currGraphDecoratorBase);
                        break;
                    case Side.Left:
                        _LeftGraphDecorator.AddDecorator(currGraphDecoratorBase);
                        break;
                    // This branch cannot be reached, because the check at the top already limits
                    // side to Left or Right.
                    default:
                        throw new Exception(
                            string.Format(System.Globalization.CultureInfo.InvariantCulture,
                            "Invalid side to GetManagedGraphDecoratorBase : {0}", side));
                }
            }
            else if (previousGraphDecoratorBase != null && previousGraphDecoratorBase != currGraphDecoratorBase)
            {
                // Reached only when the decorator was not newly added and a cached instance exists
                // that differs from the one the controller returned.
                throw new Exception("GraphDecorator retrieved from controller doesn't match previous graph decorator");
            }

            return currGraphDecoratorBase;
        }

        #region RealTimeDecorator

        /// <summary>
        /// Goes through the lazy properties, so calling this creates and registers the decorator if
        /// it is missing.
        /// </summary>
        private RealTimeDecorator GetRealTimeDecorator(Side side)
        {
            return (side == Side.Left ? LeftRealTimeDecorator : RightRealTimeDecorator);
        }

        /// <summary>
        /// Reads the fields directly, so unlike GetRealTimeDecorator it never creates a decorator.
        /// </summary>
        private bool IsRealTimeDecoratorCreated(Side side)
        {
            return (side == Side.Left ? _LeftRealTimeDecorator : _RightRealTimeDecorator) != null;
        }
        #endregion

        internal StandardGraphDecorator RightGraphDecorator
        {
            get { return _RightGraphDecorator; }
        }

        internal StandardGraphDecorator LeftGraphDecorator
        {
            get { return _LeftGraphDecorator; }
        }

        /// <summary>
        /// Requires CreateGraphDecorators to have run, since both properties are dereferenced
        /// without a check.
        /// </summary>
        internal void HideDirectionalIndicator()
        {
            RightGraphDecorator.HideDirectionalIndicator();
            LeftGraphDecorator.HideDirectionalIndicator();
        }

        #region IGraphicalFittingMainControlsDecorator methods 

        internal ResponseCurveDecorator RightResponseCurveGraphDecorator
        {
            get { return _RightGraphDecorator.ResponseCurveDecorator; }
        }

        internal ResponseCurveDecorator LeftResponseCurveGraphDecorator
        {
            get { return _LeftGraphDecorator.ResponseCurveDecorator; }
        }

        /// <summary>
        /// Yields left then right, each only if that side's context is valid. Because it is an
        /// iterator, State is read when the sequence is enumerated, not when the method is called.
        /// Example: with only the right context valid, it yields one item.
        /// </summary>
        protected IEnumerable<ResponseCurveDecorator> GetResponseCurveDecorators()
        {
            if (this.State.LeftContext.IsValidContext)
            {
                yield return this._LeftGraphDecorator.ResponseCurveDecorator;
            }

            if (this.State.RightContext.IsValidContext)
            {
                yield return this._RightGraphDecorator.ResponseCurveDecorator;
            }
        }

        /// <summary>
        /// Same side filtering and order as GetResponseCurveDecorators, but yields the multicurve
        /// decorators.
        /// </summary>
        protected IEnumerable<MulticurveDecorator> GetMulticurveDecorators()
        {
            if (this.State.LeftContext.IsValidContext)
            {
                yield return this._LeftGraphDecorator.MulticurveDecorator;
            }

            if (this.State.RightContext.IsValidContext)
            {
                yield return this._RightGraphDecorator.MulticurveDecorator;
            }
        }

        internal GraphControl GetGraph(Side side)
        {
            return side == Side.Left ? LeftGraph : RightGraph;
        }

        internal GraphDecoratorBase GetGraphDecorator(Side side)
        {
            // Any side other than Left returns the right standard decorator, matching GetGraph.
            return side == Side.Left ? _LeftGraphDecorator : (GraphDecoratorBase)_RightGraphDecorator;
        }

        /// <summary>
        /// Checking first avoids the lazy creation that GetRealTimeDecorator would otherwise
        /// trigger just to undecorate.
        /// </summary>
        public void UnDecorateRealTimeIfNecessary(Side singleSide)
        {
            if (IsRealTimeDecoratorCreated(singleSide))
            {
                GetRealTimeDecorator(singleSide).UnDecorate(true);
            }
        }

        /// <summary>
        /// For each side in the supported sides, applies the real-time decorator only when all of
        /// these hold: the side is in the current side, the real-time view is presented, and auto
        /// start/stop is enabled. Real time must also be supported for that side, or captures must
        /// already exist for it. Every other side has any existing real-time decorator removed.
        /// </summary>
        public void DecorateApplicableRealTimeDecorators()
        {
            SideHelper currentSide = new SideHelper(State.CurrentSide);
            SideHelper supportedSide = new SideHelper(State.SupportedSide);

            // Example: with the view mode InputAndOutput, support is checked for
            // RealTimeSupport.Both; with any other mode, only InputOnly is required.
            RealTimeSupport realTimeSupport = Controller.RealTimePresentationMediator.RealTimeDisplayManager.ViewMode == Inspire.Main.RealTimeCapture.RealTimeDisplayManager.SupportedViewMode.InputAndOutput ? RealTimeSupport.Both : RealTimeSupport.InputOnly;

            foreach (Side side in supportedSide.SingleSideIterator)
            {
                bool decorateSide = currentSide.IsSideIncluded(side)
                    && Controller.RealTimePresentationMediator.IsRealTimeViewPresented
                    && Controller.RealTimePresentationMediator.IsAutoStartStopEnabled
                    && (State.FittingDataManager.RealTimeManager.IsRealTimeSupported(side, realTimeSupport, false)
                    || State.FittingDataManager.RealTimeCaptureManager.DoRealTimeCapturesExist(side));

                if (decorateSide)
                {
                    // On first use this creates the real-time decorator and adds it to the side's
                    // standard decorator before decorating.
                    GetRealTimeDecorator(side).Decorate(true);
                }
                else
                {
                    // If the side shouldn't be decorated, 
                    // then un-decorate it (if we've created a RealTimeDecorator
                    // for that side) :
                    UnDecorateRealTimeIfNecessary(side);
                }
            }
        }

        /// <summary>
        /// Does the same undecoration as UnDecorateOnInstrumentChanged, but without the following
        /// resync.
        /// </summary>
        public void RemoveStandardDecorations()
        {
            LeftGraphDecorator.UnDecorate(true);
            RightGraphDecorator.UnDecorate(true);
        }

        private void RealTimePresentationMediator_RealTimeViewPresentedChanged(object sender, EventArgs e)
        {
            ResyncDecorators();
        }

        private void RealTimePresentationMediator_AutoStartStopEnabledChanged(object sender, EventArgs e)
        {
            ResyncDecorators();
        }

        private void GraphDisplayModeMediator_ShowingMultiCurveChanged(object sender, EventArgs e)
        {
            ResyncDecorators();
        }

        #region Tinnitus/Frequency Highlight stuff

        /// <summary>
        /// Standard response curves get the curve input level along with the ranges, while the
        /// multicurve overloads pass only the ranges; each overload reads them from either the
        /// event args or the mediator.
        /// </summary>
        public void HighlightStandardFrequencies(VisualCuesUpdatedEventArgs e)
        {
            foreach (var rcd in GetResponseCurveDecorators())
            {
                rcd.HighlightFrequencyRanges(e.CurveInputLevel, e.HighlightedFrequencyRanges);
            }
        }

        public void HighlightMulticurveFrequencies(VisualCuesUpdatedEventArgs e)
        {
            foreach (var mcd in GetMulticurveDecorators())
            {
                mcd.HighlightFrequencyRanges(e.HighlightedFrequencyRanges);
            }
        }

        public void HighlightMulticurveFrequencies(VisualCuesMediator vcm)
        {
            foreach (var mcd in GetMulticurveDecorators())
            {
                mcd.HighlightFrequencyRanges(vcm.HighlightedCurveSegments);
            }
        }

        public void HighlightStandardFrequencies(VisualCuesMediator vcm)
        {
            foreach (var rcd in GetResponseCurveDecorators())
            {
                rcd.HighlightFrequencyRanges(vcm.CurveInputLevel, vcm.HighlightedCurveSegments);
            }
        }

        public void SetTinnitusCuesMediator(ITinnitusCuesMediator tcm)
        {
        }

        public void SetMusicCuesMediator(IMusicCuesMediator mcm)
        {
        }
        #endregion
        #endregion

        #region IDecoratorInjector implementation

        /// <summary>
        /// Each factory passes the controller and this instance to the new decorator, so the
        /// decorator it builds can reach these graphs and side decorators.
        /// </summary>
        public IDecorator CreateBandAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            return new BandPanelAdjustmentDecorator(this.Controller, this, visualCuesMediatorManager);
        }

        public IDecorator CreateChannelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            return new ChannelPanelAdjustmentDecorator(this.Controller, this, visualCuesMediatorManager);
        }

        public IDecorator CreateMaxOutputAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            return new MaxOutputPanelAdjustmentDecorator(this.Controller, this, visualCuesMediatorManager);
        }

        public IDecorator CreateSoundViewAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            return new SoundViewPanelAdjustmentDecorator(this.Controller, this, visualCuesMediatorManager);
        }

        public IDecorator CreateWpfQuickFitPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            return new WpfQuickFitPanelAdjustmentDecorator(this.Controller, this, visualCuesMediatorManager);
        }

        public IDecorator CreateFrequencyFittingPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager, IGraphicalAdjustmentInfo[] graphicalAdjustmentInfo)
        {
            return new FrequencyFittingPanelAdjustmentDecorator(this.Controller, this, visualCuesMediatorManager, graphicalAdjustmentInfo);
        }

        public IDecorator CreateFineTuningTablesPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager)
        {
            // Callers must not request this decorator from this class, because the method always
            // throws.
            throw new InvalidOperationException(); // The fine-tuning tables panel adjusts the WPF graphs only.
        }

        /// <summary>
        /// Builds a per-side composite from the side's graphing data, graph, instrument and
        /// standard decorator; any side other than Left resolves to the right graph and decorator.
        /// </summary>
        public IVerifyLoudnessGraphDecorator CreateVerifyLoudnessDecorator(Side side, IAudiometerManager audiometerManager, VisualCuesMediatorManager visualCuesMediatorManager)
        {
            return new VerifyComfortCompositeDecorator(Controller.GetGraphingDataForSide(side), side,
                     this.GetGraph(side), this.Controller.Model.FittingDataManager.GetInstrument(side),
                     this.GetGraphDecorator(side), audiometerManager, visualCuesMediatorManager);

        }

        #endregion
    }
}
