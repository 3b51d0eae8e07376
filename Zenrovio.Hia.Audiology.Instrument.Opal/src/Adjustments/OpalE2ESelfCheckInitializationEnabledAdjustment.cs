/*
 * Keeps the remote control special feature adjustment in step with the self-check initialization
 * setting whenever that setting is changed from outside. The new on/off state is passed to the
 * remote control adjustment so it can recompute which of its positions are enabled. If self-check
 * is being turned off while the remote control sits on InitiateSelfCheck, the remote control is
 * moved to None. Only after that does the base handling apply the change.
 */
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    public class OpalE2ESelfCheckInitializationEnabledAdjustment : OpalE2EInstrumentBaseAdjustment
    {
        public OpalE2ESelfCheckInitializationEnabledAdjustment()
        {
            m_name = "E2ESelfCheckInitializationEnabled";

            m_undoTextType = UndoTextType.IncreaseDecrease;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.E2ESelfCheckInitializationEnabledToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.E2EUndoText) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.SelfCheckUndoText);

            ParameterType = ParameterType.GlobalHIAParameter;
            ParamIdentifier = ParamIdentifier.SelfCheckInitializationEnabled;
            ChildAdjustmentName = "SelfDiagEnable";
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var rcSF = ParentInstrument.Adjustments["RemoteControlSpecialFeature"];

            if (rcSF != null)
            {
                var adjProvider = rcSF as ITaperAndPerformanceStringUpdateable;
                adjProvider.UpdateTaperAndPerformanceString(e.NewPosition == (int) OnOff.On);
                // This clears a position that the update above has just disabled. For example, a
                // new position of Off with the remote control at InitiateSelfCheck leaves the
                // remote control at None.
                if (e.NewPosition != (int)OnOff.On && ((IPositionAdjustment)rcSF).Position == (int)RemoteControlSpecialFeature.InitiateSelfCheck)
                {
                    ((IPositionAdjustment)rcSF).Position = (int)RemoteControlSpecialFeature.None;
                }
            }
            // The base handling runs last, so the sibling adjustment has already been updated when
            // this change is applied.
            base.OnSetPositionExternally(e);
        }
     }
}
