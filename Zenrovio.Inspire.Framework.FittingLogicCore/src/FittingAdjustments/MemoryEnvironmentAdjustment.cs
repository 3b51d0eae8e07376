/*
 * Presents one memory's selectable environments on a fitting instrument as a list of named
 * positions, and writes the chosen environment back to that memory. GetEnvironmentItems builds the
 * filtered list in a fixed display order, and RefreshAdjustment turns it into the performance
 * strings, enabled states and current position. A position change goes through
 * OnPositionChangeAttempted, either straight to the memory or, after SetPositionWithStreaming,
 * through the environment service with streaming flags. Events from memories, linked memories and
 * a few instrument adjustments rebuild the list, and Dispose removes the same handlers the
 * constructor adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// Also supplies child adjustments (CROS/BiCROS mode, phone support, phone offsets) for a
    /// chosen environment name through CreateChildAdjustment.
    /// </summary>
    public class MemoryEnvironmentAdjustment : FittingAdjustment, IChildFittingAdjustmentProvider
    {
        /// <summary>
        /// Holds the streaming, sync and telephone-support flags passed to the environment service;
        /// RedirectIfFailureDueToNoInductionCoil may change two of them in place.
        /// </summary>
        private class StreamingMemento
        {
            public StreamingMemento(bool stream, bool sync, bool telephoneSupport) 
            {
                Stream = stream;
                Sync = sync;
                TelephoneSupport = telephoneSupport;
            }

            public bool Stream; 
            public bool Sync;
            public bool TelephoneSupport;
        }

        /// <summary>
        /// Orders environments by the rank in _OrderedMemoryEnvironments; comparing an environment
        /// missing from the table throws KeyNotFoundException.
        /// </summary>
        private class EnvironmentComparer : IComparer<MemoryEnvironment>
        {
            /// <summary>
            /// Rank table that defines the display order; it also serves as the full environment
            /// set for AllMemoryEnvironmentsInDisplayOrder, so adding an environment means adding a
            /// row here.
            /// </summary>
            public static readonly Dictionary<MemoryEnvironment, int> _OrderedMemoryEnvironments = new Dictionary<MemoryEnvironment, int>
            {
                { MemoryEnvironment.Normal, 0 },
                { MemoryEnvironment.SmallGroup, 1 },
                { MemoryEnvironment.Crowd, 2 },
                { MemoryEnvironment.RestaurantParty, 3 },
                { MemoryEnvironment.Traffic, 4 },
                { MemoryEnvironment.TheatreDistance, 5 },
                { MemoryEnvironment.Music, 6 },
                { MemoryEnvironment.MusicClassical, 7 },
                { MemoryEnvironment.MusicJazz, 8 },
                { MemoryEnvironment.MusicCountry, 9 },
                { MemoryEnvironment.MusicRock, 10 },
                { MemoryEnvironment.PediatricNoise, 11 },
                { MemoryEnvironment.Television, 12 },
                { MemoryEnvironment.AutomaticWirelessOff, 13 },
                { MemoryEnvironment.Outdoors, 14 },
                { MemoryEnvironment.Tinnitus, 15 },
                { MemoryEnvironment.NakedFM, 16 },
                { MemoryEnvironment.NakedFMOuter, 17 },
                { MemoryEnvironment.Telephone, 18 },
                { MemoryEnvironment.AutomaticTelephone, 19 },
                { MemoryEnvironment.PhoneStreetingStandard, 20 },
                { MemoryEnvironment.PhoneStreetingMobileCellularStandard, 21 },
                { MemoryEnvironment.FM, 22 },
                { MemoryEnvironment.NormalOffset0db, 23 },
                { MemoryEnvironment.NormalOffsetMinus6db, 24 },
                { MemoryEnvironment.NormalOffsetMinus10db, 25 },
                { MemoryEnvironment.NormalOffsetMinus16db, 26 },
                { MemoryEnvironment.NormalOffsetMinus40db, 27 },
                { MemoryEnvironment.ReceiveStreamingFromAcoustic, 28 },
                { MemoryEnvironment.ReceiveStreamingFromAcousticMicOn0dB, 29 },
                { MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus3dB, 30 },
                { MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus6dB, 31 },
                { MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus9dB, 32 },
                { MemoryEnvironment.ReceiveStreamingFromNonAcoustic, 33 },
                { MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOn0dB, 34 },
                { MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus3dB, 35 },
                { MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus6dB, 36 },
                { MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus9dB, 37 },
                { MemoryEnvironment.NakedFMOuterFront, 38 },
                { MemoryEnvironment.DtcResponseA, 39 },
                { MemoryEnvironment.DtcResponseB, 40 },
                { MemoryEnvironment.DtcResponseC, 41 },
                { MemoryEnvironment.DtcResponseD, 42 },
                { MemoryEnvironment.Disabled, 43 }
            };

            public int Compare(MemoryEnvironment x, MemoryEnvironment y)
            {
                var xOrder = _OrderedMemoryEnvironments[x];
                var yOrder = _OrderedMemoryEnvironments[y];

                // Ranks run from 0 to 43, so the subtraction cannot overflow; for Crowd (2)
                // against Normal (0) it returns 2, sorting Crowd after Normal.
                return xOrder - yOrder;
            }
        }

        /// <summary>
        /// Sorts EnvironmentItem arrays by the same rank table, so an item whose environment has no
        /// rank throws during the sort in GetEnvironmentItems.
        /// </summary>
        private class EnvironmentItemComparer : IComparer<EnvironmentItem>
        {
            public int Compare(EnvironmentItem x, EnvironmentItem y)
            {
                var xOrder = EnvironmentComparer._OrderedMemoryEnvironments[x.MemoryEnvironment];
                var yOrder = EnvironmentComparer._OrderedMemoryEnvironments[y.MemoryEnvironment];

                return xOrder - yOrder;
            }
        }

        private readonly string _Name;
        /// <summary>
        /// Chooses which environments GetEnvironmentItems keeps: the standard list with at most one
        /// phone and one receiver offset, or only one family of offsets.
        /// </summary>
        private readonly MemoryAdjustmentFilter _Filter;
        /// <summary>
        /// When true, every listed position is enabled in RefreshAdjustment, and the
        /// environment-affecting adjustments may be bound in the constructor.
        /// </summary>
        private readonly bool _IsItemEnabledMappedToTaperEnabled;
        /// <summary>
        /// Set only by the bind and unbind methods, so Dispose unhooks the handlers just when they
        /// were hooked.
        /// </summary>
        private bool _IsBoundToEnvironementChangingAdjustments;
        /// <summary>
        /// Instrument-level adjustments whose attempted position change rebuilds the list; names
        /// absent from the instrument are skipped on bind and unbind.
        /// </summary>
        private string[] _AdjustmentsWhosePositionChangeAffectsMemoryEnvironment = new[] { "DTMFVolumeControlEnabled", "CapSwitchMode" };
        private readonly IOldMemoryEnvironmentService _MemoryEnvironmentService;
        /// <summary>
        /// Lazy cache shared by all instances, filled on the first read of
        /// AllMemoryEnvironmentsInDisplayOrder.
        /// </summary>
        private static MemoryEnvironment[] _AllMemoryEnvironmentsInDisplayOrder;
        /// <summary>
        /// Null until SetPositionWithStreaming is first called; it is kept afterwards, so every
        /// later position change also takes the service path with the stored flags.
        /// </summary>
        private StreamingMemento _StreamingMemento;
        /// <summary>
        /// Static, so shared by all instances; it is true only while a failed change restores the
        /// old position in the catch block of OnPositionChangeAttempted.
        /// </summary>
        private static bool isMemoryChangeFailing;
        /// <summary>
        /// Created on the first telephone-offset request in CreateChildAdjustment, reused for later
        /// requests, and disposed in Dispose.
        /// </summary>
        private FittingAdjustmentProxy _phoneOffsetAdjustmentProxy;

        /// <summary>
        /// Fields and properties must be set before the subscriptions and RefreshAdjustment below,
        /// since the handlers and the refresh read them.
        /// </summary>
        public MemoryEnvironmentAdjustment(string name, FittingInstrument fittingInstrument, IOldMemoryEnvironmentService memoryEnvironmentService, int memoryIndex, MemoryAdjustmentFilter filter, bool isItemEnabledMappedToTaperEnabled)
        {
            _Name = name;
            _Filter = filter;
            _MemoryEnvironmentService = memoryEnvironmentService;
            _IsItemEnabledMappedToTaperEnabled = isItemEnabledMappedToTaperEnabled;
            FI = fittingInstrument;
            Side = fittingInstrument.Side;
            MemoryIndex = memoryIndex;
            // Every memory of the instrument is hooked, not only the one at memoryIndex, so a
            // change in any memory rebuilds this list.
            foreach (var memory in FI.Instrument.Memories)
            {
                memory.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;
                // Only memories that have this adjustment are hooked; Dispose checks the same key
                // so the unsubscription matches.
                if (memory.Adjustments.ContainsKey("E2EPhoneStreamingMode"))
                {
                    memory.Adjustments["E2EPhoneStreamingMode"].PositionChangeAttempted += e2eStreamingChanged;
                }
            }
            FI.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged += Memory_LinkedMemoriesChanged;

            // Binding needs both the taper mapping and one of the two streaming circuit features.
            if (_IsItemEnabledMappedToTaperEnabled)
            {
                if (fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.StreamingUSoundProcessing) ||
                    fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.FMStreamingAH10RCircuit))
                {
                    BindToAdjustmentWhosePositionChangeAffectsMemoryEnvironment();
                }
            }

            // RefreshAdjustment is virtual, so an override runs here before any derived
            // constructor body has run.
            RefreshAdjustment();
        }

        /// <summary>
        /// The filtered, ordered items; a list position is an index into this array, so it must be
        /// rebuilt before positions are read.
        /// </summary>
        protected EnvironmentItem[] EnvironmentItems { get; private set; }

        protected FittingInstrument FI { get; private set; }

        protected internal Side Side { get; private set; }

        protected internal int MemoryIndex { get; private set; }

        /// <summary>
        /// Returns every ranked environment sorted by rank, independent of any instrument or
        /// memory.
        /// </summary>
        public static MemoryEnvironment[] AllMemoryEnvironmentsInDisplayOrder
        {
            get
            {
                if (_AllMemoryEnvironmentsInDisplayOrder == null)
                {
                    _AllMemoryEnvironmentsInDisplayOrder = EnvironmentComparer._OrderedMemoryEnvironments.Keys.ToArray();
                    // Dictionary key order is not a guaranteed order, so the keys are sorted by
                    // rank explicitly.
                    Array.Sort(_AllMemoryEnvironmentsInDisplayOrder, new EnvironmentComparer());
                }

                return _AllMemoryEnvironmentsInDisplayOrder;
            }
        }

        /// <summary>
        /// Builds the item list for MemoryIndex from the memory's own environment list, then
        /// filters by _Filter and sorts by display rank.
        /// </summary>
        public EnvironmentItem[] GetEnvironmentItems()
        {
            var _fi = FI.Instrument;
            var memoryIndex = MemoryIndex;
            var memory = _fi.GetMemory(memoryIndex);
            // The array is cloned so the filtering and Array.Sort below do not reorder the
            // memory's own array; the items themselves are shared.
            var memoryEnvironments = (EnvironmentItem[])memory.GetEnvironmentList().Clone();

            // A filter value not handled here keeps the memory's whole list, only sorted.
            switch (_Filter)
            {
                case MemoryAdjustmentFilter.SinglePhoneOffset:
                case MemoryAdjustmentFilter.Standard:

                    // Finds the item for the memory's current environment, which decides which
                    // single phone offset and receiver offset stay visible.
                    var matchingMemoryEnvironmentItem = memoryEnvironments.Where(o => o.MemoryEnvironment == memory.MemoryEnvironment).FirstOrDefault();

                    MemoryEnvironment normalOffsetEnvToInclude;
                    MemoryEnvironment receiverOffsetEnvToInclude;

                    if (matchingMemoryEnvironmentItem != null)
                    {
                        //identify whether normal offset need we need include based on the current memory env
                        normalOffsetEnvToInclude = matchingMemoryEnvironmentItem.MemoryEnvironmentType == MemoryEnvironmentType.TelephoneOffsets ?
                            memory.MemoryEnvironment // if the memory environment is a normal offset env, use it
                            : E2ESynchronizer.DefaultNormalOffsetEnv(); // if the memory env is not a normal offset env , use the default normal offset env to display in the list

                        //identify whether receiver offset need we include based on the current memory env
                        receiverOffsetEnvToInclude = matchingMemoryEnvironmentItem.MemoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets
                            ? memory.MemoryEnvironment // if the memory environment is an receiver offset env, use it
                            : E2ESynchronizer.DefaultReceiverOffsetEnv(matchingMemoryEnvironmentItem.MemoryEnvironment.IsNonAcousticReceiveStreamingEnvironment()); // if the memory env is not a receile offset env , use the default receive offset env to display in the list
                    }
                    else
                    {
                        // With no matching item, the first item's environment is kept for both; if
                        // it is not an offset, every offset is removed, and an empty list throws
                        // IndexOutOfRangeException here.
                        normalOffsetEnvToInclude = memoryEnvironments[0].MemoryEnvironment;
                        receiverOffsetEnvToInclude = memoryEnvironments[0].MemoryEnvironment;
                    }

                    // Example: current environment NormalOffsetMinus6db of type TelephoneOffsets
                    // keeps all non-offset items, that offset and the default receiver offset, and
                    // drops the other phone and receiver offsets.
                    memoryEnvironments = memoryEnvironments.Where(
                        o =>
                            // remove normal offset s and all receiver offsets except the required
                            !o.MemoryEnvironmentType.IsOffsetEnvironment() ||
                            (o.MemoryEnvironment == normalOffsetEnvToInclude || o.MemoryEnvironment == receiverOffsetEnvToInclude)
                        ).ToArray();

                    break;
                // The offset-only filters keep one offset family and drop every non-offset
                // environment.
                case MemoryAdjustmentFilter.PhoneOffsetsOnly:
                    memoryEnvironments = memoryEnvironments.Where(
                        o => o.MemoryEnvironmentType == MemoryEnvironmentType.TelephoneOffsets).ToArray();
                    break;
                case MemoryAdjustmentFilter.ReceiverOffsetsOnly_AcousticSource:
                    memoryEnvironments = memoryEnvironments.Where(
                        o => o.MemoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets && o.MemoryEnvironment.IsAcousticReceiveStreamingEnvironment()).ToArray();
                    break;
                case MemoryAdjustmentFilter.ReceiverOffsetsOnly_NonAcousticSource:
                    memoryEnvironments = memoryEnvironments.Where(
                        o => o.MemoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets && o.MemoryEnvironment.IsNonAcousticReceiveStreamingEnvironment()).ToArray();
                    break;
            }

            // Sorting after filtering makes positions follow the rank table, not the memory's list
            // order.
            Array.Sort(memoryEnvironments, new EnvironmentItemComparer());
            return memoryEnvironments;
        }

        /// <summary>
        /// Treats any position below the item count as enabled.
        /// </summary>
        protected bool IsEnvironmentEnabled(int position)
        {
            return position < EnvironmentItems.Length;
        }

        /// <summary>
        /// Hooks each listed instrument adjustment that exists and records the binding for later
        /// unhooking.
        /// </summary>
        private void BindToAdjustmentWhosePositionChangeAffectsMemoryEnvironment()
        {
            foreach (var name in _AdjustmentsWhosePositionChangeAffectsMemoryEnvironment)
            {
                if (FI.Instrument.Adjustments.ContainsKey(name))
                {
                    FI.Instrument.Adjustments[name].PositionChangeAttempted += MemoryEnvironmentAffectingAdjustment_PositionChangeAttempted;
                }
            }
            _IsBoundToEnvironementChangingAdjustments = true;
        }

        /// <summary>
        /// Unhooks the same handlers as the bind method; calling it twice is harmless because of
        /// the flag check.
        /// </summary>
        private void UnBindFromAdjustmentWhosePositionChangeAffectsMemoryEnvironment()
        {
            if (!_IsBoundToEnvironementChangingAdjustments)
            {
                return;
            }
            foreach (var name in _AdjustmentsWhosePositionChangeAffectsMemoryEnvironment)
            {
                if (FI.Instrument.Adjustments.ContainsKey(name))
                {
                    FI.Instrument.Adjustments[name].PositionChangeAttempted -= MemoryEnvironmentAffectingAdjustment_PositionChangeAttempted;
                }
            }
            _IsBoundToEnvironementChangingAdjustments = false;
        }

        /// <summary>
        /// A change to DTMF volume control or cap switch mode can change the environment list, so
        /// the whole adjustment is rebuilt.
        /// </summary>
        private void MemoryEnvironmentAffectingAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshAdjustment();
        }

        /// <summary>
        /// Rebuilds items, strings, enabled states and the current position, then raises the
        /// list-changed notification.
        /// </summary>
        protected virtual void RefreshAdjustment()
        {
            EnvironmentItems = GetEnvironmentItems();
            // The current environment is read from the fitting MDA for MemoryIndex and matched
            // against the new items to find the position.
            var currentMemoryEnvironment = (FI.Instrument.FittingMDA as IFittingMdaV1).GetMemoryEnvironment(MemoryIndex);

            // The third argument is an array of nulls with one slot per item.
            Initialize(_Name, GetPerformanceStringList(), new string[EnvironmentItems.Length]);

            // True when the instrument supports any of OmniPlus, CROS/BiCROS or memory deletion.
            bool SupportsOmniPlusDevice = FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OmniPlus) || FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCros)
                                            || FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MemoryDel);
            // The loop indexes EnvironmentItems up to MaxPosition, so it relies on MaxPosition
            // staying below the item count set by Initialize.
            for (int i = 0; i <= MaxPosition; ++i)
            {
                // Because && binds tighter than ||, a position is enabled when taper mapping is
                // on, when it is a phone offset on a supporting device, or when it is any
                // receive-streaming offset.
                if (_IsItemEnabledMappedToTaperEnabled || (SupportsOmniPlusDevice &&
                    EnvironmentItems[i].MemoryEnvironmentType == MemoryEnvironmentType.TelephoneOffsets ||
                    EnvironmentItems[i].MemoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets))
                {
                    Taper.EnabledStates[i] = true;
                }

                // Setting Position here only mirrors the memory's state, so the flag keeps
                // OnPositionChangeAttempted from writing the environment back.
                if (EnvironmentItems[i].MemoryEnvironment == currentMemoryEnvironment)
                {
                    IgnoreSetCurrentEnvronmentInPositionChange = true;
                    Position = i;
                    IgnoreSetCurrentEnvronmentInPositionChange = false;
                }
            }
            // Raised after the loop so listeners see the final strings, enabled states and
            // position together.
            OnPerformanceStringListChanged();
        }

        /// <summary>
        /// Virtual so derived adjustments can show other texts; the default uses each item's Name,
        /// one string per position.
        /// </summary>
        protected virtual string[] GetPerformanceStringList()
        {
            return EnvironmentItems.Select(e => e.Name).ToArray();
        }

        /// <summary>
        /// Maps a position to its environment; positions outside EnvironmentItems throw
        /// IndexOutOfRangeException.
        /// </summary>
        public MemoryEnvironment GetEnvironment(int position)
        {
            return EnvironmentItems[position].MemoryEnvironment;
        }

        public MemoryEnvironmentType GetEnvironmentType(int position)
        {
            return EnvironmentItems[position].MemoryEnvironmentType;
        }

        /// <summary>
        /// Reentrancy guard: while true, position changes skip the environment write in
        /// OnPositionChangeAttempted.
        /// </summary>
        protected bool IgnoreSetCurrentEnvronmentInPositionChange { get; set; }

        /// <summary>
        /// The memento must be set before Position so the resulting position change sees it and
        /// goes through the environment service.
        /// </summary>
        public void SetPositionWithStreaming(int position, bool stream, bool sync, bool telephoneSupport)
        {
            _StreamingMemento = new StreamingMemento(stream, sync, telephoneSupport);
            Position = position;
        }

        protected override void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            // The base handler runs first, before the environment for the attempted position is
            // applied.
            base.OnPositionChangeAttempted(positionChangeAttemptedArgs);

            // The flag is set inside so a nested position change during the write does not start
            // another write.
            if (!IgnoreSetCurrentEnvronmentInPositionChange)
            {
                IgnoreSetCurrentEnvronmentInPositionChange = true;
                try
                {
                    // The attempted position is looked up in the current EnvironmentItems, so the
                    // list must match the positions the caller saw.
                    var newEnvironment = EnvironmentItems[positionChangeAttemptedArgs.AttemptedPosition].MemoryEnvironment;

                    if (_StreamingMemento != null)
                    {
                        // Runs only while a failed change is being rolled back; it may flip the
                        // memento's flags before the retry below.
                        if (isMemoryChangeFailing)
                        {
                            RedirectIfFailureDueToNoInductionCoil(newEnvironment);
                        }

                        // Throws CopyMoveMemoryException for two-way linked memories, which the
                        // catch block turns into a rollback.
                        CheckAndThrowExceptionIfMemoryIsLinkedTwoWayOnEitherSide();

                        _MemoryEnvironmentService.TrySetEnvironment(Side, MemoryIndex, newEnvironment,
                             _StreamingMemento.Sync, _StreamingMemento.TelephoneSupport, _StreamingMemento.Stream);
                    }
                    else
                    {
                        // Writes the environment only when it differs, so choosing the current
                        // environment again causes no memory write.
                        if (newEnvironment != FI.Instrument.GetMemory(MemoryIndex).MemoryEnvironment)
                        {
                            FI.Instrument.GetMemory(MemoryIndex).MemoryEnvironment = newEnvironment;
                        }

                        // Automatic gain adjustment follows the user preference and runs only on
                        // the direct path, not the service path.
                        if (new GeneralAccessUserPreferencesFacade().ApplyAutoGainAdjust)
                        {
                            FI.Instrument.GetMemory(MemoryIndex).AutoAdjustGainIfNecessary();
                        }
                    }

                    //INSP-8404
                    // Defect Fix : When memory is changed from fittingmemory area for all audiology
                    // products Paris and forward, set the feedback cancellation sensitivity adjustment
                    // AFTER the memory environment change, and based only on the value of the new
                    // environment.  Do not factor in availability of the new environment.  This uses the INSTR-provided
                    // OPC calculation with new environment value to set the value of fb cancel sens, guaranteeing
                    // that it cannot possibly be unavailable.
                    var instr = FI.Instrument;
                    // Runs on both paths after the environment write, using the environment the
                    // memory now holds.
                    if (instr.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer())
                    {
                        CommonAdjustmentFunctions.SetFeedbackCancellationSensitivityAdjustmentForParisAndForwardProducts(instr.GetMemory(MemoryIndex), instr.GetMemory(MemoryIndex).MemoryEnvironment);
                    }
                }
                catch (Zenrovio.Hia.Audiology.Instrument.CopyMoveMemoryException ex)
                {
                    // The static flag marks the restore so the rollback can be told apart from a
                    // user change.
                    isMemoryChangeFailing = true;
                    Position = positionChangeAttemptedArgs.OldPosition;
                    isMemoryChangeFailing = false;
                    OnAdjustmentPositionChangeFailed(Side, ex.Message);
                    FI.OnEnvironmentChangeFailed(MemoryIndex, ex.Message);
                    // Rebuilds the list after failure notifications so the items and position
                    // reflect the memory's actual state.
                    RefreshAdjustment();
                    var oldPosition = positionChangeAttemptedArgs.OldPosition;
                    // Reports a change from the old position to itself, so base listeners see the
                    // position as unchanged.
                    base.OnPositionChangeAttempted(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, oldPosition, oldPosition));
                }

                // Runs after the try completes or after a CopyMoveMemoryException is handled.
                IgnoreSetCurrentEnvronmentInPositionChange = false;
            }
        }

        /// <summary>
        /// Example: a memento with TelephoneSupport false and Sync true, targeting
        /// PhoneStreetingStandard, becomes TelephoneSupport true and Sync false; other environments
        /// and flag sets are left unchanged.
        /// </summary>
        private void RedirectIfFailureDueToNoInductionCoil(MemoryEnvironment newEnvironment)
        {
            if (_StreamingMemento != null && !_StreamingMemento.TelephoneSupport && _StreamingMemento.Sync)
            {
                if (newEnvironment == MemoryEnvironment.PhoneStreetingMobileCellularStandard ||
                    newEnvironment == MemoryEnvironment.PhoneStreetingStandard)
                {
                    _StreamingMemento.TelephoneSupport = true;
                    _StreamingMemento.Sync = false;
                }
            }
        }

        /// <summary>
        /// Blocks an environment change while two-way linking joins this memory index with at least
        /// one other memory on either side.
        /// </summary>
        private void CheckAndThrowExceptionIfMemoryIsLinkedTwoWayOnEitherSide()
        {
            var linkedMemories = FI.Instrument.Memories.LinkedMemories;
            var isLinkedTwoWay = linkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.TwoWay;
            var isLocalMemoryLinked = linkedMemories.Contains(FI.Instrument.GetMemory(MemoryIndex)) && linkedMemories.Count > 1;
            var otherSideInstrument = FI.Instrument.GetOtherSideInstrument();
            var otherSideMemories = otherSideInstrument?.Memories.LinkedMemories;
            // With no other-side instrument, the null-conditional chain yields false, so only the
            // local side is checked.
            var isMemoryLinkedOnOtherSide = otherSideMemories?.Contains(otherSideInstrument.GetMemory(MemoryIndex)) == true && otherSideMemories.Count > 1;
            // The linking style is read from this instrument's linked memories only and applied to
            // both sides.
            if (isLinkedTwoWay && (isLocalMemoryLinked || isMemoryLinkedOnOtherSide))
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(AudiologyStringKeys.ChangingMemoriesAreInBidirectionalMemoryLinkingStyle));
            }
        }

        /// <summary>
        /// Fires for any hooked memory; after the rebuild, the fitting instrument is told to update
        /// its starred-normal state.
        /// </summary>
        private void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            RefreshAdjustment();
            FI.OnStarNormalChanged();
        }

        /// <summary>
        /// Rebuilds the items and strings only, without Initialize, enabled states or position
        /// syncing, when phone streaming mode changes.
        /// </summary>
        private void e2eStreamingChanged(object sender, EventArgs e)
        {
            EnvironmentItems = GetEnvironmentItems();
            this.PerformanceStringList = EnvironmentItems.Select(i => i.Name).ToArray();
        }

        /// <summary>
        /// Linking changes alter which memories are linked, so the list and position are rebuilt.
        /// </summary>
        private void Memory_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            RefreshAdjustment();
        }

        /// <summary>
        /// Returns null unless the instrument supports OmniPlus, CROS/BiCROS or memory deletion,
        /// and null when no item matches or no child applies.
        /// </summary>
        public IAdjustment CreateChildAdjustment(string choiceName, Side currentSide, bool isOtherSideSupported)
        {
            if (!FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OmniPlus)
                && !FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCros)
                && !FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MemoryDel))
            {
                return null;
            }

            // Unlike the two-way check before a change, this returns null even when this memory is
            // the only member of the linked set.
            if (FI.Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.TwoWay && FI.Instrument.Memories.LinkedMemories.Contains(FI.Instrument.GetMemory(MemoryIndex)))
            {
                return null;
            }

            IAdjustment childAdjustment = null;
            // Names are compared with asterisks removed, so "Telephone*" matches an item named
            // "Telephone"; a null choice name matches nothing.
            var e = EnvironmentItems.Where(o => o.Name != null && choiceName != null && o.Name.Replace("*", "") == choiceName.Replace("*", "")).FirstOrDefault();
            if (e != null)
            {
                switch (e.MemoryEnvironmentType)
                {
                    case MemoryEnvironmentType.FrequencyModulation:
                        // For non-hearing-aid-only devices, FM items other than the three naked FM
                        // environments get a proxy over this memory's CROS/BiCROS mode adjustment.
                        if (FI.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly)
                        {
                            // FM environments are on/off for CROS|BiCROS customers
                            if (e.MemoryEnvironment != MemoryEnvironment.NakedFM && e.MemoryEnvironment != MemoryEnvironment.NakedFMOuterFront && e.MemoryEnvironment != MemoryEnvironment.NakedFMOuter)
                            {
                                // INSP-8456 - [iOS App] FM environments are still shown for CROS|BiCROS customers
                                IAdjustment crosBicrosModeAdjustment = FI.Instrument.GetMemory(MemoryIndex).Adjustments["CrosBiCrosMode"];
                                if (crosBicrosModeAdjustment != null)
                                    childAdjustment = new FittingAdjustmentProxy(crosBicrosModeAdjustment);
                            }
                        }
                        break;
                    case MemoryEnvironmentType.PhoneIndicatorInSettingsLibrary:
                        // Phone support children are built only for a left or right side and a
                        // hearing-aid-only device.
                        if ((currentSide == Side.Left || currentSide == Side.Right) && FI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
                        {
                            // Reverse-polarity telephone support is offered only when the feature
                            // exists and the memory is not the first one.
                            var reversedTelephoneSupported = FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TelephonePresetReversePolarityNearOnlyEnabled) && MemoryIndex != 0;
                            childAdjustment = new PhoneSupportAdjustment(this, (int)e.MemoryEnvironment, isOtherSideSupported, reversedTelephoneSupported);
                        }
                        break;
                    case MemoryEnvironmentType.TelephoneOffsets:
                        // The proxy wraps the phone-offsets-only adjustment for this memory and
                        // keeps the environment id from its first creation for later calls.
                        if (_phoneOffsetAdjustmentProxy == null)
                        {
                            _phoneOffsetAdjustmentProxy = new PhoneOffsetAdjustmentProxy(FI.GetAdjustment(FittingInstrument.GetFilteredMemoryAdjustmentName(MemoryIndex, MemoryAdjustmentFilter.PhoneOffsetsOnly)), (int)e.MemoryEnvironment, FI.Side);
                        }
                        childAdjustment = _phoneOffsetAdjustmentProxy;
                        break;
                    default:
                        break;
                }
            }

            return childAdjustment;
        }

        /// <summary>
        /// Returns the numeric value of the first phone offset environment in the list, or -1 when
        /// there is none.
        /// </summary>
        internal int GetPhoneOffsetId()
        {
            var offsetEnvItem = EnvironmentItems.Where(o => o.MemoryEnvironmentType == MemoryEnvironmentType.TelephoneOffsets).FirstOrDefault();
            return offsetEnvItem == null ? -1 : (int)offsetEnvItem.MemoryEnvironment;
        }

        /// <summary>
        /// Same as GetPhoneOffsetId for receive-streaming offsets.
        /// </summary>
        internal int GetStreamingOffsetId()
        {
            var offsetEnvItem = EnvironmentItems.Where(o => o.MemoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets).FirstOrDefault();
            return offsetEnvItem == null ? -1 : (int)offsetEnvItem.MemoryEnvironment;
        }

        /// <summary>
        /// Returns the list position of the first phone offset, falling back to the first receiver
        /// offset, or -1 when neither exists.
        /// </summary>
        internal int GetPhoneOffsetPosition()
        {

            var offsetEnvItem = EnvironmentItems.Where(o => o.MemoryEnvironmentType == MemoryEnvironmentType.TelephoneOffsets).FirstOrDefault() ??
                                EnvironmentItems.Where(o => o.MemoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets).FirstOrDefault();
            return offsetEnvItem == null ? -1 : Array.IndexOf(EnvironmentItems, offsetEnvItem);
        }

        /// <summary>
        /// Returns the list position of the first receive-streaming offset, or -1 when there is
        /// none.
        /// </summary>
        internal int GetReceiverOffsetPosition()
        {
            var offsetEnvItem = EnvironmentItems.Where(o => o.MemoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets).FirstOrDefault();
            return offsetEnvItem == null ? -1 : Array.IndexOf(EnvironmentItems, offsetEnvItem);
        }

        /// <summary>
        /// Removes every handler the constructor added, using the same key checks, and disposes the
        /// cached phone offset proxy.
        /// </summary>
        public override void Dispose()
        {
            foreach (var memory in FI.Instrument.Memories)
            {
                memory.MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;
                if (memory.Adjustments.ContainsKey("E2EPhoneStreamingMode"))
                {
                    memory.Adjustments["E2EPhoneStreamingMode"].PositionChangeAttempted -= e2eStreamingChanged;
                }
            }
            FI.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= Memory_LinkedMemoriesChanged;

            if (_phoneOffsetAdjustmentProxy != null)
                _phoneOffsetAdjustmentProxy.Dispose();
            // Unbinding is last and does nothing when the constructor never bound.
            UnBindFromAdjustmentWhosePositionChangeAffectsMemoryEnvironment();
        }
    }
}
