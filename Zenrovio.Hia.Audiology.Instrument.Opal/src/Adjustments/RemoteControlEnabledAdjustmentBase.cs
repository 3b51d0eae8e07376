/*
 * Base class for the adjustment named RemoteControlEnabled. Position 1 sets the fitting MDA's
 * WirelessRemoteStyle to RemoteControl; position 0 resets the style to None, but only if it was
 * RemoteControl. Derived classes supply only GetNewValueFromParameters, which drives syncing from
 * parameters. On external changes, turning on resets the special feature to its default, enables
 * RemoteControlType and turns CPED and the Lightning adapter off. Turning off disables
 * RemoteControlType and, if neither streamer is on, clears the special feature. Every change ends
 * by refreshing the volume control manager.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System;
using System.Linq;
using System.Text;


using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    public abstract class RemoteControlEnabledAdjustmentBase : HIAInstrumentAdjustmentBase, IExternalUserControl
    {


        /// <summary>
        /// The name must stay RemoteControlEnabled, because OpalRemoteControlTypeAdjustment looks
        /// this adjustment up by that key.
        /// </summary>
        public RemoteControlEnabledAdjustmentBase()
            : base()
        {
            m_name = "RemoteControlEnabled";
            m_undoTextType = UndoTextType.Generic;
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.IDS_G_GENERIC_ADJUSTMENT_DISPLAY_NAME_FORMAT);
        }


        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.SingleAttributeAdjustment; }
        }


        #region Internal Functions: Mandatory overrides of AdjustmentBase


        /// <summary>
        /// The taper is loaded before the initial performance string is set, and this adjustment is
        /// then registered with the volume control manager.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            CalculateAndSetPerformanceString(m_position);
            //for volume control

            m_parentInstrument.VolumeControlManager.RegisterVolumeControlEnabledAdjustment(this);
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
        /// The target value comes from the derived class. Trusted syncs move the position without
        /// writing parameters, then refresh the performance string and volume state by hand. The
        /// enabled-state pass at the end runs on every sync, even when the position did not move.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myOldValue = this.Value;
 

            double newValue = GetNewValueFromParameters();

            int oldPosition = this.Position;
            int newPosition = this.Taper.FindNearestPositionForValue(newValue);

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
                    CalculateAndSetPerformanceString(newPosition);

                    //for volume control
                    base.ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();

                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }

           
            ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, newPosition, newPosition));
        }
        #endregion

        /// <summary>
        /// Derived classes return the value implied by the current parameters, on the taper's
        /// scale; the branches in this class treat position 1 as enabled.
        /// </summary>
        protected abstract double GetNewValueFromParameters();

        /// <summary>
        /// Only turning off from RemoteControl clears the style. If another style such as CPED is
        /// active, position 0 leaves it in place, so turning this off does not undo a CPED setting.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            IFittingMdaV2 fittingMDAV2 = (IFittingMdaV2)((HIAInstrument)base.ParentInstrument).FittingMDA;
            WirelessRemoteStyle oldRcsType = fittingMDAV2.WirelessRemoteStyle;

            if (e.NewPosition == 1)//turning this on
            {
                fittingMDAV2.WirelessRemoteStyle = WirelessRemoteStyle.RemoteControl;
            }
            else
            {
                if (oldRcsType == WirelessRemoteStyle.RemoteControl)
                {
                    fittingMDAV2.WirelessRemoteStyle = WirelessRemoteStyle.None; //because this disables the feature all the way
                }
            }

            //for volume control
            base.ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
            CalculateAndSetPerformanceString(e.NewPosition);
        }




        /// <summary>
        /// Virtual, so derived instruments can replace the cross-adjustment handling.
        /// RemoteControlType is cast without a null check and must exist. The CPED, Lightning and
        /// special feature adjustments are each checked for null before use.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            IAdjustment cpedEnabled = this.ParentInstrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
            IAdjustment lightningEnabled = this.ParentInstrument.Adjustments["LightningAdapterEnabled"];

            OpalRemoteControlSpecialFeatureAdjustment specialFeatureAdj = (this.ParentInstrument.Adjustments["RemoteControlSpecialFeature"] as OpalRemoteControlSpecialFeatureAdjustment);
            OpalE2EInstrumentBaseAdjustment remoteControlTypeAdjustment = (OpalE2EInstrumentBaseAdjustment)ParentInstrument.Adjustments["RemoteControlType"];

            // Turning on: the special feature first returns to its default position, then
            // RemoteControlType is enabled. The special feature is enabled only if the type is
            // already Custom. CPED and Lightning are set to 0 through their Position setters, so
            // this adjustment and those streamers are never left on together by this path.
            if (e.NewPosition == 1)
            {
                if (specialFeatureAdj != null)
                {
                    int defaultPos = (int)specialFeatureAdj.DefaultPosition;
                    if (specialFeatureAdj.Position != defaultPos)
                    {
                        specialFeatureAdj.SetPositionInternally(defaultPos);
                    }
                }
                if (!remoteControlTypeAdjustment.Enabled)
                {
                    remoteControlTypeAdjustment.Enable();
                }
                if (specialFeatureAdj != null && !specialFeatureAdj.Enabled && remoteControlTypeAdjustment.Position == (int)WirelessRemoteType.Custom)
                {
                    specialFeatureAdj.Enable();
                }

                if ((cpedEnabled != null && cpedEnabled.Position == 1))
                {
                    cpedEnabled.Position = 0;
                }

                if ((lightningEnabled != null && lightningEnabled.Position == 1))
                {
                    lightningEnabled.Position = 0;
                }

            }
            else //turning this off
            {
                // Turning off: RemoteControlType is moved to position 0 before it is disabled. The
                // special feature is cleared and disabled only if no CPED or Lightning adjustment
                // is at position 1, and a missing adjustment counts as off. For example, with CPED
                // at 1 the special feature is left as it is.
                if (remoteControlTypeAdjustment.Enabled)
                {
                    remoteControlTypeAdjustment.Position = 0;
                    remoteControlTypeAdjustment.Disable();
                }
                bool cpedDisabled = (cpedEnabled == null || ((cpedEnabled != null && cpedEnabled.Position == 0)));
                bool lightningDisabled = (lightningEnabled == null || ((lightningEnabled != null && lightningEnabled.Position == 0)));

                if (cpedDisabled && lightningDisabled && specialFeatureAdj != null)
                {
                    specialFeatureAdj.SetPositionToNoneAndDisable();
                }

            }
            
            // Indicator and mute indicator availability are recomputed after both directions.
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);
        CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForMuteIndicator(ParentInstrument, true);
        }

        /// <summary>
        /// This finds the performance string from the matching taper
        /// </summary>
        /// <param name="position"></param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // Built from the taper on the first call and cached; the position indexes the list
            // directly, so it must be in range.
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
            // Runs after every sync. Position 1 enables RemoteControlType and moves CPED to 0,
            // but, unlike the external path, leaves Lightning and the special feature untouched.
            // Position 0 only disables RemoteControlType and does not reset its position.
            if (e.NewPosition == 1)
            {
                if (!((HIAAdjustmentBase)this.ParentInstrument.Adjustments["RemoteControlType"]).Enabled)
                {
                    ((OpalE2EInstrumentBaseAdjustment)this.ParentInstrument.Adjustments["RemoteControlType"]).Enable();
                }

                OpalCellPhoneEntertainmentDeviceEnabledAdjustment cpedEnabled = this.ParentInstrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"] as OpalCellPhoneEntertainmentDeviceEnabledAdjustment;
                if ((cpedEnabled != null && cpedEnabled.Position == 1))
                {
                    cpedEnabled.Position = 0;
                }
            }
            else if (((HIAAdjustmentBase)this.ParentInstrument.Adjustments["RemoteControlType"]).Enabled)
            {
                ((OpalE2EInstrumentBaseAdjustment)this.ParentInstrument.Adjustments["RemoteControlType"]).Disable();
            }
            //for volume control
            base.ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
        }

        #region IUserControlAdjustment

        #region Mandatory overrides


        /// <summary>
        /// Volume control, memory and mute toggle are enabled exactly when the position is 1. Ear
        /// level, tinnitus and balance control never are.
        /// </summary>
        public bool IsVolumeControlEnabled
        {
            get { return (m_position == 1); }
        }


        public bool IsMemoryEnabled
        {
            get { return (m_position == 1); }
        }

        public bool IsEarLevelControl
        {
            get { return (false); }
        }


        public bool IsTinnitusLevelControlEnabled
        {
            get
            {
                return (false);
            }
        }


        public bool IsBalanceControlEnabled
        {
            get
            {
                return (false);
            }
        }


        public bool IsMuteToggleEnabled
        {
            get
            {
                return (m_position == 1);
            }
        }


        #endregion


        public bool CouldTinnitusLevelControlBeEnabled
        {
            get { return false; }
        }

        public bool TriggersVolumeIndicators
        {
            get { return true; }
        }

        #endregion

       
    }
}
