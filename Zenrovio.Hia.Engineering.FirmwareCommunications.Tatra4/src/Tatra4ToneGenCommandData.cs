/*
 * Turns tone-generator timing settings and a list of tones into the byte stream that
 * GetSSIDataStream returns. The Digital properties convert the base-class InterStimulusInterval,
 * RampDuration and ToneDuration into integers, recomputing them on every read. GetSSIDataStream
 * first writes an 18-byte header: an opcode, those values, fixed state and control bytes, and the
 * minimum sequence count. It then appends nine bytes per tone, read from the
 * Tatra4ToneGenFreqLevelData objects that the ToneFactory overloads create.
 */
using System;
using System.Linq;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
  public class Tatra4ToneGenCommandData : ToneGeneratorCommandData, IToneGenDigitalData
  {
    #region Private Fields

    /// <summary>
    /// The matching getter overwrites each of these fields on every read, and nothing else reads
    /// them.
    /// </summary>
    private UInt32 m_DigitalInterStimulusInterval;

    private UInt32 m_DigitalRampDuration;

    private UInt32 m_DigitalToneDuration;

    #endregion Private Fields

    #region Public Constructors

    public Tatra4ToneGenCommandData ( )
      : base ( )
    { }

    public Tatra4ToneGenCommandData ( double interStimulusInterval, double rampDuration, double toneDuration, int minSequenceCount )
      : base ( interStimulusInterval, rampDuration, toneDuration, minSequenceCount )
    { }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// Every overload returns a Tatra4ToneGenFreqLevelData. That type implements
    /// IDigitalFreqLevelData, which GetSSIDataStream needs from every list entry because its cast
    /// would otherwise give null.
    /// </summary>
    public override IToneGeneratorFreqLevelData ToneFactory ( double Frequency, bool rewind )
    { return new Tatra4ToneGenFreqLevelData ( Frequency, rewind ); }

    public override IToneGeneratorFreqLevelData ToneFactory ( double Frequency, double levelInSpl, double acousticSensitivity, bool rewind )
    { return new Tatra4ToneGenFreqLevelData ( Frequency, levelInSpl, acousticSensitivity, rewind ); }

    public override IToneGeneratorFreqLevelData ToneFactory ( double Frequency, double levelInDBFS, bool rewind )
    { return new Tatra4ToneGenFreqLevelData ( Frequency, levelInDBFS, rewind ); }

    #endregion Public Methods

    #region Public Properties

    /// <summary>
    /// Computes the interval times 2.5 minus 1, clamps it at 0, rounds it through Convert.ToUInt32
    /// and raises 0 to 1. For example, 100 gives 249 and 0.2 gives 1. Negative intervals give
    /// 0x66666.
    /// </summary>
    public UInt32 DigitalInterStimulusInterval
    {
      get
      {
        if ( InterStimulusInterval >= 0 )
        {
          m_DigitalInterStimulusInterval = Convert.ToUInt32 ( Math.Max ( InterStimulusInterval * 2.5 - 1, 0 ) );
          if ( m_DigitalInterStimulusInterval == 0 )
          { m_DigitalInterStimulusInterval = 1; }
        }
        else
        { m_DigitalInterStimulusInterval = 0x66666; }
        return m_DigitalInterStimulusInterval;
      }
    }

    public UInt32 DigitalRampDuration
    {
      get
      {
        // Non-positive durations give 0x66666, the same result as a duration of 1. Very small
        // positive durations push the quotient past the UInt32 range, and Convert.ToUInt32 then
        // throws OverflowException.
        if ( RampDuration > 0 )
        {
          // This is a rate, not a tick count: a longer ramp gives a smaller step, 10 ms giving
          // 41943.
          m_DigitalRampDuration = Convert.ToUInt32 ( 0x66666 / RampDuration );
          // Durations of 838860 or more round to 0 and are raised to 1.
          if ( m_DigitalRampDuration == 0 )
          { m_DigitalRampDuration = 1; }
        }
        else
        { m_DigitalRampDuration = 0x66666; }
        return m_DigitalRampDuration;
      }
    }

    public UInt32 DigitalToneDuration
    {
      get
      {
        // Uses the same scaling of times 2.5 minus 1, capped at 0x1FFF: 200 gives 499 and 5000
        // gives 0x1FFF. Inputs below 1e-3 give 1, while 1e-3 itself clamps to 0.
        if ( ToneDuration >= 1e-3 )
        {
          m_DigitalToneDuration = Convert.ToUInt32 ( Math.Max ( ToneDuration * 2.5 - 1, 0 ) );
          if ( m_DigitalToneDuration > 0x1FFF )
          { m_DigitalToneDuration = 0x1FFF; }
        }
        else
        { m_DigitalToneDuration = 1; }
        return m_DigitalToneDuration;
      }
    }

    #endregion Public Properties

    /// <summary>
    /// With an empty tone list, repeats is false and the stream is the 18-byte header alone.
    /// </summary>
    public byte[] GetSSIDataStream ( out Boolean repeats )
    {
      //Is there a repeating tone?
      repeats = ToneGeneratorFreqLevelData.Any ( t => t.Rewind );

      //Declare serialData stream length
      var dataLength = 18 + ToneGeneratorFreqLevelData.Count * 9;

      //Ready to build serial data.
      byte[] serialData = new byte[dataLength];
      // i is the write position. The header fields below add up to exactly 18 bytes, which matches
      // the fixed part of dataLength.
      var i = 0;
      // Opcode
      serialData[i++] = 0xBE;
      serialData[i++] = 0xEE;
      serialData[i++] = 0xEF;

      // RAMP_DURATION in Digital
      serialData[i++] = Convert.ToByte ( ( DigitalRampDuration & 0xFF0000 ) >> 16 );
      serialData[i++] = Convert.ToByte ( ( DigitalRampDuration & 0xFF00 ) >> 8 );
      serialData[i++] = Convert.ToByte ( DigitalRampDuration & 0xFF );

      // TONE_DURATION in Digital
      serialData[i++] = Convert.ToByte ( ( DigitalToneDuration & 0xFF0000 ) >> 16 );
      serialData[i++] = Convert.ToByte ( ( DigitalToneDuration & 0xFF00 ) >> 8 );
      serialData[i++] = Convert.ToByte ( DigitalToneDuration & 0xFF );

      // generator state
      serialData[i++] = 0x00;
      serialData[i++] = 0x00;

      // generator control
      serialData[i++] = 17;

      //INTER_STIMULUS_INTERVAL in Digital
      serialData[i++] = Convert.ToByte ( ( DigitalInterStimulusInterval & 0xFF0000 ) >> 16 );
      serialData[i++] = Convert.ToByte ( ( DigitalInterStimulusInterval & 0xFF00 ) >> 8 );
      serialData[i++] = Convert.ToByte ( DigitalInterStimulusInterval & 0xFF );

      //MIN_SEQUENCECOUNT
      serialData[i++] = Convert.ToByte ( ( MinSequenceCount & 0xFF0000 ) >> 16 );
      serialData[i++] = Convert.ToByte ( ( MinSequenceCount & 0xFF00 ) >> 8 );
      serialData[i++] = Convert.ToByte ( MinSequenceCount & 0xFF );

      for ( var j = 0; j < ToneGeneratorFreqLevelData.Count; j++ )
      {
        IDigitalFreqLevelData CurrentTone = ToneGeneratorFreqLevelData[j] as IDigitalFreqLevelData;

        // Alpha for Freq
        serialData[i++] = Convert.ToByte ( ( CurrentTone.Alpha & 0xFF0000 ) >> 16 );
        serialData[i++] = Convert.ToByte ( ( CurrentTone.Alpha & 0xFF00 ) >> 8 );
        serialData[i++] = Convert.ToByte ( CurrentTone.Alpha & 0xFF );

        // Amplitude for Level
        serialData[i++] = Convert.ToByte ( ( CurrentTone.Amplitude & 0xFF0000 ) >> 16 );
        serialData[i++] = Convert.ToByte ( ( CurrentTone.Amplitude & 0xFF00 ) >> 8 );
        serialData[i++] = Convert.ToByte ( CurrentTone.Amplitude & 0xFF );

        // Repeat Flag
        var RepeatFlag = CurrentTone.RewindFlag;
        // Bit 0 holds the tone's own rewind flag and bit 1 marks the last tone. For two tones
        // where only the second rewinds, the flag bytes are 0 and 3.
        if ( j == ( ToneGeneratorFreqLevelData.Count - 1 ) )
        { RepeatFlag |= 2; }
        // Each tone record is 9 bytes: alpha, amplitude, two zero bytes, then the flag byte.
        serialData[i++] = 0x00;
        serialData[i++] = 0x00;
        serialData[i++] = RepeatFlag;
      }
      return serialData;
    }
  }
}
