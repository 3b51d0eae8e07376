/*
 * Overrides real-time reading to fetch a 92-byte block on the instrument's channel and convert it
 * into the caller's array with FlorenceRealTimeData.
 */
using Zenrovio.Hia.Engineering.Firmware.Data;
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    #pragma warning disable 1591
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=false)]
    public class Tatra2_1FirmwareProtocol : Tatra2FirmwareProtocol
    {
        protected override void ReadRealTimeData(ref double[] result)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            try
            {
                byte[] data = GetRealTimeData(92);

                FlorenceRealTimeData rtd = new FlorenceRealTimeData();
                
                rtd.UnpackBuffer(data);
                rtd.PackResult(ref result);
            }
            catch (Exception)
            {
                // Rethrows the exception unchanged, keeping its original stack trace.
                throw;
            }

        }
    }
}
