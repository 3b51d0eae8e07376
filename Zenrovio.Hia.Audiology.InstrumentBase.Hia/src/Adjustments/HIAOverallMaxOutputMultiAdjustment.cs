/*
 * Groups a memory's maximum output adjustments under the name OverallMaxOutput and moves them
 * together. An increment lowers each child's position by the increment count, but never below that
 * child's MaxEnabledPosition, and reports whether any child actually moved.
 */
using System;
using System.Linq;
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Translation;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAOverallMaxOutputMultiAdjustment : MultiAdjustmentBase
    {
        public HIAOverallMaxOutputMultiAdjustment(IMemory parentMemory)
            : base(parentMemory)
        {
            m_name = "OverallMaxOutput";

            this.m_undoText = AudiologyTranslator.GetString(Zenrovio.Hia.Audiology.Instrument.HiaAudiologyInstrumentAvmShared.StringKey.MaximumOutputAdjustmentChanged.ToString());

            this.m_baseToolTipText = AudiologyTranslator.GetString(Zenrovio.Hia.Audiology.Instrument.HiaAudiologyInstrumentAvmShared.StringKey.MaximumOutputAdjustmentToolTip.ToString());
        }

        /// <summary>
        /// Returns false when there are no child adjustments or when none of them moved.
        /// </summary>
        protected override bool OnIncrement(int incrementCount)
        {
            bool somethingChanged = false;
            if (Adjustments != null)
            {
                // first save the starting positions
                Dictionary<string, int> oldPosition = new Dictionary<string, int>();
                foreach (string adjName in Adjustments.Keys)
                {
                    // The snapshot is taken before any change so the final comparison measures
                    // movement against the starting state.
                    oldPosition[adjName] = Adjustments[adjName].Position;
                }

                // then increment until we're all at max
                foreach (string adjName in Adjustments.Keys)
                {
                    // Max makes MaxEnabledPosition a floor: old 7, increment 3, floor 5 gives 5,
                    // and old 9, increment 2 gives 7. A child already below its floor is raised to
                    // it, so old 3 becomes 5.
                    Adjustments[adjName].Position = Math.Max(((IMaxOutputAdjustment)Adjustments[adjName]).MaxEnabledPosition, oldPosition[adjName] - incrementCount);
                }

                // True if at least one child ends at a different position than it started; a child
                // already sitting at its floor does not count.
                somethingChanged = Adjustments.Keys.Any(key => Adjustments[key].Position != oldPosition[key]);
            }

            return somethingChanged;
        }
    }
}
