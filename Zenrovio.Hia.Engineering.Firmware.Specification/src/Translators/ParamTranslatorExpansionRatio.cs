/*
 * Stores an expansion ratio as 1/value - 1 through the direct translator and reads it back as
 * 1/(stored + 1). Example: 0.25 is stored as 3, and 3 reads back as 0.25. A zero input is encoded
 * as if it were MinValue.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorExpansionRatio : ParamTranslatorDirect
    {
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            double temp = value;

            if (temp != 0)
                temp = (1 / temp) - 1;
            else
                temp = (1 / param.MinValue) - 1;

            return base.ParamToDsp(param, temp);
        }

        public override double DspToParam(IParamDefinition param,
                                        IMemoryBlockSpecification memBlock,
                                        uint dspValue)
        {
            double temp = base.DspToParam(param, memBlock, dspValue);
            // A stored -1 would divide by zero. In that case the exception below carries MinValue,
            // which Quantize returns in place of a result.
            if (temp != -1)
                return 1 / (temp + 1);
            else
                temp = param.MinValue;

            throw new TranslationErrorException(string.Format(CultureInfo.InvariantCulture,
                "ParamTranslatorExpansionRatio: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue), temp);
        }
    }
}
