using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    /// <summary>
    /// The stored value is computed from Volume, SpeechRecoveryOffset and UnlimitedVolume on the
    /// same channel, so the value argument to ParamToDsp is ignored.
    /// </summary>
    public class ParamTranslatorNoiseCompressionRatio : ParamTranslatorDirect
    {
        private readonly MemoryTypeID _memType;
        private readonly IParameterValues _paramValues;


        public ParamTranslatorNoiseCompressionRatio(MemoryTypeID memType, IParameterValues paramValues)
        {
            _memType = memType;
            _paramValues = paramValues;
        }

        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            // Noise expansion ratio = UnLimitedGain / (input_level-SpeechRecovOffset)
            // It is teh process of the HAGC volume as an expander. (inversion)

            // Noise compression ratio = Linear Gain / (input_level-SpeechRecovOffset)
            // This is the process of the HAGC volume as applied to noise as an expander with a zero ratio. (so inversion)

            double spchRecovOffset = 0;                                     // SpeechRecovOffset
            double linearGainDSP = 0;                                       // Linear Gain
            double unLimitedGain = 0;                                       // UnLimitedGain
            double expansionRatio;

            // A NullReferenceException from the lookups is turned into TranslationErrorException,
            // so callers only have to handle one error type.
            try
            {
                linearGainDSP = _paramValues.GetParamValue(_memType, ParamIdentifier.Volume, (int)param.Channel);
                spchRecovOffset = _paramValues.GetParamValue(_memType, ParamIdentifier.SpeechRecoveryOffset, (int)param.Channel);
                unLimitedGain = _paramValues.GetParamValue(_memType, ParamIdentifier.UnlimitedVolume, (int)param.Channel);
            }

            catch (System.NullReferenceException e)
            {
                throw new TranslationErrorException("ParamTranslatorNoiseCompressionRatio: other params not found" + e.Message);
            }
          

            expansionRatio = 0;



            // When the denominator is zero or negative the ratio is stored as 0. This avoids a
            // division by zero or a negative ratio.
            if ((linearGainDSP - spchRecovOffset) > 0)
            {
                // Example: UnlimitedVolume 20, Volume 30 and SpeechRecoveryOffset 10 give 20 / 20
                // = 1.
                expansionRatio = unLimitedGain / (linearGainDSP - spchRecovOffset);
            }

            else
            {
                expansionRatio = 0;
            }

            return base.ParamToDsp(param, expansionRatio);
        }

        public override double DspToParam(Interfaces.IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            // This value is returned when the decoded word is exactly -1, where the formula below
            // would divide by zero.
            double compressionRatio = 100;           // value when default
            double xprimeramp_inverse;
            xprimeramp_inverse = base.DspToParam(param, memBlock, dspValue);

            // convert the XPRIMER_AMP_INVERSE to Expansion Ratio
            if (xprimeramp_inverse != -1)
            {
                // Works out to 1 / (1 + x). Example: x = 1 gives 0.5 and x = 0 gives 1.
                compressionRatio = -1 * 1 / (-1 - xprimeramp_inverse);
            }

            return compressionRatio;
        }
    }
}
