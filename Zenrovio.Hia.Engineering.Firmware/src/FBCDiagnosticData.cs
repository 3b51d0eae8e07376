/*
 * Holds per-memory digital gain arrays and impulse response vectors as settable properties that
 * start out null.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public class FBCDiagnosticData
    {
        public double[][] DigitalGainPerMemory { get; set; }

        public List<float[]> ImpulseResponseVectors { get; set; }

        public FBCDiagnosticData()
        {
        }
    }
}
