/*
 * Adds a 92-byte real-time read on top of the wireless protocol, unpacked and packed into the
 * caller's array by FlorenceRealTimeData.
 */
using System;
using log4net;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    public class Tatra2_1WirelessFirmwareProtocol : Tatra2WirelessFirmwareProtocol
    {
        protected override void ReadRealTimeData(ref double[] result)
        {
            // The inherited GetRealTimeData sends read command 0 without selecting a channel, so
            // the channel must be set here first.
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
                throw;
            }

        }
    }
}
