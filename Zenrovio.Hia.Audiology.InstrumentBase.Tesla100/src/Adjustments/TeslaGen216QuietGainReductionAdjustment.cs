/*
 * Holds the two-position quiet gain reduction tables that the Gen2 base caches in OnParentSet and
 * later indexes by adjustment position when it writes LLNR, QGRMaxAttenuation and QGRAHLSlope.
 * Position 0 turns everything off. Position 1 enables LLNR with channel attenuations of -3/-6 on a
 * standard device, or 0/-2 otherwise. The telecoil attenuation and both expansion-ratio tables are
 * the same for every device type. Arrays are sized by NumberOfPositionsForThisProduct, and only
 * their first two entries are set from literals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGen216QuietGainReductionAdjustment : TeslaGen2QuietGainReductionAdjustmentBase
    {
        #region Protected Properties

        protected override double[] LLNREnableByPosition
        {
            get
            {
                // A new array is built on every call, so callers never share one table instance;
                // unset trailing entries default to 0.
                var llnrEnableByPosition = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, 1 }.CopyTo(llnrEnableByPosition, 0);
                return llnrEnableByPosition;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionCh0
        {
            get
            {
                double[] llnrMaxAttenuationByPositionCh0 = new double[NumberOfPositionsForThisProduct()];

                if (IsStandardDevice)
                {
                    new double[] { 0, -3 }.CopyTo(llnrMaxAttenuationByPositionCh0, 0);
                }
                else
                {
                    // When IsStandardDevice is false, channel 0 receives no attenuation at any
                    // position.
                    new double[] { 0, 0 }.CopyTo(llnrMaxAttenuationByPositionCh0, 0);
                }

                return llnrMaxAttenuationByPositionCh0;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionCh1
        {
            get
            {
                double[] llnrMaxAttenuationByPositionCh1 = new double[NumberOfPositionsForThisProduct()];

                if (IsStandardDevice)
                {
                    new double[] { 0, -6 }.CopyTo(llnrMaxAttenuationByPositionCh1, 0);
                }
                else
                {
                    new double[] { 0, -2 }.CopyTo(llnrMaxAttenuationByPositionCh1, 0);
                }

                return llnrMaxAttenuationByPositionCh1;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionTelecoilCh0
        {
            get
            {
                // Telecoil channel 0 is -1 at position 1; the base picks these telecoil arrays
                // over the normal ones when its telecoil expansion-ratio flag is set.
                var llnrMaxAttenuationByPositionTelecoilCh0 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, -1 }.CopyTo(llnrMaxAttenuationByPositionTelecoilCh0, 0);
                return llnrMaxAttenuationByPositionTelecoilCh0;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionTelecoilCh1
        {
            get
            {
                var llnrMaxAttenuationByPositionTelecoilCh1 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, -2 }.CopyTo(llnrMaxAttenuationByPositionTelecoilCh1, 0);
                return llnrMaxAttenuationByPositionTelecoilCh1;
            }
        }
        protected override double[] LLNRAHLPerLevelByPositionCh0
        {
            get
            {
                var llnrAHLPerLevelByPositionCh0 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, 0.7 }.CopyTo(llnrAHLPerLevelByPositionCh0, 0);
                return llnrAHLPerLevelByPositionCh0;
            }
        }
        /// <summary>
        /// The channel 1 slope of 2 at position 1 is the same for every device type.
        /// </summary>
        protected override double[] LLNRAHLPerLevelByPositionCh1
        {
            get
            {
                var llnrAHLPerLevelByPositionCh1 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, 2 }.CopyTo(llnrAHLPerLevelByPositionCh1, 0);
                return llnrAHLPerLevelByPositionCh1;
            }
        }
        /// <summary>
        /// These are two fixed zeros, and the length stays 2 even if the product has more
        /// positions.
        /// </summary>
        protected override double[] LTASSOffsets => new double[2] { 0, 0 };

        protected override double[][] ExpansionRatioByPosition
        {
            get
            {
                // The array is sized by the position count but filled with only two rows; CopyTo
                // throws ArgumentException if fewer than two positions are reported.
                var expansionRatioByPosition = new double[NumberOfPositionsForThisProduct()][];
                new[] {
                    Enumerable.Repeat(1.0, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray()
                }.CopyTo(expansionRatioByPosition, 0);
                return expansionRatioByPosition;
            }
        }

        protected override double[][] TelecoilExpansionRatioByPosition
        {
            get
            {
                // Telecoil expansion is 1.0 at position 0 and 0.4 at position 1, across all 24
                // entries; any later rows remain null.
                var telecoilExpansionRatioByPosition = new double[NumberOfPositionsForThisProduct()][];
                new[] {
                    Enumerable.Repeat(1.0, 24).ToArray(),
                    Enumerable.Repeat(0.4, 24).ToArray()
                }.CopyTo(telecoilExpansionRatioByPosition, 0);
                return telecoilExpansionRatioByPosition;
            }
        }

        #endregion Protected Properties
    }
}
