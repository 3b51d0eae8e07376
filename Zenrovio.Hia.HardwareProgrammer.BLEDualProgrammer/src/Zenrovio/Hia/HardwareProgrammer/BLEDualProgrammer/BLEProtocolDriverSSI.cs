namespace Zenrovio.Hia.HardwareProgrammer.BLEDualProgrammer
{
    using System;
    using System.Linq;
    using BLEInterfaces;
    using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;

    public class BLEProtocolDriverSSI : IProtocolDriver, IBluetoothGattAccess
    {
        /// <summary>
        /// 0x276 is 630 bytes.
        /// </summary>
        public const UInt32 DEFAULT_MAX_MSG_LENGTH = 0x276;

        private Func<ulong, int> identifyAidStrategy;

        private Func<BLEAidConnection> activeAidConnectionAccessor;

        private BLECharacteristicPair ssiCharacteristics;

        /// <summary>
        /// Creates the SSI protocol driver on top of the active BLE aid connection.
        /// </summary>
        /// <param name="activeAidConnectionAccessor">Returns the currently active aid connection.</param>
        /// <param name="identifyAidStrategy">Identifies the aid on a programmer channel.</param>
        /// <param name="SSIcharacteristics">Characteristics used by the SSI channel.</param>
        internal BLEProtocolDriverSSI(Func<BLEAidConnection> activeAidConnectionAccessor, Func<UInt64, Int32> identifyAidStrategy, BLECharacteristicPair SSIcharacteristics)
        {
            this.identifyAidStrategy = identifyAidStrategy;
            this.activeAidConnectionAccessor = activeAidConnectionAccessor;
            this.ssiCharacteristics = SSIcharacteristics;
        }

        public bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// The identity comes from the injected strategy; no request is sent to the aid.
        /// </summary>
        public Int32 Identify(ulong programmerChannel)
        {
            // Right now, BLE is used only for devices in write only / read only mode, so we don't send identity requests (yet)
            return this.identifyAidStrategy(programmerChannel);
        }

        /// <summary>
        /// Every SSI mode is reported unsupported, whatever the argument.
        /// </summary>
        public bool IsModeSupported(SSI_Modes mode)
        {
            // Only communication method available is write only.
            return false;
        }

        public UInt32 MaximumMessageLength
        {
            get { return DEFAULT_MAX_MSG_LENGTH; }
        }

        public bool Read(int address, int length, int destOffset, byte[] data)
        {
            throw new NotImplementedException();
        }

        public bool ReadMore(int length, int destOffset, Byte[] data)
        {
            throw new NotImplementedException();
        }

        public bool SendCommand(int CommandType)
        {
            bool bResult = false;
            

            // Command 0x04 maps to the BLE send status command; its read result is discarded.
            if (CommandType == 0x04)
            {
                bResult = true;
                SendStatusCommandWithRead();
            }
            else if (CommandType == 0x02) 
            {
                // A flush is requested, but this command doesn't do anything in BLE.
                bResult = true;
            }
            else
            {
                // Only 0x04 and 0x02 are handled; any other command type throws.
                throw new NotImplementedException();
            }

            return bResult;
        }

        public byte[] SendCommandWithRead(int CommandType, int expectedBytes)
        {
            throw new NotImplementedException();
        }

        public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes)
        {
            throw new NotImplementedException();
        }

        public bool Write(int address, int length, int sourceOffset, Byte[] data)
        {
            throw new NotImplementedException();
        }

        public bool WriteData(byte[] data)
        {
            throw new NotImplementedException();
        }

        public void SetDeviceAddress(int address)
        {
        }

        #region BLE Wire Commands

        /*
         4.1.8.1 Write with response command
            If there are no error, the aid respond with “Write successful” data and the status.
            If there is any error then it will respond with “Write failed” data byte and status byte. 
            Packets
            WRITE COMMAND - 0xc2, followed by up to 12 data bytes, and to be followed with 3 bytes of device code 
            RESPONSE - Error code of 2 bytes, and to be followed with 4 bytes of padding
         
         4.1.8.2 Send status command
            In some situations when SILK frames are getting lost and timeout error is occures. In that case Master can request for statusof aid by sending send status 
            command. This command resets back to idle state.
            The aid response to the send status command depend the state of aid.

         4.1.8.3 Write with status command
            If there are no error, the aid respond with “Write successful” data and the status.
            If there is any error then it will respond with “Write failed” data byte and status byte. 
         Packets
            WRITE COMMAND - 0xc3 PayloadLength, <data bytes PayloadLength>
         RESPONSE - 1 Error Code byte (if status fails, return regular error code. Do not attempt additional read), and 2 Status bytes.
         */

        private byte WriteWithRespCommand
        {
            get { return 0xc2; }
        }

        private byte WriteWithStatusCommand
        {
            get { return 0xc3; }
        }

        private byte SendStatusCommand
        {
            get { return 0xc5; }
        }

        #endregion

        public T ReadCharacteristic<T>(string uuid)
        {
            BLECharacteristic<T> characteristic = new BLECharacteristic<T>(new BLEUUID(uuid));
            // The accessor is called on every use, so the connection active at that moment is
            // used.
            if (!this.activeAidConnectionAccessor().ReadCharacteristic<T>(characteristic))
            {
                throw new ProgrammerCommunicationException();
            }

            return characteristic.Data;
        }

        public void WriteCharacteristic<T>(string uuid, T data)
        {
            BLECharacteristic<T> characteristic = new BLECharacteristic<T>(new BLEUUID(uuid));
            characteristic.Data = data;
            try
            {
                
                if (!this.activeAidConnectionAccessor().WriteCharacteristic<T>(characteristic))
                {
                    throw new ProgrammerCommunicationException();
                }
            }
            catch (Exception)
            {
                throw new ProgrammerCommunicationException();
            }
        }

        public T ReadCharacteristic<T>(UInt16 handleID)
        {
            throw new NotSupportedException();
        }

        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int ReadAddress, int RespLength, int RespDataOffset, byte[] RespData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Implements the ISP Scope (e) 
        /// </summary>
        /// <param name="ReqLength">write command total byte length</param>
        /// <param name="ReqDataOffset">write data starting index</param>
        /// <param name="ReqData">write data</param>
        /// <param name="RespLength">read data length</param>
        /// <param name="RespDataOffset">read data offset</param>
        /// <param name="RespData">Read data</param>
        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespLength, int RespDataOffset, byte[] RespData)
        {
            byte[] header = new byte[]
            {
                this.WriteWithRespCommand
            };

            // WriteAddress is not sent; only ReqLength bytes starting at ReqDataOffset go after
            // the 0xc2 header.
            TransmitBuffer(ReqData.Skip(ReqDataOffset).Take(ReqLength).ToArray(), header, RespData, RespDataOffset);
            return true;
        }

        /// <summary>
        /// Implements the DSP Scope (d)
        /// </summary>
        /// <param name="WriteAddress">write address</param>
        /// <param name="ReqLength">write data length</param>
        /// <param name="ReqDataOffset">write data offset</param>
        /// <param name="ReqData">write data</param>
        /// <param name="RespDataOffset">response data offset</param>
        /// <param name="RespData">Buffer for response data</param>
        public bool WriteWithStatus(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespDataOffset, byte[] RespData)
        {
            byte[] header = new byte[]
            {
                this.WriteWithStatusCommand
            };

            // WriteAddress is not sent; the 0xc3 header precedes the sliced payload.
            TransmitBuffer(ReqData.Skip(ReqDataOffset).Take(ReqLength).ToArray(), header, RespData, RespDataOffset);
            return true;
        }

        public byte[] SendStatusCommandWithRead()
        {
            // The two bytes hold the status bytes of the send status response.
            var returnBuffer = new byte[2];
            byte[] header = new byte[]
            {
                this.SendStatusCommand
            };

            TransmitBuffer(new byte[] { }, header, returnBuffer, 0);
            return returnBuffer;
        }

        /// <summary>
        /// This does nothing, so callers get their result buffers back unchanged.
        /// </summary>
        private void TransmitBuffer(byte[] buffer, byte[] header, byte[] result, int resultBufferOffset = 0)
        {
        }


        public int TransferLength
        {
            get
            {
                return 20;
            }
        }

        public int HeaderSize
        {
            get
            {
                return 11;
            }
        }

        public byte[] ExchangeData(byte[] dataOut)
        {
            throw new NotImplementedException();
        }

        public bool IsWirelessSSIExtSupported()
        {
            return true;
        }
    }
}
