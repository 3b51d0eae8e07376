/*
 * Holds one tone's frequency and level and converts them into the integer Alpha and Amplitude
 * values that GetSSIDataStream serialises. Both values are recomputed from the base-class
 * Frequency and LevelInDBFS on each read.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
  public class Tatra4ToneGenFreqLevelData : ToneGeneratorFreqLevelData, IDigitalFreqLevelData
  {
    #region Private Fields

    private int m_Alpha;

    private int m_Amplitude;

    #endregion Private Fields

    #region Public Constructors

    public Tatra4ToneGenFreqLevelData ( )
      : base ( ) { }

    public Tatra4ToneGenFreqLevelData ( double frequency, bool rewind )
      : base ( frequency, rewind ) { }

    public Tatra4ToneGenFreqLevelData ( double frequency, double levelInDB, bool rewind )
      : base ( frequency, levelInDB, rewind ) { }

    public Tatra4ToneGenFreqLevelData ( double frequency, double levelInDBSPL, double acousticSensitivity, bool rewind )
      : base ( frequency, levelInDBSPL, acousticSensitivity, rewind ) { }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// The getter always recomputes from Frequency, so a value passed to the setter is replaced on
    /// the next read.
    /// </summary>
    public int Alpha
    {
      get
      {
        //Always Convert Frequency
        ConvertFrequencyToCoefficients ( );
        return m_Alpha;
      }
      set
      {
        m_Alpha = value;
      }
    }

    public int State1
    {
      get { return 0; }
    }

    public int Amplitude
    {
      get
      {
        double gain;

        // A negative level uses 10^(dBFS/20): -6 dBFS gives about 0.501 and an amplitude near
        // 4204263. Zero or positive levels use a fixed gain of 0.9935735, which gives about
        // 8334699, below 0x800000.
        if ( LevelInDBFS < 0 )
        { gain = Math.Pow ( 10, ( LevelInDBFS / 20 ) ); }
        else
        { gain = .9935735; }

        // Always Convert Level
        m_Amplitude = ConvertToDigital ( gain );
        return m_Amplitude;
      }
    }

    public byte RewindFlag
    {
      get { return ( Rewind ? (byte)1 : (byte)0 ); }
    }

    #endregion Public Properties

    #region Private Methods

    /// <summary>
    /// Math.Round uses round-half-to-even by default; a frequency of 1000 gives 51.2, which rounds
    /// to 51.
    /// </summary>
    private void ConvertFrequencyToCoefficients ( )
    {
      // Convert the frequency into the stepSize to drive the oscillator.
      m_Alpha = Convert.ToInt32 ( Math.Round ( Frequency * 0.0512 ) );
    }

    /// <summary>
    /// Scales a linear gain by 0x800000 (8388608) and rounds to the nearest int.
    /// </summary>
    private int ConvertToDigital ( double param )
    { return Convert.ToInt32 ( param * 0x800000 ); }

    #endregion Private Methods

  }
}
