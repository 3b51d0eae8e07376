using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Tracks the accessories and remotes paired with an instrument, by slot. Slot indexes are
    /// expected to fall within SlotCount or RemoteSlotCount.
    /// </summary>
    public interface IAccessoryPairingManager
    {
        bool IsRemoteControlPaired { get; }
        bool IsNuanceTableMicPaired { get; }
        int SlotCount { get; }
        int RemoteSlotCount { get; }
        bool IsNuanceTableMicSupported { get; }
        bool IsMiniRemoteMicSupported { get; }
        void LoadSimulatedData();
        event EventHandler<PairingStatusChangedEventArgs> StreamingAccessoryPairingStatusChanged;
        event EventHandler<PairingStatusChangedEventArgs> RemotePairingStatusChanged;
        /// <summary>
        /// The slot index is bounded by SlotCount; remote slots use RemoteSlotCount instead.
        /// </summary>
        StreamingAccessory GetPairedAccessoryForSlot(int slotIndex);
        BluetoothRemoteAccessory GetPairedRemoteForSlot(int slotIndex);
        /// <summary>
        /// Clears the stored pairing information for every slot, unlike UnpairSlot, which clears
        /// one.
        /// </summary>
        void ClearSlotPairingInfoData();
        bool IsAccessoryPaired(StreamingAccessory accessoryType);
        void UnpairSlot(int slotIndex);
        /// <summary>
        /// Dynamically parses the paired streaming accessories MDA and compares it against the data that was previously attached to programmer memory.
        /// If the serial format of this data is different, that means that a new streaming accessory has been paired.
        /// </summary>
        /// <returns> True if a new streaming accessory has been paired, false otherwise.</returns>
        bool CheckIfNewStreamingAccessoryPaired();
        /// <summary>
        /// Dynamically parses the paired remote control MDA and compares it against the data that was previously attached to programmer memory.
        /// If the serial format of this data is different, that means that a new remote control has been paired.
        /// </summary>
        /// <returns> True if a new remote has been paired, false otherwise.</returns>
        bool CheckIfNewRemoteControlPaired();
        /// <summary>
        /// Dynamically parses the paired remote control MDA and compares it against the data that was previously attached to programmer memory.
        /// If the serial format of this data is different, that means that a new remote control has been paired.
        /// </summary>
        /// <returns> True if a new remote has been paired, false otherwise.</returns>
        bool CheckIfRemoteControlWasReplaced();
        /// <summary>
        /// Dynamically parses the paired streaming accessories MDA and compares it against the data that was previously attached to programmer memory.
        /// If the serial format of this data is different, that means that a new streaming accessory has been paired.
        /// </summary>
        /// <returns> True if a new streaming accessory has been paired, false otherwise.</returns>
        bool CheckIfStreamingAccessoryWasReplaced();
    }
}
