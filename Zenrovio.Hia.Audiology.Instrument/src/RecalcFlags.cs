using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Flags]
    public enum RecalcFlags
    {
        /// <summary>
        /// These are bit flags. SelfTandem is 3 and SelfTandemAdjacent is 7.
        /// </summary>
        Self = 1,
        Tandem = 2,
        Adjacent = 4,
        SelfTandem = Self | Tandem,
        SelfTandemAdjacent = Self | Tandem | Adjacent,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        CalcMax = 8,
        CalcMin = 16
    }
}
