/*
 * Tracks which accessories are paired in an instrument's five streaming slots and ten remote slots
 * by reading firmware parameters, caching the results and raising events when a slot changes.
 * Streaming slot i comes from channel 0 of FCC_ACCESSORY_TYPE in special table block i, and remote
 * slot i from channel i of FCC_REMOTE_ACCESSORY_TYPE in eFCRem1. Both caches are filled lazily by
 * private properties that also log what was read. The Check methods compare a fresh read with the
 * cache: the "new paired" ones replace the cache and notify, while the "replaced" ones only
 * report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday
{
    public class PigAccessoryPairingManager : IAccessoryPairingManager
    {
        private readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(PigAccessoryPairingManager));

        /// <summary>
        /// Raw parameter codes for streaming and remote slots. The two mapping methods below turn
        /// them into enum values, and any unlisted code becomes None.
        /// </summary>
        private const int UnpairedParameterValueCh1 = 255;
        private const int MfaPairedParameterValueCh0 = 2;
        private const int MiniRemoteMicPairedParameterValueCh0 = 3;
        private const int TvsPairedParameterValueCh0 = 1;
        private const int RemoteControlParameterValue = 1;
        private const int RemoteControlUnpairedParameterValue = 255;
        private const int NuancePairedParameterValue = 4;

        /// <summary>
        /// Caches of the last read or assigned pairing state, one entry per slot. Null means not
        /// yet read, and the next access through the matching property fills the cache.
        /// </summary>
        private StreamingAccessory[] _slotPairingInfo;
        private BluetoothRemoteAccessory[] _remoteSlotPairingInfo;
        private readonly HIAInstrument _hiaInstrument;

        public PigAccessoryPairingManager(IAudiologyInstrument inst)
        {
            if (inst == null)
            {
                throw new ArgumentNullException(nameof(inst), "Attempted to create an accessory manager with a null instrument");
            }

            // The cast throws InvalidCastException when the instrument is not an HIAInstrument.
            // The fetch and unpair methods further cast it to EngineeringInstrument.
            _hiaInstrument = (HIAInstrument)inst;
        }

        public event EventHandler<PairingStatusChangedEventArgs> StreamingAccessoryPairingStatusChanged;
        public event EventHandler<PairingStatusChangedEventArgs> RemotePairingStatusChanged;

        /// <summary>
        /// Must stay in step with GetMemoryBlock, which knows only indices 0 to 4; a larger count
        /// would make every streaming fetch throw.
        /// </summary>
        public int SlotCount => 5;
        /// <summary>
        /// All remote slots live in one memory block with one channel per slot, so this count is
        /// also the range of channels probed.
        /// </summary>
        public int RemoteSlotCount => 10;

        public bool IsNuanceTableMicSupported => _hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic);
        public bool IsMiniRemoteMicSupported => _hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MiniRemoteMic);

        public StreamingAccessory[] FetchStreamingAccessoryPairingData()
        {
            var accessoryData = new StreamingAccessory[SlotCount];
            for (var i = 0; i < SlotCount; i++)
            {
                var block = GetMemoryBlock(i);
                // Reads channel 0 of the block's accessory type and maps it. For example, a raw 2
                // becomes MultiFunctionAccessory and 255 becomes Unknown.
                var parameterValue = _hiaInstrument.GetParamValue(block, FCCoreParameterInfo.FCC_ACCESSORY_TYPE, 0);
                accessoryData[i] = GetStreamingAccessoryFromParameterValue((int)parameterValue);
            }

            return accessoryData;
        }

        public BluetoothRemoteAccessory[] FetchRemoteControlPairingData()
        {
            var remoteData = new BluetoothRemoteAccessory[RemoteSlotCount];
            // The channel existence check needs the engineering view, and this cast throws if the
            // instrument is not an EngineeringInstrument.
            var hiaInstrument = (EngineeringInstrument)_hiaInstrument;
            for (var i = 0; i < RemoteSlotCount; i++)
            {
                if (!hiaInstrument.FirmwareData.ParamExists(MemoryTypeID.eFCRem1, FCCoreParameterInfo.FCC_REMOTE_ACCESSORY_TYPE, i))
                {
                    // A missing channel is read as an empty slot, so the array is always complete.
                    remoteData[i] = BluetoothRemoteAccessory.None;
                    continue;
                }

                var parameterValue = _hiaInstrument.GetParamValue(MemoryTypeID.eFCRem1, FCCoreParameterInfo.FCC_REMOTE_ACCESSORY_TYPE, i);
                // Only a raw 1 maps to RemoteControl; every other value becomes None.
                remoteData[i] = GetRemoteAccessoryFromParameterValue((int)parameterValue);
            }

            return remoteData;
        }

        public void LoadSimulatedData()
        {
            // Assigning through the setters fills both caches, so the lazy getters never read the
            // instrument afterwards and no pairing log is written.
            SlotPairingInfo = new StreamingAccessory[SlotCount];
            SlotPairingInfo[0] = StreamingAccessory.MultiFunctionAccessory;
            SlotPairingInfo[1] = StreamingAccessory.TVStreamer;
            // Slots 2 and 3 are set only for supported features. Otherwise they keep the enum's
            // default value, as do remote slots 1 to 9.
            if (IsMiniRemoteMicSupported)
            {
                SlotPairingInfo[2] = StreamingAccessory.MiniRemoteMic;
            }

            if (IsNuanceTableMicSupported)
            {
                SlotPairingInfo[3] = StreamingAccessory.NuanceTableMic;
            }

            RemoteSlotPairingInfo = new BluetoothRemoteAccessory[RemoteSlotCount];
            RemoteSlotPairingInfo[0] = BluetoothRemoteAccessory.RemoteControl;
        }

        public StreamingAccessory GetPairedAccessoryForSlot(int slotIndex)
        {
            if (SlotPairingInfo == null)
            {
                return StreamingAccessory.Unknown;
            }
            // Reading SlotPairingInfo may trigger a first fetch and log. An index outside 0 to 4
            // throws IndexOutOfRangeException.
            return SlotPairingInfo[slotIndex];
        }

        public BluetoothRemoteAccessory GetPairedRemoteForSlot(int slotIndex)
        {
            if (RemoteSlotPairingInfo == null)
            {
                return BluetoothRemoteAccessory.None;
            }
            // Indices run 0 to 9, and reading the property loads the remote cache on first use.
            return RemoteSlotPairingInfo[slotIndex];
        }

        public void ClearSlotPairingInfoData()
        {
            // Only the streaming cache is dropped. The next access re-reads all five blocks and
            // logs again, while the remote cache is kept.
            if (_slotPairingInfo != null)
            {
                _slotPairingInfo = null;
            }
        }

        private StreamingAccessory[] SlotPairingInfo
        {
            get
            {
                if (_slotPairingInfo == null)
                {
                    _slotPairingInfo = FetchStreamingAccessoryPairingData();
                    // Example: a read of MultiFunctionAccessory followed by four Unknown logs the
                    // header plus a line for slot 0, while all Unknown logs "None". Slots holding
                    // None are still listed, since only Unknown is skipped.
                    var logMessage = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Read up the following accessories on the {0} side: ", _hiaInstrument.Side));
                    if (_slotPairingInfo.All(x => x == StreamingAccessory.Unknown))
                    {
                        logMessage.Append("None");
                    }

                    for (var i = 0; i < _slotPairingInfo.Length; i++)
                    {
                        if (_slotPairingInfo[i] != StreamingAccessory.Unknown)
                        {
                            logMessage.Append(string.Format(CultureInfo.InvariantCulture, "\n\tSlot {0}: {1}", i, _slotPairingInfo[i].ToString()));
                        }
                    }

                    _log.Info(logMessage);
                }

                return _slotPairingInfo;
            }
            set
            {
                // Replaces the cache as given, without logging; assigning null makes the next get
                // fetch again.
                _slotPairingInfo = value;
            }
        }

        private BluetoothRemoteAccessory[] RemoteSlotPairingInfo
        {
            get
            {
                if (_remoteSlotPairingInfo == null)
                {
                    _remoteSlotPairingInfo = FetchRemoteControlPairingData();
                    var logMessage = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Read up the following remotes on the {0} side: ", _hiaInstrument.Side));
                    // "None" is logged when no slot holds RemoteControl, and only RemoteControl
                    // slots are listed.
                    if (!_remoteSlotPairingInfo.Any(x => x == BluetoothRemoteAccessory.RemoteControl))
                    {
                        logMessage.Append("None");
                    }

                    for (var i = 0; i < _remoteSlotPairingInfo.Length; i++)
                    {
                        if (_remoteSlotPairingInfo[i] == BluetoothRemoteAccessory.RemoteControl)
                        {
                            logMessage.Append(string.Format(CultureInfo.InvariantCulture, "\n\tSlot {0}: {1}", i, _remoteSlotPairingInfo[i].ToString()));
                        }
                    }

                    _log.Info(logMessage);
                }

                return _remoteSlotPairingInfo;
            }
            set
            {
                _remoteSlotPairingInfo = value;
            }
        }

        /// <summary>
        /// These lookups load the matching cache on first use and then answer from it, not from a
        /// fresh read.
        /// </summary>
        public bool IsRemoteControlPaired => RemoteSlotPairingInfo.Contains(BluetoothRemoteAccessory.RemoteControl);
        public bool IsAccessoryPaired(StreamingAccessory accessoryType) => SlotPairingInfo.Contains(accessoryType);
        public bool IsNuanceTableMicPaired => SlotPairingInfo.Contains(StreamingAccessory.NuanceTableMic);

        public void UnpairSlot(int slotIndex)
        {
            // Empty slots are left alone, so they get no memory write, log or event.
            if (SlotPairingInfo[slotIndex] == StreamingAccessory.Unknown)
            {
                return;
            }

            var memoryToUnpair = GetMemoryBlock(slotIndex);
            var engineeringInstrument = (EngineeringInstrument)_hiaInstrument;
            // Each parameter definition of the slot's block is written back to its Default value
            // in ParamValues, on that definition's own channel.
            var paramDefinitions = engineeringInstrument.FirmwareData.GetParameterCollection(memoryToUnpair).ParameterDefinitionList;
            foreach (var paramDefinition in paramDefinitions)
            {
                engineeringInstrument.ParamValues.SetParamValue(memoryToUnpair, paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel, paramDefinition.Default);
            }

            // Logged before the cache entry is cleared, so the message names the accessory being
            // removed.
            _log.Info(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Deleting {0} on {1} side from slot {2}", SlotPairingInfo[slotIndex].ToString(), _hiaInstrument.Side, slotIndex));
            // The cache is updated before notifying because OnPairingStatusChanged reads the
            // slot's value from it.
            SlotPairingInfo[slotIndex] = StreamingAccessory.Unknown;
            OnPairingStatusChanged(slotIndex, false);
        }

        public bool CheckIfNewStreamingAccessoryPaired()
        {
            // If the cache is empty, the property access on the next line fills it with a second
            // read just after this one, so the comparison is then between two back-to-back reads.
            var currentlyPairedAccessories = FetchStreamingAccessoryPairingData();
            // Only the first differing slot is reported. For example, old MFA, Unknown, … against
            // new MFA, TVStreamer, … gives 1, yet the whole fresh array replaces the cache.
            var slotIndex = GetIndexOfUpdatedAccessorySlot(SlotPairingInfo, currentlyPairedAccessories, false);
            var didPairingStatusChange = slotIndex != -1;

            if (didPairingStatusChange)
            {
                // The cache is swapped before notifying, so the event and the log see the new
                // value at slotIndex.
                SlotPairingInfo = currentlyPairedAccessories;
                OnPairingStatusChanged(slotIndex, false);
            }

            return didPairingStatusChange;
        }

        public bool CheckIfNewRemoteControlPaired()
        {
            var currentlyPairedRemotes = FetchRemoteControlPairingData();
            // Same comparison over the ten remote slots; a change goes to
            // RemotePairingStatusChanged.
            var slotIndex = GetIndexOfUpdatedRemoteControlSlot(RemoteSlotPairingInfo, currentlyPairedRemotes, false);
            var didPairingStatusChange = slotIndex != -1;

            if (didPairingStatusChange)
            {
                RemoteSlotPairingInfo = currentlyPairedRemotes;
                OnPairingStatusChanged(slotIndex, true);
            }

            return didPairingStatusChange;
        }

        public bool CheckIfStreamingAccessoryWasReplaced()
        {
            var currentlyPairedAccessories = FetchStreamingAccessoryPairingData();
            // Neither the cache nor any event is touched. The true flag also makes the result true
            // when every current slot is non-Unknown, so five filled, unchanged slots count as
            // replaced.
            var slotIndex = GetIndexOfUpdatedAccessorySlot(SlotPairingInfo, currentlyPairedAccessories, true);
            var wasAccessoryReplaced = slotIndex != -1;

            return wasAccessoryReplaced;
        }

        public bool CheckIfRemoteControlWasReplaced()
        {
            var currentlyPairedRemotes = FetchRemoteControlPairingData();
            // The cache stays as it was. With the replacement flag, any slot currently holding
            // RemoteControl also makes this true, even when nothing changed.
            var slotIndex = GetIndexOfUpdatedRemoteControlSlot(RemoteSlotPairingInfo, currentlyPairedRemotes, true);
            var wasRemoteControlReplaced = slotIndex != -1;

            return wasRemoteControlReplaced;
        }

        private void OnPairingStatusChanged(int slotIndex, bool wasRemoteControlStatusChanged)
        {
            // Parameter-data listeners are notified before the slot event, and the log line comes
            // last.
            _hiaInstrument.FireParameterDataChanged();
            var text = "";

            if (wasRemoteControlStatusChanged)
            {
                // The flag picks which cache and event apply, so it must match the list that
                // slotIndex refers to.
                text = RemoteSlotPairingInfo[slotIndex].ToString();
                RemotePairingStatusChanged?.Invoke(this, new PairingStatusChangedEventArgs(slotIndex, _hiaInstrument.Side));
            }
            else
            {
                text = SlotPairingInfo[slotIndex].ToString();
                StreamingAccessoryPairingStatusChanged?.Invoke(this, new PairingStatusChangedEventArgs(slotIndex, _hiaInstrument.Side));
            }

            _log.Info(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Found new {0} on {1} side in slot {2}", text, _hiaInstrument.Side, slotIndex));
        }

        /// <summary>
        /// Maps a streaming slot index to its pairing memory block. Anything outside 0 to 4 throws
        /// a plain Exception, which stops FetchStreamingAccessoryPairingData and UnpairSlot.
        /// </summary>
        private static MemoryTypeID GetMemoryBlock(int slotIndex)
        {
            switch (slotIndex)
            {
                case 0:
                    return MemoryTypeID.eSpecialTable0;
                case 1:
                    return MemoryTypeID.eSpecialTable1;
                case 2:
                    return MemoryTypeID.eSpecialTable2;
                case 3:
                    return MemoryTypeID.eSpecialTable3;
                case 4:
                    return MemoryTypeID.eSpecialTable4;
                default:
                    throw new Exception($"Could not find accessory pairing memory block at index {slotIndex}");
            }
        }

        /// <summary>
        /// Codes 1 to 4 map to the four accessory kinds, 255 to Unknown (treated as empty
        /// elsewhere) and anything else to None, so Unknown and None stay distinct.
        /// </summary>
        private static StreamingAccessory GetStreamingAccessoryFromParameterValue(int parameterValue)
        {
            switch (parameterValue)
            {
                case MfaPairedParameterValueCh0:
                    return StreamingAccessory.MultiFunctionAccessory;
                case TvsPairedParameterValueCh0:
                    return StreamingAccessory.TVStreamer;
                case MiniRemoteMicPairedParameterValueCh0:
                    return StreamingAccessory.MiniRemoteMic;
                case NuancePairedParameterValue:
                    return StreamingAccessory.NuanceTableMic;
                case UnpairedParameterValueCh1:
                    return StreamingAccessory.Unknown;
                default:
                    return StreamingAccessory.None;
            }
        }

        /// <summary>
        /// The unpaired code and any unlisted code both give None, so the two cannot be told apart
        /// after mapping.
        /// </summary>
        private static BluetoothRemoteAccessory GetRemoteAccessoryFromParameterValue(int parameterValue)
        {
            switch (parameterValue)
            {
                case RemoteControlParameterValue:
                    return BluetoothRemoteAccessory.RemoteControl;
                case RemoteControlUnpairedParameterValue:
                    return BluetoothRemoteAccessory.None;
                default:
                    return BluetoothRemoteAccessory.None;
            }
        }

        /// <summary>
        /// Returns the first index where the lists differ, or -1. It loops over the previous list's
        /// count and indexes the current list, so a shorter current list would throw; both are
        /// SlotCount long here. With the replacement flag and no difference, a full set of slots
        /// returns 0 as a marker rather than a changed index.
        /// </summary>
        private static int GetIndexOfUpdatedAccessorySlot(IList<StreamingAccessory> previouslyPairedAccessories,
            IList<StreamingAccessory> currentlyPairedAccessories, bool shouldCheckForReplacement)
        {
            for (var i = 0; i < previouslyPairedAccessories.Count; i++)
            {
                if (!previouslyPairedAccessories[i].Equals(currentlyPairedAccessories[i]))
                {
                    return i;
                }
            }

            if (shouldCheckForReplacement)
            {
                var areAllSlotsUsed = currentlyPairedAccessories.All(x => x != StreamingAccessory.Unknown);
                if (areAllSlotsUsed)
                {
                    return 0;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same scan as the streaming version. With the replacement flag and no difference, it
        /// returns the first slot holding RemoteControl; for example, None, RemoteControl, None, …
        /// gives 1.
        /// </summary>
        private static int GetIndexOfUpdatedRemoteControlSlot(IList<BluetoothRemoteAccessory> previouslyPairedRemotes,
            IList<BluetoothRemoteAccessory> currentlyPairedRemotes, bool shouldCheckForReplacement)
        {
            for (var i = 0; i < previouslyPairedRemotes.Count; i++)
            {
                if (!previouslyPairedRemotes[i].Equals(currentlyPairedRemotes[i]))
                {
                    return i;
                }
            }

            if (shouldCheckForReplacement)
            {
                for (var i = 0; i < previouslyPairedRemotes.Count; i++)
                {
                    if (currentlyPairedRemotes[i] == BluetoothRemoteAccessory.RemoteControl)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
    }
}
