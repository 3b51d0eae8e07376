/*
 * Supplies the Alias low-threshold adjustment with per-channel taper tables and default positions
 * for channels 0 to 7, overriding the base lookup methods.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Alias.Adjustments;

public class AliasLowThresholdAdjustment : HIALowThresholdAdjustment
{
    /// <summary>
    /// Channels 0–2 and 3–7 each share one ten-entry table stepping down by 4; the low channels run
    /// 76 to 40, the others 66 to 30, which is 10 lower at every step.
    /// </summary>
    protected override double[] LookUpTaperForChannel(int channelIndex)
    {
        double[] taper;

        switch (channelIndex)
        {
            case 0:
            case 1:
            case 2:
                taper = new double[] { 76, 72, 68, 64, 60, 56, 52, 48, 44, 40 };
                break;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                taper = new double[] { 66, 62, 58, 54, 50, 46, 42, 38, 34, 30 };
                break;
            default:
                // Any index outside 0 to 7 fails with ArgumentException, here and in the default
                // lookup below.
                throw new ArgumentException("This channel does not exist");
        }

        return taper;
    }

    /// <summary>
    /// Each default is a value from its channel's table: channel 2 returns 48, the eighth entry of
    /// the 76–40 table, and channel 6 returns 30, the last entry of the 66–30 table.
    /// </summary>
    protected override double LookUpDefaultTaperValueForChannel(int channelIndex)
    {
        switch (channelIndex)
        {
            case 0:
            case 1:
                return 52;
            case 2:
                return 48;
            case 3:
                return 38;
            case 4:
            case 5:
                return 34;
            case 6:
            case 7:
                return 30;
            default:
                throw new ArgumentException("This channel does not exist");
        }
    }

    protected override double GetPerformanceValue()
    {
        throw new NotImplementedException();
    }
}
