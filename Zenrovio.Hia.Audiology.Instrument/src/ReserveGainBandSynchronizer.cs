using Zenrovio.Hia.Audiology.TargetGeneration;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Manages the reserve gain while minimizing effects on other memories.
    /// Does this by syncronizing the available reserve gain for all enabled memories with
    /// their active bands, and flat response if the reserve gain is more than the available
    /// reserve gain for any memory.
    /// </summary>
    public class ReserveGainBandSynchronizer : IDisposable
    {
        #region Constant dB / Adjustment Position Conversion
        /// <summary>
        /// Band positions are converted to dB at 2 dB per step. For example, a lowest band position
        /// of 5 contributes 10 dB, and a 5 dB VC change moves other memories' bands by 2 steps
        /// because integer division truncates.
        /// </summary>
        private const int dBPerAdjPosition = 2;
        #endregion

        private int _memoryIndex;
        private double _userVCGain;
        private IAdjustment _volumeAdjustment;
        private AdjustmentChangeTransaction _transaction;
        private bool _disposed;

        /// <summary>
        /// Constructor for reserve gain band synchronizer.
        /// </summary>
        /// <param name="instrument"> Audiology Instrument the the synchronizer is being used.</param>
        /// <param name="memory"> 0-indexed memory to enforce syncronization on</param>
        public ReserveGainBandSynchronizer(IAudiologyInstrument instrument, int memory) :
            this(instrument, memory, null, instrument.InstrumentReserveGain, PediatricGroup.NoPediatric, true)
        {
        }

        /// <summary>
        /// Constructor for reserve gain band synchronizer.
        /// </summary>
        /// <param name="instrument"> Audiology Instrument the the synchronizer is being used.</param>
        /// <param name="memory"> 0-indexed memory to enforce syncronization on</param>
        /// <param name="useAdjustmentTransaction"> Whether or not an adjustment transaction should be used</param>
        public ReserveGainBandSynchronizer(IAudiologyInstrument instrument, int memory, bool useAdjustmentTransaction) :
            this(instrument, memory, null, instrument.InstrumentReserveGain, PediatricGroup.NoPediatric, useAdjustmentTransaction)
        {
        }

        /// <summary>
        /// Constructor for reserve gain band synchronizer.
        /// </summary>
        /// <param name="instrument"> Audiology Instrument the the synchronizer is being used.</param>
        /// <param name="target"> Target generated targets used in calculations.</param>
        /// <param name="userGain"> The user gain for the device or if not defined the reserve gain of the device</param>
        /// <param name="pediatricGroup"> Associated of the patient when it is deemed pediatric</param>
        /// <param name="memory"> 0-indexed memory to enforce syncronization on</param>
		public ReserveGainBandSynchronizer(IAudiologyInstrument instrument, Target target, double userGain,
			PediatricGroup pediatricGroup, int memory) :
			this(instrument, memory, target, userGain, pediatricGroup, false) { }
		
        /// <summary>
        /// int.MinValue marks the headroom as not yet read. The first read caches it for the
        /// synchronizer's lifetime, so later changes to the DVC taper are not seen.
        /// </summary>
        private int _maximumDynamicVolumeControlHeadroom = int.MinValue;
        /// <summary>
        /// Constructor for reserve gain band synchronizer.
        /// </summary>
        /// <param name="instrument"> Audiology Instrument the the synchronizer is being used.</param>
        /// <param name="target"> Target generated targets used in calculations.</param>
        /// <param name="userGain"> The user gain for the device or if not defined the reserve gain of the device</param>
        /// <param name="pediatricGroup"> Associated of the patient when it is deemed pediatric</param>
        /// <param name="memory"> 0-indexed memory to enforce syncronization on</param>
        /// <param name="useAdjustmentTransaction"> Whether or not an adjustment transaction should be used</param>
        public ReserveGainBandSynchronizer(IAudiologyInstrument instrument, int memory, Target target, double userGain, PediatricGroup pediatricGroup, bool useAdjustmentTransaction)
        {
            if (instrument == null)
            {
                throw new ArgumentNullException("instrument");
            }

            Instrument = instrument;
            Target = target;
            PediatricGroup = pediatricGroup;
            _userVCGain = userGain;
            _volumeAdjustment = Instrument.VolumeControlManager.GainAdjustment;
            // Construction fails here before any transaction is begun, so a rejected instrument
            // leaves no transaction open.
            if (_volumeAdjustment == null)
            {
                throw new AudiologyException("Cannot set reserve gain for an instrument without a gain adjustment.");
            }

            _memoryIndex = memory;

            if (useAdjustmentTransaction)
            {
                // The transaction stays open until Dispose, so it spans every SetReserveGain call
                // made through this synchronizer.
                _transaction = Instrument.BeginAdjustmentChangeTransaction();
            }

            // MaxReserveGain and the per-memory tables must be filled before SetReserveGain first
            // compares against them.
            DetermineCurrentAvailableBandAndReserveGain();
        }

        /// <summary>
        /// Default destructor.
        /// </summary>
        ~ReserveGainBandSynchronizer()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization.
            Dispose(false);
        }

        /// <summary>
        /// Event that indicates that reserve gain level is being attempted as greater than that of the available
        /// reserve gain.
        /// </summary>
        public event EventHandler<FlattenResponseCurveEventArgs> FlattenResponseCurveEvent;

        /// <summary>
        /// Audiology Instrument the the synchronizer is being used.
        /// </summary>
        public IAudiologyInstrument Instrument { get; private set; }

        /// <summary>
        /// Target generated targets used in calculations.
        /// </summary>
        public Target Target { get; private set; }

        /// <summary>
        /// If the the device being fit to has a pediatric profile enabled, what pediatric group.
        /// </summary>
        public PediatricGroup PediatricGroup { get; private set; }

        /// <summary>
        /// The effective reserve gain that can be used without having flat response curve.
        /// </summary>
        public int AvailableBandReserveGain { get; private set; }

        /// <summary>
        /// Maximum reserve gain as some band level values and or the volume control head room effect 
        /// amount of possible reserve gain.
        /// </summary>
        public int MaxReserveGain { get; private set; }

        /// <summary>
        /// List of reserve gain levels per memory. 
        /// </summary>
        public Dictionary<int, int> ReserveGainPerMemory { get; private set; }

        private Dictionary<int, int> AvailableBandReserveGainPerMemory { get; set; }

        /// <summary>
        /// Determines the maximum available reserve gain without effecting other memories besides the current memory.
        /// Applies to all orbits or Quasar 1 through 5 (firmware 2 or above).
        /// </summary>
        public int MaxAvailableReserveGainWithoutAffectingResponseCurveShape
        {
            get
            {
                // Stays at int.MaxValue when no enabled memory is listed in ReserveGainPerMemory.
                int maxAvailableReserveGainWithoutAffectingResponseCurveShape = int.MaxValue;
                // On firmware 2 or later this is the smallest reserve gain over all enabled
                // memories. Older firmware uses MaxReserveGain, which counts only contributing
                // memories.
                if (Instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Firmware_2))
                {
                    foreach (int mem in ReserveGainPerMemory.Keys)
                    {
                        IMemory memory = Instrument.GetMemory(mem);
                        if (memory.Enabled && ReserveGainPerMemory[mem] < maxAvailableReserveGainWithoutAffectingResponseCurveShape)
                        {
                            maxAvailableReserveGainWithoutAffectingResponseCurveShape = ReserveGainPerMemory[mem];
                        }
                    }
                }
                else
                {
                    maxAvailableReserveGainWithoutAffectingResponseCurveShape = MaxReserveGain;
                }

                return maxAvailableReserveGainWithoutAffectingResponseCurveShape;
            }
        }

        /// <summary>
        /// Returns the maximum volume control head room that is available between the static and dynamic volume controls.
        /// </summary>
        private int MaximumDynamicVolumeControlHeadroom
        {
            get
            {
                // A missing DynamicVolumeControl adjustment caches 0, so the headroom term drops
                // out of every sum.
                if (_maximumDynamicVolumeControlHeadroom == int.MinValue)
                {
                    // DVC HEADROOM ADJUSTMENT
                    IInstrumentAdjustment DVCAdj = Instrument.Adjustments["DynamicVolumeControl"];
                    if (DVCAdj != null)
                    {
                        // max value in the DVC taper is the largest amount child 
                        // can back off the reserve gain via the DVC (headroom).
                        _maximumDynamicVolumeControlHeadroom = (int)DVCAdj.Taper[DVCAdj.MaxPosition];
                    }
                    else
                    {
                        _maximumDynamicVolumeControlHeadroom = 0;
                    }
                }
                return _maximumDynamicVolumeControlHeadroom;
            }
        }

        /// <summary>
        /// Determines nearest lower reserve gain taper value applicable to MAXX.
        /// </summary>
        /// <param name="requestedReserveGain">The desired reserve gain amount.</param>
        /// <returns>The nearest lower reserve gain taper value.</returns>
        private int DetermineReserveGainNearestLowerTaperValue(int requestedReserveGain)
        {
            int result;
            // With clipping, the result is the largest taper value at or below the request. For
            // example, taper {0, 4, 8, 12} with a request of 10 gives 8. When no taper value is at
            // or below the request, the result is -1. Without clipping, the request passes through
            // unchanged.
            if (Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MaxReserveGain_clipping))
            {
                int nearestLowerReserveGain = -1;
                foreach (double reserveTaperValue in Instrument.Adjustments["ReserveGain"].Taper)
                {
                    // Convert.ToInt32 rounds half to even, so a taper value of 2.5 counts as 2 and
                    // 3.5 counts as 4.
                    int intReserveTaperValue = Convert.ToInt32(reserveTaperValue);
                    if (intReserveTaperValue > nearestLowerReserveGain && intReserveTaperValue <= requestedReserveGain)
                    {
                        nearestLowerReserveGain = intReserveTaperValue;
                    }
                }

                result = nearestLowerReserveGain;
            }
            else
                result = requestedReserveGain;

            return result;
        }

        /// <summary>
        /// Sets the reserve gain for the given memory, notified of flatten response curve if the requested 
        /// reserve gain is greater than the available reserve gain
        /// </summary>
        /// <param name="reserveGain">The requested gain amount</param>
        /// <returns>Whether or not any adjustments were made to the instrument</returns>
        public bool SetReserveGain(int reserveGain)
        {
            // Requests above MaxReserveGain go ahead unless a handler sets Cancel. With no
            // subscriber they always go ahead.
            if (reserveGain > MaxReserveGain)
            {
                // Check if a caller has asked to be notified when the desired reserve gain is
                // larger than the bands. And check if they want to state the gain, even
                // though it will flatten the response of other memories.
                if (OnFlattenResponseCurveEvent())
                {
                    return false;
                }
            }
            //MAXX should be limited to the taper value below the user set HA amplitude control (ANDG-7936)

            int nearestLowerReserveGain = DetermineReserveGainNearestLowerTaperValue(reserveGain);

            // Check to see if there are DVC to be considered
            int dvcPosition = 0;
            IInstrumentAdjustment dvcAdjustment = Instrument.Adjustments["DynamicVolumeControl"];
            // The DVC takes as much of the gain as its headroom allows, and the rest goes to the
            // VC. For example, with 6 dB of headroom and a nearest lower gain of 10, the DVC is
            // moved to the position nearest 6 and the VC receives 4.
            if (dvcAdjustment != null && reserveGain > 0)
            {
                // DVC ADJUSTMENT specialized processing
                // try to set the DVC to its maximum position then adjust it if needed.
                int tmp_actual_dvc_headroom =
                    Math.Min(MaximumDynamicVolumeControlHeadroom, nearestLowerReserveGain);
                dvcPosition = dvcAdjustment.Taper.FindNearestPositionForValue(tmp_actual_dvc_headroom);
                nearestLowerReserveGain -= (int)dvcAdjustment.Taper[dvcPosition];
            }

            // adjust things.
            bool result = AdjustVolumeControlToDesiredReserveGain(nearestLowerReserveGain);
            // When reserveGain is 0 or less, dvcPosition stays 0, so the DVC is moved back to
            // position 0. The DVC is set after the VC.
            if (dvcAdjustment != null && dvcAdjustment.Position != dvcPosition)
            {
                // DVC ADJUSTMENT specialized processing cont.
                dvcAdjustment.Position = dvcPosition;
                result = true;
            }
            // update the available band reserve gain, reset to the same as the reserve gain as needed
            DetermineCurrentAvailableBandAndReserveGain();

            return result;
        }

        /// <summary>
        /// Finds computeable status of the memory index.
        /// </summary>
        /// <param name="memIndex">The given memory to find out if it should be considered.</param>
        /// <returns>Whether or not the memory index should be considered in reserve gain level calcuations.</returns>
        public bool DoesMemoryContributeToReserveGainCalculation(int memIndex)
        {
            IMemory memory = Instrument.GetMemory(memIndex);

            //ANDG-5423 In firmware 3.6, the max reserve gain value is only computed from "Star Normal" memory bands (does not compute act bands compared to previous FW)
            //ANDG-5482 ACT memory limit calculates the bands in a special manner which does not coorespond to the max reserve gain
            if (Instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Firmware_2))
            {
                // On firmware 2 or later only the star normal memory counts, whether or not it is
                // enabled.
                return (memory.MemoryIndex == Instrument.FindStarNormalMemoryIndex());
            }
            else
            {
                // On older firmware a memory counts only when it is enabled and acoustic. If a
                // target is set, it must also be the synchronizer's own memory.
                return
                memory.Enabled
                && !memory.MemoryEnvironment.IsNonAcousticEnvironment()
                && (Target == null || memory.MemoryIndex == _memoryIndex); // if this synchronizer has no target, it applies to all memories
            }
        }

        /// <summary>
        ///  Sets the reserve gain for the instrument to the bands available reserve gain.
        /// </summary>
        /// <returns> Whether or not the adjustment had an effect on the adjustments.</returns>
        public bool SetReserveGainToUseAvailableBandReserveGain()
        {
            // Requesting exactly MaxReserveGain never raises the flatten event, because that event
            // needs a request greater than MaxReserveGain.
            return SetReserveGain(MaxReserveGain);
        }

        /// <summary>
        ///  Determines the available and total reserve gain levels of the device.
        /// </summary>
        private void DetermineCurrentAvailableBandAndReserveGain()
        {
            ReserveGainPerMemory = new Dictionary<int, int>();
            AvailableBandReserveGainPerMemory = new Dictionary<int, int>();

            // start with the gain adjustment
            int vcComponent = Convert.ToInt32(Math.Round(_volumeAdjustment.Taper[0] - _volumeAdjustment.Taper[_volumeAdjustment.Position], 0, MidpointRounding.AwayFromZero));
            // then take the minimum from that and from each band

            // roll through each enabled memory
            IEnumerable<IMemory> mems = Instrument
                .GetAllMemories()
                .Where(mem => mem.Enabled);

            foreach (IMemory mem in mems)
            {
                int minBandAdjPositionComponent = int.MaxValue;
                // and each enabled band in that memory
                foreach (Band band in mem.Bands)
                {
                    if (ShouldLowerBandGainsBelow750Hz() && band.BandIndex < 2)
                    {
                        // ignore the bands below 750Hz
                        continue;
                    }

                    if (ShouldIgnoreBandOnOpenEar(band.BandIndex))
                    {
                        continue;
                    }

                    // only consider negative numbers, assumes taper are equal to -2 * position.  
                    if (DoesBandContributeToReserveGainCalculation(band)
                        && minBandAdjPositionComponent > band.Adjustment.Position)
                    {
                        minBandAdjPositionComponent = band.Adjustment.Position;
                    }
                }

                // Example: lowest position 3 and headroom 6 give 3*2+6 = 12 here, and with a
                // vcComponent of 8 the reserve gain entry below is 20.
                AvailableBandReserveGainPerMemory.Add(
                    mem.MemoryIndex,
                    (minBandAdjPositionComponent * dBPerAdjPosition) + MaximumDynamicVolumeControlHeadroom
                    );
                ReserveGainPerMemory.Add(
                    mem.MemoryIndex,
                    (minBandAdjPositionComponent * dBPerAdjPosition) + vcComponent + MaximumDynamicVolumeControlHeadroom
                    );
            }

            AvailableBandReserveGain = int.MaxValue;
            MaxReserveGain = int.MaxValue;
            // Only contributing memories set the totals. If none contributes, both totals stay
            // int.MaxValue.
            foreach (int mem in AvailableBandReserveGainPerMemory.Keys)
            {
                if (DoesMemoryContributeToReserveGainCalculation(mem))
                {
                    if (AvailableBandReserveGainPerMemory[mem] < AvailableBandReserveGain)
                    {
                        AvailableBandReserveGain = AvailableBandReserveGainPerMemory[mem];
                    }

                    if (ReserveGainPerMemory[mem] < MaxReserveGain)
                    {
                        MaxReserveGain = ReserveGainPerMemory[mem];
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether or not a band should be considered to contribute to the reserve gain.
        /// This is based on the fitted target frequency.
        /// </summary>
        /// <param name="band">The given band to compare the target.</param>
        /// <returns> Whether or not the given index should contribute to the reserve gain.</returns>
        private bool DoesBandContributeToReserveGainCalculation(Band band)
        {
            if (Instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Firmware_2))
            {
                // Firmware 2 or later judges a band by its display frequency (4800 Hz or less).
                // Older firmware uses the band's low edge (below 4750 Hz). Any pediatric group
                // counts every band.
                return band.DisplayFrequency <= 4800 ||
                       PediatricGroup != PediatricGroup.NoPediatric;
            }
            return band.LowFrequency < 4750 ||
                   PediatricGroup != PediatricGroup.NoPediatric;
        }

        /// <summary>
        /// Adjusts the volume control based on the reserve gain.
        /// </summary>
        /// <param name="reserveGain"> The given amount to adjust the reserve gain by.</param>
        /// <returns> Whether or not an alteration was made to the VC.</returns>
        private bool AdjustVolumeControlToDesiredReserveGain(int reserveGain)
        {
            // Nothing moves when the request already equals both the static reserve gain and the
            // last known user gain.
            if ( reserveGain == Instrument.InstrumentStaticReserveGain
                && reserveGain == _userVCGain)
                return false;

            // multiply by -1 because tapers are all negative.
            double newVCGain = _volumeAdjustment.Taper[0] - reserveGain;
            // Example: taper[0] = 0 and a reserve gain of 8 give a target VC value of -8, snapped
            // to the nearest taper position.
            int newVCGainPos = _volumeAdjustment.Taper.FindNearestPositionForValue(newVCGain);

            // compute the difference in VC positions
            int diffBeforeAfterVC = Convert.ToInt32(_volumeAdjustment.Taper[_volumeAdjustment.Position]) - Convert.ToInt32(newVCGain);
            int diffBeforeAfterBandShift = (diffBeforeAfterVC / 2);
            //Set the volume control to its new value
            PerformAdjustment(_volumeAdjustment, newVCGainPos);

            // adjust the existing bands (that make up each channel) in this memory to compensate for the
            // VC's new shift
            using (Instrument.GetAdjacentChannelConstraintEnforcer().BeginEnforcementSuppressionScope())
            {
                foreach (Band curBand in Instrument.GetMemory(_memoryIndex).Bands)
                {
                    PerformAdjustment(curBand.Adjustment, curBand.Adjustment.Position - diffBeforeAfterBandShift);
                }
            }

            // This must run before _userVCGain is updated, because it measures the VC change as
            // the new InstrumentReserveGain minus the old _userVCGain. Updating first would make
            // the difference zero and skip the compensation.
            AdjustBandsInOtherMemoriesToCompensateForChangingVCGain();
            // if we got here it means we adjusted positions, so update the user gain.
            _userVCGain = Instrument.InstrumentReserveGain;

            return true;
        }

        /// <summary>
        /// Makes band adjustments to compensate for adjustmentd to the user gain or base volume control setting.
        /// </summary>
        private void AdjustBandsInOtherMemoriesToCompensateForChangingVCGain()
        {
            // retain the Vc's user adjusted change
            int diffVcAfterToBeforeCalc = Convert.ToInt32(Instrument.InstrumentReserveGain - _userVCGain);

            if (diffVcAfterToBeforeCalc == 0)
            {
                return;
            }

            IMemory currentMemory = Instrument.GetMemory(_memoryIndex);
            // When the current memory is linked, no other linked memory is adjusted. Otherwise
            // only the first linked memory reached in star-normal-first order is adjusted, and the
            // flag set below skips the rest.
            bool adjustBandsForOtherMemoriesForLateralizaiton = Instrument.Memories.LinkedMemories.Contains(currentMemory);

            foreach (IMemory mem in Instrument.GetAllMemoriesWithStarNormalFirst())
            {
                //Per BA 1.4.1 Spec, we also need to skip Total Mute Memories
                if (_memoryIndex == mem.MemoryIndex
                    || mem.MemoryEnvironment == MemoryEnvironment.Mute)
                {
                    continue;
                }

                bool isOtherMemoryLinked = Instrument.Memories.LinkedMemories.Contains(mem);

                //(!isOtherMemoryLinked == Side non-dependent) Same logic used in Instrument.CompensateForVolumeControlAdjustment
                //(isOtherMemoryLinked && !adjustBandsForOtherMemoriesForLateralizaiton) Used since Instrument.CompensateForVolumeControlAdjustment only gets called if hearing instrument is linked or lateralized environment.
                bool adjustBandsForThisMemory = !isOtherMemoryLinked || (isOtherMemoryLinked && !adjustBandsForOtherMemoriesForLateralizaiton);

                if (adjustBandsForThisMemory)
                {
                    using (Instrument.GetAdjacentChannelConstraintEnforcer().BeginEnforcementSuppressionScope())
                    {
                        foreach (Band curBand in mem.Bands)
                        {
                            // we want to increase the gain in the band to keep its actual increase (after DVC etc) the same
                            int diffVcBeforeAfter = diffVcAfterToBeforeCalc / dBPerAdjPosition;
                            PerformAdjustment(curBand.Adjustment, curBand.Adjustment.Position - diffVcBeforeAfter);
                        }
                    }
                }

                if (adjustBandsForThisMemory && isOtherMemoryLinked)
                {
                    adjustBandsForOtherMemoriesForLateralizaiton = true;
                }
            }
        }

        /// <summary>
        /// Determines whether or not the low frequency response needs to be adjusted.
        /// The low frequency adjustments make sure that there is enough reserve gain.
        /// </summary>
        /// <returns> Whether or not to restrict the amount of gain that is adjusted. </returns>
        private bool ShouldLowerBandGainsBelow750Hz()
        {
            if (Target != null && Target.FittingRule == FittingFormula.Correlate2_140)
            {
                // -32767 marks a missing threshold. The result is true when the 250 Hz or 500 Hz
                // threshold is present and below 50. The SortedList indexer throws
                // KeyNotFoundException if either frequency is absent.
                if ((((SortedList<int, double>)Target.Audiogram)[250] < 50 && ((SortedList<int, double>)Target.Audiogram)[250] != -32767) ||
                   (((SortedList<int, double>)Target.Audiogram)[500] < 50 && ((SortedList<int, double>)Target.Audiogram)[500] != -32767))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether or not the given index should be ignored.
        /// This will happen on open ear when there is no band below 1000hz.
        /// </summary>
        /// <param name="bandIndex"> The given band index to determine whether or not to ignore.</param>
        /// <returns> Whether or not to ignore the index given.</returns>
        private bool ShouldIgnoreBandOnOpenEar(int bandIndex)
        {
            // On an open-ear model, band 0 is left out of the minimum band position.
            return Instrument.Model.OpenEar && bandIndex == 0;
        }

        /// <summary>
        /// Performs an adjustment to the given position.
        /// </summary>
        /// <param name="adjustment">The adjustment to modify.</param>
        /// <param name="position">The given position to update the adjustment to.</param>
        private void PerformAdjustment(IAdjustment adjustment, int position)
        {
            adjustment.Position = position;
        }

        /// <summary>
        /// Calls the Flatten Response Curve method to alter the adjustments if they are required.
        /// </summary>
        /// <returns>Whether or not any adjustments were made in the call of flatten response.</returns>
        private bool OnFlattenResponseCurveEvent()
        {
            if (FlattenResponseCurveEvent != null)
            {
                FlattenResponseCurveEventArgs e = new FlattenResponseCurveEventArgs(this.Instrument, _memoryIndex);
                this.FlattenResponseCurveEvent(this, e);
                // All subscribers share one args object, so the last value written to Cancel
                // decides. True makes SetReserveGain return without changing anything.
                return e.Cancel;
            }
            return false;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the adjustment transaction and the references held by the synchronizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the adjustment transaction and the references held by the synchronizer.
        /// </summary>
        /// <param name="disposing">Whether the call comes from Dispose rather than the finalizer.</param>
        private void Dispose(bool disposing)
        {
            // Dispose runs once. After it, Instrument is null, so any further use of the
            // synchronizer fails on the null instrument.
            if (!_disposed)
            {
                if (_transaction != null)
                    _transaction.Dispose();
                _volumeAdjustment = null;
                Instrument = null;
                _disposed = true;
            }
        }

        #endregion
    }


    /// <summary>
    /// Event arguments to indicate that reserve gain level is being attempted as greater than that of the 
    /// available reserve gain.
    /// </summary>
    public class FlattenResponseCurveEventArgs : EventArgs
    {
        /// <summary>
        /// Argumnents of the event.
        /// </summary>
        /// <param name="instrument">Instrument being used.</param>
        /// <param name="memory">Memory to check.</param>
        public FlattenResponseCurveEventArgs(IAudiologyInstrument instrument, int memory)
        {
            if (instrument == null)
            {
                throw new ArgumentNullException("instrument");
            }

            Instrument = instrument;
            Memory = memory;
            Cancel = false;
        }

        /// <summary>
        /// The Instrument that is causing the event to fire.
        /// </summary>
        public IAudiologyInstrument Instrument { get; private set; }

        /// <summary>
        /// The Memory that is causing the event to fire.
        /// </summary>
        public int Memory { get; private set; }

        /// <summary>
        /// If set to true, cancels the call to Halt Reserve Gain.
        /// Defaults to false.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
