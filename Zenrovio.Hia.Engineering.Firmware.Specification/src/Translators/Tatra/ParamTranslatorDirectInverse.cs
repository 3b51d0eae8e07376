/*
 * Stores the reciprocal of the value through the direct translation. Zero is substituted with
 * range limits instead of dividing by zero. For example, 4 is stored as 0.25.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorDirectInverse : ParamTranslatorDirect
    {

        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            // A value of 0 is written as 1/MinValue instead.
            double dblTemp = 1 / param.MinValue;
            if (value != 0)
            {

                dblTemp = 1 / value;
            }


            return base.ParamToDsp(param, dblTemp);
        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {

            // A decoded 0 reads back as the parameter's MaxValue instead of dividing by zero.
            double dblTemp = param.MaxValue;

            double dblReturnValue = base.DspToParam(param, memBlock, dspValue);
            if (dblReturnValue != 0)
            {
                dblTemp = 1 / dblReturnValue;
            }


            return dblTemp;
        }
    }
}
