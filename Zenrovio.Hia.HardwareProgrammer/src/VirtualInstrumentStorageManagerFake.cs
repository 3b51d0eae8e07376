/*
 * Implements IStorageManager with fixed identity values and no real storage. The constructor fills
 * in the application ID, firmware config, firmware version and label, and the getters return them
 * unchanged. Read fills the requested range of the caller's buffer with zeros, while Write,
 * CopyMemoryBlock, Reset, Initialize, Dispose and ProcessCommand change nothing.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentStorageManagerFake : IStorageManager
    {
        private int _appID = Int32.MinValue;

        private String _firmwareVersion = String.Empty;

        private String _firmwareConfig = String.Empty;

        private String _label = String.Empty;

        public VirtualInstrumentStorageManagerFake()
        {
            // These values replace the field initialisers, so GetApplicationId returns 52 rather
            // than Int32.MinValue.
            _appID = 52;
            _firmwareConfig = "10.1.1.0.0";
            _firmwareVersion = "6.0.1.3";
            _label = "6.0.1.3";
        }

        public void Initialize(string ID, int Channel)
        {
            // Do nada.
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Do nada
        }

        #endregion
        #region IStorageManager Members

        public int GetApplicationId()
        {
            return _appID;
        }

        public String Label
        {
            get
            {
                return _label;
            }
        }

        public String GetFirmwareConfig()
        {
            return _firmwareConfig;
        }

        public String GetFirmwareVersion()
        {
            return _firmwareVersion;
        }

        public void Read(int address, int length, int targetMemory, int destOffset, byte[] data)
        {
            byte[] readStuff = new byte[length];
            // A zero-filled array of length bytes is copied into data at destOffset; address and
            // targetMemory are ignored. If destOffset plus length runs past the end of data,
            // Array.Copy throws ArgumentException, and a negative length throws when the array is
            // created.
            Array.Copy(readStuff, 0, data, destOffset, length);
        }

        public void Write(int address, int length, int targetMemory, int sourceOffset, byte[] data)
        {
            // Do nada
        }

        public void CopyMemoryBlock(int copyDirection, int memoryBlockID)
        {
            // Do nada
        }

        #endregion

        #region IStorageManager Members

        public void Reset()
        {
            //Do nothing
        }

        #endregion

        #region IStorageManager Members


        public void ProcessCommand(int commandID, int[] commandParameters)
        {
            // A null parameter array is accepted, and the loop body is empty, so no command has
            // any effect.
            if (commandParameters != null)
            {
                for (int i = 0; i < commandParameters.Length; i++)
                {
                    // Do nothing.
                }
            }
        }

        #endregion
    }
}
