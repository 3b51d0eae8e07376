/*
 * Keeps a binary push button mode in step with a value held in the fitting MDA rather than in a
 * firmware parameter. Sync reads the MDA value and snaps it to the nearest taper position. A
 * trusted sync adopts that position without writing, and an untrusted one writes the taper value
 * back. Internal position changes update only the MDA and the performance string. External changes
 * also reapply the memory environments for the push button configuration.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Push button mixed mode (position 1): the push button changes both memories and volume.
    /// The setting is kept in the fitting MDA, and memories 1 and 2 take the environments the push
    /// button configuration gives them.
    /// </summary>
    public class HIAPushButtonMixed : HIAInstrumentAdjustmentBase
    {
        public HIAPushButtonMixed() : base()
        {
            m_name = "PushButtonMixed";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.Mixed);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.Mixed);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Binary; }
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myValue = Value;
            // The cast needs the fitting MDA to implement IFittingMdaV2. The raw MDA value is kept
            // so that it can be compared with the taper value of the position.
            double mdaValue = ((IFittingMdaV2)ParentInstrument.FittingMDA).PushButtonMixed;
            int oldPosition = Position;
            int newPosition = Taper.FindNearestPositionForValue(mdaValue);
            if (oldPosition == newPosition)
            {
                // The position is unchanged but the stored value only rounds to it. An untrusted
                // sync then rewrites the MDA with the position's exact taper value.
                if (!trusted && myValue != mdaValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                // A trusted sync moves the position without touching the MDA, so the performance
                // string has to be refreshed here explicitly.
                SetPositionInternallyWithoutParameterChanges(newPosition);
                CalculateAndSetPerformanceString(newPosition);
            }
            else
            {
                // An untrusted sync with a new position goes through the normal internal path
                // instead of writing the MDA directly.
                SetPositionInternally(newPosition);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // The memory environments depend on the new mode.
            CommonAdjustmentFunctions.SetMemoryEnvironmentsForPushButtonConfiguration(ParentHIAInstrument);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((IFittingMdaV2)ParentInstrument.FittingMDA).PushButtonMixed = (int)Taper[e.NewPosition];
            // The cast to int truncates the taper value before it is stored in the MDA.
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            // The strings are built from the taper on first use and then cached, and position must
            // be a valid index into them.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
