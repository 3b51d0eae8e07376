/*
 * Checks the packet that Tatra3ToneGenCommandData builds from its timing arguments and its list of
 * tones against fixed bytes. GetSSIDataStream returns the packet and reports through an out
 * parameter whether the sequence repeats.
 */
using System.Linq;
using Xunit;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3;

public class Tatra3ToneSequenceTests
{
    [Fact]
    public void ToneSequencePacketCarriesTheCountersAndEachTonesCoefficients()
    {
        // 10 ms between tones, 10 ms ramp, 100 ms tones, at least 2 runs.
        var sequence = new Tatra3ToneGenCommandData(10.0, 10.0, 100.0, 2);
        // The tone with false is added first; the tone with true is added last, and its row is the
        // one that carries the end marker.
        sequence.ToneGeneratorFreqLevelData.Add(sequence.ToneFactory(1000.0, -6.0, false));
        sequence.ToneGeneratorFreqLevelData.Add(sequence.ToneFactory(250.0, 0.0, true));

        bool repeats;
        // The out flag is set by the same call that builds the packet.
        byte[] packet = sequence.GetSSIDataStream(out repeats);

        Assert.True(repeats);
        Assert.Equal(new byte[]
        {
            0xBE, 0xEE, 0xEF, 0x00, 0xCC, 0xCD, 0x00, 0x00, 0xC7, 0, 0, 0x11, 0x00, 0x00, 0x13, 0x00, 0x00, 0x02,
            0x00, 0x00, 0x20, 0x40, 0x26, 0xE7, 0, 0, 0x00,   // 1000 Hz at -6 dBFS
            0x00, 0x00, 0x08, 0x7F, 0x2D, 0x6B, 0, 0, 0x03,   // 250 Hz at full scale, rewind + end of sequence
        }, packet);
    }

    [Fact]
    public void ToneSequencePacketForATenthOfAMillisecondToneCarriesAZeroDurationCounter()
    {
        var sequence = new Tatra3ToneGenCommandData(10.0, 10.0, 0.1, 2);
        sequence.ToneGeneratorFreqLevelData.Add(sequence.ToneFactory(1000.0, -6.0, false));

        bool repeats;
        byte[] packet = sequence.GetSSIDataStream(out repeats);

        // Only bytes 6 to 8 are compared, and all three must be zero when the tone lasts 0.1 ms.
        Assert.Equal(new byte[] { 0x00, 0x00, 0x00 }, packet.Skip(6).Take(3).ToArray());
    }
}
