/*
 * Supplies a two-position set of quiet gain reduction tables to the Gen2 base. The base caches
 * these arrays when the parent is set and, on each position change, writes the entry at the new
 * position to the instrument. Position 0 leaves LLNR off, with zero attenuation, zero AHL slope
 * and unity expansion. Position 1 turns LLNR on, with an attenuation that depends on
 * IsStandardDevice. Every getter allocates a fresh array sized by NumberOfPositionsForThisProduct
 * and copies two literal values into its start.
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
    public class TeslaGen210QuietGainReductionAdjustment : TeslaGen2QuietGainReductionAdjustmentBase
    {
        #region Protected Properties

        protected override double[] LLNREnableByPosition
        {
            get
            {
                var llnrEnableByPosition = new double[NumberOfPositionsForThisProduct()];
                // CopyTo throws ArgumentException if the product reports fewer than two positions;
                // with more positions, the extra entries stay 0, which means LLNR stays off.
                new double[] { 0, 1 }.CopyTo(llnrEnableByPosition, 0);
                return llnrEnableByPosition;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionCh0
        {
            get
            {
                double[] llnrMaxAttenuationByPositionCh0 = new double[NumberOfPositionsForThisProduct()];

                // Only the standard-device case attenuates channel 0 at position 1 (-3); otherwise
                // both positions give 0.
                if (IsStandardDevice)
                {
                    new double[] { 0, -3 }.CopyTo(llnrMaxAttenuationByPositionCh0, 0);
                }
                else
                {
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

                // Channel 1 is attenuated at position 1 in both branches: -6 for a standard device
                // and -2 otherwise.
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
        /// <summary>
        /// The telecoil tables do not depend on IsStandardDevice; the base writes them instead of
        /// the Ch0/Ch1 tables when its telecoil expansion-ratio flag is set.
        /// </summary>
        protected override double[] LLNRMaxAttenuationByPositionTelecoilCh0
        {
            get
            {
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
        /// This array is fixed at two entries and does not follow NumberOfPositionsForThisProduct,
        /// unlike the other tables.
        /// </summary>
        protected override double[] LTASSOffsets => new double[2] { 0, 0 };

        protected override double[][] ExpansionRatioByPosition
        {
            get
            {
                // This is a jagged table with one 24-value row per position; rows past the two
                // supplied stay null rather than zero.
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
                var telecoilExpansionRatioByPosition = new double[NumberOfPositionsForThisProduct()][];
                // In the telecoil rows, position 1 uses 0.4 in all 24 entries, against 0.7 in the
                // normal table.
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
