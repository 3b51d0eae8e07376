using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using ModelChangedEventArgs = Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Serves maximum-stable-gain data for one bound instrument and the current memory. Curve
    /// queries go to the instrument's stable-gain curve handler, and change notices are held back
    /// while a guard is open so that one change raises each event once.
    /// </summary>
    public class MaxStableGainDataProvider
    {
        #region FIELDS  
        WeakMulticastDelegate<EventHandler> _ResponseCurvesChanged;
        WeakMulticastDelegate<EventHandler> _MaxStableGainCurvesChanged;
        WeakMulticastDelegate<EventHandler> _TKCurveChanged;
        WeakMulticastDelegate<EventHandler> _FOGCurveChanged;
        WeakMulticastDelegate<EventHandler> _FeedbackRegionsChanged;
        WeakMulticastDelegate<EventHandler> _DirectionalStatusChanged;

        Curve[] _ResponseCurves;
        int _CurrentMemoryIndex;
        int _EventGuardReferenceCount;
        List<WeakMulticastDelegate<EventHandler>> _EventsOnHold = new List<WeakMulticastDelegate<EventHandler>>();
        int _ModelChangedReferenceCount;
        IMaxStableGainCurveHandler _MaxStableGainCurveHandler;
        #endregion

        #region CONSTRUCTORS
        public MaxStableGainDataProvider(FittingInstrument fi) {
            FittingInstrument = fi;
            BindToInstrument(FittingInstrument?.Instrument);
        }
        #endregion

        #region PUBLIC METHODS  
        /// <summary>
        /// This throws when no instrument is bound, unlike most members, which return defaults.
        /// </summary>
        public bool AreMSGCurvesAvailable => BoundInstrument.AreMSGCurvesAvailable();

        public Curve[] ResponseCurves {
            get {
                // Results are cached until a memory change, an instrument rebind or a model change
                // sets the field back to null. With no bound instrument the getter returns null.
                if(_ResponseCurves == null && BoundInstrument != null) {
                    // Building the curves can raise ModelChanged. Without the sentry,
                    // Model_ModelChanged would clear _ResponseCurves while it is being filled and
                    // queue a ResponseCurvesChanged for the provider's own read. No fitting-data
                    // transaction is opened here, because the second argument is false.
                    using(new WrappedModelChangedSentry(this, false)) {
                        var modelGainCurves = new ModelGainCurves(BoundInstrument, CurrentMemoryIndex);
                        // The array always holds four curves in this order: soft, medium, loud,
                        // then the display-resolution curve. Consumers that index into it depend
                        // on that order.
                        _ResponseCurves = new[] {
            modelGainCurves.SoftCurve,
            modelGainCurves.MediumCurve,
            modelGainCurves.LoudCurve,
            BoundInstrument.Model.GetDisplayResolutionCurve(),
          };
                    }
                }

                return _ResponseCurves;
            }
        }

        /// <summary>
        /// Gets the FOG curve for given coupler.
        /// </summary>
        /// <param name="coupler">The coupler.</param>
        /// <returns>The FOG curve.</returns>
        public Curve GetFOGCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetFOGCurve(coupler);
        }

        /// <summary>
        /// Gets the MSG curve with the most feedback potential for the given coupler.
        /// </summary>
        /// <param name="coupler">The coupler.</param>
        /// <returns>The MSG curve.</returns>
        public Curve GetMSGCurveWithMostFeedbackPotential(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetMSGCurveWithMostFeedbackPotential(coupler);
        }

        public Curve TKCurve => MaxStableGainCurveHandler?.TKCurve;

        public Bands GetBands() {
            return MaxStableGainFunctions.GetBands(BoundInstrument, CurrentMemoryIndex);
        }

        /// <summary>
        /// Returns an empty list instead of null when no handler exists, so callers can iterate
        /// without a check.
        /// </summary>
        public List<FeedbackBand> BandsWithPotentialFeedback {
            get {
                return MaxStableGainCurveHandler?.BandsWithPotentialFeedback ??
                       new List<FeedbackBand>();
            }
        }

        /// <summary>
        /// Only a real change resets the caches and raises notices, so setting the same index again
        /// does nothing.
        /// </summary>
        public int CurrentMemoryIndex {
            get { return _CurrentMemoryIndex; }
            set {
                if(_CurrentMemoryIndex != value) {
                    _CurrentMemoryIndex = value;
                    HandleMemoryChanged();
                }
            }
        }

        public bool IsMemoryEnabled => MaxStableGainCurveHandler?.IsMemoryEnabled ?? false;

        public bool IsFrequencyTranslationOn {
            get {
                if(BoundInstrument != null && BoundInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation) && IsMemoryEnabled) {
                    // Only read when the feature is supported and the memory is enabled, so the
                    // adjustment is expected to exist.
                    var frequencyTranslationAdjustment = BoundInstrument.GetMemory(CurrentMemoryIndex).Adjustments["FrequencyTranslationEnabled"];
                    return frequencyTranslationAdjustment.Position == (int)OnOff.On;
                }
                return false;
            }
        }

        public bool IsSpatialHearingOn {
            get {
                if(BoundInstrument != null && BoundInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpatialHearing) && IsMemoryEnabled) {
                    var spatialHearingAdjustment = BoundInstrument.GetMemory(CurrentMemoryIndex).Adjustments["SpatialHearingEnabled"];
                    return spatialHearingAdjustment.Position == (int)OnOff.On;
                }
                return false;
            }
        }

        public bool IsPhoneRelatedMemoryWithNoMic {
            get {
                if(BoundInstrument == null) {
                    return false;
                }

                if(IsMemoryEnabled == false) {
                    return false;
                }

                return BoundInstrument.GetMemory(CurrentMemoryIndex).IsPhoneRelatedMemoryWithNoMic();
            }
        }

        public bool IsTinnitusEnabledAndMicrophoneOff {
            get {
                if(BoundInstrument == null) {
                    return false;
                }

                return BoundInstrument.IsTinnitusEnabledAndMicrophoneOff(CurrentMemoryIndex);
            }
        }

        /// <summary>
        /// Gets a value indicating whether any of the MSG curves have a feedback zone that can be fully
        /// dampened by directionality and/or Mid Frequency Management.
        /// </summary>
        public bool DoesFeedbackPotentialExistForCurrentMemory => MaxStableGainCurveHandler?.DoesFeedbackPotentialExistForCurrentMemory ?? false;

        /// <summary>
        /// Gets a value indicating whether moving Mid Frequency Management would fix any feedback
        /// issues.
        /// </summary>
        public bool DoesAMidFrequencyManagementChangeReduceFeedbackPotentialForCurrentMemory => MaxStableGainCurveHandler?.DoesAMidFrequencyManagementChangeReduceFeedbackPotentialForCurrentMemory ?? false;

        /// <summary>
        /// Gets a value indicating whether only mid-frequency bands have feedback potential.
        /// </summary>
        public bool DoesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory => MaxStableGainCurveHandler?.DoesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory ?? false;

        /// <summary>
        /// Gets a value indicating whether Mid Frequency Management could resolve the feedback.
        /// </summary>
        public bool CanMidFrequencyManagementResolveAllFeedbackPotentialInMidFrequenciesForCurrentMemory => MaxStableGainCurveHandler?.CanMidFrequencyManagementResolveAllFeedbackPotentialInMidFrequenciesForCurrentMemory ?? false;

        /// <summary>
        /// Gets the omni curve for given coupler
        /// based on the current memory and directionality status
        /// </summary>
        public Curve GetOmniCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetOmniCurve(coupler);
        }

        /// <summary>
        /// Gets the omni on curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Omni On curve</returns>
        public Curve GetOmniOnCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetOmniOnCurve(coupler);
        }

        /// <summary>
        /// Gets the omni off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Omni Off curve</returns>
        public Curve GetOmniOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetOmniOffCurve(coupler);
        }

        /// <summary>
        /// Gets the omni fog limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Omni FOG Limit Off curve</returns>
        public Curve GetOmniFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetOmniFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets the omni on FOG limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Omni On FOG Limit Off curve</returns>

        public Curve GetOmniOnFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetOmniOnFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets the omni off FOG limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Omni Off FOG Limit Off curve</returns>
        public Curve GetOmniOffFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetOmniOffFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets the directional curve for given coupler
        /// based on the current memory and directionality status
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Directional curve</returns>
        public Curve GetDirectionalCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetDirectionalCurve(coupler);
        }

        /// <summary>
        /// Gets the directional on curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Directional On curve</returns>
        public Curve GetDirectionalOnCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetDirectionalOnCurve(coupler);
        }

        /// <summary>
        /// Gets the directional off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Directional Off curve</returns>
        public Curve GetDirectionalOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetDirectionalOffCurve(coupler);
        }

        /// <summary>
        /// Gets the directional FOG limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Directional FOG Limit Off curve</returns>
        public Curve GetDirectionalFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetDirectionalFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets the directional on FOG limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Directional On FOG Limit Off curve</returns>
        public Curve GetDirectionalOnFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetDirectionalOnFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets the directional off FOG limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Directional Off FOG Limit Off curve</returns>
        public Curve GetDirectionalOffFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetDirectionalOffFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets the HF directional curve for given coupler
        /// based on the current memory and directionality status
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>HF directional curve</returns>
        public Curve GetHFDirectionalCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetHFDirectionalCurve(coupler);
        }

        /// <summary>
        /// Gets the HF directional on curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>HF directional On curve</returns>
        public Curve GetHFDirectionalOnCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetHFDirectionalOnCurve(coupler);
        }

        /// <summary>
        /// Gets the HF directional off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>HF directional Off curve</returns>
        public Curve GetHFDirectionalOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetHFDirectionalOffCurve(coupler);
        }

        /// <summary>
        /// Gets the HF directional FOG limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>HF directional FOG Limit Off curve</returns>
        public Curve GetHFDirectionalFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetHFDirectionalFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets the HF directional on FOG limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>HF directional On FOG Limit Off curve</returns>
        public Curve GetHFDirectionalOnFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetHFDirectionalOnFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets the HF directional off FOG limit off curve for given coupler
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>HF directional Off FOG Limit Off curve</returns>
        public Curve GetHFDirectionalOffFOGLimitOffCurve(Coupler coupler) {
            return MaxStableGainCurveHandler?.GetHFDirectionalOffFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Gets a value indicating whether the instrument is always directional
        /// and never omni regardless of directionality status.
        /// </summary>
        public bool IsDirectionalOnly => CurrentDirectionalityMode == DirectionalityMode.Directional;

        /// <summary>
        /// Gets a value indicating whether any memory of the instrument is always directional
        /// and never omni regardless of directionality status.
        /// </summary>
        public bool IsAnyMemoryDirectionalOnly {
            get {
                if(BoundInstrument != null) {
                    foreach(var memory in BoundInstrument.Memories) {
                        DirectionalityMode? directionalityMode = GetDirectionalityModeForMemory(memory.MemoryIndex);
                        if(directionalityMode == DirectionalityMode.Directional) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the instrument memory index provided is always directional
        /// and never omni regardless of directionality status.
        /// </summary>
        /// <param name="memoryIndex">Memory index</param>
        /// <returns>returns true if the given memory index is Directional only</returns>
        public bool IsDirectionalyOnlyForMemoryIndex(int memoryIndex) {
            // GetMemory is assumed to return a memory for any index given here. Only indexes that
            // have a Directionality adjustment are checked further.
            if(BoundInstrument != null && BoundInstrument.GetMemory(memoryIndex).Adjustments.ContainsKey("Directionality")) {
                DirectionalityMode? directionalityMode = GetDirectionalityModeForMemory(memoryIndex);
                return directionalityMode == DirectionalityMode.Directional;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating MSG curve per given directionality mode
        /// </summary>
        /// <param name="mode">Directionality mode</param>
        /// <param name="coupler">Coupler type</param>
        /// <returns>MSG curve</returns>
        public Curve GetMSGCurveForMode(MaxStableGainDirectionalityMode mode, Coupler coupler) {
            return MaxStableGainCurveHandler?.GetMSGCurveForMode(mode, coupler);
        }

        /// <summary>
        /// Gets a value indicating the possible MSG directionality modes.
        /// </summary>
        /// <param name="coupler">Coupler type</param>
        /// <returns>Collection of MSG directionality modes</returns>
        public IEnumerable<MaxStableGainDirectionalityMode> GetPossibleMSGDirectionalityModes(Coupler coupler) {
            return MaxStableGainFunctions.GetPossibleMSGDirectionalityModes(IsOmni(coupler), IsHFDirectional(coupler), IsDirectional(coupler));
        }

        /// <summary>
        /// Gets a value indicating wether the current memory is omni.
        /// </summary>
        public bool IsOmni(Coupler coupler) {
            // The checks run in order, cheapest first. Omni curves do not count when the memory is
            // phone-only without a mic or has tinnitus with the mic off. After those checks, an
            // empty or null curve also gives false.
            if(!IsOmniActive) {
                return false;
            }

            if(IsPhoneRelatedMemoryWithNoMic) {
                return false;
            }

            if(IsTinnitusEnabledAndMicrophoneOff) {
                return false;
            }

            // If the curve is null, Count > 0 gives null, and null compares as false.
            return GetOmniCurve(coupler)?.Count > 0;
        }

        /// <summary>
        /// Gets a value indicating whether the current memory allows its curves to apply in omni or not.
        /// </summary>
        public bool IsOmniActive => MaxStableGainCurveHandler?.IsOmniActive(CurrentDirectionalityMode) ?? false;

        /// <summary>
        /// Gets a value indicating wether the current memory is directional.
        /// </summary>
        public bool IsDirectional(Coupler coupler) {
            if(!IsDirectionalActive) {
                return false;
            }

            if(IsPhoneRelatedMemoryWithNoMic) {
                return false;
            }

            if(IsTinnitusEnabledAndMicrophoneOff) {
                return false;
            }

            return GetDirectionalCurve(coupler)?.Count > 0;
        }

        /// <summary>
        /// Gets a value indicating whether the current memory allows its curves to apply in directional or not.
        /// </summary>
        public bool IsDirectionalActive => MaxStableGainCurveHandler?.IsDirectionalActive(CurrentDirectionalityMode) ?? false;

        /// <summary>
        /// Gets a value indicating wether the current memory is HF Directional.
        /// </summary>
        public bool IsHFDirectional(Coupler coupler) {
            // HF directional skips the phone and tinnitus checks used by IsOmni and IsDirectional.
            // Only whether the feature is active and whether the curve has points count.
            if(!IsHFDirectionalActive) {
                return false;
            }

            return GetHFDirectionalCurve(coupler)?.Count > 0;
        }

        /// <summary>
        /// Gets a value indicating whether the current memory allows its curves to apply in HF directional or not.
        /// </summary>
        public bool IsHFDirectionalActive => MaxStableGainCurveHandler?.IsHFDirectionalActive ?? false;

        /// <summary>
        /// Gets a value indicating the margin of error that the MSG curve should be adjusted for.
        /// </summary>
        public int MaxStableGainMarginOfError => MaxStableGainCurveHandler?.MaxStableGainDataProviderFeatureTemplate?.MaxStableGainMarginOfError ?? 0;

        /// <summary>
        /// Gets a value indicating whether the curves have come directly from the hearing aid.
        /// </summary>
        public bool AreMSGCurvesDirectlyFromAid => BoundInstrument.Model.AreMSGCurvesDirectlyFromAid;

        /// <summary>
        /// Gets a value that denotes if the Is Data From Hearing Aid label should be displayed
        /// </summary>
        public bool Show_IsDataFromHearingAid_Label {
            get {
                if(BoundInstrument == null) {
                    return false;
                }

                // The label shows only until the hearing aid has been initialized in this session.
                // After that it is hidden even when the curves come from the aid.
                return !InitializedHearingAidDuringThisSession && AreMSGCurvesDirectlyFromAid &&
                       BoundInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ResponseCurveFromHearingAid);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this provider has already refreshed from the instrument at
        /// least once this session.
        /// </summary>
        public bool InitializedHearingAidDuringThisSession { get; set; }
        #endregion

        #region EVENTS
        [WeakEvent("_ResponseCurvesChanged")]
        public event EventHandler ResponseCurvesChanged {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _ResponseCurvesChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _ResponseCurvesChanged, value); }
        }

        [WeakEvent("_MaxStableGainCurvesChanged")]
        public event EventHandler MaxStableGainCurvesChanged {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _MaxStableGainCurvesChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _MaxStableGainCurvesChanged, value); }
        }

        [WeakEvent("_TKCurveChanged")]
        public event EventHandler TKCurveChanged {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _TKCurveChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _TKCurveChanged, value); }
        }

        [WeakEvent("_FOGCurveChanged")]
        public event EventHandler FOGCurveChanged {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _FOGCurveChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _FOGCurveChanged, value); }
        }

        [WeakEvent("_FeedbackRegionsChanged")]
        public event EventHandler FeedbackRegionsChanged {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _FeedbackRegionsChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _FeedbackRegionsChanged, value); }
        }

        [WeakEvent("_DirectionalStatusChanged")]
        public event EventHandler DirectionalStatusChanged {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _DirectionalStatusChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _DirectionalStatusChanged, value); }
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// The old instrument is unbound first so its events stop reaching this provider. After a
        /// rebind all six events fire, including when the new instrument is null. That lets
        /// listeners clear their display.
        /// </summary>
        public void BindToInstrument(IAudiologyInstrument instrument) {
            UnbindFromCurrentInstrument();
            BoundInstrument = instrument;
            // The cached handler is dropped so the getter fetches the new instrument's handler
            // the next time it is used, and returns none while no instrument is bound.
            MaxStableGainCurveHandler = null;

            if(BoundInstrument != null) {
                // FittingInstrument is dereferenced without a check. A provider built with a null
                // FittingInstrument throws here as soon as it binds a non-null instrument.
                FittingInstrument.AcousticOptionSideManager.SelectedAcousticOptionChanged += AcousticOptionSideManager_SelectedAcousticOptionChanged;
                BindToModelChanged();
                BoundInstrument.Model.MSGCurvesChanged += Model_MSGCurvesChanged;
                // Only memories with the adjustment get a listener. UnbindFromCurrentInstrument
                // goes through the same checks so that every subscription made here is removed
                // there.
                foreach(var memory in BoundInstrument.Memories) {
                    if(memory.Adjustments["Directionality"] != null) {
                        memory.Adjustments["Directionality"].PositionChangeAttempted += MaxStableGainDataProvider_DirectionalityPositionChangeAttempted;
                    }
                    if(memory.Adjustments["FeedbackCancellation"] != null) {
                        memory.Adjustments["FeedbackCancellation"].PositionChangeAttempted += MaxStableGainDataProvider_FeedbackCancellationPositionChangeAttempted;
                    }
                    if(memory.Adjustments["FeedbackCancellationMidFrequencyManagement"] != null) {
                        memory.Adjustments["FeedbackCancellationMidFrequencyManagement"].PositionChangeAttempted += MaxStableGainDataProvider_FeedbackCancellationPositionChangeAttempted;
                    }
                }
            }

            _ResponseCurves = null;

            // The getter does not create the handler here, but reading it with a bound instrument
            // fetches the new one. So these resets apply to the new instrument's handler.
            if(MaxStableGainCurveHandler != null) {
                MaxStableGainCurveHandler.ResetConstrainedMSGCurves();
                MaxStableGainCurveHandler.ResetBandsWithPotentialFeedback();
            }

            ClearEventFiringGuard();
            FireChangedEvent(_ResponseCurvesChanged);
            FireChangedEvent(_MaxStableGainCurvesChanged);
            FireChangedEvent(_TKCurveChanged);
            FireChangedEvent(_FOGCurveChanged);
            FireChangedEvent(_FeedbackRegionsChanged);
            FireChangedEvent(_DirectionalStatusChanged);
        }

        internal void UnbindFromCurrentInstrument() {
            if(BoundInstrument != null) {
                FittingInstrument.AcousticOptionSideManager.SelectedAcousticOptionChanged -= AcousticOptionSideManager_SelectedAcousticOptionChanged;
                UnBindFromModelChanged();
                BoundInstrument.Model.MSGCurvesChanged -= Model_MSGCurvesChanged;
                foreach(var memory in BoundInstrument.Memories) {
                    if(memory.Adjustments["Directionality"] != null) {
                        memory.Adjustments["Directionality"].PositionChangeAttempted -= MaxStableGainDataProvider_DirectionalityPositionChangeAttempted;
                    }
                    if(memory.Adjustments["FeedbackCancellation"] != null) {
                        memory.Adjustments["FeedbackCancellation"].PositionChangeAttempted -= MaxStableGainDataProvider_FeedbackCancellationPositionChangeAttempted;
                    }
                    if(memory.Adjustments["FeedbackCancellationMidFrequencyManagement"] != null) {
                        memory.Adjustments["FeedbackCancellationMidFrequencyManagement"].PositionChangeAttempted -= MaxStableGainDataProvider_FeedbackCancellationPositionChangeAttempted;
                    }
                }
            }
        }

        public void MoveFeedbackBandsBelowMSG() {
            // Nothing moves when no instrument is bound or the current memory is disabled.
            if(BoundInstrument == null || IsMemoryEnabled == false) {
                return;
            }

            // Guards are entered before the fitting-data transaction opens and exited after it
            // closes. Notices that the handler causes while moving bands are therefore sent in one
            // batch, after the transaction has ended.
            EnterEventFiringGuard();
            using(new FittingDataChangedSentry(FittingInstrument)) {
                MaxStableGainCurveHandler.MoveFeedbackBandsBelowMSG();
            }
            ExitEventFiringGuard();
        }

        /// <summary>
        /// Determines if the given memory index is set for DirectionalOnly.
        /// </summary>
        /// <param name="memoryIndex">Memory index to check.</param>
        /// <returns>True if directional only added memory index, false otherwise.</returns>
        public bool IsMemoryDirectionalOnly(int memoryIndex) {
            // The result stays null when no instrument is bound, so the method returns false. A
            // memory without a Directionality adjustment is taken as Omni.
            DirectionalityMode? directionalityMode = default(DirectionalityMode?);

            if(BoundInstrument != null) {
                if(BoundInstrument.GetMemory(memoryIndex).Adjustments["Directionality"] == null) {
                    directionalityMode = DirectionalityMode.Omni;
                } else {
                    directionalityMode = GetDirectionalityModeForMemory(memoryIndex);
                }
            }

            return directionalityMode == DirectionalityMode.Directional;
        }
        #endregion

        #region PRIVATE PROPERTIES
        private DirectionalityMode? CurrentDirectionalityMode => GetDirectionalityModeForMemory(CurrentMemoryIndex);

        /// <summary>
        /// Returns null when no instrument is bound or when the index is not among the editable
        /// memories. Callers compare the result with DirectionalOnly, so null counts as "not
        /// directional only".
        /// </summary>
        private DirectionalityMode? GetDirectionalityModeForMemory(int memoryIndex) {
            // if the requested instrument is not bound yet, don't return a value
            if(BoundInstrument == null || (FittingInstrument.GetAllEditableMemories().All(memory => memory.MemoryIndex != memoryIndex))) {
                return default(DirectionalityMode?);
            }

            return MaxStableGainCurveHandler?.GetDirectionalityModeForMemory(memoryIndex);
        }

        internal IAudiologyInstrument BoundInstrument { get; private set; }

        internal FittingInstrument FittingInstrument { get; }

        /// <summary>
        /// The handler is created lazily from the bound instrument and gets the current memory
        /// index when it is made. The instrument's memory index therefore never gets out of step
        /// with this provider.
        /// </summary>
        IMaxStableGainCurveHandler MaxStableGainCurveHandler {
            get {
                if(_MaxStableGainCurveHandler == null && BoundInstrument != null) {
                    _MaxStableGainCurveHandler = BoundInstrument.MaxStableGainCurveHandler;
                    _MaxStableGainCurveHandler.CurrentMemoryIndex = CurrentMemoryIndex;
                }

                return _MaxStableGainCurveHandler;
            }
            set => _MaxStableGainCurveHandler = value;
        }
        #endregion

        #region PRIVATE METHODS
        void EnterEventFiringGuard() {
            _EventGuardReferenceCount++;
        }

        /// <summary>
        /// Only when the outermost guard exits are the queued events fired, in the order they were
        /// first queued. The queue is then cleared. An Exit without a matching Enter drives the
        /// count below zero, and after that no held event fires until ClearEventFiringGuard resets
        /// it.
        /// </summary>
        void ExitEventFiringGuard() {
            _EventGuardReferenceCount--;
            if(_EventGuardReferenceCount == 0) {
                foreach(var eventHandler in _EventsOnHold) {
                    FireChangedEvent(eventHandler);
                }
                _EventsOnHold.Clear();
            }
        }

        /// <summary>
        /// Each event is queued only once. If several handlers queue the same event inside one
        /// guard scope, subscribers still get a single notice.
        /// </summary>
        void AddGuardedEvent(WeakMulticastDelegate<EventHandler> eventHandler) {
            if(!_EventsOnHold.Contains(eventHandler)) {
                _EventsOnHold.Add(eventHandler);
            }
        }

        /// <summary>
        /// This drops any held events and forgets open guards. BindToInstrument calls it so the
        /// full set of notices fires right away, even if a guard was left open.
        /// </summary>
        void ClearEventFiringGuard() {
            _EventsOnHold.Clear();
            _EventGuardReferenceCount = 0;
        }

        /// <summary>
        /// Invokes every live handler through the weak delegate. A null delegate means no
        /// subscribers, and then nothing happens.
        /// </summary>
        void FireChangedEvent(WeakMulticastDelegate<EventHandler> eventHandler) {
            eventHandler?.Invoke.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Caches are reset and the handler gets the new index before any event can fire. A
        /// subscriber that reads back during the notice therefore sees data for the new memory.
        /// MaxStableGainCurvesChanged is not raised, because the stored MSG curves stay the same;
        /// only the views that depend on the memory change.
        /// </summary>
        void HandleMemoryChanged() {
            EnterEventFiringGuard();
            _ResponseCurves = null;
            // This getter creates the handler when it is null. With no bound instrument it stays
            // null, and these calls would then throw.
            MaxStableGainCurveHandler.ResetTKCurve();
            MaxStableGainCurveHandler.ResetBandsWithPotentialFeedback();
            MaxStableGainCurveHandler.ResetMaxStableGainDataProviderFeatureTemplate();
            MaxStableGainCurveHandler.CurrentMemoryIndex = CurrentMemoryIndex;
            AddGuardedEvent(_ResponseCurvesChanged);
            AddGuardedEvent(_TKCurveChanged);
            AddGuardedEvent(_FeedbackRegionsChanged);
            AddGuardedEvent(_DirectionalStatusChanged);
            ExitEventFiringGuard();
        }

        /// <summary>
        /// A change of acoustic option affects only the FOG curve, so the event fires right away
        /// without the guard.
        /// </summary>
        void AcousticOptionSideManager_SelectedAcousticOptionChanged(object sender, AcousticOptionsSideManager.AcousticOptionChangedEventArgs e) {
            MaxStableGainCurveHandler.ResetFOGCurve();
            FireChangedEvent(_FOGCurveChanged);
        }

        /// <summary>
        /// The constrained MSG curves are reset here as well as the derived data, because the
        /// source curves themselves changed. Nested guards from callers delay the notices until the
        /// outermost exit.
        /// </summary>
        void HandleMSGCurvesChanged() {
            EnterEventFiringGuard();
            MaxStableGainCurveHandler.ResetTKCurve();
            MaxStableGainCurveHandler.ResetBandsWithPotentialFeedback();
            MaxStableGainCurveHandler.ResetConstrainedMSGCurves();
            MaxStableGainCurveHandler.ResetMaxStableGainDataProviderFeatureTemplate();
            AddGuardedEvent(_MaxStableGainCurvesChanged);
            AddGuardedEvent(_TKCurveChanged);
            AddGuardedEvent(_FeedbackRegionsChanged);
            ExitEventFiringGuard();
        }

        /// <summary>
        /// ModelChanged is subscribed on the change from 0 to 1 only, so nested bind and unbind
        /// pairs never add the handler twice. The return value tells whether the subscription
        /// really changed.
        /// </summary>
        internal bool BindToModelChanged() {
            _ModelChangedReferenceCount++;

            if(_ModelChangedReferenceCount == 1) {
                BoundInstrument.Model.ModelChanged += Model_ModelChanged;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The count never drops below zero. The handler is removed only when the last reference is
        /// released.
        /// </summary>
        internal bool UnBindFromModelChanged() {
            if(_ModelChangedReferenceCount > 0) {
                _ModelChangedReferenceCount--;
                if(_ModelChangedReferenceCount == 0) {
                    BoundInstrument.Model.ModelChanged -= Model_ModelChanged;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only detaches from the instrument. Handlers already registered on this provider are
        /// kept.
        /// </summary>
        internal void Dispose() {
            UnbindFromCurrentInstrument();
        }
        #endregion

        #region HANDLE INSTRUMENT CHANGES
        /// <summary>
        /// Fires right away and is not held by the guard, even when a guard scope is open.
        /// </summary>
        void MaxStableGainDataProvider_DirectionalityPositionChangeAttempted(object sender, EventArgs eArgs) {
            FireChangedEvent(_DirectionalStatusChanged);
        }

        /// <summary>
        /// Only the cached feedback bands are reset here, and no event fires. Subscribers see the
        /// new bands at the next notice.
        /// </summary>
        void MaxStableGainDataProvider_FeedbackCancellationPositionChangeAttempted(object sender, EventArgs eArgs) {
            MaxStableGainCurveHandler.ResetBandsWithPotentialFeedback();
        }

        /// <summary>
        /// Unlike a change to the MSG curves, a model change leaves the constrained MSG curves and
        /// the feature template alone. It resets only the response and TK data and the feedback
        /// bands.
        /// </summary>
        void Model_ModelChanged(object sender, ModelChangedEventArgs e) {
            EnterEventFiringGuard();
            _ResponseCurves = null;
            MaxStableGainCurveHandler.ResetTKCurve();
            MaxStableGainCurveHandler.ResetBandsWithPotentialFeedback();
            AddGuardedEvent(_ResponseCurvesChanged);
            AddGuardedEvent(_TKCurveChanged);
            AddGuardedEvent(_FeedbackRegionsChanged);
            ExitEventFiringGuard();
        }
        void Model_MSGCurvesChanged(object sender, EventArgs e) {
            HandleMSGCurvesChanged();
        }
        #endregion

        #region MSG Curve Calculations
        /// <summary>
        /// Lists every stable-gain curve for each coupler, then the gain margins. Items are built
        /// lazily, so each curve reflects the state at the moment it is enumerated.
        /// </summary>
        public IEnumerable<CurveCalculation> GetNamedMSGCurveCalculations() {
            yield return new CurveCalculation(GetOmniOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc Coupler) - Omni Off", string.Empty);
            yield return new CurveCalculation(GetOmniOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - Omni Off", string.Empty);
            yield return new CurveCalculation(GetOmniOnCurve(Coupler.TwoCC), "Max Stable Gain (2cc Coupler) - Omni On", string.Empty);
            yield return new CurveCalculation(GetOmniOnCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - Omni On", string.Empty);

            yield return new CurveCalculation(GetOmniOffFOGLimitOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - Omni Off (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetOmniOffFOGLimitOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - Omni Off (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetOmniOnFOGLimitOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - Omni On (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetOmniOnFOGLimitOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - Omni On (Unconstrained by FOG)", string.Empty);

            yield return new CurveCalculation(GetDirectionalOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - Directional Off", string.Empty);
            yield return new CurveCalculation(GetDirectionalOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - Directional Off", string.Empty);
            yield return new CurveCalculation(GetDirectionalOnCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - Directional On", string.Empty);
            yield return new CurveCalculation(GetDirectionalOnCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - Directional On", string.Empty);

            yield return new CurveCalculation(GetDirectionalOffFOGLimitOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - Directional Off (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetDirectionalOffFOGLimitOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - Directional Off (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetDirectionalOnFOGLimitOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - Directional On (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetDirectionalOnFOGLimitOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - Directional On (Unconstrained by FOG)", string.Empty);

            yield return new CurveCalculation(GetHFDirectionalOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - HF Directional Off", string.Empty);
            yield return new CurveCalculation(GetHFDirectionalOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - HF Directional Off", string.Empty);
            yield return new CurveCalculation(GetHFDirectionalOnCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - HF Directional On", string.Empty);
            yield return new CurveCalculation(GetHFDirectionalOnCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - HF Directional On", string.Empty);

            yield return new CurveCalculation(GetHFDirectionalOffFOGLimitOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - HF Directional Off (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetHFDirectionalOffFOGLimitOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - HF Directional Off (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetHFDirectionalOnFOGLimitOffCurve(Coupler.TwoCC), "Max Stable Gain (2cc coupler) - HF Directional On (Unconstrained by FOG)", string.Empty);
            yield return new CurveCalculation(GetHFDirectionalOnFOGLimitOffCurve(Coupler.Insertion), "Max Stable Gain (Insertion) - HF Directional On (Unconstrained by FOG)", string.Empty);

            // The TK curve is read once and shared by all four gain-margin curves. Gain margins
            // are given for the 2cc coupler only.
            var tkCurve = TKCurve;

            yield return new CurveCalculation(GetGainMarginCurve(tkCurve, GetOmniOffCurve(Coupler.TwoCC)), "Gain Margin (2cc coupler) by Channel - Omni Off", string.Empty);
            yield return new CurveCalculation(GetGainMarginCurve(tkCurve, GetOmniOnCurve(Coupler.TwoCC)), "Gain Margin (2cc coupler) by Channel - Omni On", string.Empty);
            yield return new CurveCalculation(GetGainMarginCurve(tkCurve, GetDirectionalOffCurve(Coupler.TwoCC)), "Gain Margin (2cc coupler) by Channel - Directional Off", string.Empty);
            yield return new CurveCalculation(GetGainMarginCurve(tkCurve, GetDirectionalOnCurve(Coupler.TwoCC)), "Gain Margin (2cc coupler) by Channel - Directional On", string.Empty);
        }

        Curve GetGainMarginCurve(Curve tkCurve, Curve msgCurve) {
            return MaxStableGainFunctions.GetGainMarginCurve(tkCurve, msgCurve, MaxStableGainMarginOfError);
        }
        #endregion

        #region SENTRIES
        /// <summary>
        /// Stops the provider from reacting to the model changes it causes itself while it builds
        /// curves. If the provider was the last ModelChanged subscriber, Dispose subscribes it
        /// again. If another reference still held the subscription, Dispose leaves the count as it
        /// was.
        /// </summary>
        class WrappedModelChangedSentry : IDisposable {
            bool _UnboundFromModelChangedMSGDP;
            IDisposable _FittingDataChangedSentry;
            MaxStableGainDataProvider _MaxStableGainDataProvider;
            IDisposable _ModelChangedSentry;

            public WrappedModelChangedSentry(MaxStableGainDataProvider maxStableGainDataProvider, bool createEventTransaction) {
                _MaxStableGainDataProvider = maxStableGainDataProvider;
                // The call returns true only when the reference count reached zero and the handler
                // was really removed. So a rebind happens only if this sentry did the unbinding.
                _UnboundFromModelChangedMSGDP = _MaxStableGainDataProvider.UnBindFromModelChanged();
                if(createEventTransaction) {
                    _FittingDataChangedSentry = new FittingDataChangedSentry(maxStableGainDataProvider.FittingInstrument);
                }
                // The model-change sentry always uses the 2cc coupler, whatever coupler the caller
                // later asks for.
                _ModelChangedSentry = new ModelChangedSentry(maxStableGainDataProvider.BoundInstrument, Coupler.TwoCC);
            }

            /// <summary>
            /// Sentries are disposed in reverse order of creation: the model sentry first, then the
            /// optional transaction. Only after both are closed is ModelChanged listened to again,
            /// so changes made inside the scope never reach Model_ModelChanged.
            /// </summary>
            public void Dispose() {
                _ModelChangedSentry.Dispose();
                _FittingDataChangedSentry?.Dispose();
                if(_UnboundFromModelChangedMSGDP) {
                    _MaxStableGainDataProvider.BindToModelChanged();
                }
            }
        }

        /// <summary>
        /// Wraps the fitting instrument's event transaction. The transaction closes when Dispose is
        /// called.
        /// </summary>
        class FittingDataChangedSentry : IDisposable {
            IDisposable _FittingInstrumentTransaction;

            public FittingDataChangedSentry(FittingInstrument fittingInstrument) {
                _FittingInstrumentTransaction = fittingInstrument.CreateEventTransaction();
            }

            public void Dispose() {
                _FittingInstrumentTransaction.Dispose();
            }
        }
        #endregion
    }
}
