/*
 * Decides whether a memory indicator is available and enabled, and which wave file key it plays,
 * based on the kind of memory it currently points at. The memory index and the TruLink/StreamBoost
 * flag come from the Frequency adjustment. The memory's environment, read through the parent
 * instrument, selects telephone or memory-change behaviour.
 * CalculateAvailableStateAndEnabledPosition runs one of three calculations and then always syncs
 * dependent indicators. WaveFileKey chooses between voice, telephone and memory-change keys.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public abstract class InformativeMemoryIndicatorBase : MemoryIndicatorBase
    {
        public InformativeMemoryIndicatorBase(IndicatorID id, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(id, enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Zero-based memory index. Frequency must be an InformativeMemoryIndicatorFrequencyBase,
        /// otherwise the cast throws InvalidCastException.
        /// </summary>
        protected int CurrentMemIndex
        {
            get { return ((InformativeMemoryIndicatorFrequencyBase)Frequency).MemoryIndex; }
        }

        public bool IsTrulinkOrStreamBoostMemory
        {
            get { return ((InformativeMemoryIndicatorFrequencyBase)Frequency).IsTrulinkOrStreamBoostMemory; }
        }

        /// <summary>
        /// False when there is no Frequency adjustment. Otherwise it follows the current
        /// presentation type of Frequency, which must implement IPresentationAdjustment.
        /// </summary>
        public override bool IsVoice
        {
            get { return Frequency != null && ((IPresentationAdjustment)this.Frequency).CurrentPresentationType.IsVoice(); }
        }

        /// <summary>
        /// Telephone when the memory at the current index has an environment with a telephone
        /// indicator, otherwise MemoryChange. The value is recomputed on every read.
        /// </summary>
        public MemoryIndicatorType MemoryIndicatorType
        {
            get
            {
                MemoryEnvironment environment = m_parentInstrument.GetMemory(CurrentMemIndex).MemoryEnvironment;
                if (environment.IsEnvironmentWithTelephoneIndicator())
                {
                    return MemoryIndicatorType.Telephone;
                }
                else
                {
                    return MemoryIndicatorType.MemoryChange;
                }
            }
        }

        /// <summary>
        /// Order matters: a telephone environment wins even for a TruLink or StreamBoost memory,
        /// and dependent indicators are synced after whichever branch ran.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            if (this.MemoryIndicatorType.Equals(MemoryIndicatorType.Telephone))
            {
                base.CalculateIndicatorTelephone(setEnabledPositionAlso, pediatricGroup);
            }
            else if (this.IsTrulinkOrStreamBoostMemory)
            {
                this.CalculateIndicatorTruLinkStreamBoostMemories(setEnabledPositionAlso, pediatricGroup);
            }
            else
            {
                CalculateIndicatorMemChange(setEnabledPositionAlso, pediatricGroup);
            }
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        protected void CalculateIndicatorMemChange(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            bool availability = false;

            // A memory carrying the UvcvDoesNotWork alert is never available, whatever the intent
            // to enable it.
            if (!m_parentInstrument.GetMemory(this.CurrentMemIndex).MemoryHasAlert(MemoryAlert.UvcvDoesNotWork))
            {
                availability = this.IsThereIntenttoEnableMemoryIndicator();
            }

            if (availability)
            {
                SetIsIndicatorAvailableProperty(true);

                if (setEnabledPositionAlso)
                {
                    // Only PediatricGroup.None or Both give position 1. For example, an available
                    // memory with group None is switched on, while any other group leaves it
                    // available but off.
                    Enable.Position = pediatricGroup == PediatricGroup.None || pediatricGroup == PediatricGroup.Both ? 1 : 0;
                }
            }
            else
            {
                if (setEnabledPositionAlso)
                {
                    Enable.Position = 0;
                }

                SetIsIndicatorAvailableProperty(false);
            }
        }

        private void CalculateIndicatorTruLinkStreamBoostMemories(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            bool methodAvailable = false;

            // Availability here depends only on whether the ChangeControlMethod indicator reports
            // a way to change memories. A null entry leaves the indicator unavailable.
            MemoryIndicatorBase changeControlMethod = (MemoryIndicatorBase)m_parentInstrument.IndicatorMgr.Indicators[IndicatorID.ChangeControlMethod];
            if (changeControlMethod != null)
            {
                methodAvailable = changeControlMethod.IsThereAMethodToChangeMemories;
            }

            if (setEnabledPositionAlso)
            {
                // Unlike the memory-change case, Both gives 0: only PediatricGroup.None with an
                // available method switches it on.
                int enablePosition = methodAvailable && pediatricGroup == PediatricGroup.None ? 1 : 0;
                Enable.Position = enablePosition;
            }

            SetIsIndicatorAvailableProperty(methodAvailable);
        }

        public override string WaveFileKey
        {
            get
            {
                string result;
                // Voice keys combine the voice set with the Frequency's English phrase and are not
                // passed through SanitizeWaveKeyString.
                if (this.IsVoice)
                {
                    String phrase = ((InformativeMemoryIndicatorFrequencyBase)this.Frequency).EnglishVoicePhrase;
                    result = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_v2", this.VoiceSetEnglishDescription, phrase);
                }
                else if (this.MemoryIndicatorType.IsIndicatorTypeTelephone())
                {
                    // Returned at once, without sanitizing.
                    string telephoneResult = "Telephone_Warble_v2";
                    return telephoneResult;
                }
                else
                {
                    // The memory number is one-based. Index 2 gives MemoryChangeTo3, so the key
                    // becomes MemoryChangeTo3_PureTone_<WaveFileString>_v2. Index 5 gives
                    // MemoryChangeTo6_Warble_v2.
                    string memoryChangeFile = string.Format(CultureInfo.InvariantCulture, "MemoryChangeTo{0}", this.CurrentMemIndex + 1);
                    if (this.MemoryIndicatorType.Equals(MemoryIndicatorType.MemoryChange) && this.CurrentMemIndex < 4)
                    {
                        result = string.Format(CultureInfo.InvariantCulture, "{0}_PureTone_{1}_v2", memoryChangeFile, WaveFileString);
                    }
                    else
                    {
                        result = string.Format(CultureInfo.InvariantCulture, "{0}_Warble_v2", memoryChangeFile);
                    }

                    result = base.SanitizeWaveKeyString(result);
                }
                return result;
            }
        }
    }
}
