/*
 * Attaches a set of adjustment curves with shaded regions to one side's graph, and turns mouse
 * drags and arrow keys into undoable adjustment changes. Decorate builds one
 * AdjustmentCompositeDecorator per adjustment info and links them into a circular ring for left
 * and right rotation. It also subscribes to drag, focus and real-time pause events, and UnDecorate
 * detaches those same handlers and empties the list. Each drag or key move opens a transaction on
 * the global undo manager, sends the new value through a tracker from the current composite
 * decorator, and closes the transaction with the tracker's undo text, or with none when no tracker
 * was made. Focus-loss handlers clear selections unless focus moved to a side-select toggle button
 * in the same graph panel, and curve interactivity is recomputed from Enabled, the decorated state
 * and, in speech mapping, the paused real-time view.
 */
using Zenrovio.Shared.Controls.Widgets;

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Patterns;
using System.Linq;

namespace Zenrovio.Inspire.Main.GraphDecorators
{

	public class AdjustmentCurveWithRegionDecorator : GraphDecoratorBase
	{
	    /// <summary>
	    /// Adjustment descriptions passed to the constructor. Decorate creates one composite
	    /// decorator per entry in this order, and SetRegionVisible toggles their regions directly.
	    /// </summary>
	    private readonly IGraphicalAdjustmentInfo[] _GraphicalAdjustmentInfos;

        /// <summary>
        /// When false, Decorate never subscribes GraphControl_LostFocus, so the graph losing focus
        /// does not clear selections.
        /// </summary>
        private readonly bool _IsLostFocusProcessed;

		/// <summary>
		/// Delegates to the full constructor with focus-loss processing switched on.
		/// </summary>
		public AdjustmentCurveWithRegionDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, VisualCuesMediatorManager visualCuesMediatorManager, params IGraphicalAdjustmentInfo[] adjustmentInfos)
            : this(graphingData, side, graphControl, visualCuesMediatorManager, true, adjustmentInfos)
		{
		}
        
        public AdjustmentCurveWithRegionDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, VisualCuesMediatorManager visualCuesMediatorManager, bool isLostFocusProcessed, params IGraphicalAdjustmentInfo[] adjustmentInfos) : base(graphingData, side, graphControl)
		{
		    _IsLostFocusProcessed = isLostFocusProcessed;

			_VisualCuesMediatorManager = visualCuesMediatorManager;

            _GraphicalAdjustmentInfos = adjustmentInfos;
		}

	    /// <summary>
	    /// True from the start of Decorate until UnDecorate. It guards against undecorating twice
	    /// and feeds the interactivity flag.
	    /// </summary>
	    private bool _IsDecorated;

	    /// <summary>
	    /// Set only while Decorate runs. The UnDecorate that Decorate calls on redecoration
	    /// therefore skips RemoveAllAdjustmentSettings and keeps current selections.
	    /// </summary>
	    private bool _DecorationInProgress;

        /// <summary>
        /// Win32 call returning the handle of the window with keyboard focus on the calling
        /// thread's queue, or zero when there is none. It is used to learn which control took focus
        /// after the graph or a side button lost it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        /// <summary>
        /// Side-select button currently watched for LostFocus. The setter moves the handler from
        /// the old button to the new one, so this decorator is subscribed to at most one button at
        /// a time.
        /// </summary>
        private GraphicToggleButton _LastBoundSideButton;

        private GraphicToggleButton LastBoundSideButton
        {
            get
            {
                return _LastBoundSideButton;
            }
            set
            {
                // unbind
                if(_LastBoundSideButton != null)
                {
                    _LastBoundSideButton.LostFocus -= SideButton_LostFocus;
                }
                _LastBoundSideButton = value;

                // bind
                if(_LastBoundSideButton != null)
                {
                    _LastBoundSideButton.LostFocus += SideButton_LostFocus;
                }
            }
        }


        /// <summary>
        /// If focus moved to a side-select button in the same panel, that button is watched and
        /// selections survive the switch. Otherwise, selections marked for clearing are dropped.
        /// </summary>
        private void GraphControl_LostFocus(object sender, EventArgs e)
        {
            LastBoundSideButton = GetSideToggleButtonWithFocus();
            if (LastBoundSideButton == null)
            {
                RemoveAllAdjustmentSettings();
            }
        }

        /// <summary>
        /// Unselects symbols only for adjustments whose visual cues mediator asks to be cleared on
        /// focus loss. It then forgets the current adjustment and stops watching any side button,
        /// so arrow keys next start from the default adjustments.
        /// </summary>
        private void RemoveAllAdjustmentSettings()
        {
            foreach (AdjustmentCompositeDecorator decorator in AdjustmentCompositeDecorators)
            {
                // only remove the settings that need to be removed
                if (_VisualCuesMediatorManager.GetVisualCuesMediator(decorator.AdjustmentName).ClearSelectionWhenGraphLosesFocus)
                {
                    decorator.UnselectAllSymbolsAndUpdate();
                }
            }
            CurrentAdjustmentDecorator = null;
            LastBoundSideButton = null;
        }

        /// <summary>
        /// Runs when the watched side button loses focus. If another side-select button took focus,
        /// that one is watched instead. If this graph took focus, nothing is cleared. When the
        /// other side's decorator is of this type, focus on its graph also keeps the selections.
        /// </summary>
        private void SideButton_LostFocus(object sender, EventArgs e)
        {
            LastBoundSideButton = GetSideToggleButtonWithFocus();
            if (LastBoundSideButton == null)
            {
                if (GraphControl.Focused == false)
                {
                    if (OtherSideDecorator is AdjustmentCurveWithRegionDecorator)
                    {
                        AdjustmentCurveWithRegionDecorator otherSideDecorator =
                            OtherSideDecorator as AdjustmentCurveWithRegionDecorator;
						if (((AdjustmentCurveWithRegionDecorator)otherSideDecorator).GraphControl.Focused == false)
                        {
                            RemoveAllAdjustmentSettings();
                        }
                    }
                    else
                    {
                        RemoveAllAdjustmentSettings();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the focused control only when it is a GraphicToggleButton under the same graph
        /// panel as this graph and carries one of the left, right or binaural select button names.
        /// Otherwise it returns null, including when this graph has no graph panel ancestor or no
        /// window has focus.
        /// </summary>
        private GraphicToggleButton GetSideToggleButtonWithFocus()
        {
            // this logic allows binding to two different graphToggleButtons at once
            // but if there are more than that then it would break
            if (GetAncestorGraphPanel(GraphControl) == null)
            {
                return null;
            }

            GraphicToggleButton focusedButton = null;
            var currentForm = GetFocus();
            if(currentForm.ToInt32() != 0)
            {
                // Control.FromHandle yields null when the focused window is not a WinForms
                // control, and the null check below then leaves the result null.
                var focusedComponent = Control.FromHandle(currentForm);
                if(focusedComponent != null && focusedComponent is GraphicToggleButton && GetAncestorGraphPanel(GraphControl).Equals(GetAncestorGraphPanel(focusedComponent)))
                {
                    if(focusedComponent.Name == LegacyMainGraphDecorator.LeftSelectButtonName || focusedComponent.Name == LegacyMainGraphDecorator.RightSelectButtonName || focusedComponent.Name == LegacyMainGraphDecorator.BinauralSelectButtonName)
                    {
                        focusedButton = focusedComponent as GraphicToggleButton;

                    }
                }
            }
            return focusedButton;
        }

        /// <summary>
        /// Walks up the parent chain and returns the first ancestor named as the graph panel, or
        /// null at the top of the chain. The passed control itself is never tested, only its
        /// ancestors.
        /// </summary>
        private Control GetAncestorGraphPanel(Control descendent)
        {
            Control graphPanel = null;
            for (var parent = descendent; parent.Parent != null; parent = parent.Parent)
            {
                if (parent.Parent.Name == LegacyMainGraphDecorator.GraphPanelName)
                {
                    graphPanel = parent.Parent;
                    break;
                }
            }
            return graphPanel;
        }

        #region *** Protected Method ***

        protected override void Decorate()
        {
		    _DecorationInProgress = true;
		    try
		    {
		        // A repeated Decorate first tears down the previous decoration. Because
		        // _DecorationInProgress is set, selections are kept during that teardown.
		        if (_IsDecorated)
		        {
		            this.UnDecorate();
		        }

                // Set before the early returns, so a later UnDecorate still runs its teardown.
                // Removing handlers that were never added has no effect.
                _IsDecorated = true;

                // Unsupported side: the graph is left without adjustment curves.
                if (!GraphingData.IsSideSupported)
	            {
	                return;
	            }

                // If any info lacks a curve for the parent, no decorators are created at all, so
                // the ring below is built only from a complete set.
                if (_GraphicalAdjustmentInfos.Any(info => info.GetAdjustmentCurve(Parent) == null))
                {
                    return;
                }

                var decorators = _GraphicalAdjustmentInfos
                    .Select(info => new AdjustmentCompositeDecorator(GraphingData, Side, GraphControl, info, info.GetAdjustmentCurve(Parent), info.Region, GetVisualCuesMediator(info.AdjustmentName)))
                    .ToList();

                foreach (var decorator in decorators)
                {
                    _AdjustmentCompositeDecorators.Add(decorator);
                }

                // Links neighbours in list order, and the two lines after the loop close the ring.
                // With decorators A, B and C, right moves go A→B→C→A and left moves go A→C→B→A.
                AdjustmentCompositeDecorator previous = null;
                foreach (var decorator in decorators)
                {
                    if (previous != null)
                    {
                         previous.RightMoveRotationAdjustment = decorator;
                         decorator.LeftMoveRotationAdjustment = previous;
                    }
                    previous = decorator;
                }

                decorators.First().LeftMoveRotationAdjustment = decorators.Last();
                decorators.Last().RightMoveRotationAdjustment = decorators.First();

                // With no current adjustment, the left key starts from the last decorator and the
                // right key from the first one.
                this.LeftMoveDefaultAdjustment = decorators.Last();
                this.RightMoveDefaultAdjustment = decorators.First();

                if (this.UseRegionsVisibilityManager)
                {
                    _RegionVisibilityManager = GraphingData.CreateResponseRegionsVisibilityManager(this);
                }

                if (_IsLostFocusProcessed)
                {
                    GraphControl.LostFocus += GraphControl_LostFocus;
                }

                // The cast throws InvalidCastException if the graph's curve collection is not an
                // InteractiveCurves. Single selection is set for symbols and curves.
                var interactiveCurves = (InteractiveCurves)GraphControl.Curves;
                interactiveCurves.SymbolsDragStart += InteractiveCurves_SymbolsDragStart;
                interactiveCurves.SymbolsDragTracking += InteractiveCurves_SymbolsDragTracking;
                interactiveCurves.SymbolsDragEnd += InteractiveCurves_SymbolsDragEnd;

                interactiveCurves.SymbolMultiSelect = false;
                interactiveCurves.MultiSelect = false;

                interactiveCurves.CurvesDragStart += InteractiveCurves_CurvesDragStart;
                interactiveCurves.CurvesDragTracking += InteractiveCurves_CurvesDragTracking;
                interactiveCurves.CurvesDragEnd += InteractiveCurves_CurvesDragEnd;

                OnEnforceSideRules();

                GraphingData.RealTimePresentationMediator.RealTimeViewPausedChanged += RealTimePresentationMediator_RealTimeViewPausedChanged;

                // do this last so that all curves in the above clause are decorated
                foreach (AdjustmentCompositeDecorator decorator in AdjustmentCompositeDecorators)
                {
                    decorator.Decorate(true);
                    // A selection change inside any composite decorator then makes that decorator
                    // the current adjustment.
                    decorator.AdjustmentSelected += decorator_AdjustmentSelected;
                }

                // Must follow the loop above so the newly decorated curves receive the interactive
                // flag. _IsDecorated is already true here.
                UpdateCurveAndSymbolInteractivity();

		        base.Decorate();
		    }
		    finally 
		    {
		        _DecorationInProgress = false;
		    }
        }

        /// <summary>
        /// Detaches every handler that Decorate attached. Interactivity is recomputed after
        /// _IsDecorated is cleared, so every curve is made non-interactive before the composite
        /// decorators are undecorated and the list is emptied.
        /// </summary>
        protected override void UnDecorate()
        {
            if (!_IsDecorated)
            {
                return;
            }

            _IsDecorated = false;

            if (_RegionVisibilityManager != null)
            {
                _RegionVisibilityManager.Dispose();
                _RegionVisibilityManager = null;
            }

            if (_IsLostFocusProcessed)
            {
                GraphControl.LostFocus -= GraphControl_LostFocus;
            }

            var interactiveCurves = (InteractiveCurves)GraphControl.Curves;
            interactiveCurves.SymbolsDragStart -= InteractiveCurves_SymbolsDragStart;
            interactiveCurves.SymbolsDragTracking -= InteractiveCurves_SymbolsDragTracking;
            interactiveCurves.SymbolsDragEnd -= InteractiveCurves_SymbolsDragEnd;

            interactiveCurves.CurvesDragStart -= InteractiveCurves_CurvesDragStart;
            interactiveCurves.CurvesDragTracking -= InteractiveCurves_CurvesDragTracking;
            interactiveCurves.CurvesDragEnd -= InteractiveCurves_CurvesDragEnd;

            GraphingData.RealTimePresentationMediator.RealTimeViewPausedChanged -= RealTimePresentationMediator_RealTimeViewPausedChanged;
            
            if (!_DecorationInProgress)
            {
                RemoveAllAdjustmentSettings();
            }

            UpdateCurveAndSymbolInteractivity();

            foreach (AdjustmentCompositeDecorator decorator in AdjustmentCompositeDecorators)
            {
                decorator.UnDecorate(true);
                decorator.AdjustmentSelected -= decorator_AdjustmentSelected;
            }

            _AdjustmentCompositeDecorators.Clear();

            base.UnDecorate();
        }

        #endregion

        #region *** Member Event Handlers ***

        /// <summary>
        /// The symbol's Tag holds the adjustment name and is cast to string. The matching composite
        /// decorator is found by that name.
        /// </summary>
        private void InteractiveCurves_SymbolsDragStart(object sender, SymbolsDragStartEventArgs e)
        {
            // Determine which decorator is being initiated against
            var adjustmentDecorator = GetAdjustmentCompositeDecorator((string)((Symbol)e.Symbol).Tag);

            if (adjustmentDecorator == null || !adjustmentDecorator.GraphicalAdjustmentSupported)
            {
                // We aren't dealing with any decorator that we are worried about
                return;
            }

			// The transaction is opened even when this is not the current side; when no tracker
			// is created it is closed here, since drag end only closes it when a tracker exists.
			GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(CustomMultiAdjustmentTracker.GenericUndoText, this.GraphingData.CurrentSide);
            try
            {
                if (IsCurrentSide)
                {
                    this.OnPreSymbolsDragStart(e.Symbol);

                    // Set the currently selected Adjustment decorator now since it's symbol was selected to initiate the drag
                    CurrentAdjustmentDecorator = adjustmentDecorator;

                    // Now that we are about to having something dragged, we can prepare it for tracking
                    CurrentDraggingAdjustmentTracker = CurrentAdjustmentDecorator.PrepareAdjustmentTracker();

                    // Converts the pixel Y of the drag start into a Y-axis data value, so the
                    // tracker measures moves in the graph's own units.
                    CurrentDraggingAdjustmentTracker.StartdBValue = GraphControl.YAxis.ScaleValue(GraphControl.GraphRectangle, e.StartPosition.Y, ScaleDirection.ScreenToDatapoint);
                }
            }
            catch
            {
				// An exception here leaves no usable tracker, so the transaction is closed before
				// rethrowing to keep begin and end balanced.
				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                throw;
            }
            // A drag on the non-current side creates no tracker, so the transaction is ended at
            // once with no undo text.
            if (CurrentDraggingAdjustmentTracker == null)
            {
				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }
        
        /// <summary>
        /// Converts each pointer Y to a data value and hands it to the tracker. The move is ignored
        /// on the other side or when no tracker exists.
        /// </summary>
        private void InteractiveCurves_SymbolsDragTracking(object sender, DragTrackingEventArgs e)
        {
            if (IsCurrentSide)
            {
                if (CurrentDraggingAdjustmentTracker != null)
                {
                    CurrentDraggingAdjustmentTracker.TrackToNewPositions(GraphControl.YAxis.ScaleValue(GraphControl.GraphRectangle, e.CurrentPosition.Y, ScaleDirection.ScreenToDatapoint));
                }
            }
        }

        /// <summary>
        /// Only drags that created a tracker get here. The tracker is cleared before the
        /// transaction is closed with its undo text under the current side.
        /// </summary>
        private void InteractiveCurves_SymbolsDragEnd(object sender, EventArgs e)
        {
            if (CurrentDraggingAdjustmentTracker == null)
            {
                return;
            }
            this.OnPreSymbolsDragEnd();
            
            var undoText = CurrentDraggingAdjustmentTracker.UndoText;
            CurrentDraggingAdjustmentTracker = null;

			GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(this.GraphingData.CurrentSide, undoText);
        }
        /// <summary>
        /// Raised by a composite decorator when its symbol selection changes. The sender becomes
        /// the current adjustment, so arrow keys act on it next.
        /// </summary>
        private void decorator_AdjustmentSelected(object sender, EventArgs e)
        {
            // The symbols selected changed
            CurrentAdjustmentDecorator = sender as AdjustmentCompositeDecorator;
            CurrentAdjustmentDecorator.UpdateRegionForSelectedSymbols();
        }

        #region *** Curves ***

        /// <summary>
        /// Curve drags are matched by the dragged curve rather than by a symbol tag. They need the
        /// decorator's EnableCurveInteractiveness instead of GraphicalAdjustmentSupported before a
        /// tracker is prepared.
        /// </summary>
        protected void InteractiveCurves_CurvesDragStart(object sender, CurvesDragStartEventArgs e)
        {
            // Determine which decorator is being initiated against
            var adjustmentDecorator = GetAdjustmentCompositeDecorator(e.Curve);

            if (adjustmentDecorator == null)
            {
                // We aren't dealing with any decorator that we are worried about
                return;
            }

			GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(CustomMultiAdjustmentTracker.GenericUndoText, this.GraphingData.CurrentSide);
            try
            {
                if (IsCurrentSide)
                {
                    // Set the currently selected Adjustment decorator now since it's symbol was selected to initiate the drag
                    CurrentAdjustmentDecorator = adjustmentDecorator;

                    // Now that we are about to having something dragged, we can prepare it for tracking
                    if (CurrentAdjustmentDecorator != null && CurrentAdjustmentDecorator.EnableCurveInteractiveness)
                    {
                        CurrentDraggingAdjustmentTracker = CurrentAdjustmentDecorator.PrepareAdjustmentTracker();

                        CurrentDraggingAdjustmentTracker.StartdBValue = GraphControl.YAxis.ScaleValue(GraphControl.GraphRectangle, e.StartPosition.Y, ScaleDirection.ScreenToDatapoint);
                    }
                }
            }
            catch
            {
				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                throw;
            }
            if (CurrentDraggingAdjustmentTracker == null)
            {
				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        protected void InteractiveCurves_CurvesDragTracking(object sender, DragTrackingEventArgs e)
        {
            if (IsCurrentSide)
            {
                if (CurrentDraggingAdjustmentTracker != null)
                {
                    CurrentDraggingAdjustmentTracker.TrackToNewPositions(GraphControl.YAxis.ScaleValue(GraphControl.GraphRectangle, e.CurrentPosition.Y, ScaleDirection.ScreenToDatapoint));
                }
            }
        }

        /// <summary>
        /// On the current side, adjustments are refreshed from the selected symbols, and the
        /// transaction is closed with the tracker's undo text. On the other side, the transaction
        /// is closed without undo text.
        /// </summary>
        protected void InteractiveCurves_CurvesDragEnd(object sender, EventArgs e)
        {
            if (CurrentDraggingAdjustmentTracker == null)
            {
                return;
            }

            if (IsCurrentSide)
            {
                // Refresh the variables from the undo information between the current state and what currently would be changed next
                if (CurrentAdjustmentDecorator != null)
                {
                    CurrentAdjustmentDecorator.RefreshAdjustmentsFromCurrentlySelectedSymbols();
                }

                var undoText = CurrentDraggingAdjustmentTracker.UndoText;
                CurrentDraggingAdjustmentTracker = null;

				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(this.GraphingData.CurrentSide, undoText);
            }
            else
            {
				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        #endregion

        /// <summary>
        /// Subclass hook, called only on the current side, before the current adjustment and the
        /// tracker are set.
        /// </summary>
        public virtual void OnPreSymbolsDragStart(Symbol initiatingDragSymbol)
        {
        }

        /// <summary>
        /// Subclass hook, called at symbol drag end before the tracker is cleared, and only when a
        /// tracker exists.
        /// </summary>
        public virtual void OnPreSymbolsDragEnd()
        {
        }
        
        /// <summary>
        /// Pausing or resuming the real-time view changes whether curves may be edited in speech
        /// mapping.
        /// </summary>
        private void RealTimePresentationMediator_RealTimeViewPausedChanged(object sender, EventArgs e)
        {
            UpdateCurveAndSymbolInteractivity();
        }

        /// <summary>
        /// Example: with Enabled true, the decorator decorated and the speech mapping view active
        /// while the real-time view runs, the flag becomes false, so nothing can be dragged until
        /// the view is paused. In other views, the pause state is ignored.
        /// </summary>
        private void UpdateCurveAndSymbolInteractivity()
        {
            // enabled property is being used to determine if we should be interactive.
            bool isInteractiveFlag = Enabled && _IsDecorated;

            if (AppController.Instance.ActiveView.IsViewType(FittingViewType.SpeechMapping))
            {
                isInteractiveFlag &= GraphingData.RealTimePresentationMediator.RealTimeViewPaused;
            }

            foreach (var decorator in this.AdjustmentCompositeDecorators)
            {
                this.SetCurveAndSymbolInteractivity(decorator.Curve, isInteractiveFlag);
            }
        }

        /// <summary>
        /// Enabled feeds the interactivity flag, so it is recomputed after the base handling.
        /// </summary>
        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();

            this.UpdateCurveAndSymbolInteractivity();
        }

        #region *** Properties and Event Handlers ***

        /// <summary>
        /// Exposes the live list. It is filled in Decorate and emptied in UnDecorate, so it is
        /// empty whenever the graph is not decorated.
        /// </summary>
        public IEnumerable<AdjustmentCompositeDecorator> AdjustmentCompositeDecorators
        {
            get
            {
                return _AdjustmentCompositeDecorators;
            }
        }

        #endregion

        #region *** Bindings ***

        /// <summary>
        /// A change of current side re-runs the side rules for the newly active side.
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);

            if (e.PropertyName == "CurrentSide")
            {
                OnEnforceSideRules();
            }
        }
        
        /// <summary>
        /// Empty hook. It is called once during Decorate after the drag handlers are attached, and
        /// again on every CurrentSide change.
        /// </summary>
        protected virtual void OnEnforceSideRules()
        {
        }
        #endregion

        #region *** Helper ***

        /// <summary>
        /// A null curve is ignored. Only InteractiveSymbol instances get flags, and both
        /// Interactive and SymbolMouseDownable are set, so a disabled symbol neither reacts nor can
        /// be pressed.
        /// </summary>
        private void SetCurveAndSymbolInteractivity(InteractiveCurve curve, bool interactive)
        {
            if (curve != null)
            {
                curve.Interactive = interactive;
                foreach (Symbol symbol in curve.Symbols)
                {
                    if (symbol is InteractiveSymbol)
                    {
                        ((InteractiveSymbol)symbol).Interactive = interactive;
                        ((InteractiveSymbol) symbol).SymbolMouseDownable = interactive;
                    }
                }
            }
        }
        #endregion

        #endregion

        #region *** Properties ***

        /// <summary>
        /// Composite decorator that arrow keys and drags act on. Null means none is selected, and
        /// left or right keys then fall back to the default adjustments.
        /// </summary>
        protected virtual AdjustmentCompositeDecorator CurrentAdjustmentDecorator
        {
            get
            {
                return _CurrentAdjustmentDecorator;
            }
            set
            {
                _CurrentAdjustmentDecorator = value;
            }
        }
        
        /// <summary>
        /// Tracker for the drag in progress, set by a drag start on the current side. Its presence
        /// decides whether drag end closes the undo transaction with undo text.
        /// </summary>
        public CustomMultiAdjustmentTracker CurrentDraggingAdjustmentTracker
        {
            get
            {
                return _CurrentDraggingAdjustmentTracker;
            }
            set
            {
                _CurrentDraggingAdjustmentTracker = value;
            }
        }
      
        private readonly List<AdjustmentCompositeDecorator> _AdjustmentCompositeDecorators = new List<AdjustmentCompositeDecorator>();
        private AdjustmentCompositeDecorator _CurrentAdjustmentDecorator;
        private CustomMultiAdjustmentTracker _CurrentDraggingAdjustmentTracker;
        private VisualCuesMediatorManager _VisualCuesMediatorManager;

        protected Patterns.VisualCuesMediator GetVisualCuesMediator(string adjustmentName)
        {
            return _VisualCuesMediatorManager.GetVisualCuesMediator(adjustmentName);
        }

        #endregion

        #region *** Helper Methods ***

        /// <summary>
        /// Linear search by adjustment name, returning the first match or null. It is used with
        /// symbol tags.
        /// </summary>
        protected AdjustmentCompositeDecorator GetAdjustmentCompositeDecorator(string adjustmentName)
        {
            foreach (var decorator in this.AdjustmentCompositeDecorators)
            {
                if (decorator.AdjustmentName == adjustmentName)
                {
                    return decorator;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first decorator whose curve equals the given one, or null.
        /// </summary>
        protected AdjustmentCompositeDecorator GetAdjustmentCompositeDecorator(InteractiveCurve curve)
        {
            foreach (var decorator in this.AdjustmentCompositeDecorators)
            {
                if (decorator.Curve == curve)
                {
                    return decorator;
                }
            }
            return null;
        }

        #endregion

        #region *** User Key Processing ***

        /// <summary>
        /// Applies one step up (+1) or down (-1) as a single undoable transaction. The finally
        /// block always ends the transaction: with the tracker's undo text once a tracker was
        /// prepared, and without it when there is no current adjustment, the side is not current,
        /// or preparation threw.
        /// </summary>
        private void ProcessUpDownMovement(int positionMovement)
        {
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(CustomMultiAdjustmentTracker.GenericUndoText, this.GraphingData.CurrentSide);
            CustomMultiAdjustmentTracker eventArgs = null;
            try
            {
               if (CurrentAdjustmentDecorator != null && IsCurrentSide)
                {
                    // Get ready to alter it
                    eventArgs = CurrentAdjustmentDecorator.PrepareAdjustmentTracker();

                    // Move the desired curve up
                    eventArgs.OffsetAdjustments(positionMovement);
                }
            }
            finally
            {
                if (eventArgs != null)
                {
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(this.GraphingData.CurrentSide, eventArgs.UndoText);
                }
                else
                {
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }
        }

        protected override void ProcessDownKeyOrPageDownKey()
        {
            ProcessUpDownMovement(-1);
        }

        protected override void ProcessUpKeyOrPageUpKey()
        {
            ProcessUpDownMovement(1);
        }

        /// <summary>
        /// With nothing selected, the last decorator of the ring becomes current, and its symbol
        /// selection is rotated left. If there is no default, the key does nothing.
        /// </summary>
        protected override void ProcessLeftKey()
        {
            if (CurrentAdjustmentDecorator == null)
            {
                if (LeftMoveDefaultAdjustment == null)
                {
                    return;
                }
                CurrentAdjustmentDecorator = LeftMoveDefaultAdjustment;
            }
            CurrentAdjustmentDecorator.RotateSymbolSelection(AdjustmentCompositeDecorator.RotateDirection.Left);
        }

        /// <summary>
        /// With nothing selected, the first decorator of the ring becomes current, and its symbol
        /// selection is rotated right. If there is no default, the key does nothing.
        /// </summary>
        protected override void ProcessRightKey()
        {
            if (CurrentAdjustmentDecorator == null)
            {
                if (RightMoveDefaultAdjustment == null)
                {
                    return;
                }
                CurrentAdjustmentDecorator = RightMoveDefaultAdjustment;
            }
            CurrentAdjustmentDecorator.RotateSymbolSelection(AdjustmentCompositeDecorator.RotateDirection.Right);
        }

        #endregion

        #region *** LeftMove/RightMove Defaults/Backups ***
        private AdjustmentCompositeDecorator _LeftMoveDefaultAdjustment;
        public AdjustmentCompositeDecorator LeftMoveDefaultAdjustment
        {
            get
            {
                return _LeftMoveDefaultAdjustment;
            }
            set
            {
                _LeftMoveDefaultAdjustment = value;
            }
        }
        private AdjustmentCompositeDecorator _RightMoveDefaultAdjustment;
        public AdjustmentCompositeDecorator RightMoveDefaultAdjustment
        {
            get
            {
                return _RightMoveDefaultAdjustment;
            }
            set
            {
                _RightMoveDefaultAdjustment = value;
            }
        }

        #endregion

        #region *** ResponseRegionsVisibilityManager ***

        /// <summary>
        /// Subclasses can return false so that Decorate creates no regions visibility manager.
        /// </summary>
        protected virtual bool UseRegionsVisibilityManager
        {
            get
            {
                return true;
            }
        }
        
        /// <summary>
        /// Created in Decorate by the graphing data with this decorator passed in, and disposed and
        /// cleared in UnDecorate.
        /// </summary>
        private ResponseRegionsVisibilityManager _RegionVisibilityManager;

        /// <summary>
        /// Shows or hides the region of every adjustment info with the given input level. Several
        /// infos may share a level, and all of them are set.
        /// </summary>
        internal void SetRegionVisible(CurveInputLevel curveInputLevel, bool value)
        {
            foreach (var graphicalAdjustmentInfo in _GraphicalAdjustmentInfos)
            {
                if (graphicalAdjustmentInfo.CurveInputLevel == curveInputLevel)
                {
                    graphicalAdjustmentInfo.Region.Visible = value;
                }
            }
        }

        #endregion
    }
}
