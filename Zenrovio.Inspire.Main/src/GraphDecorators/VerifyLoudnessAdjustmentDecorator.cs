/*
 * Specializes the region-based adjustment decorator for a loudness verification view with two
 * adjustable curves, soft and loud, both built from the instrument's verify comfort frequency map.
 * Double-clicking a symbol plays one tone at that frequency through the audiometer manager, with
 * its level converted first. During a tone sweep, the symbol matching each tone's frequency is
 * highlighted and then restored. The mute settings remembered at sweep start are reapplied when
 * the sweep finishes. Decorate and UnDecorate attach and detach these handlers. Whenever this side
 * becomes current, or a mouse-up leaves nothing selected, the first point on the soft curve is
 * selected.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Hia.Fitting.Reports;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    public class VerifyLoudnessAdjustmentDecorator : AdjustmentCurveWithRegionDecorator
    {
        /// <summary>
        /// Stays null when the constructor receives null; every use checks for that first.
        /// </summary>
        IAudiometerManager _AudiometerManager;
        bool _VerifyIsDecorated = false;
        /// <summary>
        /// Blocks a second single-point play until TonesFinished clears it.
        /// </summary>
        bool bSinglePointPlayRequest;
        MuteSideManager _muteSideManager;

        /// <summary>
        /// Both default to true. TonesFinished reads them to restore mute state on this side after
        /// a sweep.
        /// </summary>
        bool _MutedOnSweepStart = true;
        bool _MuteEnabledOnSweepStart = true;
        /// <summary>
        /// Snapshot taken at TonesStarting, so ToneStarting matches tones against the symbols that
        /// existed when the sweep began. It is null outside a sweep, and no highlighting happens
        /// then.
        /// </summary>
        List<InteractiveSymbol> _SelectableSymbolsAtTonesStarting = null;
        /// <summary>
        /// The symbol currently drawn with the presented-tone image; RestoreLastPresentedSymbol
        /// resets it and clears this field.
        /// </summary>
        InteractiveSymbol _LastPresentedSymbol = null;

        bool _IsRegionEnabled = true;

        /// <summary>
        /// The soft info comes first and the loud info second. graphingData.Instrument must be
        /// non-null, because its map is read before the body runs.
        /// </summary>
        public VerifyLoudnessAdjustmentDecorator(IGraphingData graphingData, Side side,
            GraphControl graphControl, VisualCuesMediatorManager visualCuesMediatorManager, IAudiometerManager audiometerManager,
            MuteSideManager muteSideManager) :
            base(graphingData, side, graphControl, visualCuesMediatorManager, false,
            new IGraphicalAdjustmentInfo[] { new VerifySoftAdjustmentInfo(graphingData.Instrument.VerifyComfortFrequencyChannelIndexMap),
                                                     new VerifyLoudAdjustmentInfo(graphingData.Instrument.VerifyComfortFrequencyChannelIndexMap) })
        {
            if (audiometerManager != null)
            {
                _AudiometerManager = audiometerManager;
            }
            _muteSideManager = muteSideManager;   
        }

        protected override void Decorate()
        {
            // If the side is unsupported, the flag stays false, so a later call can still
            // decorate.
            if (_VerifyIsDecorated) { return; }
            if (!GraphingData.IsSideSupported) { return; }
            _VerifyIsDecorated = true;
            base.Decorate();

            bSinglePointPlayRequest = false;
          
            // Each soft and loud composite decorator gets a double-click handler for tone playback
            // and a mouse-down handler that shows the region.
            foreach (AdjustmentCompositeDecorator decorator in AdjustmentCompositeDecorators)
            {
                decorator.SymbolDoubleClick += new EventHandler<AdjustmentCompositeDecorator.SymbolDoubleClickEventArgs>(VerifyLoudnessAdjustmentDecorator_SymbolDoubleClick);
                decorator.Curve.SymbolMouseDown += new SymbolMouseDownEventHandler(VerifyLoudnessAdjustmentDecorator_SymbolClick);
            }
            // Records the mute-enabled setting at decoration time as the value TonesFinished
            // compares against.
            _MuteEnabledOnSweepStart = _muteSideManager.MuteEnabled;
            if (_AudiometerManager != null)
            {
                _AudiometerManager.ToneStarting += new SingleTonePresentationEventHandler(_AudiometerManager_ToneStarting);
                _AudiometerManager.ToneFinished += new SingleTonePresentationEventHandler(_AudiometerManager_ToneFinished);
                _AudiometerManager.TonesStarting += new TonePresentationEventHandler(_AudiometerManager_TonesStarting);
                _AudiometerManager.TonesFinished += new TonePresentationEventHandler(_AudiometerManager_TonesFinished);
            }
            this.GraphControl.MouseUp += new System.Windows.Forms.MouseEventHandler(GraphControl_MouseUp);
            
        }

        protected override void UnDecorate()
        {
            if (!_VerifyIsDecorated) { return; }
            _VerifyIsDecorated = false;

            if (_AudiometerManager != null)
            {
                _AudiometerManager.ToneStarting -= new SingleTonePresentationEventHandler(_AudiometerManager_ToneStarting);
                _AudiometerManager.ToneFinished -= new SingleTonePresentationEventHandler(_AudiometerManager_ToneFinished);
                _AudiometerManager.TonesStarting -= new TonePresentationEventHandler(_AudiometerManager_TonesStarting);
                _AudiometerManager.TonesFinished -= new TonePresentationEventHandler(_AudiometerManager_TonesFinished);

            }
            this.GraphControl.MouseUp -= new System.Windows.Forms.MouseEventHandler(GraphControl_MouseUp);
            foreach (AdjustmentCompositeDecorator decorator in AdjustmentCompositeDecorators)
            {
                decorator.SymbolDoubleClick -= new EventHandler<AdjustmentCompositeDecorator.SymbolDoubleClickEventArgs>(VerifyLoudnessAdjustmentDecorator_SymbolDoubleClick);
            }
            // Clears the selection on the current decorator so no symbols stay selected once this
            // decorator is removed.
            if (CurrentAdjustmentDecorator != null)
            {
                CurrentAdjustmentDecorator.UnselectAllSymbolsAndUpdate();
            }
            base.UnDecorate();
        }


        /// <summary>
        /// Both ref arrays are replaced with new ones sized to the current decorator's selection;
        /// an empty selection yields zero-length arrays.
        /// </summary>
        public void GetSelectedFrequenciesAndLevels(ref int[] frequencies, ref double[] levels)
        {
            GetFrequenciesAndLevelsFromSymbols( this.GetSelectedSymbols(), ref frequencies, ref levels);
        }

        /// <summary>
        /// The bounds are inclusive, and X is rounded to an int before comparing. For example, with
        /// bounds 500 and 2000 and symbols at 250, 500, 1000 and 4000, the result holds 500 and
        /// 1000.
        /// </summary>
        public void GetAllSelectableFrequenciesAndLevelsBetweenFrequencies(int startFrequency, int endFrequency, ref int[] frequencies, ref double[] levels)
        {
            System.Collections.ArrayList selectedSymbols = new System.Collections.ArrayList();
            foreach (InteractiveSymbol symbol in this.GetCurrentSelectableSymbols())
            {
                int frequency = System.Convert.ToInt32(symbol.X);
                if (frequency >= startFrequency && frequency <= endFrequency)
                {
                    selectedSymbols.Add(symbol);
                }
            }

            GetFrequenciesAndLevelsFromSymbols(selectedSymbols, ref frequencies, ref levels);
        }

        /// <summary>
        /// The arrays keep the order of the list. Each element must be an InteractiveSymbol, or the
        /// foreach cast throws.
        /// </summary>
        private void GetFrequenciesAndLevelsFromSymbols(System.Collections.ArrayList symbols, ref int[] frequencies, ref double[] levels)
        {
            frequencies = new int[symbols.Count];
            levels = new double[symbols.Count];
            int index = 0;
            foreach (InteractiveSymbol symbol in symbols)
            {
                frequencies[index] = System.Convert.ToInt32(symbol.X);
                levels[index] = symbol.Y;
                index++;
            }
        }

        /// <summary>
        /// When false at sweep end, TonesFinished unmutes this side and resets this value to true.
        /// </summary>
        public bool MutedOnSweepStart
        {
            get
            {
                return _MutedOnSweepStart;
            }
            set
            {
                _MutedOnSweepStart = value;
            }
        }

        /// <summary>
        /// When true at sweep end, TonesFinished turns muting on for this side.
        /// </summary>
        public bool MuteEnabledOnSweepStart
        {
            get
            {
                return _MuteEnabledOnSweepStart;
            }
            set
            {
                _MuteEnabledOnSweepStart = value;
            }
        }

        #region Overrides

        /// <summary>
        /// For the current side, selection is queued through the controller's BeginInvoke rather
        /// than run inline. For the other side, only the tone highlight is cleared.
        /// </summary>
        protected override void OnEnforceSideRules()
        {
            if (this.GraphingData.CurrentSide == this.Side)
            {
                AppController.Instance.BeginInvoke.BeginInvoke( new Action( SelectLowestFrequencyPointOnSoftCurve ) );
            }
            else
            {
                this.RestoreLastPresentedSymbol();
            }
        }

        /// <summary>
        /// The dragged symbol's Tag is cast to string to look up its composite decorator; any
        /// non-string Tag throws.
        /// </summary>
        public override void OnPreSymbolsDragStart(Symbol initiatingDragSymbol)
        {
            if( this.IsRegionEnabled )
            {
                AdjustmentCompositeDecorator decorator = this.GetAdjustmentCompositeDecorator((string)initiatingDragSymbol.Tag);
                decorator.UpdateRegionForSelectedSymbols();
            }
        }

        /// <summary>
        /// Only regions that are already visible are refreshed, so a drag never makes a hidden
        /// region appear.
        /// </summary>
        public override void OnPreSymbolsDragEnd()
        {
            if( this.IsRegionEnabled )
            {
                foreach (AdjustmentCompositeDecorator decorator in this
                    .AdjustmentCompositeDecorators)
                {
                    if (decorator.Region.Visible)
                    {
                        decorator.UpdateRegionForSelectedSymbols();
                    }
                }
            }
        }

        /// <summary>
        /// The getter falls back to the "GSoft" decorator, so callers get the soft curve when
        /// nothing has been chosen yet.
        /// </summary>
        protected override AdjustmentCompositeDecorator CurrentAdjustmentDecorator
        {
            get
            {
                if (base.CurrentAdjustmentDecorator == null)
                {
                    this.CurrentAdjustmentDecorator = GetAdjustmentCompositeDecorator("GSoft");
                }
                return base.CurrentAdjustmentDecorator;
            }
            set
            {
                base.CurrentAdjustmentDecorator = value;
            }
        }

        #endregion

        /// <summary>
        /// Returns the curve's own selection list, not a copy.
        /// </summary>
        private System.Collections.ArrayList GetSelectedSymbols()
        {
            return this.CurrentAdjustmentDecorator.Curve.SelectedSymbols;
        }

        /// <summary>
        /// GetRange over the full count gives a new list, so the sweep snapshot keeps its
        /// membership even if BoundSymbols changes afterwards.
        /// </summary>
        private List<InteractiveSymbol> GetCurrentSelectableSymbols()
        {
            return this.CurrentAdjustmentDecorator.BoundSymbols.GetRange(0, this.CurrentAdjustmentDecorator.BoundSymbols.Count);
        }

        private delegate void InvokeDelegate();
        /// <summary>
        /// Does nothing while disabled. It first clears selection on both curves, so that symbol 0
        /// of the soft curve ends up as the only selection.
        /// </summary>
        private void SelectLowestFrequencyPointOnSoftCurve()
        {
            if (!this.Enabled) { return; }
            foreach (AdjustmentCompositeDecorator decorator in this.AdjustmentCompositeDecorators)
            {
                decorator.UnselectAllSymbolsAndUpdate();
            }
            this.CurrentAdjustmentDecorator = GetAdjustmentCompositeDecorator("GSoft");
            if (this.CurrentAdjustmentDecorator != null)
            {
                // We need to disable regions here. The symbol selection will refresh regions, but we don't want the region to show up the first time.
                this.CurrentAdjustmentDecorator.SelectSingleSymbol(0);
                this.CurrentAdjustmentDecorator.Region.Visible = false;
            }
        }

        /// <summary>
        /// Acts only for the current side when an audiometer exists. Any tone already playing on
        /// this side is stopped before the new single-tone request is started at the manager's
        /// sweep speed, in HL units. The second argument is true when the fitting instrument source
        /// is not live.
        /// </summary>
        void VerifyLoudnessAdjustmentDecorator_SymbolDoubleClick(object sender, AdjustmentCompositeDecorator.SymbolDoubleClickEventArgs e)
        {
            if (Side != GraphingData.CurrentSide || _AudiometerManager == null) { return; }
            if (!this.bSinglePointPlayRequest)
            {
                this.bSinglePointPlayRequest = true;
            }
            else
            {
                return;
            };
            // A symbol at X 1000, Y 65 gives frequencies {1000} and levels {65} before
            // ConvertLevels adjusts the level.
            int[] frequencies = new int[] { Convert.ToInt32(e.DoubleClickedSymbol.X) };
            double[] levels = new double[] { e.DoubleClickedSymbol.Y };
            ConvertLevels(frequencies, ref levels);
            LevelUnit levelUnit = LevelUnit.HL;
            this._AudiometerManager.StopTones(Side);
            _AudiometerManager.StartPlayingTones(this.GraphingData.Instrument, !this.GraphingData.IsFittingInstrumentSourceLive, this.Side, frequencies, levels, this._AudiometerManager.SweepSpeed, levelUnit);
        }

        void _AudiometerManager_TonesStarting(object sender, TonePresentationEventArgs e)
        {
            this._SelectableSymbolsAtTonesStarting = this.GetCurrentSelectableSymbols();
        }

        /// <summary>
        /// First clears the highlight, then reapplies the mute settings recorded at sweep start,
        /// but only if the finished sweep was on this side. Last, it drops the snapshot and the
        /// single-play block so another double-click can play.
        /// </summary>
        void _AudiometerManager_TonesFinished(object sender, TonePresentationEventArgs e)
        {
            RestoreLastPresentedSymbol();
            if (MuteEnabledOnSweepStart == true)
            {
                if (e.Side == this.Side)
                {
                    this._muteSideManager.MuteEnabled = true;
                    this.MuteEnabledOnSweepStart = true;
                }
            }
            if (_MutedOnSweepStart == false)
            {
                if (e.Side == this.Side)
                {
                    this._muteSideManager.SetMuteState(false);
                    this.MutedOnSweepStart = true;
                }
            }

            this._SelectableSymbolsAtTonesStarting = null;
            if (bSinglePointPlayRequest)
            {
                bSinglePointPlayRequest = false;
            }
        }

        /// <summary>
        /// The presented image goes on the style in use: the selected style if the symbol is
        /// selected, the normal style otherwise. The mouse-over style always gets it. The previous
        /// symbol is restored before this one is recorded, so at most one symbol stays highlighted.
        /// </summary>
        private void PresentSymbol(InteractiveSymbol symbol)
        {
            if (symbol.Selected)
            {
                symbol.SelectedSymbolStyle.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.TonesPresentedHighlightedImage);
            }
            else
            {
                symbol.SymbolStyle.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.TonesPresentedHighlightedImage);
            }
            symbol.MouseOverSymbolStyle.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.TonesPresentedHighlightedImage);
            if (_LastPresentedSymbol != null)
            {
                RestoreLastPresentedSymbol();
            }
            this._LastPresentedSymbol = symbol;
        }

        /// <summary>
        /// Puts back the comfort-edit images on all three styles and forgets the symbol.
        /// </summary>
        private void RestoreLastPresentedSymbol()
        {
            if (this._LastPresentedSymbol != null)
            {
                this._LastPresentedSymbol.SelectedSymbolStyle.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.ComfortEditSelected);
                this._LastPresentedSymbol.SymbolStyle.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.ComfortEditUnSelected);
                this._LastPresentedSymbol.MouseOverSymbolStyle.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.ComfortEditSelected);
                this._LastPresentedSymbol = null;
            }
        }

        /// <summary>
        /// Highlights only when this decorator's side is current and the tone belongs to it. The
        /// symbol is matched by exact equality of X with the tone frequency, and the first match
        /// wins.
        /// </summary>
        void _AudiometerManager_ToneStarting(object sender, SingleTonePresentationEventArgs e)
        {
            if (Side == GraphingData.CurrentSide && GraphingData.CurrentSide == e.Side)
            {
                if (this._SelectableSymbolsAtTonesStarting != null)
                {
                    foreach (InteractiveSymbol symbol in _SelectableSymbolsAtTonesStarting)
                    {
                        if (symbol.X == e.Frequency)
                        {
                            this.PresentSymbol(symbol);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any tone finishing on the current side clears the highlight, whichever decorator raised
        /// it.
        /// </summary>
        void _AudiometerManager_ToneFinished(object sender, SingleTonePresentationEventArgs e)
        {
            if (GraphingData.CurrentSide == e.Side)
            {
                RestoreLastPresentedSymbol();
            }
        }

        /// <summary>
        /// Pairs each frequency with its level in an audiology curve. For an earmold coupler, it
        /// subtracts the currently used RECD curve and then the MLE curve. The result is passed out
        /// through TransferValuesOut. levels must be at least as long as frequencies, or indexing
        /// throws.
        /// </summary>
        public void ConvertLevels(int[] frequencies, ref double[] levels)
        {
            Zenrovio.Hia.Audiology.Curve valuesCurve = new Zenrovio.Hia.Audiology.Curve(frequencies.Length);
            for (int index = 0; index < frequencies.Length; index++)
            {
                valuesCurve.Add(frequencies[index], levels[index]);
            }

            IAudiologyInstrument instrument = this.GraphingData.Instrument;
            if (instrument.Model.Coupler == Coupler.Earmold)
            {
                valuesCurve = valuesCurve.SubtractCurve(instrument.Model.GetCurrentlyUsedRecdCurve).SubtractCurve(instrument.Model.GetMLE);
            }
            valuesCurve.TransferValuesOut(frequencies, levels);
        }

        /// <summary>
        /// A mouse-down on either curve shows the current decorator's region and recomputes it for
        /// the selection.
        /// </summary>
        void VerifyLoudnessAdjustmentDecorator_SymbolClick(object sender, SymbolMouseDownEventArgs e)
        {
            this.CurrentAdjustmentDecorator.Region.Visible = true;
            this.CurrentAdjustmentDecorator.UpdateRegionForSelectedSymbols();
        }

        /// <summary>
        /// Mouse-ups on the other side are ignored. On this side, an empty selection is replaced by
        /// the first soft-curve point.
        /// </summary>
        void GraphControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {            
            if (this.GraphingData.CurrentSide != this.Side)
            {
                return;
            }
          
            if (this.GetSelectedSymbols().Count == 0)
            {
                this.SelectLowestFrequencyPointOnSoftCurve();
            }
          
        }

        public bool IsRegionEnabled
        {
            get { return _IsRegionEnabled; }
            set { _IsRegionEnabled = value; }
        }

        /// <summary>
        /// Returning false keeps the shared regions visibility manager out of this decorator, which
        /// sets region visibility itself.
        /// </summary>
        protected override bool UseRegionsVisibilityManager
        {
            get
            {
                return false;
            }
        }
    }
}
