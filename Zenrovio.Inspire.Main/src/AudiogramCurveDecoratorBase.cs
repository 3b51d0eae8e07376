/*
 * Draws one audiogram curve on a graph control for one side and keeps that curve in step with the
 * graphing data. Decorate adds the curve and sets up a visibility manager, then fills the curve
 * through RefreshAudiogramCurve. That method asks the subclass to rebuild the curve from
 * GraphingData.GetAudiogramCurve for its AudiogramCurveType. Later Audiogram or ModelCurves
 * property changes refresh the curve again. UnDecorate removes the curve and disposes the manager
 * that Decorate created, and the AppliedDecoration flag stops either method from running twice in
 * a row.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;

namespace Zenrovio.Inspire.Main
{
    public abstract class AudiogramCurveDecoratorBase : GraphDecoratorBase, IAudiogramCurvesVisibilityUpdatesClient
    {
        /// <summary>
        /// Passed to the visibility manager factory when Decorate creates the normal manager.
        /// </summary>
        private Boolean _onFittingReport;
        private Boolean _AppliedDecoration;
        private AudiogramCurveVisibilityManager _normalCurveVisibilityManager;
        private bool _LastUseMeasuredRECD;
        private CurvesVisibilityManager _CustomCurvesVisibilityManager;

        public abstract Zenrovio.Graphing.GraphControl.Curve AudiogramCurve { get; protected set; }
        protected abstract AudiogramManager.AudiogramCurveType AudiogramCurveType { get; }

        protected abstract void OnRefreshAudiogramCurve(Zenrovio.Hia.Audiology.Curve audiologyCurve);

        public AudiogramCurveDecoratorBase(IGraphingData graphingData, Side side, Zenrovio.Graphing.GraphControl.GraphControl graphControl, bool onFittingReport)
            : base(graphingData, side, graphControl)
        {
            _onFittingReport = onFittingReport;
        }

        protected override void Decorate()
        {
            // A graph that is already decorated is left as it is, and nothing is drawn for a side
            // the graphing data does not support.
            if (AppliedDecoration || !GraphingData.IsSideSupported)
            {
                return;
            }

            // A manager set through CustomCurvesVisibilityManager takes precedence and is only
            // refreshed here. No normal manager is created in that case, so UnDecorate has nothing
            // of its own to dispose.
            if (CustomCurvesVisibilityManager != null)
            {
                CustomCurvesVisibilityManager.RefreshVisibility();
            }
            else
            {
                _normalCurveVisibilityManager = GraphingData.CreateAudiogramCurveVisibilityManager(this, _onFittingReport);
            }

            GraphControl.Curves.Add(AudiogramCurve);
            RegisterCurveForAutoEnableDisable(AudiogramCurve);
            RefreshAudiogramCurve();
            AppliedDecoration = true;
            
            base.Decorate();
        }

        protected Boolean AppliedDecoration
        {
            get { return _AppliedDecoration; }
            private set { _AppliedDecoration = value; }
        }

        protected override void UnDecorate()
        {
            if (!AppliedDecoration)
            {
                return;
            }
            // Only the manager created in Decorate is disposed; a custom manager stays with
            // whoever assigned it.
            if (_normalCurveVisibilityManager != null)
            {
                _normalCurveVisibilityManager.Dispose();
                _normalCurveVisibilityManager = null;
            }

            RemoveCurveFromGraphControl(AudiogramCurve);
            // The next Decorate adds whatever AudiogramCurve returns at that time.
            AudiogramCurve = null;

            AppliedDecoration = false;
            base.UnDecorate();
        }

        protected void RefreshAudiogramCurve()
        {
            // Symbols are cleared first, so a missing or invalid audiogram leaves the curve empty
            // instead of showing the previous points.
            if (AudiogramCurve != null)
            {
                AudiogramCurve.Symbols.Clear();
            }

            if (GraphingData.Audiogram == null)
                return;

            if (!GraphingData.IsAudiogramValid)
                return;

            OnRefreshAudiogramCurve(GraphingData.GetAudiogramCurve(AudiogramCurveType));

            // A lone point gets a companion one unit higher in Y at the same X, so the curve holds
            // two points instead of one; a symbol at (1000, 40) gets one at (1000, 41).
            // AudiogramCurve is read right after the subclass call, so OnRefreshAudiogramCurve
            // must leave it non-null.
            if (AudiogramCurve.Symbols.Count == 1)
            {
                Symbol symbol = AudiogramCurve.Symbols[0];
                AudiogramCurve.Symbols.Add(new Symbol(symbol.X, (float)symbol.Y + 1, false, new SymbolStyle(), false));
            }

            _LastUseMeasuredRECD = GraphingData.Instrument.Model.UseMeasuredRECD;
        }

        protected override void GraphingData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);
            // Audiogram changes and model curve changes both rebuild the symbols, after the base
            // handler has run.
            if (e.PropertyName == "Audiogram")
            {
                RefreshAudiogramCurve();
            }
            else if(e.PropertyName == "ModelCurves")
            {
                RefreshAudiogramCurve();
            }
        }

        public CurvesVisibilityManager CustomCurvesVisibilityManager
        {
            get { return _CustomCurvesVisibilityManager; }
            set { _CustomCurvesVisibilityManager = value; }
        }

        public void SetThresholdCurveVisible(bool value)
        {
            if (AudiogramCurve != null)
            {
                AudiogramCurve.Visible = value;
            }
        }
    }
}
