/*
 * Keeps left and right audiograms for a view model and rebuilds them through UpdateAudiograms
 * whenever the patient changes, an office-system audiogram is added, updated or removed, the
 * detected-device selection changes, or a subscribed fitting MDA reports an audiogram change. Each
 * rebuild fetches an unprocessed and a processed audiogram per side via GetAudiogram, then calls
 * the overridable UpdateUIProperties hook. Device events are chained: the communications view
 * model supplies a detected-devices view model, whose selection supplies per-side fitting MDAs,
 * and each link is re-subscribed when the one above it changes. Validity checks compare the
 * unprocessed audiograms against per-side fitting formulas refreshed on demand.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.GlobalViews.WPF
{
    public class AudiogramViewModelBase : PropertyChangedViewModel
    {
        /// <summary>
        /// Labels written to GetAudiogram's out parameter and kept in
        /// _leftAudiogramSource/_rightAudiogramSource; None marks a side with no office-system
        /// curves.
        /// </summary>
        protected struct AudiogramSourceType
        {
            internal static readonly string OfficeSystem = UITranslator.GetString(InspireStringEnums.InspireStringKeys._AUDIOGRAM__63122_8ed2b40d_8e0e_438f_b3fe_7aa7cf3fb33c);
            internal static readonly string HearingAid = UITranslator.GetString(InspireStringEnums.InspireStringKeys._AUDIOGRAM__62032_3fb0ef93_3aab_4f81_a4f7_e321c69ada37);
            internal static readonly string None = string.Empty;
        }
        /// <summary>
        /// Keys accepted by GetAudiogramCurve and GetAudiogramCurveAsSortedList, which compare
        /// against the same literals, so a changed value here would no longer match there.
        /// </summary>
        protected struct AudiogramCurveType
        {
            internal const string AC = "AC";
            internal const string BC = "BC";
            internal const string UCL = "UCL";
        }
        /// <summary>
        /// Set by Initialize so the event handlers are attached only once.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// MDAs of the currently detected aids, kept so their AudiogramChanged handler can be
        /// detached when the device selection changes.
        /// </summary>
        private IFittingMdaV1 _leftFittingMDAV1;
        private IFittingMdaV1 _rightFittingMDAV1;
        protected FittingFormula _leftFittingFormula;
        protected FittingFormula _rightFittingFormula;
        /// <summary>
        /// Processed audiograms, estimated points included, used for curve display.
        /// </summary>
        protected Audiogram _leftAudiogram;
        protected Audiogram _rightAudiogram;
        /// <summary>
        /// Unprocessed audiograms, read only by IsRawAudiogramInvalid.
        /// </summary>
        protected Audiogram _leftAudiogramWithoutEstimatedPoints;
        protected Audiogram _rightAudiogramWithoutEstimatedPoints;
        protected string _leftAudiogramSource;
        protected string _rightAudiogramSource;
        /// <summary>
        /// Replaced each time the communications view model raises DetectedDevicesViewModelChanged.
        /// </summary>
        protected DetectedDevicesViewModelBase _detectedDevicesViewModel;
        protected CommunicationsViewModel _communicationsViewModel;

        public AudiogramViewModelBase()
        {
        }

        protected void Initialize()
        {
            // Without this guard a second call would add duplicate handlers, so each event would
            // run UpdateAudiograms more than once.
            if (_initialized)
            {
                return;
            }
            SubscribeToEvents();
            _initialized = true;
        }

        protected void SubscribeToEvents()
        {
            OfficeSystemRoot.Instance.PatientChanged += OfficeSystemRoot_PatientChanged;
            // Added, updated and removed share one handler because each simply triggers a full
            // rebuild.
            AudiogramManager.Instance.AudiogramAdded += AudiogramManager_OfficeSystemAudiogramUpdated;
            AudiogramManager.Instance.AudiogramUpdated += AudiogramManager_OfficeSystemAudiogramUpdated;
            AudiogramManager.Instance.AudiogramRemoved += AudiogramManager_OfficeSystemAudiogramUpdated;
            // Only hooked if a subclass set _communicationsViewModel before Initialize; assigning
            // it afterwards leaves this event unhooked.
            if (_communicationsViewModel != null)
            {
                _communicationsViewModel.DetectedDevicesViewModelChanged += OnDetectedDevicesViewModelChanged;
            }
        }

        /// <summary>
        /// Must mirror SubscribeToEvents; the communications handler is removed only from the
        /// instance held in the field at call time.
        /// </summary>
        protected virtual void UnsubscribeFromEvents()
        {
            OfficeSystemRoot.Instance.PatientChanged -= OfficeSystemRoot_PatientChanged;
            AudiogramManager.Instance.AudiogramAdded -= AudiogramManager_OfficeSystemAudiogramUpdated;
            AudiogramManager.Instance.AudiogramUpdated -= AudiogramManager_OfficeSystemAudiogramUpdated;
            AudiogramManager.Instance.AudiogramRemoved -= AudiogramManager_OfficeSystemAudiogramUpdated;
            if (_communicationsViewModel != null)
            {
                _communicationsViewModel.DetectedDevicesViewModelChanged -= OnDetectedDevicesViewModelChanged;
            }
        }

        private void OfficeSystemRoot_PatientChanged(object sender, EventArgs e)
        {
            UpdateAudiograms();
        }

        private void AudiogramManager_OfficeSystemAudiogramUpdated(object sender, AudiogramEventArgs e)
        {
            UpdateAudiograms();
        }

        /// <summary>
        /// Detaches from the previous detected-devices view model first so it stops triggering
        /// refreshes, then attaches to the sender's current one; if the sender is not a
        /// CommunicationsViewModel, the field stays null.
        /// </summary>
        public void OnDetectedDevicesViewModelChanged(object sender, EventArgs e)
        {
            if (_detectedDevicesViewModel != null)
            {
                _detectedDevicesViewModel.SelectedDevicesChanged -= _detectedDevicesViewModel_SelectedDevicesChanged;
                _detectedDevicesViewModel = null;
            }
            CommunicationsViewModel communicationsViewModel = sender as CommunicationsViewModel;
            if (communicationsViewModel != null)
            {
                _detectedDevicesViewModel = communicationsViewModel.DetectedDevicesViewModel;
                if (_detectedDevicesViewModel != null)
                {
                    _detectedDevicesViewModel.SelectedDevicesChanged += _detectedDevicesViewModel_SelectedDevicesChanged;
                }
            }
        }

        /// <summary>
        /// Moves the AudiogramChanged handler from the old MDAs to the newly selected ones. Later
        /// aids overwrite earlier ones for the same side, and a side with no detected aid keeps its
        /// previous MDA, which is subscribed again.
        /// </summary>
        private void _detectedDevicesViewModel_SelectedDevicesChanged(object sender, EventArgs e)
        {
            if (_leftFittingMDAV1 != null)
            {
                _leftFittingMDAV1.AudiogramChanged -= FittingMDAV1_AudiogramChanged;
            }
            if (_rightFittingMDAV1 != null)
            {
                _rightFittingMDAV1.AudiogramChanged -= FittingMDAV1_AudiogramChanged;
            }
            if (_detectedDevicesViewModel != null)
            {
                foreach (IDetectedAid detectedAid in _detectedDevicesViewModel.DevicesDetected)
                {
                    // A binaural aid fills both sides, so its MDA receives the handler twice and
                    // each of its audiogram changes runs UpdateAudiograms twice.
                    if (detectedAid.Side == Side.Left || detectedAid.Side == Side.Binaural)
                    {
                        _leftFittingMDAV1 = detectedAid.FittingMda;
                    }
                    if (detectedAid.Side == Side.Right || detectedAid.Side == Side.Binaural)
                    {
                        _rightFittingMDAV1 = detectedAid.FittingMda;
                    }
                }
            }
            if (_leftFittingMDAV1 != null)
            {
                _leftFittingMDAV1.AudiogramChanged += FittingMDAV1_AudiogramChanged;
            }
            if (_rightFittingMDAV1 != null)
            {
                _rightFittingMDAV1.AudiogramChanged += FittingMDAV1_AudiogramChanged;
            }
            UpdateAudiograms();
        }

        private void FittingMDAV1_AudiogramChanged(object sender, ACAudiogramChangedEventArgs e)
        {
            UpdateAudiograms();
        }

        public virtual void UpdateUIProperties()
        {
        }

        /// <summary>
        /// Rebuilds the processed audiogram through GetAudiogram instead of reading the cached
        /// fields, and discards the source label; an unknown curve type throws ArgumentException.
        /// </summary>
        protected AudiogramCurve GetAudiogramCurve(Side side, string curveType)
        {
            string empty;
            Audiogram audiogram = GetAudiogram(side, out empty, true);
            if (audiogram == null)
            {
                return null;
            }
            if (curveType == "AC")
            {
                return audiogram.GetATLCurve(side);
            }
            if (curveType == "BC")
            {
                return audiogram.GetBoneThresholdCurve(side);
            }
            if (curveType == "UCL")
            {
                return audiogram.GetUCLCurve(side);
            }
            throw new ArgumentException("Unexpected curveType argument");
        }

        /// <summary>
        /// Reads the cached processed audiogram; any side other than Left or Right yields an empty
        /// list. A point is kept if its type equals pointType, or if it is Estimated and
        /// includeEstimated is set: with key 500 of type pointType and key 1000 Estimated, false
        /// gives only 500, true gives both.
        /// </summary>
        protected SortedList<int, double> GetAudiogramCurveAsSortedList(Side side, string curveType, AudiogramPointType pointType, bool includeEstimated)
        {
            Audiogram audiogram = null;
            if (side == Side.Left)
            {
                audiogram = _leftAudiogram;
            }
            else if (side == Side.Right)
            {
                audiogram = _rightAudiogram;
            }
            SortedList<int, double> points = new SortedList<int, double>();
            if (audiogram == null)
            {
                return points;
            }
            AudiogramCurve audiogramCurve;
            switch (curveType)
            {
                case "AC":
                    audiogramCurve = audiogram.GetATLCurve(side);
                    break;
                case "BC":
                    audiogramCurve = audiogram.GetBoneThresholdCurve(side);
                    break;
                case "UCL":
                    audiogramCurve = audiogram.GetUCLCurve(side);
                    break;
                default:
                    // Unlike GetAudiogramCurve, this throws a plain Exception for an unknown type.
                    throw new Exception("Unexpected curve type!");
            }
            if (audiogramCurve == null)
            {
                return points;
            }
            for (int x = 0; x < audiogramCurve.Count; x++)
            {
                int xVal = audiogramCurve.Keys[x];
                AudiogramPoint point = audiogramCurve.Values[x];
                double yVal = point.Value;
                if (point.AudiogramPointType == pointType || (includeEstimated && point.AudiogramPointType == AudiogramPointType.Estimated))
                {
                    points.Add(xVal, yVal);
                }
            }
            return points;
        }

        /// <summary>
        /// Both passes start from AudiogramManager's CurrentAudiogram, first unprocessed, then
        /// processed; only the processed pass records source labels. UpdateUIProperties runs last
        /// so overrides see all four fields updated.
        /// </summary>
        protected virtual void UpdateAudiograms()
        {
            string empty;
            _leftAudiogramWithoutEstimatedPoints = GetAudiogram(Side.Left, out empty, false);
            _rightAudiogramWithoutEstimatedPoints = GetAudiogram(Side.Right, out empty, false);
            _leftAudiogram = GetAudiogram(Side.Left, out _leftAudiogramSource, true);
            _rightAudiogram = GetAudiogram(Side.Right, out _rightAudiogramSource, true);
            UpdateUIProperties();
        }

        /// <summary>
        /// Points both sides at the same CurrentAudiogram with no processing or device lookup; the
        /// unprocessed fields and source labels are left unchanged.
        /// </summary>
        protected void UpdateAudiogramsUsingOfficeSystem()
        {
            _leftAudiogram = AudiogramManager.Instance.CurrentAudiogram;
            _rightAudiogram = AudiogramManager.Instance.CurrentAudiogram;
            UpdateUIProperties();
        }

        protected bool GetIsAudiogramInvalid(Side sideToCheck)
        {
            // Refreshed first because IsRawAudiogramInvalid reads the formula fields.
            UpdateFittingFormulas();
            bool isInvalid = false;
            // In a session, only sides whose instrument is CROS or BiCROS are checked; a side with
            // a standard instrument or none counts as valid. If the left instrument is
            // NoCrosOrBiCros and the right is not, only the right audiogram decides the result.
            if (AreWeInAFittingSession)
            {
                IAudiologyInstrument leftInstrument = sideToCheck.IsSideIncluded(Side.Left) ? GetInstrumentForSideOrNull(Side.Left) : null;
                IAudiologyInstrument rightInstrument = sideToCheck.IsSideIncluded(Side.Right) ? GetInstrumentForSideOrNull(Side.Right) : null;
                if (leftInstrument != null && leftInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.NoCrosOrBiCros)
                {
                    isInvalid |= IsRawAudiogramInvalid(Side.Left);
                }
                if (rightInstrument != null && rightInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.NoCrosOrBiCros)
                {
                    isInvalid |= IsRawAudiogramInvalid(Side.Right);
                }
            }
            else
            {
                isInvalid = (sideToCheck.IsSideIncluded(Side.Left) && IsRawAudiogramInvalid(Side.Left) || sideToCheck.IsSideIncluded(Side.Right) && IsRawAudiogramInvalid(Side.Right));
            }
            return isInvalid;
        }

        /// <summary>
        /// Invalid when the unprocessed audiogram is null or fails Valid for this side's formula;
        /// the fields read here are as fresh as the last UpdateAudiograms and UpdateFittingFormulas
        /// calls.
        /// </summary>
        private bool IsRawAudiogramInvalid(Side side)
        {
            Audiogram audiogram = (side == Side.Right) ? _rightAudiogramWithoutEstimatedPoints : _leftAudiogramWithoutEstimatedPoints;
            FittingFormula fittingFormula = (side == Side.Right) ? _rightFittingFormula : _leftFittingFormula;
            return audiogram == null || !audiogram.Valid(side, fittingFormula);
        }

        private void UpdateFittingFormulas()
        {
            _leftFittingFormula = GetFittingFormula(Side.Left);
            _rightFittingFormula = GetFittingFormula(Side.Right);
        }

        /// <summary>
        /// Precedence: the connected instrument's MDA formula, then Pelvitix for that target
        /// audience, then NalNlPedBand1Filter for a pediatric patient, then the user's default
        /// adult formula. The explicit cast throws if the instrument's FittingMDA is not an
        /// IFittingMdaV1.
        /// </summary>
        private FittingFormula GetFittingFormula(Side side)
        {
            IAudiologyInstrument instrumentForSideOrNull = GetInstrumentForSideOrNull(side);
            if (instrumentForSideOrNull != null)
            {
                return ((IFittingMdaV1)instrumentForSideOrNull.FittingMDA).FittingFormula;
            }
            if (UITranslator.Context.targetAudience == "Pelvitix")
            {
                return FittingFormula.Pelvitix;
            }
            if (BirthDateManager.IsPediatric())
            {
                return FittingFormula.NalNlPedBand1Filter;
            }
            TargetAccessUserPreferencesFacade targetAccessUserPreferencesFacade = new TargetAccessUserPreferencesFacade();
            return targetAccessUserPreferencesFacade.DefaultAdultFittingFormulaEnum;
        }

        /// <summary>
        /// Null outside a session, and null if any link in the controller chain is null.
        /// </summary>
        protected IAudiologyInstrument GetInstrumentForSideOrNull(Side side)
        {
            if (AreWeInAFittingSession)
            {
                return AppController.Instance?.SessionController?.FittingController?.Model?.FittingDataManager?.GetInstrument(side)?.Instrument;
            }
            return null;
        }

        /// <summary>
        /// Assigns audiogramSource on every path and never returns null. A standard instrument gets
        /// the office audiogram labelled OfficeSystem; a CROS/BiCROS instrument with an MDA copy
        /// gets that copy, labelled OfficeSystem only if all three curves equal the office ones,
        /// else HearingAid. Otherwise the office audiogram is labelled OfficeSystem if the side has
        /// any non-empty AC, BC or UCL curve, else None.
        /// </summary>
        private Audiogram GetAudiogram(Side side, out string audiogramSource, bool processAudiogram)
        {
            Audiogram audiogram = AudiogramManager.Instance.CurrentAudiogram;
            if (processAudiogram)
            {
                // Default formula for the office system's pediatric group, independent of any
                // connected instrument's formula.
                FittingFormula defaultFittingFormula = ModelAndTargetParameters.GetDefaultFittingFormula(BirthDateManager.OfficeSystemPediatricGroup, null);
                AudiogramProcessor.DoAudiogramProcessing(audiogram, Side.Binaural, defaultFittingFormula);
            }
            else
            {
                AudiogramProcessor.UnprocessAudiogram(audiogram, Side.Binaural);
            }
            IAudiologyInstrument instrumentForSideOrNull = GetInstrumentForSideOrNull(side);
            if (instrumentForSideOrNull != null)
            {
                if (instrumentForSideOrNull.CrosBiCrosDeviceType == CrosBiCrosDeviceType.NoCrosOrBiCros)
                {
                    audiogramSource = AudiogramSourceType.OfficeSystem;
                    if (audiogram == null)
                    {
                        // This fallback is processed even when processAudiogram is false.
                        audiogram = new Audiogram();
                        AudiogramProcessor.DoAudiogramProcessing(audiogram, Side.Binaural, ModelAndTargetParameters.GetDefaultFittingFormula(BirthDateManager.OfficeSystemPediatricGroup, null));
                    }
                    return audiogram;
                }
                Audiogram audiogramCopy = ((IFittingMdaV1)instrumentForSideOrNull.FittingMDA).GetAudiogramCopy(processAudiogram);
                if (audiogramCopy != null)
                {
                    audiogramSource = (AreAudiogramCurvesEqual(audiogramCopy, audiogram, side) ? AudiogramSourceType.OfficeSystem : AudiogramSourceType.HearingAid);
                    return audiogramCopy;
                }
            }
            bool hasOfficeSystemCurves = audiogram != null && ((audiogram.GetATLCurve(side) != null && audiogram.GetATLCurve(side).Count > 0) || (audiogram.GetBoneThresholdCurve(side) != null && audiogram.GetBoneThresholdCurve(side).Count > 0) || (audiogram.GetUCLCurve(side) != null && audiogram.GetUCLCurve(side).Count > 0));
            audiogramSource = hasOfficeSystemCurves ? AudiogramSourceType.OfficeSystem : AudiogramSourceType.None;
            if (audiogram == null)
            {
                audiogram = new Audiogram();
                // Here the empty fallback is processed only on the processed pass.
                if (processAudiogram)
                {
                    AudiogramProcessor.DoAudiogramProcessing(audiogram, Side.Binaural, ModelAndTargetParameters.GetDefaultFittingFormula(BirthDateManager.OfficeSystemPediatricGroup, null));
                }
            }
            return audiogram;
        }

        /// <summary>
        /// False if either audiogram is null; all three curve pairs must match.
        /// </summary>
        private bool AreAudiogramCurvesEqual(Audiogram A, Audiogram B, Side side)
        {
            if (A == null || B == null)
            {
                return false;
            }
            return AreCurvesEqual(A.GetATLCurve(side), B.GetATLCurve(side)) && AreCurvesEqual(A.GetBoneThresholdCurve(side), B.GetBoneThresholdCurve(side)) && AreCurvesEqual(A.GetUCLCurve(side), B.GetUCLCurve(side));
        }

        /// <summary>
        /// Two null curves also compare unequal, so a side lacking, say, a UCL curve in both
        /// audiograms is labelled HearingAid. Points match by index on key, exact double value and
        /// point type: equal keys with values 35 and 40 at one point give false.
        /// </summary>
        private bool AreCurvesEqual(AudiogramCurve curveA, AudiogramCurve curveB)
        {
            if (curveA == null || curveB == null || curveA.Count != curveB.Count)
            {
                return false;
            }
            for (int x = 0; x < curveA.Count; x++)
            {
                if (curveA.Keys[x] != curveB.Keys[x])
                {
                    return false;
                }
                if (curveA.Values[x].Value != curveB.Values[x].Value)
                {
                    return false;
                }
                if (curveA.Values[x].AudiogramPointType != curveB.Values[x].AudiogramPointType)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Binaural matches any aid; returns true at the first aid that has a fitting MDA.
        /// </summary>
        protected bool IsHearingAidDetected(Side side)
        {
            if (_detectedDevicesViewModel != null)
            {
                foreach (IDetectedAid detectedAid in _detectedDevicesViewModel.DevicesDetected)
                {
                    if (detectedAid.Side == side || side == Side.Binaural)
                    {
                        if (detectedAid.FittingMda != null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Requires a fitting proxy that reports an active session; this decides whether
        /// GetInstrumentForSideOrNull returns anything, which in turn drives GetAudiogram and
        /// formula selection.
        /// </summary>
        protected bool AreWeInAFittingSession
        {
            get
            {
                return _communicationsViewModel?.FittingProxy != null && _communicationsViewModel.FittingProxy.IsInFittingSession;
            }
        }
    }
}
