using System;

using System.Diagnostics.CodeAnalysis;

using Zenrovio.Hia.Engineering.Firmware.Interfaces;



namespace Zenrovio.Hia.Engineering.Firmware.Specification

{

    /// <summary>

    /// Extensions for a <see cref="IParamDefinition"/>

    /// </summary>

    public static class ParamDefinitionHelper

    {

        /// <summary>

        /// Determines whether inbound value is valid as shown against the definitions min and max values, 

        /// where if within eplision it attempts to get as close as possible.

        /// </summary>

        /// <param name="param">The param.</param>

        /// <param name="testValue">The test value.</param>

        /// <param name="outValue">If test value is valid, outValue will be either set to the inbound value, or an eplison value as close to the inbound value as possible.</param>

        /// <returns></returns>

        public static bool IsValidValue(this IParamDefinition param, double testValue, [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#", Justification = "wah wah wah."), SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")] out double outValue)

        {

            double epsilon = (double).0001;

            outValue = testValue;



            if (testValue <= param.MaxValue && testValue >= param.MinValue)

            {

                //Okay value is within range, and is the inbound to return.

                return true;

            }

            // Values up to 0.0001 beyond a bound are clamped to that bound and accepted; anything
            // further out is rejected, with outValue left at the input.
            if (testValue > param.MaxValue && testValue <= param.MaxValue + epsilon)

            {

                //Okay value is close to max, use it.

                outValue = param.MaxValue;

                return true;

            }

            if (testValue < param.MinValue && testValue >= param.MinValue - epsilon)

            {

                //Okay value is close to min, use it.

                outValue = param.MinValue;

                return true;

            }



            return false;

        }





        /// <summary>

        /// Determines whether inbound value is valid as shown against the definitions min and max values, 

        /// where if within eplision it attempts to get as close as possible.

        /// </summary>

        /// <param name="param">The param.</param>

        /// <param name="testValue">The test value.</param>

        /// <returns></returns>

        public static bool IsValidValue(this IParamDefinition param, double testValue)

        {

            // No tolerance here, so a value accepted by the overload with an out value can be
            // rejected by this one.
            if (testValue <= param.MaxValue && testValue >= param.MinValue)

            {

                //Okay value is within range, and is the inbound to return.

                return true;

            }

            return false;

        }



        /// <summary>

        /// Computes the number of bits in the mask.

        /// </summary>

        /// <param name="mask">The bitmask.</param>

        /// <param name="bitwidth">The bit width.</param>

        /// <returns>The number of bits in the mask.</returns>

        public static Int32 BitWidth(UInt64 mask, UInt64 bitwidth)

        {

            // Counts only the first contiguous run of ones within the lowest bitwidth bits, e.g.
            // 0b1011 gives 2. A mask of zero gives 0.
            int bitwidth_actual = 0;



            //Iterate through as many bits as was indicated

            for (UInt64 i = 0; i < bitwidth; i++)

            {

                if ((mask & 1) != 0)

                {

                    bitwidth_actual++;   //current bit is a '1', increment current bit count

                }

                else if (bitwidth_actual > 0)

                {

                    // Stops at the first zero after the run, so any higher set bits are ignored.
                    break;  //current bit is a '0' and we have already encountered a '1', take what we have and get out of here

                }

                mask >>= 1;  //move up a bit in the mask

            }



            return bitwidth_actual;

        }

    }

}
