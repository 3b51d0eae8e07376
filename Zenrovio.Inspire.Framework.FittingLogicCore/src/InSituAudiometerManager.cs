/*
 * Runs an in-situ audiometer session for one ear: it keeps a cursor, a frequency and a level,
 * inside the playable tone range read from that side's instrument, and moves it in 5 dB steps or
 * between the points of the current curve. Tones are started and stopped through an
 * IAudiometerManager, and each accepted tone writes the cursor point into the primary in-situ
 * curve chosen by the current mode (threshold, discomfort or bone). The two limit curves and the
 * cursor fields are shared by almost every method, so the limits must be loaded before the cursor
 * is placed, and every cursor level change raises the range and curve extent evaluation. State
 * changes reach the graph view through events. The constructor subscribes to the audiogram manager
 * and to this side's plumbing and acoustic option managers, and Dispose removes those
 * subscriptions.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class InSituAudiometerManager : IDisposable
    {
        /// <summary>
        /// Bit flags that describe where a point lies relative to the tone presentation range.
        /// AboveRange is set when the level is below the lower limit curve, which the border code
        /// treats as the top; BelowRange is set when the level is above the upper limit curve.
        /// IsPointWithinPresentationRange sets at most one of LeftOfRange or RightOfRange and at
        /// most one of AboveRange or BelowRange, and it never sets the higher values.
        /// </summary>
        [Flags]
        public enum OutsideTonePresentationRange
        {
            None = 0x0,
            AboveRange = 0x1,
            BelowRange = 0x2,
            RightOfRange = 0x4,
            LeftOfRange = 0x8,
            // Names that Zenrovio.Inspire.Main uses.
            OutsideMosle = 64,
            OutsidePeakClipping = 128,
            OutsideTone = 256,
            OutsideToneBottom = 512,
        }

        /// <summary>
        /// Flags that tell on which edge of the presentation range the cursor sits.
        /// GetTonePresentationRangeExtent sets at most one of TopBorder or BottomBorder and at most
        /// one of LeftBorder or RightBorder, and it never sets AtBottom or AtTop.
        /// </summary>
        [Flags]
        public enum TonePresentationRangeExtent
        {
            None = 0x0,
            TopBorder = 0x1,
            BottomBorder = 0x2,
            RightBorder = 0x4,
            LeftBorder = 0x8,
            // Names that Zenrovio.Inspire.Main uses.
            AtBottom = 16,
            AtTop = 32,
        }

        /// <summary>
        /// Flags that mark the cursor at the first or last point of the primary curve;
        /// GetCurveExtent sets both when the curve is empty or holds only the cursor's point.
        /// </summary>
        [Flags]
        public enum CurveExtent
        {
            None = 0x0,
            MostLeft = 0x1,
            MostRight = 0x2,
            // Names that Zenrovio.Inspire.Main uses.
            AtLeft = 4,
            AtRight = 8,
        }

        /// <summary>
        /// Only ATLCurve, UCLCurve and BCLCurve select a curve in GetPrimaryInSituCurve and
        /// GetBackgroundInSituCurve; every other value returns null there, and in HandleReset only
        /// the cursor is reset for them.
        /// </summary>
        public enum PrimaryInSituCurveMode
        {
            Unknown,
            ATLCurve,
            UCLCurve,
            BCLCurve,
            // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
            HearingLevel,
            Worksheet,
            // Names that Zenrovio.Inspire.Main uses.
            ATL,
            BCL,
            Threshold,
            UCL,
            UcL,
        }

        /// <summary>
        /// Signatures of the custom events below; the point-updated signature passes the level as a
        /// double so that NaN can mark a deleted point.
        /// </summary>
        public delegate void EnableGraphControlEventHandler(object sender, bool enabled);
        public delegate void EvaluateRangeAndCurveExtentReachedEventHandler(object sender, EvaluateRangeAndCurveExtentReachedEventArgs e);
        public delegate void HighLightBorderEventHandler(object sender, bool startBorderHighLight);
        public delegate void PointOnInSituCurveUpdatedEventHandler(object sender, int frequency, double level);

        /// <summary>
        /// Event arguments for RefreshAudiogram. IsExternal is true only when the refresh is passed
        /// on from the audiogram manager's external change; refreshes after local clears use the
        /// default of false.
        /// </summary>
        public class SideSpecificAudiogramRefreshEventArgs : SideEventArgs
        {
            public bool IsExternal { get; }

            public SideSpecificAudiogramRefreshEventArgs(Side side, bool isExternal) : base(side)
            {
                IsExternal = isExternal;
            }
        }

        /// <summary>
        /// A snapshot of the cursor state, taken when the event is raised; the constructor is
        /// internal, so only this assembly builds it.
        /// </summary>
        public class EvaluateRangeAndCurveExtentReachedEventArgs : EventArgs
        {
            public readonly TonePresentationRangeExtent RangeExtent;
            public readonly CurveExtent CurveExtent;
            public readonly OutsideTonePresentationRange OutsideRange;

            internal EvaluateRangeAndCurveExtentReachedEventArgs(TonePresentationRangeExtent rangeExtent, CurveExtent curveExtent, OutsideTonePresentationRange outsideRange)
            {
                RangeExtent = rangeExtent;
                CurveExtent = curveExtent;
                OutsideRange = outsideRange;
            }
        }
        /// <summary>
        /// Gives the side the user is working on, which can differ from this manager's Side; tone
        /// start and AllowedToPresentTone read the instrument and readiness of that side.
        /// </summary>
        private ICurrentSideProvider _currentSideProvider;
        public FittingDataManager FittingDataManager { get; private set; }
        /// <summary>
        /// Returns null when the fitting data manager has no fitting instrument for the side,
        /// because of the null-conditional access.
        /// </summary>
        public IAudiologyInstrument GetAudiologyInstrument(Side side)
        {
            return this.FittingDataManager.GetInstrument(side)?.Instrument;
        }
        public FittingInstrument GetFittingInstrument(Side side)
        {
            return this.FittingDataManager.GetInstrument(side);
        }

        /// <summary>
        /// Each event below pairs a backing field with add and remove accessors that go through
        /// WeakMulticastDelegate, plus a private On method that raises it with this manager as
        /// sender; a null field means no subscriber, and then nothing is raised.
        /// </summary>
        private WeakMulticastDelegate<EventHandler> _InSituCurveModeChanging;
        [WeakEvent("_InSituCurveModeChanging")]
        public event EventHandler InSituCurveModeChanging
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _InSituCurveModeChanging, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _InSituCurveModeChanging, value); }
        }
        private void OnInSituCurveModeChanging()
        {
            _InSituCurveModeChanging?.Invoke.Invoke(this, EventArgs.Empty);
        }

        private WeakMulticastDelegate<EventHandler> _InSituCurveModeChanged;
        [WeakEvent("_InSituCurveModeChanged")]
        public event EventHandler InSituCurveModeChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _InSituCurveModeChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _InSituCurveModeChanged, value); }
        }
        private void OnInSituCurveModeChanged()
        {
            _InSituCurveModeChanged?.Invoke.Invoke(this, EventArgs.Empty);
        }

        private WeakMulticastDelegate<EventHandler> _ResetIsClicked;
        [WeakEvent("_ResetIsClicked")]
        public event EventHandler ResetIsClicked
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _ResetIsClicked, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _ResetIsClicked, value); }
        }
        private void OnResetIsClicked()
        {
            _ResetIsClicked?.Invoke.Invoke(this, EventArgs.Empty);
        }

        private WeakMulticastDelegate<EventHandler> _SetFocusOnGraphControl;
        [WeakEvent("_SetFocusOnGraphControl")]
        public event EventHandler SetFocusOnGraphControl
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _SetFocusOnGraphControl, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _SetFocusOnGraphControl, value); }
        }
        private void OnSetFocusOnGraphControl()
        {
            _SetFocusOnGraphControl?.Invoke.Invoke(this, EventArgs.Empty);
        }

        private WeakMulticastDelegate<PointOnInSituCurveUpdatedEventHandler> _PointOnPrimaryInSituCurveUpdated;
        [WeakEvent("_PointOnPrimaryInSituCurveUpdated")]
        public event PointOnInSituCurveUpdatedEventHandler PointOnPrimaryInSituCurveUpdated
        {
            add { WeakMulticastDelegate<PointOnInSituCurveUpdatedEventHandler>.Add(ref _PointOnPrimaryInSituCurveUpdated, value); }
            remove { WeakMulticastDelegate<PointOnInSituCurveUpdatedEventHandler>.Remove(ref _PointOnPrimaryInSituCurveUpdated, value); }
        }
        /// <summary>
        /// The sender parameter is ignored; listeners always receive this manager as sender.
        /// </summary>
        private void OnPointOnPrimaryInSituCurveUpdated(object sender, int frequency, double level)
        {
            _PointOnPrimaryInSituCurveUpdated?.Invoke.Invoke(this, frequency, level);
        }

        private WeakMulticastDelegate<PointOnInSituCurveUpdatedEventHandler> _PointOnATLInSituCurveUpdated;
        [WeakEvent("_PointOnATLInSituCurveUpdated")]
        public event PointOnInSituCurveUpdatedEventHandler PointOnATLInSituCurveUpdated
        {
            add { WeakMulticastDelegate<PointOnInSituCurveUpdatedEventHandler>.Add(ref _PointOnATLInSituCurveUpdated, value); }
            remove { WeakMulticastDelegate<PointOnInSituCurveUpdatedEventHandler>.Remove(ref _PointOnATLInSituCurveUpdated, value); }
        }
        private void OnPointOnATLInSituCurveUpdated(object sender, int frequency, double level)
        {
            _PointOnATLInSituCurveUpdated?.Invoke.Invoke(this, frequency, level);
        }

        private WeakMulticastDelegate<EventHandler> _HighlightSymbolUpdated;
        [WeakEvent("_HighlightSymbolUpdated")]
        public event EventHandler HighlightSymbolUpdated
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _HighlightSymbolUpdated, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _HighlightSymbolUpdated, value); }
        }
        private void OnHighlightSymbolUpdated()
        {
            _HighlightSymbolUpdated?.Invoke.Invoke(this, EventArgs.Empty);
        }

        private WeakMulticastDelegate<EventHandler> _AddToolTipToEstimatedPoint;
        [WeakEvent("_AddToolTipToEstimatedPoint")]
        public event EventHandler AddToolTipToEstimatedPoint
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _AddToolTipToEstimatedPoint, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _AddToolTipToEstimatedPoint, value); }
        }
        private void OnAddToolTipToEstimatedPoint()
        {
            _AddToolTipToEstimatedPoint?.Invoke.Invoke(this, EventArgs.Empty);
        }

        private WeakMulticastDelegate<EvaluateRangeAndCurveExtentReachedEventHandler> _EvaluateRangeAndCurveExtentReached;
        [WeakEvent("_EvaluateRangeAndCurveExtentReached")]
        public event EvaluateRangeAndCurveExtentReachedEventHandler EvaluateRangeAndCurveExtentReached
        {
            add { WeakMulticastDelegate<EvaluateRangeAndCurveExtentReachedEventHandler>.Add(ref _EvaluateRangeAndCurveExtentReached, value); }
            remove { WeakMulticastDelegate<EvaluateRangeAndCurveExtentReachedEventHandler>.Remove(ref _EvaluateRangeAndCurveExtentReached, value); }
        }
        private void OnEvaluateRangeAndCurveExtentReached()
        {
            // Range and curve extent are only computed when someone listens.
            if (_EvaluateRangeAndCurveExtentReached != null)
            {
                TonePresentationRangeExtent rangeExtent = GetTonePresentationRangeExtent();
                CurveExtent curveExtent = GetCurveExtent();
                OutsideTonePresentationRange outsideRange = OutsideTonePresentationRange.None;
                // Only the out flags are used here; the boolean result is discarded.
                IsPointWithinPresentationRange(_highLightSymbolFrequency, _highLightSymbolLevel, out outsideRange);
                EvaluateRangeAndCurveExtentReachedEventArgs e = new EvaluateRangeAndCurveExtentReachedEventArgs(rangeExtent, curveExtent, outsideRange);
                _EvaluateRangeAndCurveExtentReached.Invoke.Invoke(this, e);
            }
        }

        private WeakMulticastDelegate<EnableGraphControlEventHandler> _EnableGraphControlEvent;
        [WeakEvent("_EnableGraphControlEvent")]
        public event EnableGraphControlEventHandler EnableGraphControlEvent
        {
            add { WeakMulticastDelegate<EnableGraphControlEventHandler>.Add(ref _EnableGraphControlEvent, value); }
            remove { WeakMulticastDelegate<EnableGraphControlEventHandler>.Remove(ref _EnableGraphControlEvent, value); }
        }
        private void OnEnableGraphControl(bool enabled)
        {
            _EnableGraphControlEvent?.Invoke.Invoke(this, enabled);
        }

        private WeakMulticastDelegate<HighLightBorderEventHandler> _HighLightBorderEvent;
        [WeakEvent("_HighLightBorderEvent")]
        public event HighLightBorderEventHandler HighLightBorderEvent
        {
            add { WeakMulticastDelegate<HighLightBorderEventHandler>.Add(ref _HighLightBorderEvent, value); }
            remove { WeakMulticastDelegate<HighLightBorderEventHandler>.Remove(ref _HighLightBorderEvent, value); }
        }
        private void OnHighLightBorder(bool startBorderHighLight)
        {
            _HighLightBorderEvent?.Invoke.Invoke(this, startBorderHighLight);
        }

        private WeakMulticastDelegate<EventHandler> _RefreshAudiogram;
        [WeakEvent("_RefreshAudiogram")]
        public event EventHandler RefreshAudiogram
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _RefreshAudiogram, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _RefreshAudiogram, value); }
        }
        /// <summary>
        /// Raised as a plain EventHandler, so listeners must cast the arguments to
        /// SideSpecificAudiogramRefreshEventArgs to learn the side and whether the change came from
        /// outside.
        /// </summary>
        private void OnRefreshAudiogram(Side side, bool isExternal = false)
        {
            _RefreshAudiogram?.Invoke.Invoke(this, new SideSpecificAudiogramRefreshEventArgs(side, isExternal));
        }

        private WeakMulticastDelegate<EventHandler> _BestFitEnabledChanged;
        [WeakEvent("_BestFitEnabledChanged")]
        public event EventHandler BestFitEnabledChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _BestFitEnabledChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _BestFitEnabledChanged, value); }
        }
        /// <summary>
        /// The side carried in the arguments comes from the audiogram manager's event, not from
        /// this manager's Side, so a listener may receive changes for either ear.
        /// </summary>
        private void OnBestFitEnabledChanged(Side side)
        {
            _BestFitEnabledChanged?.Invoke.Invoke(this, new SideEventArgs(side));
        }

        private WeakMulticastDelegate<EventHandler> _ChangeTargetsEnabledChanged;
        [WeakEvent("_ChangeTargetsEnabledChanged")]
        public event EventHandler ChangeTargetsEnabledChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _ChangeTargetsEnabledChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _ChangeTargetsEnabledChanged, value); }
        }
        private void OnChangeTargetsEnabledChanged(Side side)
        {
            _ChangeTargetsEnabledChanged?.Invoke.Invoke(this, new SideEventArgs(side));
        }

        public Side Side { get; private set; }
        /// <summary>
        /// The setter only stores the mode; it neither moves the cursor nor raises events, which
        /// HandleChangedInSituCurveMode does around it.
        /// </summary>
        public InSituAudiometerManager.PrimaryInSituCurveMode InSituCurveMode
        {
            get
            {
                return _inSituCurveMode;
            }
            set
            {
                _inSituCurveMode = value;
            }
        }
        public bool Pulsed
        {
            get
            {
                // Reading the property clears the stored flag whenever pulsed tones are
                // unsupported, so it stays off until set again.
                if (!IsPulsedToneGenerationSupported())
                {
                    _pulsed = false;
                }
                return _pulsed;
            }
            set
            {
                // Setting the flag raises no event; the getter can still report false afterwards
                // when pulsed tones are not supported.
                if (_pulsed != value)
                {
                    _pulsed = value;
                }
            }
        }
        /// <summary>
        /// Read from the audiogram manager on each access and not cached; changes are announced
        /// through BestFitEnabledChanged.
        /// </summary>
        public bool BestFitEnabled
        {
            get { return this.FittingDataManager.InSituAudiogramManager.GetCanBestFit(Side); }
        }
        public bool ChangeTargetsEnabled
        {
            get { return this.FittingDataManager.InSituAudiogramManager.GetCanChangeTargets(Side); }
        }

        /// <summary>
        /// Starts as true, so pulsed tones are used by default wherever they are supported.
        /// </summary>
        private bool _pulsed = true;
        private List<int> _requiredFrequencies = new List<int> { 500, 1000, 2000, 4000 };
        private PrimaryInSituCurveMode _inSituCurveMode = PrimaryInSituCurveMode.Unknown;
        private IAudiometerManager _audiometerManager;
        private InSituAudiogramManager _inSituAudiogramManager = null;
        /// <summary>
        /// Cursor position. The frequency is a key of the limit curves or of the primary curve, and
        /// the level is sent in HL units when a tone is played; both stay at their defaults until
        /// the constructor places the cursor.
        /// </summary>
        private int _highLightSymbolFrequency;
        private double _highLightSymbolLevel;
        /// <summary>
        /// Per-frequency minimum and maximum playable levels. Points with a level below the lower
        /// curve or above the upper curve at a listed frequency count as outside, and frequencies
        /// outside either curve's key span count as outside too.
        /// </summary>
        private Curve _lowerLimitTonePresentationRange;
        private Curve _upperLimitTonePresentationRange;
        /// <summary>
        /// Set once in the constructor from the product family group and used only when the cursor
        /// is placed in discomfort mode.
        /// </summary>
        private readonly double _defaultUCLLevel;

        private const int REQUIRED_FREQUENCY_500HZ = 500;
        private const int REQUIRED_FREQUENCY_1000HZ = 1000;
        /// <summary>
        /// Each up or down arrow press moves the cursor level by this many dB; up subtracts it and
        /// down adds it.
        /// </summary>
        private const double INCREMENTDECREMENT_STEPSIZE = 5.0;
        private const double DEFAULT_UCL_LEVEL = 80.0;
        private const double DEFAULT_UCL_LEVEL_RENORIC = 70.0;



        public IAudiometerManager GetAudiometerManager()
        {
            return _audiometerManager;
        }

        public InSituAudiometerManager(FittingDataManager fittingDataManager, Side side, ICurrentSideProvider currentSideProvider)
        {
            // Both ears' formulas are read, so the fitting data manager must hold a fitting
            // instrument with model parameters for the left and right side even when this manager
            // serves only one of them.
            var fittingFormulas = new List<FittingFormula>() {
                fittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.FittingFormula,
                fittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.FittingFormula
            };

            // Bone conduction mode is chosen when either ear's formula uses bone points, so both
            // ears get the same starting mode.
            if (fittingFormulas.Any(ff => ff.UsesBoneConductionAudiogramPoints()))
            {
                _inSituCurveMode = PrimaryInSituCurveMode.BCLCurve;
            }
            else
            {
                _inSituCurveMode = PrimaryInSituCurveMode.ATLCurve;
            }

            FittingDataManager = fittingDataManager;
            // Assigned before the instrument lookups below, which go through FittingDataManager
            // and Side.
            _currentSideProvider = currentSideProvider;
            Side = side;
            // The default discomfort start level is 70 dB for the Renoir family and 80 dB
            // otherwise.
            _defaultUCLLevel = GetAudiologyInstrument(Side).Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Renoir ? InSituAudiometerManager.DEFAULT_UCL_LEVEL_RENORIC : InSituAudiometerManager.DEFAULT_UCL_LEVEL;

            // The audiometer manager depends on whether synchronous cloud fitting applies to this
            // side.
            _audiometerManager = this.FittingDataManager.CommServices.GetInterface<IAudiometerServices>().GetAudiometerManager(IsSupportedAndInSynchronousCloudFitting(Side));
            _inSituAudiogramManager = this.FittingDataManager.InSituAudiogramManager; //Important: InSituAudiogram Manager reference should be obtained after audiometer instance is created
            // These three handlers are removed again in Dispose, through the same stored
            // reference.
            _inSituAudiogramManager.CanBestFitChanged += InSituAudiogramManager_CanBestFitChanged;
            _inSituAudiogramManager.CanChangeTargetsChanged += InSituAudiogramManager_CanChangeTargetsChanged;
            _inSituAudiogramManager.ExternalAudiogramChange += InSituAudiogramManager_ExternalAudiogramChange;
            // Subscribes on this side's instrument only; Dispose looks the instrument up again and
            // unsubscribes there.
            this.FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
            this.FittingDataManager.GetInstrument(side).AcousticOptionSideManager.SelectedAcousticOptionChanged += AcousticOptionSideManager_SelectedAcousticOptionChanged;
            // These empty curves are replaced when GetTonePresentationRange assigns its out
            // arguments, so they only matter if that call is skipped.
            _lowerLimitTonePresentationRange = new Curve();
            _upperLimitTonePresentationRange = new Curve();
            // Limits must be loaded before the cursor is placed, because placement reads them; a
            // missing instrument throws in the constructor.
            GetTonePresentationRange();
            SetInitialHighLightSymbolPosition();
        }

        /// <summary>
        /// The limits are reloaded and the cursor is placed again from scratch, so the cursor's
        /// previous position is dropped on every plumbing change.
        /// </summary>
        private void AcousticPlumbingSideManager_AcousticPlumbingItemChanged(object sender, SideEventArgs e)
        {
            //Changing an acoustic plumbing item can change the speech banana.
            GetTonePresentationRange();
            SetInitialHighLightSymbolPosition();
        }

        private void AcousticOptionSideManager_SelectedAcousticOptionChanged(object sender, AcousticOptionsSideManager.AcousticOptionChangedEventArgs e)
        {
            //Changing an acoustic option can change the speech banana.
            GetTonePresentationRange();
            SetInitialHighLightSymbolPosition();
        }

        /// <summary>
        /// Handles an external change to an audiogram.
        /// </summary>
        private void InSituAudiogramManager_ExternalAudiogramChange(object sender, EventArgs e)
        {
            // Expects the arguments to be SideSpecificAudiogramRefreshEventArgs; the side and the
            // external flag are passed on unchanged to RefreshAudiogram listeners.
            Side side = (e as SideSpecificAudiogramRefreshEventArgs).Side;
            bool isExternal = (e as SideSpecificAudiogramRefreshEventArgs).IsExternal;

            OnRefreshAudiogram(side, isExternal);
        }

        private void InSituAudiogramManager_CanChangeTargetsChanged(object sender, EventArgs e)
        {
            // Passes on the side from the audiogram manager's arguments, which must be
            // SideEventArgs.
            this.OnChangeTargetsEnabledChanged((e as SideEventArgs).Side);
        }

        private void InSituAudiogramManager_CanBestFitChanged(object sender, EventArgs e)
        {
            this.OnBestFitEnabledChanged((e as SideEventArgs).Side);
        }

        /// <summary>
        /// Order: the curve is written first, listeners are then told about the point, and the
        /// cursor is moved last, which can raise the range evaluation event before
        /// HighlightSymbolUpdated. StartPlayingTone and the up and down arrows use this path.
        /// </summary>
        public void UpdatePointOnPrimaryInSituCurve(int frequency, double level)
        {
            //Update primary in situ curve
            UpdatePointOnFittingCurve(GetPrimaryInSituCurve(), frequency, level);
            OnPointOnPrimaryInSituCurveUpdated(this, frequency, level);

            //Update high light symbol position
            UpdateHighLightSymbolPosition(frequency, level);
            OnHighlightSymbolUpdated();
        }

        public void DeletePointOnPrimaryInSituCurve(int frequency)
        {
            // A frequency with no point on the curve does nothing and raises no event.
            FittingCurve primaryInSituCurve = GetPrimaryInSituCurve();
            // Removing the last point resets the whole curve for the current mode, which also
            // moves the cursor to its default; otherwise the cursor moves next to the deleted
            // frequency.
            if (primaryInSituCurve.ContainsKey(frequency))
            {
                primaryInSituCurve.Remove(frequency);
                if (primaryInSituCurve.Count == 0)
                {
                    // HandleReset clears the current mode's curve back to its background curve,
                    // places the cursor again and raises the reset and focus events before the NaN
                    // notice below.
                    HandleReset();
                }
                else
                {
                    SetNewHighLightSymbolPositionAfterDelete(frequency);
                }
                // NaN tells listeners the point at this frequency was removed.
                OnPointOnPrimaryInSituCurveUpdated(this, frequency, double.NaN);
            }
        }

        public void AddEstimatedPointOnATLCurve()
        {
            // The estimated point is written at 500 Hz, 10 dB, only if that frequency has no point
            // yet; the tooltip event fires either way.
            if (ShouldAddEstimatedPointOnATLCurve)
            {
                // Always the threshold curve, whatever the current mode, and the cursor is not
                // moved to the new point.
                FittingCurve fittingCurve = GetPrimaryInSituCurve(PrimaryInSituCurveMode.ATLCurve);
                var isContained = fittingCurve.ContainsKey(REQUIRED_FREQUENCY_500HZ);
                if (!isContained)
                {
                    UpdatePointOnFittingCurve(fittingCurve, InSituAudiometerManager.REQUIRED_FREQUENCY_500HZ, 10.0);
                    OnPointOnATLInSituCurveUpdated(this, InSituAudiometerManager.REQUIRED_FREQUENCY_500HZ, 10.0);
                }
                OnAddToolTipToEstimatedPoint();
            }
        }

        /// <summary>
        /// True only when at least one ear supports SLD tone generation, this side's plumbing is
        /// open ear, and this side's formula is not the RIC formula compared below.
        /// </summary>
        public bool ShouldAddEstimatedPointOnATLCurve
        {
            get
            {
                //For Othello or True Titan devices, should add the estimated point if curve contains at least SL points
                bool containsSLGrid = (GetAudiologyInstrument(Side.Right) != null && GetAudiologyInstrument(Side.Right).Definition.SupportsAudiologyFeature(AudiologyFeature.SLDToneGeneration));
                containsSLGrid |= (GetAudiologyInstrument(Side.Left) != null && GetAudiologyInstrument(Side.Left).Definition.SupportsAudiologyFeature(AudiologyFeature.SLDToneGeneration));

                //For Renoir, should not add the estimated point if Acoustic option is not set to Open Fit
                bool isRenoirOrthosisRIC = (Side == Side.Left ?
                     GetFittingInstrument(Side.Left).ModelAndTargetParameters.FittingFormula == FittingFormula.RenorirStandard_Ric : GetFittingInstrument(Side.Right).ModelAndTargetParameters.FittingFormula == FittingFormula.RenorirStandard_Ric);

                bool isOpenFitDevice = this.FittingDataManager.GetInstrument(Side).AcousticPlumbingSideManager.IsOpenEar;

                if (containsSLGrid && isOpenFitDevice && !isRenoirOrthosisRIC)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Example: with a valid point at 1000 Hz, setting 35 dB overwrites its level; with an
        /// invalid point there, the point is removed and a new one is added at 35 dB; with no
        /// point, it is simply added.
        /// </summary>
        private static void UpdatePointOnFittingCurve(FittingCurve fittingCurve, int frequency, double level)
        {
            // A point with an invalid type cannot be overwritten in place, so it is removed and
            // added again.
            if (fittingCurve.ContainsKey(frequency))
            {//frequency____/O to be changed to X, if X already exist remove it,  remove O, add X.
                if (fittingCurve.Curve[frequency].AudiogramPointType != AudiogramPointType.Invalid)
                {
                    fittingCurve[frequency] = level;
                }
                else
                {
                    fittingCurve.Remove(frequency);
                    fittingCurve.Add(frequency, level);
                }
            }
            else //first time
            {
                fittingCurve.Add(frequency, level);
            }
        }

        /// <summary>
        /// Returns a new tuple, so the caller gets the position at the time of the call and later
        /// cursor moves do not change it.
        /// </summary>
        public Tuple<int, double> GetHighLightSymbolPosition()
        {
            return new Tuple<int, double>(_highLightSymbolFrequency, _highLightSymbolLevel);
        }

        /// <summary>
        /// Background curves come from the fitting data manager's background in-situ audiogram; the
        /// clear methods pass them as the state to restore.
        /// </summary>
        public AudiogramCurve GetBackgroundInSituCurve(InSituAudiometerManager.PrimaryInSituCurveMode inSituCurveMode)
        {
            Audiogram backgroundInSituAudiogram = this.FittingDataManager.BackgroundInSituAudiogram;
            AudiogramCurve retVal = null;

            if (inSituCurveMode == PrimaryInSituCurveMode.ATLCurve)
            {
                retVal = backgroundInSituAudiogram.GetATLCurve(Side);
            }
            else if (inSituCurveMode == PrimaryInSituCurveMode.UCLCurve)
            {

                retVal = backgroundInSituAudiogram.GetUCLCurve(Side);
            }
            else if (inSituCurveMode == PrimaryInSituCurveMode.BCLCurve)
            {
                retVal = backgroundInSituAudiogram.GetBoneThresholdCurve(Side);
            }

            return retVal;
        }

        /// <summary>
        /// Uses the current InSituCurveMode; the cursor, arrow and delete methods read Count, Keys
        /// or entries from the result, so they expect one of the three curve modes.
        /// </summary>
        public FittingCurve GetPrimaryInSituCurve()
        {
            return GetPrimaryInSituCurve(this.InSituCurveMode);
        }

        public FittingCurve GetPrimaryInSituCurve(InSituAudiometerManager.PrimaryInSituCurveMode inSituCurveMode)
        {
            FittingAudiogram primaryInSituAudiogram = this.FittingDataManager.PrimaryInSituAudiogram;
            FittingCurve retVal = null;
            if (inSituCurveMode == PrimaryInSituCurveMode.ATLCurve)
            {
                retVal = primaryInSituAudiogram.GetATLCurve(Side);
            }
            else if (inSituCurveMode == PrimaryInSituCurveMode.UCLCurve)
            {
                retVal = primaryInSituAudiogram.GetUCLCurve(Side);
            }
            else if (inSituCurveMode == PrimaryInSituCurveMode.BCLCurve)
            {
                retVal = primaryInSituAudiogram.GetBoneThresholdCurve(Side);
            }

            return retVal;
        }

        /// <summary>
        /// Loads both limit curves for this side from the instrument configuration; note that the
        /// helper takes the upper limit before the lower one. Throws when the side has no audiology
        /// instrument, which also stops the constructor.
        /// </summary>
        private void GetTonePresentationRange()
        {
            IAudiologyInstrument audiologyInstrument = this.FittingDataManager.GetInstrument(Side).Instrument;
            if (audiologyInstrument != null)
            {
                Audiometer.GetPlayableRangesForInSituByInstrumentConfig(audiologyInstrument, out _upperLimitTonePresentationRange, out _lowerLimitTonePresentationRange);
            }
            else
            {
                throw new Exception("Cannot display Tone Presentation range for invalid instrument");
            }
        }

        /// <summary>
        /// Gives callers the same curves the range checks and cursor placement use.
        /// </summary>
        public void GetTonePresentationRange(out Curve lowerLimit, out Curve upperLimit)
        {
            //Curves are sorted
            lowerLimit = this._lowerLimitTonePresentationRange;
            upperLimit = this._upperLimitTonePresentationRange;
        }


        /// <summary>
        /// The frequency must lie within the key span of both limit curves, and the level is
        /// compared only where the frequency is a key. Example: with lower limit 20 and upper limit
        /// 90 at 1000 Hz, levels 15 and 95 are outside and 20 to 90 are inside; at 750 Hz, if no
        /// curve lists it, any level is inside. Both curves must be non-empty, since Keys[0] is
        /// read.
        /// </summary>
        public bool IsPointWithinPresentationRange(int frequency, double level)
        {
            //Check out of range
            bool pointWithinRange = true;
            if (frequency < _lowerLimitTonePresentationRange.Keys[0] || frequency > _lowerLimitTonePresentationRange.Keys[_lowerLimitTonePresentationRange.Count - 1]
             || frequency < _upperLimitTonePresentationRange.Keys[0] || frequency > _upperLimitTonePresentationRange.Keys[_upperLimitTonePresentationRange.Count - 1])
            {
                pointWithinRange = false;
            }
            else
            {
                //X-(value) and equal to some point of curve
                if (_lowerLimitTonePresentationRange.ContainsKey(frequency) &&
                    level < _lowerLimitTonePresentationRange[frequency])
                {
                    pointWithinRange = false;
                }

                //X+ (value) and equal to some point of curve
                if (pointWithinRange && _upperLimitTonePresentationRange.ContainsKey(frequency) &&
                    level > _upperLimitTonePresentationRange[frequency])
                {
                    pointWithinRange = false;
                }
            }

            return pointWithinRange;
        }

        /// <summary>
        /// Flags are filled only for an outside point. Example: 125 Hz when both curves start at
        /// 250 Hz gives LeftOfRange; 1000 Hz at 15 dB with lower limit 20 gives AboveRange; 1000 Hz
        /// at 95 dB with upper limit 90 gives BelowRange.
        /// </summary>
        public bool IsPointWithinPresentationRange(int frequency, double level, out OutsideTonePresentationRange outsideTheRange)
        {
            outsideTheRange = OutsideTonePresentationRange.None;
            bool pointWithinRange = IsPointWithinPresentationRange(frequency, level);
            if (!pointWithinRange)
            {
                //Check outside of the range
                if (frequency < _lowerLimitTonePresentationRange.Keys[0] || frequency < _upperLimitTonePresentationRange.Keys[0])
                {
                    outsideTheRange |= OutsideTonePresentationRange.LeftOfRange;
                }
                else if (frequency > _lowerLimitTonePresentationRange.Keys[_lowerLimitTonePresentationRange.Count - 1] ||
                         frequency > _upperLimitTonePresentationRange.Keys[_upperLimitTonePresentationRange.Count - 1])
                {
                    outsideTheRange |= OutsideTonePresentationRange.RightOfRange;
                }

                //Check outside of the curve
                //X - (value) and above
                if (_lowerLimitTonePresentationRange.ContainsKey(frequency) &&
                    level < _lowerLimitTonePresentationRange[frequency])
                {
                    outsideTheRange |= OutsideTonePresentationRange.AboveRange;
                }
                //X + (value) and below
                else if (_upperLimitTonePresentationRange.ContainsKey(frequency) &&
                         level > _upperLimitTonePresentationRange[frequency])
                {
                    outsideTheRange |= OutsideTonePresentationRange.BelowRange;
                }
            }

            return pointWithinRange;
        }

        /// <summary>
        /// Evaluates the current cursor position; None means the cursor is inside the range.
        /// </summary>
        public OutsideTonePresentationRange GetOutsideTonePresentationRange()
        {
            OutsideTonePresentationRange outsideTheRange = OutsideTonePresentationRange.None;
            IsPointWithinPresentationRange(_highLightSymbolFrequency, _highLightSymbolLevel, out outsideTheRange);
            return outsideTheRange;
        }


        /// <summary>
        /// Tone playing depends on this check; StartPlayingTone does not test the range itself.
        /// </summary>
        public bool AllowedToPresentTone()
        {

            bool allowedToPresentTone = true;
            if (!IsPointWithinPresentationRange(_highLightSymbolFrequency, _highLightSymbolLevel))
            {
                allowedToPresentTone = false;
            }

            // A tone needs the cursor inside the range and the current side live or in synchronous
            // cloud fitting with its read fully finished.
            allowedToPresentTone &= IsSideLiveOrSynchronousCloudFitting(_currentSideProvider.CurrentSide)
                                    && this.FittingDataManager.GetInstrument(_currentSideProvider.CurrentSide).ReadCompleteState.IsReadCompletelyFinished;
            return allowedToPresentTone;
        }

        public bool StartPlayingTone()
        {
            // The level is taken from the cursor as is; no range check is made here.
            double inputLevel = _highLightSymbolLevel;
            // For this target audience the tone is sent 40 dB above the cursor level; the point
            // recorded on the curve keeps the unshifted cursor level.
            if (UITranslator.Context.targetAudience == "Medtronic")
            {
                inputLevel = inputLevel + 40;
            }
            // The instrument comes from the current side while the side argument and the simulated
            // flag use this manager's side.
            bool success = _audiometerManager.StartPlayingTone(
                                            GetAudiologyInstrument(this._currentSideProvider.CurrentSide),
                                            !IsLiveOrCloudInstrument(Side),
                                            Side,
                                            _highLightSymbolFrequency,
                                            inputLevel,
                                            Pulsed,
                                            LevelUnit.HL);

            // The point is stored only after the device accepted the tone, so a failed start
            // leaves the curve unchanged.
            if (success)
            {
                // The border highlight starts and the point is written only on success; the tone
                // level shift above does not reach the stored point, which uses the cursor level.
                OnHighLightBorder(true);
                UpdatePointOnPrimaryInSituCurve(_highLightSymbolFrequency, _highLightSymbolLevel);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Stops tones for this manager's Side, while StartPlayingTone picks the instrument from
        /// the current side.
        /// </summary>
        public void StopPlayingTone()
        {
            _audiometerManager.StopTones(Side);
            OnHighLightBorder(false);
            OnSetFocusOnGraphControl();
        }

        /// <summary>
        /// Only a side value of Right or Left mutes anything; TalkToPatient is updated and
        /// TalkToPatientChanged is raised with null arguments in every case.
        /// </summary>
        public void HandleCounselToggleButton(bool buttonDepressed)
        {
            // A pressed counsel button unmutes, so the patient hears the talk-over; only this
            // manager's side is muted or unmuted.
            bool value = !buttonDepressed;
            //Right is used as master side
            if (Side == Side.Right)
            {
                this.FittingDataManager.GetInstrument(Side.Right).MuteSideManager.SetMuteState(value, true);
            }
            else if (Side == Side.Left)
            {
                this.FittingDataManager.GetInstrument(Side.Left).MuteSideManager.SetMuteState(value, true);
            }
            this.TalkToPatient = buttonDepressed;
            TalkToPatientChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Up lowers the level by the step. Example with upper limit 90 at the cursor frequency: a
        /// cursor at 110 proposes 105, which is still below range, so it snaps to 90. A cursor at
        /// the lower limit 20 proposes 15, which gives AboveRange, so nothing moves and false is
        /// returned. Focus is requested in every case.
        /// </summary>
        public bool HandleUpArrow()
        {
            bool cursorLevelChanged = false;

            //Check upper range
            double proposedHighLightSymbolLevel = _highLightSymbolLevel - INCREMENTDECREMENT_STEPSIZE;
            OutsideTonePresentationRange outsideTheRange = OutsideTonePresentationRange.None;
            if (IsPointWithinPresentationRange(_highLightSymbolFrequency, proposedHighLightSymbolLevel, out outsideTheRange))
            {
                UpdateHighLightSymbolLevel(proposedHighLightSymbolLevel);
                cursorLevelChanged = true;
            }
            //Move in Curve works only when bottom out of range but 
            //when we are trying to increase the level,
            //it goes out from top or top of the curve.
            else if (OutsideTonePresentationRange.BelowRange == outsideTheRange && _upperLimitTonePresentationRange.ContainsKey(_highLightSymbolFrequency))
            {
                UpdateHighLightSymbolLevel(_upperLimitTonePresentationRange[_highLightSymbolFrequency]);
                cursorLevelChanged = true;
            }

            if (cursorLevelChanged)
            {
                UpdatePointOnPrimaryInSituCurve(_highLightSymbolFrequency, _highLightSymbolLevel);
            }

            OnSetFocusOnGraphControl();

            return cursorLevelChanged;
        }

        /// <summary>
        /// Down raises the level by the step. Example with lower limit 20 at the cursor frequency:
        /// a cursor at 5 proposes 10, still above range, so it snaps to 20. A cursor at the upper
        /// limit proposes a level past it, which gives BelowRange, so nothing moves.
        /// </summary>
        public bool HandleDownArrow()
        {
            bool cursorLevelChanged = false;

            //Check lower range
            double proposedHighLightSymbolLevel = _highLightSymbolLevel + INCREMENTDECREMENT_STEPSIZE;
            OutsideTonePresentationRange outsideTheRange = OutsideTonePresentationRange.None;
            if (IsPointWithinPresentationRange(_highLightSymbolFrequency, proposedHighLightSymbolLevel, out outsideTheRange))
            {
                UpdateHighLightSymbolLevel(proposedHighLightSymbolLevel);
                cursorLevelChanged = true;
            }
            //Move in Curve works only when upper out of range but 
            //when we are trying to decrease the level,
            //it goes out from bottom or of the curve.
            else if (OutsideTonePresentationRange.AboveRange == outsideTheRange && _lowerLimitTonePresentationRange.ContainsKey(_highLightSymbolFrequency))
            {
                UpdateHighLightSymbolLevel(_lowerLimitTonePresentationRange[_highLightSymbolFrequency]);
                cursorLevelChanged = true;
            }

            if (cursorLevelChanged)
            {
                // A moved level is written at once as a point on the primary curve, as if a tone
                // had been presented there.
                UpdatePointOnPrimaryInSituCurve(_highLightSymbolFrequency, _highLightSymbolLevel);
            }

            OnSetFocusOnGraphControl();

            return cursorLevelChanged;
        }

        /// <summary>
        /// Moves the cursor to the next point of the primary curve and takes that point's level.
        /// Example: on a curve with points at 500, 1000 and 2000 Hz, a cursor at 1000 moves to
        /// 2000, and a cursor at 2000 does not move. No point is written.
        /// </summary>
        public bool HandleRightArrow()
        {
            bool cursorFrequencyChanged = false;
            AudiogramCurve primaryInSituCurve = this.GetPrimaryInSituCurve().Curve;

            //Check index out of range
            int indexOfOldFrequency = primaryInSituCurve.IndexOfKey(_highLightSymbolFrequency);
            // The bound check keeps the next index within the curve; at the last index the arrow
            // reports no change.
            if ((indexOfOldFrequency + 1) <= primaryInSituCurve.Count - 1)
            {
                int newFreq = primaryInSituCurve.Keys[indexOfOldFrequency + 1];
                double level = primaryInSituCurve[newFreq].Value;
                UpdateHighLightSymbolPosition(newFreq, level);
                cursorFrequencyChanged = true;
            }

            if (cursorFrequencyChanged)
            {
                OnHighlightSymbolUpdated();
            }

            OnSetFocusOnGraphControl();

            return cursorFrequencyChanged;
        }

        /// <summary>
        /// Mirror of HandleRightArrow toward lower frequencies; a cursor on the first point does
        /// not move and false is returned.
        /// </summary>
        public bool HandleLeftArrow()
        {
            bool cursorFrequencyChanged = false;
            FittingCurve primaryInSituCurve = this.GetPrimaryInSituCurve();

            //Check index out range
            int indexOfOldFrequency = primaryInSituCurve.IndexOfKey(_highLightSymbolFrequency);
            if (indexOfOldFrequency - 1 >= 0)
            {
                int newFreq = primaryInSituCurve.Keys[indexOfOldFrequency - 1];
                double level = primaryInSituCurve[newFreq];
                UpdateHighLightSymbolPosition(newFreq, level);
                cursorFrequencyChanged = true;
            }

            if (cursorFrequencyChanged)
            {
                OnHighlightSymbolUpdated();
            }

            OnSetFocusOnGraphControl();
            return cursorFrequencyChanged;
        }

        /// <summary>
        /// Changing is raised before the mode is written and Changed after the cursor has been
        /// placed for the new mode, so Changed listeners see the new position; the cursor move in
        /// between may also raise the range evaluation event.
        /// </summary>
        public void HandleChangedInSituCurveMode(InSituAudiometerManager.PrimaryInSituCurveMode inSituCurveMode)
        {
            OnInSituCurveModeChanging();
            this.InSituCurveMode = inSituCurveMode;
            SetInitialHighLightSymbolPosition();
            OnInSituCurveModeChanged();
        }

        /// <summary>
        /// Each branch clears only the curve of the current mode. Afterwards the cursor is placed
        /// again from the now restored curve, then ResetIsClicked and a focus request follow.
        /// </summary>
        public void HandleReset()
        {
            if (this.InSituCurveMode == PrimaryInSituCurveMode.ATLCurve)
            {
                HandleATLClear();
            }
            else if (this.InSituCurveMode == PrimaryInSituCurveMode.UCLCurve)
            {
                HandleUCLClear();
            }
            else if (this.InSituCurveMode == PrimaryInSituCurveMode.BCLCurve)
            {
                HandleBCLClear();
            }

            SetInitialHighLightSymbolPosition();
            OnResetIsClicked();
            OnSetFocusOnGraphControl();
        }

        /// <summary>
        /// Stores the requested mode; the Pulsed getter still reports false where pulsed tones are
        /// unsupported.
        /// </summary>
        public void HandleChangedPulseMode(bool pulsed)
        {
            this.Pulsed = pulsed;
        }

        /// <summary>
        /// TopBorder means the level equals the lower limit at the cursor frequency and
        /// BottomBorder means it equals the upper limit; exact double equality is used. Left and
        /// right borders are judged by the lower curve's first and last keys, and only for a point
        /// inside the range.
        /// </summary>
        public TonePresentationRangeExtent GetTonePresentationRangeExtent()
        {
            TonePresentationRangeExtent tonePresentationRangeExtent = TonePresentationRangeExtent.None;
            //Top border
            if (_lowerLimitTonePresentationRange.ContainsKey(_highLightSymbolFrequency)
             && _lowerLimitTonePresentationRange[_highLightSymbolFrequency] == _highLightSymbolLevel)
            {
                // Plain assignment, since this is the first flag set; the border flags below are
                // added with OR.
                tonePresentationRangeExtent = TonePresentationRangeExtent.TopBorder;
            }
            //Bottom border
            else if (_upperLimitTonePresentationRange.ContainsKey(_highLightSymbolFrequency)
                  && _upperLimitTonePresentationRange[_highLightSymbolFrequency] == _highLightSymbolLevel)
            {
                tonePresentationRangeExtent = TonePresentationRangeExtent.BottomBorder;
            }
            //Left Border
            int cntLowerCurve = _lowerLimitTonePresentationRange.Count - 1;
            if (_lowerLimitTonePresentationRange.Keys[0] == _highLightSymbolFrequency && IsPointWithinPresentationRange(_highLightSymbolFrequency, _highLightSymbolLevel))
            {
                tonePresentationRangeExtent |= TonePresentationRangeExtent.LeftBorder;
            }
            //Right Border
            else if (_lowerLimitTonePresentationRange.Keys[cntLowerCurve] == _highLightSymbolFrequency && IsPointWithinPresentationRange(_highLightSymbolFrequency, _highLightSymbolLevel))
            {
                tonePresentationRangeExtent |= TonePresentationRangeExtent.RightBorder;
            }

            return tonePresentationRangeExtent;
        }

        /// <summary>
        /// Example: on a curve with points at 500, 1000 and 2000 Hz, a cursor at 500 gives MostLeft
        /// and at 2000 gives MostRight; a cursor at 1000, or at a frequency not on the curve, gives
        /// None.
        /// </summary>
        public CurveExtent GetCurveExtent()
        {
            CurveExtent curveExtent = CurveExtent.None;
            FittingCurve primaryInSituCurve = GetPrimaryInSituCurve();
            // An empty curve counts as both ends, so neither arrow can move.
            if (primaryInSituCurve.Count > 0)
            {
                if (primaryInSituCurve.Keys[0] == _highLightSymbolFrequency)
                {
                    curveExtent = CurveExtent.MostLeft;
                }

                if (primaryInSituCurve.Keys[primaryInSituCurve.Count - 1] == _highLightSymbolFrequency)
                {
                    curveExtent |= CurveExtent.MostRight;
                }
            }
            else
            {
                curveExtent = CurveExtent.MostLeft | CurveExtent.MostRight;
            }

            return curveExtent;
        }

        /// <summary>
        /// Public entry to the evaluation, which does nothing when no one listens.
        /// </summary>
        public void FireEventToEvaluateRangeAndCurveExtentReached()
        {
            OnEvaluateRangeAndCurveExtentReached();
        }

        public void ForceFocusOnGraph()
        {
            OnSetFocusOnGraphControl();
        }

        /// <summary>
        /// Only raises the event; this manager keeps no enabled state of its own.
        /// </summary>
        public void EnableGraphControl(bool enabled)
        {
            OnEnableGraphControl(enabled);
        }

        /// <summary>
        /// For a side that is neither Right nor Left the result comes only from the synchronous
        /// cloud check. For Left or Right, IsSideSimulated throws when that side has no audiology
        /// instrument.
        /// </summary>
        public bool IsSideLiveOrSynchronousCloudFitting(Side side)
        {
            bool retVal = false;
            if (side == Side.Right)
            {
                retVal = !IsSideSimulated(side);
            }
            else if (side == Side.Left)
            {
                retVal = !IsSideSimulated(side);
            }

            // Not simulated alone is not enough; the instrument must also be able to reach a live
            // device.
            retVal &= this.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument;
            return retVal || IsSupportedAndInSynchronousCloudFitting(side);
        }

        /// <summary>
        /// Both conditions are required, and a missing cloud information or instrument counts as
        /// false.
        /// </summary>
        private bool IsSupportedAndInSynchronousCloudFitting(Side side)
        {
            FittingInstrument instrument = this.FittingDataManager.GetInstrument(side);
            return (instrument.CloudInformation?.IsSynchronousRemoteFitting ?? false) && instrument.Instrument?.Has(AudiologyFeature.CloudSoundOutput) == true;
        }

        /// <summary>
        /// Live and Cloud sources count as not simulated; every other source counts as simulated.
        /// </summary>
        private bool IsSideSimulated(Side side)
        {
            FittingInstrument instrument = this.FittingDataManager.GetInstrument(side);
            // Throws instead of reporting a side with no instrument as simulated or live.
            if (instrument.Instrument != null)
            {
                return instrument.Source != FittingInstrumentSource.Live &&
                        instrument.Source != FittingInstrumentSource.Cloud;
            }
            else
            {
                throw new Exception("Cannot check side simulation for null instrument");
            }
        }

        /// <summary>
        /// Support comes from synchronous cloud fitting or from a live instrument whose audiometer
        /// reports pulsed tones; the product family check at the end turns it off for two families
        /// even when those conditions hold.
        /// </summary>
        public bool IsPulsedToneGenerationSupported()
        {
            bool pulseSupported = false;

            // Cloud SoundOutput is always supported for some SyncCloud instruments
            if (IsSupportedAndInSynchronousCloudFitting(Side))
            {
                pulseSupported = true;
            }
            else
            {
                pulseSupported = this.IsLiveInstrument(Side) && _audiometerManager.IsPulsedToneGenerationSupported(Side);
            }
            if (pulseSupported == true)
            {
                var firmwareSide = this.FittingDataManager.GetInstrument(Side);

                if ((firmwareSide.Instrument?.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily() ?? false) || (firmwareSide.Instrument?.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily() ?? false))
                    pulseSupported = false;
            }
            return pulseSupported;
        }

        /// <summary>
        /// The background curve passed follows InSituCurveMode and not the curve named by this
        /// method; HandleReset calls each clear only when the mode matches. RefreshAudiogram
        /// follows with isExternal false.
        /// </summary>
        public void HandleATLClear()
        {
            // The background curve for the current mode is used as the state to clear back to.
            this.FittingDataManager.InSituAudiogramManager.HandleATLClear(Side, GetBackgroundInSituCurve(InSituCurveMode));
            OnRefreshAudiogram(Side);
        }

        public void HandleUCLClear()
        {
            this.FittingDataManager.InSituAudiogramManager.HandleUCLClear(Side, GetBackgroundInSituCurve(InSituCurveMode));
            OnRefreshAudiogram(Side);
        }

        public void HandleBCLClear()
        {
            this.FittingDataManager.InSituAudiogramManager.HandleBCLClear(Side, GetBackgroundInSituCurve(InSituCurveMode));
            OnRefreshAudiogram(Side);
        }

        /// <summary>
        /// Order of choice: the lower limit's 500 Hz point, else its 1000 Hz point, else its first
        /// point; then, in discomfort mode, the default discomfort level capped by the upper limit;
        /// then, if the curve has points, the first point inside both limits, or the curve's first
        /// point when none is inside. The lower curve must be non-empty.
        /// </summary>
        private void SetInitialHighLightSymbolPosition()
        {
            //Default position is 500 HZ in lower curve
            int freq = _lowerLimitTonePresentationRange.Keys[0];
            double level = _lowerLimitTonePresentationRange[freq];
            if (_lowerLimitTonePresentationRange.ContainsKey(REQUIRED_FREQUENCY_500HZ))
            {
                freq = REQUIRED_FREQUENCY_500HZ;
                level = _lowerLimitTonePresentationRange[freq];
            }
            else if (_lowerLimitTonePresentationRange.ContainsKey(REQUIRED_FREQUENCY_1000HZ))
            {
                freq = REQUIRED_FREQUENCY_1000HZ;
                level = _lowerLimitTonePresentationRange[freq];
            }

            // In discomfort mode the lower limit level is replaced by the default discomfort
            // level, capped by the upper limit at that frequency; with 80 dB default and an upper
            // limit of 75 dB the cursor starts at 75 dB.
            if (this.InSituCurveMode == PrimaryInSituCurveMode.UCLCurve)
            {
                double uclPresentationLimit;
                if (_upperLimitTonePresentationRange.TryGetValue(freq, out uclPresentationLimit))
                {
                    level = Math.Min(this._defaultUCLLevel, uclPresentationLimit);
                }
                else
                {
                    level = this._defaultUCLLevel;
                }
            }

            //Get the first point of fitting curve and find maching point in presentation curve
            FittingCurve inSituCurve = GetPrimaryInSituCurve();
            // Example: with points at 250 Hz 5 dB (lower limit 10, so outside) and 1000 Hz 40 dB
            // (limits 15 and 90), the cursor goes to 1000 Hz 40 dB; if both points were outside,
            // it would go to 250 Hz 5 dB.
            if (inSituCurve.Count > 0)
            {
                bool found = false;
                foreach (int key in inSituCurve.Keys)
                {
                    double point = inSituCurve[key];

                    double lower;
                    // A frequency missing from either limit curve is treated as out of range here,
                    // even though IsPointWithinPresentationRange would accept it.
                    if (this._lowerLimitTonePresentationRange.TryGetValue(key, out lower) && lower <= point)
                    {
                        double upper;
                        if (this._upperLimitTonePresentationRange.TryGetValue(key, out upper) && upper >= point)
                        {
                            if (!found)
                            {
                                found = true;
                                freq = key;
                                level = point;
                            }
                        }
                    }
                }

                if (!found)
                {
                    freq = inSituCurve.Keys[0];
                    level = inSituCurve[freq];
                }
            }

            // An unchanged position raises no range evaluation event.
            UpdateHighLightSymbolPosition(freq, level);
        }

        private void SetNewHighLightSymbolPositionAfterDelete(int frequencyDeletedPoint)
        {
            // These defaults survive only when the curve is empty, which
            // DeletePointOnPrimaryInSituCurve avoids by resetting instead.
            int freq = _lowerLimitTonePresentationRange.Keys[0];
            double level = _lowerLimitTonePresentationRange[freq];
            if (_lowerLimitTonePresentationRange.ContainsKey(REQUIRED_FREQUENCY_500HZ))
            {
                freq = REQUIRED_FREQUENCY_500HZ;
                level = _lowerLimitTonePresentationRange[freq];
            }
            else if (_lowerLimitTonePresentationRange.ContainsKey(REQUIRED_FREQUENCY_1000HZ))
            {
                freq = REQUIRED_FREQUENCY_1000HZ;
                level = _lowerLimitTonePresentationRange[freq];
            }
            FittingCurve inSituCurve = GetPrimaryInSituCurve();
            // Picks the first remaining point above the deleted frequency; if none is higher, the
            // loop ends on the last point, so deleting the rightmost point moves the cursor to its
            // left neighbour.
            foreach (int key in inSituCurve.Keys)
            {
                // Example: after deleting 1000 Hz from 500, 1000 and 2000 Hz, the loop passes 500
                // and stops at 2000; after deleting 2000 Hz it ends on 1000.
                freq = key;
                level = inSituCurve[freq];
                if (freq > frequencyDeletedPoint)
                {
                    break;
                }
            }
            UpdateHighLightSymbolPosition(freq, level);
        }

        private void UpdateHighLightSymbolPosition(int frequency, double level)
        {
            // Skipping an unchanged position means no range and curve extent event is raised for
            // it.
            if (_highLightSymbolFrequency != frequency ||
                _highLightSymbolLevel != level)
            {
                _highLightSymbolFrequency = frequency;
                UpdateHighLightSymbolLevel(level);
            }
        }

        /// <summary>
        /// Always raises the evaluation, even for an equal level, so snaps in the arrow handlers
        /// are always reported.
        /// </summary>
        private void UpdateHighLightSymbolLevel(double level)
        {
            _highLightSymbolLevel = level;
            FireEventToEvaluateRangeAndCurveExtentReached();
        }

        public void Dispose()
        {
            // Unsubscribes everything hooked in the constructor; the instrument must still exist
            // for this side.
            if (_inSituAudiogramManager != null)
            {
                _inSituAudiogramManager.CanBestFitChanged -= InSituAudiogramManager_CanBestFitChanged;
                _inSituAudiogramManager.CanChangeTargetsChanged -= InSituAudiogramManager_CanChangeTargetsChanged;
                _inSituAudiogramManager.ExternalAudiogramChange -= InSituAudiogramManager_ExternalAudiogramChange;
            }
            // Looks up this side's instrument again, so it must still exist when Dispose runs.
            if(this.FittingDataManager != null)
            {
                this.FittingDataManager.GetInstrument(Side).AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
                this.FittingDataManager.GetInstrument(Side).AcousticOptionSideManager.SelectedAcousticOptionChanged -= AcousticOptionSideManager_SelectedAcousticOptionChanged;
            }
         }

        /// <summary>
        /// Static, so one pair of hooks is shared by every instance of this class.
        /// </summary>
        public static System.Action<KeyEventHandler> SubscribeToKeyDownEvent { get; set; }
        public static System.Action<KeyEventHandler> UnsubscribeFromKeyDownEvent { get; set; }


        /// <summary>
        /// Plain events, unlike the wrapped ones above; each is raised with null arguments.
        /// </summary>
        public event EventHandler DisplayPresentationBorderChanged;
        public event EventHandler TonePresented;
        public event EventHandler TalkToPatientChanged;
        public event EventHandler DisplaySpeechSpectrumChanged;

        /// <summary>
        /// Every set raises DisplaySpeechSpectrumChanged, even when the value does not change.
        /// </summary>
        public bool DisplaySpeechSpectrum
        {
            get { return _displaySpeechSpectrum; }
            set {
                _displaySpeechSpectrum = value;
                DisplaySpeechSpectrumChanged?.Invoke(this,null);
            }
        }

        /// <summary>
        /// Returns a collection of points that describes the speech banana for the current fitting
        /// </summary>
        /// <returns></returns>
        public List<Point> GetSpeechBananaRegion(SpeechBananaDisplayMode mode)
        {
            // Points run left to right along the high curve and back along the low curve, giving a
            // closed outline.
            List<Point> returnList = new List<Point>();

            Curve speechBananaHighCurve = CommonFittingDataFunctions.GetSpeechBananaHighPointCurve(mode);
            Curve speechBananaLowCurve;

            //Add high points from min to max freq.
            foreach (int freq in speechBananaHighCurve.Keys)
            {
                returnList.Add(new Point(freq, speechBananaHighCurve[freq]));
            }

            //Add low points from max freq to min freq
            speechBananaLowCurve = CommonFittingDataFunctions.GetSpeechBananaLowPointCurve(mode);

            // Walking backwards closes the outline. Example: high points at 250 and 8000 Hz
            // followed by low points at 8000 and 250 Hz give four points in that order.
            for (int i = speechBananaLowCurve.Count - 1; i >= 0; i--)
            {
                returnList.Add(new Point(speechBananaLowCurve.Keys[i], speechBananaLowCurve.Values[i]));
            }
            return returnList;
        }

        /// <summary>
        /// Returns a collection of points that describes Nevada outline for the current fitting
        /// </summary>
        /// <returns></returns>
        public List<Point> GetNevadaRegion()
        {
            List<Point> returnList = new List<Point>();

            //Add high points from min to max freq.
            foreach (int freq in _upperLimitTonePresentationRange.Keys)
            {
                returnList.Add(new Point(freq, _upperLimitTonePresentationRange[freq]));
            }

            //Add low points from max freq to min freq

            for (int i = _lowerLimitTonePresentationRange.Count - 1; i >= 0; i--)
            {
                returnList.Add(new Point(_lowerLimitTonePresentationRange.Keys[i], _lowerLimitTonePresentationRange.Values[i]));
            }
            return returnList;
        }

        /// <summary>
        /// Like DisplaySpeechSpectrum, every set raises the change event.
        /// </summary>
        public bool DisplayPresentationBorder
        {
            get { return _displayPresentationBorder; }
            set 
            { 
                _displayPresentationBorder = value;
                DisplayPresentationBorderChanged?.Invoke(this, null);
            }
        }       

        /// <summary>
        /// Only raises the event; StartPlayingTone does not call it.
        /// </summary>
        public void FireTonePresented()
        {
            TonePresented?.Invoke(this, null);
        }

        public bool PrimaryCurveContainsPoint(int freq, double level)
        {
            FittingCurve primaryInSituCurve = this.GetPrimaryInSituCurve();
            // Exact level equality is required for a match.
            return primaryInSituCurve.ContainsKey(freq) && primaryInSituCurve[freq] == level;
        }

        private bool _displaySpeechSpectrum = false;
        private bool _displayPresentationBorder = false;

        /// <summary>
        /// A Cloud source is not live here; IsLiveOrCloudInstrument adds only synchronous cloud
        /// fitting with cloud sound output, not every Cloud source.
        /// </summary>
        public bool IsLiveInstrument(Side side)
        {
            return this.GetFittingInstrument(side).Source == FittingInstrumentSource.Live;
        }

        public bool IsLiveOrCloudInstrument(Side side)
        {
            return this.IsLiveInstrument(side) || this.IsSupportedAndInSynchronousCloudFitting(side);
        }

        /// <summary>
        /// Changed only by HandleCounselToggleButton, which sets it to the button state.
        /// </summary>
        public bool TalkToPatient { get; private set; } = false;
    }
}
