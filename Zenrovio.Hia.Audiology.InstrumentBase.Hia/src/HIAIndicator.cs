/*
 * Adapts a hearing-instrument indicator's adjustments to the indicator interface: the frequency
 * adjustment chooses voice or tone presentation and supplies tooltip and undo text, and the level
 * adjustment supplies loudness, limits and stepping. The wave key for playback is built from the
 * presentation type, the indicator ID and the parent instrument's voice language setting. The
 * max-level check for voice also reads firmware speech-level parameters through the parent
 * instrument's acoustic parameter translator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
  public abstract class HIAIndicator : IndicatorBase
  {
    protected HIAIndicator(IndicatorID iid, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
    {
      ID = iid;
      Enable = enable;
      Frequency = freq;
      Alert = alert;
      Level = level;
      
      // Called only after all five adjustments and the ID are assigned, so the event hookup sees
      // the final values.
      BindEvents();
    }

    public override bool IsVoice
    {
      get
      {
        if (Frequency == null)
          return false;
        // A non-null Frequency must implement IPresentationAdjustment or this cast throws
        // InvalidCastException.
        var fAdj = (IPresentationAdjustment) Frequency;
        var answer = fAdj.CurrentPresentationType == IndicatorPresentationType.Voice;
        return answer;
      }
    }

    public override string WaveFileString
    {
      get
      {
        if (Frequency == null)
          return null;

        if (Frequency.Name == "MemoryChangeBeepTonesFrequency")
        {
          if (IsVoice)
          {
            // Searching from index 1 skips an opening quote and finds the closing one, so for
            // "\"abc\" rest" the result is "\"abc\"". With no second quote, index is -1 and the
            // result is an empty string.
            var index = Frequency.PerformanceString.IndexOf('"', 1);
            return Frequency.PerformanceString.Substring(0, index + 1); //Includes the quotes
          }
          return Frequency.PerformanceString;
        }

        return Frequency.PerformanceString;
      }
    }

    public override string PreAlertCueFileKey => "Cue_Warble_v2";

    public override string WaveFileKey
    {
      get
      {
        string wavKey;
        
        //Voice
        if (IsVoice)
        {
          if (ID == IndicatorID.Alert)
          {
            wavKey = "Global" + ID;
          }
          else
          {
            // When the description contains the literal checked below, the ID is appended
            // directly; otherwise it is joined with an underscore, e.g. "Set" plus ID Alarm gives
            // "Set_Alarm".
            wavKey = VoiceSetEnglishDescription;
            if (wavKey.IndexOf("Arnold", StringComparison.Ordinal) >= 0)
              wavKey += ID.ToString();
            else
              wavKey = wavKey + "_" + ID;
          }
        }
        //Tones
        else
        {
          //Pure Tones
          if(ID == IndicatorID.Alert || ID == IndicatorID.MemoryStartStop) 
          {
            wavKey = "PureToneSingle_" + WaveFileString;
          }
          //Warble Tones
          else
          {
            wavKey = ID + "_WarbleTone";
          }

          //Sometimes .wav only includes 'warble tones', but sometimes the plugin must output key = '<key>_Tone_<rest of filename>'
          if (m_tonesWithExtraToneAtEnd[ID])
              wavKey += "_Tone"; 
        }

        // Spaces are removed and hyphens become underscores, so "Pure Tone-A" becomes
        // "PureTone_A".
        return SanitizeWaveKeyString(wavKey);
      }
    }

    protected string VoiceSetEnglishDescription
    {
      get
      {
        return ((HIAVoiceLanguageAdjustment)m_parentInstrument.Adjustments["VoiceLanguage"]).VoiceSetEnglishDescription;
      }
    }

    protected string SanitizeWaveKeyString(string str)
    {
      var retVal = str;
      retVal = retVal.Replace(" ", "");
      retVal = retVal.Replace("-", "_");
      return retVal;
    }

    public override IndicatorGroupType Group
    {
      get
      {
        // Instruments that are not Tesla or newer get no grouping; otherwise the first matching
        // category below wins, so the order of checks decides overlaps.
        if (!m_parentInstrument.IsTeslaOrNewer())
          return IndicatorGroupType.Default;

        if (ID.IsVolumeIndicator())
          return IndicatorGroupType.Volume;

        if (ID.IsTinnitusIndicator())
          return IndicatorGroupType.Tinnitus;

        if (ID.IsBalanceIndicator())
          return IndicatorGroupType.Balance;

        if (ID.IsMemoryIndicator())
          return IndicatorGroupType.Memory;

        if (ID.IsAccessoryIndicator())
          return IndicatorGroupType.Accessory;

        return IndicatorGroupType.Default;
      }
    }


    public override void Reset()
    {
      m_parentInstrument.IndicatorMgr.DetermineBeepToneLevels(ID, ((IFittingMdaV1)m_parentInstrument.FittingMDA).PediatricGroup);
    }

    public override bool IsSpeechAvailable { get { return ((IPresentationAdjustment)Frequency).IsSpeechAvailable; } }

    public override string ToolTipTextWithSide { get { return ((IToolTipAdjustment)Frequency).ToolTipTextWithSide; } }

    public override string ToolTipTextBase { get { return ((IToolTipAdjustment)Frequency).ToolTipTextBase; } }

    public override string UndoText { get { return ((IUpDownAdjustment)Frequency).UndoText; } }

    public override string LevelPerformanceString 
    {
      get
      {
        // Level's taper is indexed by the current position, so Taper must be a List<double>
        // covering every position.
        double retVal = ((List<double>)Level.Taper)[((IPositionAdjustment)Level).Position];
        if (retVal == DefaultLevel)
        {
          return "=";
        }
        
        // Shows the offset from the default as a signed whole number, e.g. taper value 6 with
        // default 2 gives "+4 dB", and 0 with default 2 gives "-2 dB".
        return string.Format(CultureInfo.InvariantCulture, "{0:+#;-#} dB", retVal - DefaultLevel);
      }
    }

    public override bool IsMax
    {
      get
      {
        if (IsVoice)
        {
          // For voice, the level also counts as max when the firmware speech level is near its
          // ceiling, even if the adjustment has steps left.
          return ((IUpDownAdjustment)Level).IsMax || IsMaxVoice;
        }
        return ((IUpDownAdjustment)Level).IsMax;
      }
    }

    /// <summary>
    /// There is no 'true' way to find out a cue is not audible.
    /// The voice level counts as max once it is within 2.5 of the maximum value.
    /// </summary>
    protected virtual bool IsMaxVoice
    {
      get
      {
        var retVal = GetIsMaxVoiceForChannel(0);
        return retVal;
      }
    }

    protected bool GetIsMaxVoiceForChannel(int channelIndex)
    {
      var phInst = (HIAInstrument)m_parentInstrument;
      var apTrans = phInst.EngineeringInstrument.AcousticParameterTranslator;
      var adjustment = (HIABeepTonesLevelAdjustmentBase)Level;

      var param = adjustment.AcousticSpeechLevelFirmwareParameter;
      // The adjustment's parameter is mapped through the instrument before the translator is
      // queried.
      param = phInst.GetParamID(param);

      var speechLevelValue = apTrans.GetValue(param, channelIndex);
      var maxValue = apTrans.GetMaxValue(param, channelIndex);

      // Speech level 97.5 with max 100 counts as max; 97 does not.
      var retVal = speechLevelValue + 2.5 >= maxValue;
      return retVal;
    }

    public override bool IsMin { get { return ((IUpDownAdjustment)Level).IsMin; } }

    public override void Decrement()
    {
      if (IsMin)
        return;
      ((IUpDownAdjustment)Level).Decrement();
    }

    public override void Increment()
    {
      // IsMax includes the voice ceiling check, so Increment can stop before the adjustment itself
      // reaches its top.
      if (IsMax)
        return;
      ((IUpDownAdjustment)Level).Increment();
    }
  }
}
