/*
 * Quiet gain reduction adjustment built on the expansion adjustment. For defeatured Z-series
 * device definitions it uses the taper and performance-string tables whose key has '_ProAkustik'
 * appended. OnParentSet, PerformanceString and CalculateAndSetPerformanceString each add that
 * suffix under the same device check, so a change to the rule has to be made in all three.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Definition;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAQuietGainReductionAdjustment : HIAExpansionAdjustment
    {
        #region Constructors

        public HIAQuietGainReductionAdjustment()
        {
            m_name = "QuietGainReduction";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyAdjustments_UndoFitFit_QGR);
            m_undoTextType = UndoTextType.Changed;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTips_FitFit_QGRSmokeAlarmsSmallKeyUpDoorbellsForDevicesWithASA3andV4Platforms);
        }

        /// <summary>
        /// Looks up the taper under the plain name, or under the name plus '_ProAkustik' for
        /// defeatured Z-series definitions, before handing on to the base setup.
        /// </summary>
        protected override void OnParentSet()
        {
            string name = this.m_name;
            if (CommonAdjustmentFunctions.IsProAkustikDefeaturedZSeriesDevice(m_parentInstrument.Definition))
            {
                name += "_ProAkustik";
            }
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(name);
            base.OnParentSet();
        }

        /// <summary>
        /// A performance string that was set explicitly takes priority. Otherwise the list is
        /// filled lazily once a parent exists and indexed by Position, and null is returned while
        /// there is no parent and no list yet.
        /// </summary>
        public override string PerformanceString
        {
            get
            {
                if (m_performanceString == null)
                {
                    if (!m_performanceListFilled && m_parentInstrument != null)
                    {
                        string proAkustik = "";
                        if (CommonAdjustmentFunctions.IsProAkustikDefeaturedZSeriesDevice(m_parentInstrument.Definition))
                        {
                            proAkustik = "_ProAkustik";
                        }
                        m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                            m_name + proAkustik, Taper);
                        m_performanceListFilled = true;
                    }
                    if (m_performanceStringList != null)
                        return m_performanceStringList[Position];
                    return null;
                }
                else
                {
                    return m_performanceString;
                }
            }
        }

        public virtual double[] DefaultCompressionThresholdsValuesFromProductCatalog { get; protected set; }
        #endregion

        #region Adjustment-Specific Functions

        public virtual void SetCompressionThresholdValuesPerChannel(double[] defaultCompressionThresholdsValuesFromProductCatalog)
        {
        }
        #endregion

        /// <summary>
        /// Uses the same suffix rule as OnParentSet so the strings come from the table that matches
        /// the taper; the list is filled only once per instance and must cover position.
        /// </summary>
        protected override void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                string name = Name;
                if (CommonAdjustmentFunctions.IsProAkustikDefeaturedZSeriesDevice(m_parentInstrument.Definition))
                {
                    name += "_ProAkustik";
                }
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                    name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
