/*
 * Supplies five-position quiet gain reduction tables to the Gen2 base. The base caches them in
 * OnParentSet and, on each position change, writes the entries for the new position to the
 * instrument. Position 0 is neutral. Positions 1 to 4 enable LLNR, with deeper channel attenuation
 * on standard devices (channel 1 goes down to -14) than on others (down to -6). Telecoil
 * attenuation, AHL slopes and expansion ratios do not depend on device type. Each getter allocates
 * a fresh array of NumberOfPositionsForThisProduct entries and copies five literals to its start.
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
    public class TeslaGen224QuietGainReductionAdjustment : TeslaGen2QuietGainReductionAdjustmentBase
    {
        #region Protected Properties

        protected override double[] LLNREnableByPosition
        {
            get
            {
                var llnrEnableByPosition = new double[NumberOfPositionsForThisProduct()];
                // With five literals, fewer than five positions makes CopyTo throw
                // ArgumentException, and more positions leave trailing zeros, meaning LLNR is off
                // there.
                new double[] { 0, 1, 1, 1, 1 }.CopyTo(llnrEnableByPosition, 0);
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
                    new double[] { 0, -1.5, -3, -6, -8 }.CopyTo(llnrMaxAttenuationByPositionCh0, 0);
                }
                else
                {
                    // Non-standard channel 0 stays unattenuated through position 2 and reaches
                    // -1.5 and -3 only at positions 3 and 4.
                    new double[] { 0, 0, 0, -1.5, -3 }.CopyTo(llnrMaxAttenuationByPositionCh0, 0);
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
                    // Standard channel 1 runs 0, -3, -6, -10, -14; for example, position 3 writes
                    // -10 to QGRMaxAttenuation index 1 when the telecoil flag is off.
                    new double[] { 0, -3, -6, -10, -14 }.CopyTo(llnrMaxAttenuationByPositionCh1, 0);
                }
                else
                {
                    // Non-standard channel 1 steps 0, -1, -2, -3, -6, which are smaller steps than
                    // the standard table.
                    new double[] { 0, -1, -2, -3, -6 }.CopyTo(llnrMaxAttenuationByPositionCh1, 0);
                }

                return llnrMaxAttenuationByPositionCh1;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionTelecoilCh0
        {
            get
            {
                var llnrMaxAttenuationByPositionTelecoilCh0 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, 0, -1, -2, -3 }.CopyTo(llnrMaxAttenuationByPositionTelecoilCh0, 0);
                return llnrMaxAttenuationByPositionTelecoilCh0;
            }
        }
        protected override double[] LLNRMaxAttenuationByPositionTelecoilCh1
        {
            get
            {
                var llnrMaxAttenuationByPositionTelecoilCh1 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, -2, -2, -3, -3 }.CopyTo(llnrMaxAttenuationByPositionTelecoilCh1, 0);
                return llnrMaxAttenuationByPositionTelecoilCh1;
            }
        }
        protected override double[] LLNRAHLPerLevelByPositionCh0
        {
            get
            {
                var llnrAHLPerLevelByPositionCh0 = new double[NumberOfPositionsForThisProduct()];
                // The channel 0 slope grows with position up to 1.5, while channel 1 holds at 2
                // from position 1 on.
                new double[] { 0, 0.35, 0.7, 1.2, 1.5 }.CopyTo(llnrAHLPerLevelByPositionCh0, 0);
                return llnrAHLPerLevelByPositionCh0;
            }
        }
        protected override double[] LLNRAHLPerLevelByPositionCh1
        {
            get
            {
                var llnrAHLPerLevelByPositionCh1 = new double[NumberOfPositionsForThisProduct()];
                new double[] { 0, 2, 2, 2, 2 }.CopyTo(llnrAHLPerLevelByPositionCh1, 0);
                return llnrAHLPerLevelByPositionCh1;
            }
        }
        /// <summary>
        /// This is a literal of length 5 and does not depend on the position count.
        /// </summary>
        protected override double[] LTASSOffsets => new double[5] { 0, 0, 0, 0, 0 };

        protected override double[][] ExpansionRatioByPosition
        {
            get
            {
                var expansionRatioByPosition = new double[NumberOfPositionsForThisProduct()][];
                // Five uniform 24-entry rows fall from 1.0 to 0.4 as the position rises.
                new[] {
                    Enumerable.Repeat(1.0, 24).ToArray(),
                    Enumerable.Repeat(0.85, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray(),
                    Enumerable.Repeat(0.6, 24).ToArray(),
                    Enumerable.Repeat(0.4, 24).ToArray()
                }.CopyTo(expansionRatioByPosition, 0);
                return expansionRatioByPosition;
            }
        }

        protected override double[][] TelecoilExpansionRatioByPosition
        {
            get
            {
                var telecoilExpansionRatioByPosition = new double[NumberOfPositionsForThisProduct()][];
                // Rows 0 to 3 are uniform. Row 4 is the only non-uniform row: it falls from 0.3
                // over its first entries to 0.15 for the last fourteen.
                new[] {
                    Enumerable.Repeat(1.0, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray(),
                    Enumerable.Repeat(0.4, 24).ToArray(),
                    Enumerable.Repeat(0.3, 24).ToArray(),
                    new double[24] { 0.3, 0.3, 0.275, 0.25, 0.225, 0.2, 0.2, 0.2, 0.2, 0.2, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15 }
                }.CopyTo(telecoilExpansionRatioByPosition, 0);
                return telecoilExpansionRatioByPosition;
            }
        }

        #endregion Protected Properties
    }
}
