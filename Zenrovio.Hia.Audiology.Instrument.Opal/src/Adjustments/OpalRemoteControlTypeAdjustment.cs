/*
 * Exposes the fitting MDA's WirelessRemoteType as a position; the position number is cast directly
 * to and from the WirelessRemoteType enum. Setting the position writes the type into the MDA and
 * updates the performance string. External changes also enable or disable the
 * RemoteControlSpecialFeature adjustment depending on whether the type is Custom, and recompute
 * indicator and mute indicator availability. Syncing reads the type back from the MDA and then
 * applies the Custom-only enabled state of the special feature adjustment.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Linq;
using System.Text;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    /// <summary>
    /// Naming for this must correspond to the FE and the taper
    /// </summary>
    public class OpalRemoteControlTypeAdjustment : OpalE2EInstrumentBaseAdjustment, IUserControlEnabledAdjustment
    {
        public OpalRemoteControlTypeAdjustment()
            : base()
        {
            m_name = "RemoteControlType";
            m_undoTextType = UndoTextType.Generic;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.zzzZZfca_RemoteControl_S_TOOL_TIP);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.IDS_G_GENERIC_ADJUSTMENT_DISPLAY_NAME_FORMAT);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.SingleAttributeAdjustment; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            CalculateAndSetPerformanceString(m_position);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// The target value is the MDA's WirelessRemoteType cast to int, so the taper's values must
        /// line up with the enum's numbers. Trusted syncs move the position without writing
        /// parameters; untrusted ones go through SetPositionInternally.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myOldValue = this.Value;

            double newValue = (int)((IFittingMdaV2)((HIAInstrument)base.ParentInstrument).FittingMDA).WirelessRemoteType;

           
            int oldPosition = this.Position;

            int newPosition = this.Taper.FindNearestPositionForValue(newValue);

            // If the position is unchanged but Value differs from the MDA's type, an untrusted
            // sync reruns ChangeThingsThatAffectMyself. That writes (WirelessRemoteType)position
            // back into the MDA.
            if (oldPosition == newPosition)
            {
                if (!trusted)
                {
                    if (myOldValue != newValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                }
                else
                {
                    //do nothing
                }
            }
            else
            {
                if (trusted)
                {
                    this.SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
            //for adjustments that needs to know just the Enabled property
            ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, newPosition, newPosition));
        }
        /// <summary>
        /// Position n is stored as the enum member whose value is n; for example, position 2 stores
        /// the member with value 2. After writing the type, the position indexes the performance
        /// string list.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
           ((IFittingMdaV2)((HIAInstrument)base.ParentInstrument).FittingMDA).WirelessRemoteType = (WirelessRemoteType)e.NewPosition;
            CalculateAndSetPerformanceString(e.NewPosition);
        }


        /// <summary>
        /// The special feature adjustment is looked up with as, so a missing or differently typed
        /// entry is skipped. Any type other than Custom resets the special feature to none and
        /// disables it if it is enabled. Custom enables it at its default position, but only when
        /// RemoteControlEnabled is at position 1 and the special feature is currently disabled.
        /// RemoteControlEnabled is cast directly, so it must exist. Indicator and mute indicator
        /// availability are recomputed in every case.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            OpalRemoteControlSpecialFeatureAdjustment specialFeatureAdj = (ParentInstrument.Adjustments["RemoteControlSpecialFeature"] as OpalRemoteControlSpecialFeatureAdjustment);
            if (specialFeatureAdj != null)
            {
                if (e.NewPosition != (int)WirelessRemoteType.Custom)
                {
                    if (specialFeatureAdj.Enabled == true)
                    {
                        specialFeatureAdj.SetPositionToNoneAndDisable();
                    }
                }
                else
                {
                    IPositionAdjustment remoteControlEnabledAdjustment = (IPositionAdjustment)ParentInstrument.Adjustments["RemoteControlEnabled"];
                    if (remoteControlEnabledAdjustment.Position == 1 && specialFeatureAdj.Enabled == false)
                    {
                        specialFeatureAdj.Enable();
                        specialFeatureAdj.Position = (int)specialFeatureAdj.DefaultPosition;
                    }
                }
            }
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForMuteIndicator(ParentInstrument, true);
        }

        /// <summary>
        /// This finds the performance string from the matching taper
        /// </summary>
        /// <param name="position"></param>
        protected override void CalculateAndSetPerformanceString(int position)
        {
            // The performance strings are filled from the taper once per instance and cached; each
            // later call only indexes the list by position.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// This function handles this adjustments values changing because of other adjustment positions
        /// </summary>
        /// <param name="e"></param>
        private void ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(AdjustmentPositionChangeAttemptedEventArgs e)
        {           
            // Unlike the external path, this only toggles Enabled and never moves the special
            // feature's position: Custom enables it and any other type disables it. Because it
            // runs after every sync, the special feature's enabled state tracks the current type
            // whenever that adjustment exists.
            OpalRemoteControlSpecialFeatureAdjustment specialFeatureAdj = (OpalRemoteControlSpecialFeatureAdjustment)ParentInstrument.Adjustments["RemoteControlSpecialFeature"];
            if (specialFeatureAdj != null)
            {
                if (e.NewPosition != (int)WirelessRemoteType.Custom)
                {
                    if (specialFeatureAdj.Enabled == true)
                    {
                        specialFeatureAdj.Disable();
                    }
                }
                else
                {
                    if (specialFeatureAdj.Enabled == false)
                    {
                        specialFeatureAdj.Enable();
                    }
                }
            }
        }

        #region IUserControlAdjustment
        #region Mandatory overrides
        /// <summary>
        /// Volume control is always reported enabled, memory control is enabled for every position
        /// except 2, and ear level control is never enabled.
        /// </summary>
        public bool IsVolumeControlEnabled
        {
            get { return (true); }
        }

        public bool IsMemoryEnabled
        {
            get { return (base.Position != 2); }
        }
        public bool IsEarLevelControl
        {
            get { return (false); }
        }
       

        #endregion
        #endregion
    }
}
