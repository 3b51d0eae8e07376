/*
 * Provides the base for adjustments that belong to a single memory. It keeps that memory, hands
 * the memory's instrument to the base class when the memory is set, and builds the gain adaptation
 * tool tip list from the taper length. Derived classes such as HIAGainReductionAdjustmentBase call
 * LoadGainAdaptationToolTips once their parent is known.
 */
using System.Collections.Generic;
using System.Globalization;
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Translation;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public abstract class HIAMemoryAdjustmentBase : HIAAdjustmentBase, IMemoryAdjustment    
    {
        /// <summary>
        /// Null until SetParentMemory runs, so ParentMemory returns null before then.
        /// </summary>
        protected IMemory m_parentMemory = null;
        // Set by adjustments that stay valid while memories are linked one way.
        protected bool m_validForOneWayMemoryLinking;

        protected HIAMemoryAdjustmentBase() : base() { }

        #region IMemoryAdjustment Members

        public IMemory ParentMemory
        {
            get { return m_parentMemory; }
        }

        /// <summary>
        /// Must be called with a non-null memory, since its ParentInstrument is read right away;
        /// this call also sets the instrument used by the base class.
        /// </summary>
        public void SetParentMemory(IMemory parentMemory)
        {
            m_parentMemory = parentMemory;
            this.PassInstrumentToBaseClass(parentMemory.ParentInstrument);
        }

        #endregion

        /// <summary>
        /// The list holds one introductory tip, then one tip per taper position above 0, each
        /// filled with a number. A taper of 2 entries gives a single tip with 10; a taper of 5
        /// entries gives tips with 5, 10, 15 and 20.
        /// </summary>
        protected virtual void LoadGainAdaptationToolTips()
        {
            List<string> tips = new List<string>();
            tips.Add(AudiologyTranslator.GetString(AudiologyStringKeys.TheseOptionsControlTheAmountOfGainReduction));
            // The literal {0} is placed between the two translated halves so that the later Format
            // calls can insert the number.
            string tipFormat = string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", AudiologyTranslator.GetString(AudiologyStringKeys.SetThisFunctionToOff), "{0}", AudiologyTranslator.GetString(AudiologyStringKeys.ToMatchTheBasicQualityAndPerformance));
            if (Taper.Count == 2)
            {
                tips.Add(string.Format(CultureInfo.CurrentCulture, tipFormat, 10));
            }
            else
            {
                for (int i = 1; i < Taper.Count; ++i)
                {
                    tips.Add(string.Format(CultureInfo.CurrentCulture, tipFormat, i * 5));
                }
            }
            m_ToolTipList = tips.ToArray();
        }

    }
}
