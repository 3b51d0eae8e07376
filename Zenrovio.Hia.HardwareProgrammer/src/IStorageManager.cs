using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// The parent interface of all Storage Managers
    /// </summary>
    public interface IStorageManager : IDisposable
    {
        /// <summary>
        /// Has to be called before the other members. The ID and channel select which instrument's
        /// storage is used.
        /// </summary>
        void Initialize(String ID, int channel);
        string Label { get; }
        int GetApplicationId();
        string GetFirmwareConfig();
        string GetFirmwareVersion();
        /// <summary>
        /// Copies length bytes from the instrument address into data, starting at destOffset.
        /// targetMemory selects which memory space is read.
        /// </summary>
        void Read(int address, int length, int targetMemory, int destOffset, byte[] data);
        void Write(int address, int length, int targetMemory, int sourceOffset, byte[] data);
        void CopyMemoryBlock(int copyDirection, int memoryBlockID);
        /// <summary>
        /// Called by the REINIT slave command to put storage back into its initial state.
        /// </summary>
        void Reset();
        /// <summary>
        /// Process cmd messages.
        /// </summary>
        /// <param name="commandID">Integer representing the command ID.</param>
        /// <param name="commandParameters">Array of Integers representing any additional parameters accompanying the command ID.</param>
        void ProcessCommand(int commandID, int[] commandParameters);        
    }
}
