/*
 * Supplies three-position quiet gain reduction tables to the Gen2 base, which caches them in
 * OnParentSet and indexes them by the new position on each change. Position 0 is neutral, and
 * positions 1 and 2 enable LLNR. By position 2, attenuation, slope and expansion have moved
 * furthest from the neutral values. For a standard device, the channel attenuations at position 1
 * sit halfway between positions 0 and 2; for example, channel 0 runs 0, -1.5, -3. Each array is
 * sized by NumberOfPositionsForThisProduct, and three literals fill its start.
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
    public class TeslaGen220QuietGainReductionAdjustment : TeslaGen2QuietGainReductionAdjustmentBase
    {
        #region Protected Properties

        protected override double[] LLNREnableByPosition
        {
            get
            {
                var llnrEnableByPosition = new double[NumberOfPositionsForThisProduct()];
                // The product needs at least three positions or CopyTo throws ArgumentException;
                // extra positions keep 0 and so keep LLNR off.
                new double[] { 0, 1, 1 }.CopyTo(llnrEnableByPosition, 0);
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
                    new double[] { 0, -1.5, -3 }.CopyTo(llnrMaxAttenuationByPositionCh0, 0);
                }
                else
                {
                    // Non-standard devices never attenuate channel 0 on this product.
                    new double[] { 0, 0, 0 }.CopyTo(llnrMaxAttenuationByPositionCh0, 0);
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
                    new double[] { 0, -3, -6 }.CopyTo(llnrMaxAttenuationByPositionCh1, 0);
                }
                else
                {
                    // Non-standard channel 1 steps 0, -1, -2, which is one third of the standard
                    // 0, -3, -6.
                    new double[] { 0, -1, -2 }.CopyTo(llnrMaxAttenuationByPositionCh1, 0);
                }

                return llnrMaxAttenuationByPositionCh1;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionTelecoilCh0
        {
            get
            {
                var llnrMaxAttenuationByPositionTelecoilCh0 = new double[NumberOfPositionsForThisProduct()];
                // Telecoil channel 0 stays 0 at position 1 and drops to -1 only at position 2.
                new double[] { 0, 0, -1 }.CopyTo(llnrMaxAttenuationByPositionTelecoilCh0, 0);
                return llnrMaxAttenuationByPositionTelecoilCh0;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionTelecoilCh1
        {
            get
            {
                var llnrMaxAttenuationByPositionTelecoilCh1 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, -2, -2 }.CopyTo(llnrMaxAttenuationByPositionTelecoilCh1, 0);
                return llnrMaxAttenuationByPositionTelecoilCh1;
            }
        }
        protected override double[] LLNRAHLPerLevelByPositionCh0
        {
            get
            {
                var llnrAHLPerLevelByPositionCh0 = new double[NumberOfPositionsForThisProduct()];
                // The channel 0 slope rises 0, 0.35, 0.7. Worked example: at position 2 on a
                // standard device outside telecoil use, the base writes LLNR 1, attenuations -3
                // and -6, and slopes 0.7 and 2.
                new double[] { 0, 0.35, 0.7 }.CopyTo(llnrAHLPerLevelByPositionCh0, 0);
                return llnrAHLPerLevelByPositionCh0;
            }
        }
        protected override double[] LLNRAHLPerLevelByPositionCh1
        {
            get
            {
                var llnrAHLPerLevelByPositionCh1 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, 2, 2 }.CopyTo(llnrAHLPerLevelByPositionCh1, 0);
                return llnrAHLPerLevelByPositionCh1;
            }
        }
        /// <summary>
        /// These are three fixed zeros, not sized by NumberOfPositionsForThisProduct.
        /// </summary>
        protected override double[] LTASSOffsets => new double[3] { 0, 0, 0 };

        protected override double[][] ExpansionRatioByPosition
        {
            get
            {
                var expansionRatioByPosition = new double[NumberOfPositionsForThisProduct()][];
                // The middle row of 0.85 sits between 1.0 and 0.7; any rows beyond the third stay
                // null.
                new[] {
                    Enumerable.Repeat(1.0, 24).ToArray(),
                    Enumerable.Repeat(0.85, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray()
                }.CopyTo(expansionRatioByPosition, 0);
                return expansionRatioByPosition;
            }
        }

        protected override double[][] TelecoilExpansionRatioByPosition
        {
            get
            {
                var telecoilExpansionRatioByPosition = new double[NumberOfPositionsForThisProduct()][];
                // The telecoil rows go 1.0, 0.7, 0.4, which is lower than the normal table from
                // position 1 on.
                new[] {
                    Enumerable.Repeat(1.0, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray(),
                    Enumerable.Repeat(0.4, 24).ToArray()
                }.CopyTo(telecoilExpansionRatioByPosition, 0);
                return telecoilExpansionRatioByPosition;
            }
        }

        #endregion Protected Properties
    }
}
