/*
 * Maps each memory's environment to a program category parameter and renames every base memory of
 * one instrument from its environment name. Repeated names get a count suffix such as " 2".
 * UpdateMemoryName writes the category for one memory and then renames the whole set.
 * RefreshMemoryNames only renames, and it notifies the instrument only when some name differs.
 * Both share a per-index cache of the last written names and an app setting, read once, that turns
 * all name writes off.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Zenrovio.Hia.Audiology.Instrument.Hydra
{
    public static class MemoryEnvironmentExtensions
    {
        /// <summary>
        /// Folds pairs of environments onto one category: both restaurant environments give
        /// Restaurant and both music environments give Concert. Any environment not listed,
        /// including values added later to the enum, falls through to Default.
        /// </summary>
        public static AppleProgramCategory ToAppleProgramCategory(this MemoryEnvironment environment)
        {
            switch (environment)
            {
                case MemoryEnvironment.RestaurantGroup:
                case MemoryEnvironment.RestaurantOrQuietDownin:
                    return AppleProgramCategory.Restaurant;

                case MemoryEnvironment.Car:
                    return AppleProgramCategory.Car;

                case MemoryEnvironment.MusicOrConcerts:
                case MemoryEnvironment.HearingInMusic:
                    return AppleProgramCategory.Concert;

                case MemoryEnvironment.Television:
                    return AppleProgramCategory.Television;

                case MemoryEnvironment.Outdoors:
                    return AppleProgramCategory.Outdoors;

                default:
                    return AppleProgramCategory.Default;
            }
        }
    }

    public class AppleCategoryLogic : IMemoryEnvironmentNamingService
    {
        #region Member Variables
        /// <summary>
        /// The instrument whose memories this service renames; UpdateMemoryName ignores memories
        /// whose ParentInstrument is a different instrument.
        /// </summary>
        protected readonly HIAInstrument _instrument = null;

        /// <summary>
        /// Stores the memory name for a memory index. Used to determine if the
        /// name has changed between calls to UpdateMemoryNames.
        /// </summary>
        protected readonly Dictionary<int, string> _cachedMemoryNames = new Dictionary<int, string>();

        /// <summary>
        /// Null means the app setting has not been read yet; SkipWritingMemoryNames fills it on
        /// first use and keeps it for the life of this object.
        /// </summary>
        private bool? _skipWritingMemoryNames = null;
        #endregion
        #region Constructors
        public AppleCategoryLogic(HIAInstrument instrument)
        {
            _instrument = instrument;
            _skipWritingMemoryNames = null;
        }
        #endregion

        public void UpdateMemoryName(IMemory memory)
        {
            // Ignores null memories, memories of another instrument, and every call while name
            // writing is turned off; in those cases not even the category parameter is written.
            if (memory == null || memory.ParentInstrument != _instrument || SkipWritingMemoryNames)
            {
                return;
            }

            // The enum value of the mapped category is stored as an int in the base-memory
            // parameter at this memory's index.
            _instrument.SetParamValue(MemoryTypeID.Hearing_BaseMemory, ParamIdentifier.ProgramAppleCategory,
                memory.MemoryIndex, (int)memory.MemoryEnvironment.ToAppleProgramCategory(), false);

            // Names are rebuilt only for base memories, because suffix numbering counts across the
            // whole BaseMemories set.
            if (_instrument.BaseMemories.Contains(memory))
            {
                UpdateMemoryNames(_instrument);
            }

            // Unlike RefreshMemoryNames, this notifies on every accepted call, even when no name
            // changed.
            _instrument.IncrementAvailablePrograms();
            _instrument.FireParameterDataChanged();
        }

        public void RefreshMemoryNames()
        {
            // While SuppressMemoryNameRefresh is set, names are not rebuilt and nothing is
            // notified.
            if (SuppressMemoryNameRefresh)
            {
                return;
            }

            if (UpdateMemoryNames(_instrument))
            {
                _instrument.IncrementAvailablePrograms();
                _instrument.FireParameterDataChanged();
            }
        }

        public bool SuppressMemoryNameRefresh { get; set; }

        #region Protected Methods
        /// <summary>
        /// Walks BaseMemories in order and counts each environment name as it is seen, so the first
        /// memory keeps the bare name and later duplicates get " 2", " 3" and so on. For example,
        /// three memories named "X" become "X", "X 2" and "X 3". A memory whose name lookup fails
        /// is neither renamed nor counted. The |= operator does not short-circuit, so every memory
        /// is written even after a change is found.
        /// </summary>
        protected virtual bool UpdateMemoryNames(HIAInstrument instrument)
        {
            Dictionary<string, int> nameIndexDict = new Dictionary<string, int>();
            bool nameChanged = false;

            foreach (IMemory memory in instrument.BaseMemories)
            {
                string environmentName;
                if (TryGetEnvironmentName(instrument, memory.MemoryIndex, memory.MemoryEnvironment, out environmentName))
                {
                    if (!nameIndexDict.ContainsKey(environmentName))
                    {
                        nameIndexDict[environmentName] = 0;
                    }
                    ++nameIndexDict[environmentName];

                    nameChanged |= SetMemoryName(instrument, memory.MemoryIndex, environmentName,
                                                 GetMemorySuffix(nameIndexDict[environmentName]));
                }

            }

            return nameChanged;
        }

        /// <summary>
        /// Reads the stored name, writes the new name plus suffix, and reads it back for the
        /// comparison. It reports a change when the name read back differs from the old one. It
        /// also reports one when the old name no longer matches the last name this object cached
        /// for the index, which catches edits made elsewhere. On the first write to an index only
        /// the old and new names are compared. Returns false without writing while writing is
        /// turned off.
        /// </summary>
        protected bool SetMemoryName(HIAInstrument instrument, int memoryIndex, string environmentName, string suffix)
        {
            if (SkipWritingMemoryNames)
            {
                return false;
            }
            string oldMemoryName = instrument.GetParamStringValue(MemoryTypeID.Hearing_BaseMemory,
                NameParameter(memoryIndex));
            instrument.SetParamStringValue(MemoryTypeID.Hearing_BaseMemory, NameParameter(memoryIndex),
                environmentName, suffix);
            string newMemoryName = instrument.GetParamStringValue(MemoryTypeID.Hearing_BaseMemory,
                NameParameter(memoryIndex));

            string cachedName;
            bool changed = _cachedMemoryNames.TryGetValue(memoryIndex, out cachedName) && 
                            !string.Equals(oldMemoryName, cachedName, StringComparison.Ordinal);

            // The cache holds the name read back, not the requested text, so the next comparison
            // matches what the instrument actually stores.
            _cachedMemoryNames[memoryIndex] = newMemoryName;
            return changed || !string.Equals(oldMemoryName, newMemoryName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns false, with an empty name, only for Telecoil or TwinMic memories that have no
        /// matching memory at the same index on the other-side instrument.
        /// </summary>
        protected virtual bool TryGetEnvironmentName(HIAInstrument instrument, int memoryIndex,
                                                     MemoryEnvironment memoryEnvironment,
                                                     out string environmentName)
        {
            MemoryEnvironmentType envType = memoryEnvironment.GetMemoryEnvironmentType();
            // Telecoil and TwinMic memories take the name of the other side's environment at the
            // same index, not their own.
            if (envType == MemoryEnvironmentType.Telecoil || envType == MemoryEnvironmentType.TwinMic)
            {
                var otherInstrument = instrument.GetOtherSideInstrument();
                var otherMemory = otherInstrument?.GetMemory(memoryIndex);
                if (otherMemory != null)
                {
                    environmentName = Naming.GetEnvironmentName(
                        otherMemory.MemoryEnvironment, string.Empty, null);

                    return true;
                }

                environmentName = string.Empty;
                return false;
            }

            // QuietCalm gets one of two translated strings when the target audience is "VA". The
            // choice depends on whether the instrument supports TransparentData.
            if (memoryEnvironment == MemoryEnvironment.QuietCalm && AudiologyTranslator.TargetAudience() == "VA")
            {
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TransparentData))
                {
                    environmentName = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MR_HyveCalm_VA);
                }
                else
                {
                    environmentName = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MR_HyveQuiet_VA);
                }

                return true;
            }

            environmentName = Naming.GetEnvironmentName(memoryEnvironment, string.Empty, null);
            return true;
        }

        /// <summary>
        /// A count of 1 or less gives an empty string. A count of 3 gives " 3", formatted with the
        /// invariant culture so the digits do not change with locale.
        /// </summary>
        protected string GetMemorySuffix(int environmentCount)
        {
            if (environmentCount <= 1)
            {
                return string.Empty;
            }
            return string.Format(CultureInfo.InvariantCulture, " {0}", environmentCount);
        }

        /// <summary>
        /// Only indices 0 to 5 have a name parameter. Any other index throws, and through
        /// SetMemoryName that also makes UpdateMemoryNames throw, unless name writing is turned
        /// off.
        /// </summary>
        protected ParamIdentifier NameParameter(int memoryIndex)
        {
            switch (memoryIndex)
            {
                case 0:
                    return ParamIdentifier.ProgMemName1;
                case 1:
                    return ParamIdentifier.ProgMemName2;
                case 2:
                    return ParamIdentifier.ProgMemName3;
                case 3:
                    return ParamIdentifier.ProgMemName4;
                case 4:
                    return ParamIdentifier.ProgMemName5;
                case 5:
                    return ParamIdentifier.ProgMemName6;
                default:
                    throw new NotImplementedException("Unexpected memory index when finding memory name parameter.");
            }
        }
        #endregion
        #region Private Properties
        /// <summary>
        /// Reads the DoNotUpdateMobileMemoryNames app setting once; a missing value counts as
        /// false.
        /// </summary>
        private bool SkipWritingMemoryNames
        {
            get
            {
                if (!_skipWritingMemoryNames.HasValue)
                {
                    _skipWritingMemoryNames = SDKAppSettings.GetAppSettingBool("DoNotUpdateMobileMemoryNames") ?? false;
                }
                return _skipWritingMemoryNames.Value;
            }
        }
        #endregion
    }
}
