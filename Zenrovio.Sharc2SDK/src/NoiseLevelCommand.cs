/*
 * Reads per-channel noise levels from the programmer. GetNoiseLevels sends command 0xF203 with the
 * login handle, and an empty reply gives an empty NoiseLevelResults. Otherwise ParseNoiseLevelData
 * walks the payload in three-byte records, each holding a two-byte channel ID and a one-byte noise
 * average. It adds each channel the first time it appears and logs any repeats. A trailing
 * fragment shorter than three bytes makes the whole call throw InvalidDataException.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    internal class NoiseLevelCommand
    {
        private const String m_myClassName = "NoiseLevelCommand";
        private static String ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #region commands

        private enum Constants
        {
            GetNoiseLevel_CommandID = 0xF203,
        }
        /// <summary>
        /// Decoded form of one three-byte record: the channel ID from bytes 0 and 1, and the noise
        /// average from byte 2, all relative to dataStartingIndex. The constructor does no bounds
        /// check of its own.
        /// </summary>
        private struct GetNoiseLevelResponse
        {
            public ChannelID m_ChannelID;
            public byte m_NoiseAverage;

            internal GetNoiseLevelResponse(byte[] payload, Int32 dataStartingIndex)
            {
                this.m_ChannelID = new ChannelID(HelperMethods.GetUInt16FromByteBuffer(payload, dataStartingIndex));
                this.m_NoiseAverage = payload[dataStartingIndex + 2];
            }

            public static Int32 GetSizeOf
            {
                get { return 3; }
            }
        }
        #endregion

        public NoiseLevelCommand()
        {
        }


        public NoiseLevelResults GetNoiseLevels(USBProgrammer Programmer)
        {
            Logger.Instance.Log(NoiseLevelCommand.ClassName, "GetNoiseLevels", Logger.SF.Enter);

            StarcomCommandResponseInfo StarcomResponse = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.GetNoiseLevel_CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(NoiseLevelCommand.ClassName, "GetNoiseLevels", "Performed a get noise level command");

            NoiseLevelResults Results = ProcessGetResponse(StarcomResponse);

            Logger.Instance.Log(NoiseLevelCommand.ClassName, "GetNoiseLevels", Logger.SF.Exit);

            return Results;
        }

        private NoiseLevelResults ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            NoiseLevelResults RetVal = null;

            // The test uses PayloadSize, but the parser then walks Payload.Length, so those two
            // values are what decide the record count.
            if (response.PayloadSize > 0)
            {
                RetVal = ParseNoiseLevelData(response.Payload);
            }
            else
            {
                RetVal = new NoiseLevelResults();
            }

            return RetVal;
        }

        private NoiseLevelResults ParseNoiseLevelData(byte[] inputData)
        {
            Int32 DataStartingIndex = 0;
            NoiseLevelResults RetVal = new NoiseLevelResults();

            Logger.Instance.Log(NoiseLevelCommand.ClassName, "ParseNoiseLevelData", Logger.SF.Enter);
            Logger.Instance.Log(NoiseLevelCommand.ClassName, "ParseNoiseLevelData", "Input data length -> " + inputData.Length.ToString(CultureInfo.InvariantCulture));

            // The loop advances by exactly three bytes per record. For example, a 9-byte payload
            // is read at offsets 0, 3 and 6, and the loop ends at offset 9.
            while (DataStartingIndex < inputData.Length)
            {
                GetNoiseLevelResponse NoiseResponse = ParseNoiseLevelResponse(inputData, DataStartingIndex);

                // For a repeated channel ID, the first record's average is kept and later ones are
                // dropped. The entire payload is logged for diagnosis.
                if (!RetVal.ContainsAddress(NoiseResponse.m_ChannelID))
                {
                    NoiseLevelResults.NoiseLevelData Data = new NoiseLevelResults.NoiseLevelData(NoiseResponse.m_NoiseAverage);
                    RetVal.AddNoiseLevelData(NoiseResponse.m_ChannelID, Data);
                }
                // otherwise must be a duplicate SURF ID, if that is the case ignore the information
                else
                {
					 Logger.Instance.Log(NoiseLevelCommand.ClassName, "ParseNoiseLevelData", "Duplicate channel ID -> " + NoiseResponse.m_ChannelID.ToString());
					 Logger.Instance.LogArray(NoiseLevelCommand.ClassName, "ParseNoiseLevelData", inputData.Length, inputData);
                }

                DataStartingIndex += GetNoiseLevelResponse.GetSizeOf;
            }

            Logger.Instance.Log(NoiseLevelCommand.ClassName, "ParseNoiseLevelData", Logger.SF.Exit);
            return RetVal;
        }

        private GetNoiseLevelResponse ParseNoiseLevelResponse(byte[] inputData, Int32 dataStartingIndex)
        {
            GetNoiseLevelResponse RetVal;

            Logger.Instance.Log(NoiseLevelCommand.ClassName, "ParseNoiseLevelResponse", Logger.SF.Enter);
            Logger.Instance.Log(NoiseLevelCommand.ClassName, "ParseNoiseLevelResponse", "Data Starting Index -> " + dataStartingIndex.ToString(CultureInfo.InvariantCulture));

            // This check is what catches a payload length that is not a multiple of 3. For a
            // 7-byte payload, offsets 0 and 3 parse. At offset 6, 6 + 3 = 9 exceeds 7, so the
            // method throws and the results gathered so far are discarded.
            if (dataStartingIndex + GetNoiseLevelResponse.GetSizeOf <= inputData.Length)
            {
                RetVal = new GetNoiseLevelResponse(inputData, dataStartingIndex);
            }
            else
            {
                Logger.Instance.Log(NoiseLevelCommand.ClassName, "ParseNoiseLevelResponse", "Invalid response data (payload size)-> " + inputData.Length.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " 
                                                    + inputData.Length.ToString(CultureInfo.InvariantCulture));
            }

            Logger.Instance.Log(NoiseLevelCommand.ClassName, "ParseNoiseLevelResponse", Logger.SF.Exit);
            return RetVal;
        }
    }  // <<== end class NoiseLevelCommand
}
