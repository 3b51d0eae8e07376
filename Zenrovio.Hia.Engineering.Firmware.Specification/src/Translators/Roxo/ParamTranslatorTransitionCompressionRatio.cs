using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    /// <summary>
    /// The stored value is computed from four HAGC offsets and slopes on the same channel, so the
    /// value argument is ignored.
    /// </summary>
    public class ParamTranslatorTransitionCompressionRatio : ParamTranslatorDirect
    {
        private readonly MemoryTypeID _memType;
        private readonly IParameterValues _paramValues;

        public ParamTranslatorTransitionCompressionRatio(MemoryTypeID memType, IParameterValues paramValues)
        {
            _memType = memType;
            _paramValues = paramValues;
        }

        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            // The forward slope is the slope of the HAGC curve as it transitions into compression - i.e. increasing level
            // The expansion order of the forward slope as an expander is always 1 (because transitions are 1:1 in compression or expansion)  

            // input data/params
            double spchRecovOffset = 0; // SpeechRecovOffset
            double spchLimitOffset = 0; // SpeechLimitOffset
            double forwardOffset = 0; // ForwardOffset
            double forwardSlope = 0; // ForwardSlope

            // output - expansion ratio
            double expansionRatio;

            // Read the params

            try
            {
                forwardOffset = _paramValues.GetParamValue(_memType, ParamIdentifier.ForwardOffset, (int)param.Channel);
                forwardSlope = _paramValues.GetParamValue(_memType, ParamIdentifier.ForwardSlope, (int)param.Channel);
                spchLimitOffset = _paramValues.GetParamValue(_memType, ParamIdentifier.SpeechLimitOffset, (int)param.Channel);
                spchRecovOffset = _paramValues.GetParamValue(_memType, ParamIdentifier.SpeechRecoveryOffset, (int)param.Channel);
            }

            catch (System.NullReferenceException e)
            {
                throw new TranslationErrorException("ParamTranslatorTransitionCompressionRatio: other params not found" + e.Message);
            }

            // calculate translated value

            expansionRatio = 0;
            // When ForwardOffset minus ForwardSlope is zero or negative, 0 is stored. This avoids
            // a division by zero.
            if ((forwardOffset - forwardSlope) > 0)

            {
             // Example: recovery 20, limit 10, offset 15 and slope 5 give 10 / 10 = 1.
             expansionRatio = (spchRecovOffset - spchLimitOffset) / (forwardOffset - forwardSlope);
            }
           
            else
            {
                expansionRatio = 0;
            }
           

            return base.ParamToDsp(param, expansionRatio);

        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {
            // Returned when the decoded word is -1, which would make the formula divide by zero.
            double compressionRatio = 100;           // value when default
            double xprimeramp_inverse;
            xprimeramp_inverse = base.DspToParam(param, memBlock, dspValue);

            // convert the XPRIMER_AMP_INVERSE to Expansion Ratio
            if (xprimeramp_inverse != -1)
            {
                // Works out to 1 / (1 + x). Example: x = 3 gives 0.25.
                compressionRatio = -1 * 1 / (-1 - xprimeramp_inverse);
            }

            return compressionRatio;

        }
    }
}
