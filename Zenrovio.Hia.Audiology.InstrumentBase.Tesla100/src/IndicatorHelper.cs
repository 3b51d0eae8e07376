/*
 * Builds the lookup key for a pure-tone indicator sound from the indicator kind, the instrument's
 * features and a frequency string. Each indicator ID is first reduced to a level word. Under style
 * 2, volume indicators then get a scheme suffix. The result goes into one of two key formats,
 * chosen by whether the T2 single feature is present.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
   public static class IndicatorHelper
   {
      static public string GetPureToneLevelStringKey(IAudiologyInstrument ai, IndicatorID id, string frequencyString)
      {
         string levelString = string.Empty;
         bool hasT2 = ai.Has(AudiologyFeature.T2Single_9);
         var styleAdjustment = ai.Adjustments["VolumeControlIndicatorStyle"];
         // A missing style adjustment counts as not style 2, so neither the Increase/Decrease
         // words nor the Scheme2 suffix are used.
         bool instrumentIsScheme2 = styleAdjustment != null && styleAdjustment.Value == 2; // style 2: volume level (hybrid)
         switch (id)
         {
            case IndicatorID.VCProgrammed:
            case IndicatorID.TinnitusHome:
            case IndicatorID.BalanceHome:
               levelString = "Default";
               break;
            case IndicatorID.VCMax:
            case IndicatorID.TinnitusMax:
            case IndicatorID.BalanceMax:
            case IndicatorID.Indicator_TNRMax:
               levelString = "Max";
               break;
            case IndicatorID.VCMin:
            case IndicatorID.TinnitusMin:
            case IndicatorID.BalanceMin:
            case IndicatorID.Indicator_TNRMin:
               levelString = "Min";
               break;
            case IndicatorID.VCIntermediate:
            case IndicatorID.TinnitusStep:
            case IndicatorID.BalanceStep:
            case IndicatorID.Indicator_TNRStep:
               // With T2 present, step indicators use "Intermediate"; with style not 2,
               // TinnitusStep and frequency "1000" give "LevelIntermediate_PureTone_1000_v2".
               levelString = hasT2 ? "Intermediate" : "Step";
               break;
            case IndicatorID.VCIncrease:
               // Outside style 2, increase and decrease map to "Intermediate" whether or not T2 is
               // present, whereas VCIntermediate becomes "Step" without T2.
               levelString = instrumentIsScheme2 ? "Increase" : "Intermediate";
               break;
            case IndicatorID.VCDecrease:
               levelString = instrumentIsScheme2 ? "Decrease" : "Intermediate";
               break;
            default:
               // Unlisted IDs still produce a key, built around "Invalid", rather than an error.
               levelString = "Invalid";
               break;

         }

         // The suffix depends on IsVolumeIndicator as well as the style, so style 2 alone does not
         // add it to every ID.
         if (id.IsVolumeIndicator() && instrumentIsScheme2)
         {
            levelString += "_Scheme2";
         }

         if (hasT2)
         {
            return string.Format(CultureInfo.InvariantCulture, "Level{0}_PureTone_{1}_v2", levelString, frequencyString);
         }
         else
         {
            // Example without T2 and with style not 2: BalanceMax with frequency "500" gives
            // "PureTone_VolumeChange_Max_500".
            return string.Format(CultureInfo.InvariantCulture, "PureTone_VolumeChange_{0}_{1}", levelString, frequencyString);
         }
      }
   }
}
