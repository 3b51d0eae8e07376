/*
 * Chooses and supplies the tapers and performance labels behind the acclimatization adjustments.
 * The helper picks a duration lookup by product family and gives a scale factor that goes with the
 * same family split. The mode lookup gives fixed three-position tapers. The base duration lookup
 * serves one family group, and a subclass overrides only its tapers with values on a larger scale,
 * keeping its labels. Each call builds new Taper or array objects, so callers that cache them, as
 * the adjustments do, hold their own copies.
 */
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization.TaperLookup;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.Definition;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization
{
    internal abstract class AutoAccDurationHelperFunctions<I> where I : IAdjustment
    {
        private const double FW_SCALE_FACTOR_TWELVE = 12.0;
        private const double ISTANBUL_FW_SCALE_FACTOR = 2.0;

        internal static ITaperLookup<I> CreateAutoAccDurationTaper(TatraInstrument ai)
        {
            if (ai == null)
            {
                return null;
            }
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily()
                || ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsKoalaOrNewerProductFamily())
            {
                return (ITaperLookup<I>)(object)new AutoAccDurationWithFWWritesEvery5MinAdjustmentTaperLookup<TatraInstrument>(ai);
            }
            else if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormOrLeechProductFamily()
                || ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily())
            {
                return (ITaperLookup<I>)(object)new AutoAccDurationAdjustmentTaperLookup<TatraInstrument>(ai);
            }
            return null;
        }

        /// <summary>
        /// Uses the same family tests as CreateAutoAccDurationTaper: it divides by 12 for the first
        /// group and multiplies by 2 for the second, so 280 becomes about 23.33 and 12 becomes 24.
        /// Any other family returns -1, and a null instrument throws.
        /// </summary>
        internal static double ApplyScaleFactorTo(double value, TatraInstrument ai)
        {
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily()
                || ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsKoalaOrNewerProductFamily())
            {
                return value / FW_SCALE_FACTOR_TWELVE;
            }
            else if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormOrLeechProductFamily()
                || ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily())
            {
                return value * ISTANBUL_FW_SCALE_FACTOR;
            }
            return -1;
        }


    }
}

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization.TaperLookup
{
    internal class AutoAcclimatizationModeAdjustmentTaperLookup<I> : AdjustmentTaperLookupBase<I>,
                                                                   ITaperLookup<AutoAcclimatizationModeAdjustment>
                where I : IAudiologyInstrument
    {
        public AutoAcclimatizationModeAdjustmentTaperLookup(I instrument)
            : base(instrument)
        {

        }

        /// <summary>
        /// Position i holds value i, which is what the mode adjustment's sync compares against its
        /// derived mode of 0, 1 or 2.
        /// </summary>
        public Taper GetAdjustmentTaper(AutoAcclimatizationModeAdjustment adjustment)
        {
            return new Taper(new double[] { 0, 1, 2 });
        }


        /// <summary>
        /// The labels are untranslated and picked by position index, so their order must match the
        /// taper.
        /// </summary>
        public string[] FillPerformanceStringList(AutoAcclimatizationModeAdjustment adjustment, Taper taper)
        {
            string[] performanceStringList = { "Off",
                                                 "OnAndNotPaused",
                                                 "OnAndPaused"
                                                };
            return performanceStringList;
        }

        /// <summary>
        /// Per position the enable values are 0, 1, 1 and the pause values are 1, 0, 1, so position
        /// 0 also writes a paused flag of 1. Any other name returns null.
        /// </summary>
        public Taper GetNamedAdjustmentTaper(AutoAcclimatizationModeAdjustment adjustment, string name)
        {
            switch (name)
            {
                case "AutoAcclimatizationEnable":
                    return new Taper(new double[] { 0, 1, 1 });
                case "AutoAcclimatizationPause":
                    return new Taper(new double[] { 1, 0, 1 });
                default:
                    return null;
            }
        }
    }
    internal class AutoAccDurationAdjustmentTaperLookup<I> : AdjustmentTaperLookupBase<I>,
                                                                   ITaperLookup<AutoAccDurationAdjustment>
            where I : IAudiologyInstrument
    {
        public AutoAccDurationAdjustmentTaperLookup(I instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Seven translated labels, one for each of the seven duration taper positions. The
        /// subclass inherits this list, so its seven larger taper values share these labels.
        /// </summary>
        public string[] FillPerformanceStringList(AutoAccDurationAdjustment adjustment, Taper taper)
        {
            string[] performanceStringList = { AudiologyTranslator.GetString(AudiologyStringKeys.OnOffDurationType_12_H),
                                                 AudiologyTranslator.GetString(AudiologyStringKeys.OnOffDurationType_23_H),
                                                 AudiologyTranslator.GetString(AudiologyStringKeys.OnOffDurationType_47_H),
                                                 AudiologyTranslator.GetString(AudiologyStringKeys.OnOffDurationType_70_H),
                                                 AudiologyTranslator.GetString(AudiologyStringKeys.OnOffDurationType_93_H),
                                                 AudiologyTranslator.GetString(AudiologyStringKeys.OnOffDurationType_117_H),
                                                 AudiologyTranslator.GetString(AudiologyStringKeys.OnOffDurationType_140_H)
                                                		};
            return performanceStringList;
        }

        public virtual Taper GetAdjustmentTaper(AutoAccDurationAdjustment adjustment)
        {
            //Note: Indri ISTANBUL and Leech use the same taper, Koala & Jaguar tapers are handled in 
            //      AutoAccDurationWithFWWritesEvery5MinAdjustmentTaperLookup
            return new Taper(new double[] { 12.0, 23.0, 47.0, 70.0, 93.0, 117.0, 140.0 });
        }

        /// <summary>
        /// These are the unrounded counterparts of the taper, such as 11.67 against 12 and 46.67
        /// against 47. Any other name returns null.
        /// </summary>
        public virtual Taper GetNamedAdjustmentTaper(AutoAccDurationAdjustment adjustment, string name)
        {
            if (name == "DurationNotRounded")
            {
                //Note: Indri ISTANBUL and Leech use the same taper, Koala & Jaguar tapers are handled in 
                //      AutoAccDurationWithFWWritesEvery5MinAdjustmentTaperLookup
                return new Taper(new double[] { 11.67, 23.33, 46.67, 70.0, 93.33, 116.67, 140.0 });
            }
            return null;

        }
    }
    internal class AutoAccDurationWithFWWritesEvery5MinAdjustmentTaperLookup<I> : AutoAccDurationAdjustmentTaperLookup<I>,
                                                                                  ITaperLookup<AutoAccDurationAdjustment>
            where I : IAudiologyInstrument
    {
        public AutoAccDurationWithFWWritesEvery5MinAdjustmentTaperLookup(I instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Each value is the base lookup's unrounded value times 24: 11.67 × 24 is about 280, and
        /// 140 × 24 = 3360.
        /// </summary>
        public override Taper GetAdjustmentTaper(AutoAccDurationAdjustment adjustment)
        {
            //Note: use this taper only for Koala & Jaguar as FW writes value every 5 min
            //      and ISTANBUL and Leech writes parameters every 1 hour
            return new Taper(new double[] { 280.0, 560.0, 1120.0, 1680.0, 2240.0, 2800.0, 3360.0 });
        }

        /// <summary>
        /// No separate rounded set exists here, so the unrounded taper is the same as the
        /// adjustment taper.
        /// </summary>
        public override Taper GetNamedAdjustmentTaper(AutoAccDurationAdjustment adjustment, string name)
        {
            if (name == "DurationNotRounded")
            {
                return GetAdjustmentTaper(adjustment);
            }
            return null;

        }
    }
}
