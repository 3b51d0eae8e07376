/*
 * Maps the cell phone entertainment device enabled state to the fitting MDA's WirelessRemoteStyle,
 * with position 1 meaning on and 0 meaning off. On older parameter layouts it also maps that state
 * to the MEL_REMOTE_CONTROL_STYLE program parameter. An internal position change updates only this
 * adjustment's own MDA and parameter state. An external change does the same and then calls the
 * shared CPED/Lightning handler for other adjustments. Syncing from parameters derives the
 * position from the MDA style and a firmware support check, then rewrites the remote control style
 * parameter and refreshes the volume control manager.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
	public class OpalCellPhoneEntertainmentDeviceEnabledAdjustment : HIACellPhoneEntertainmentDeviceEnabledAdjustment
	{
        /// <summary>
        /// Pairing address prefix returned by Prefix; nothing in this class assigns it after
        /// construction.
        /// </summary>
        private string m_PairingAddressPrefix = "3D"; //Opal

        public OpalCellPhoneEntertainmentDeviceEnabledAdjustment()
            : base()
        {
            m_name = "CellPhoneEntertainmentDeviceEnabled";
            m_undoTextType = UndoTextType.Generic;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.IDS_CS_CELL_PHONE_ENTERTAINMENT_DEVICE_ENABLED);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.IDS_G_GENERIC_ADJUSTMENT_DISPLAY_NAME_FORMAT);
        }


        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.SingleAttributeAdjustment; }
        }

        #region Internal Functions: Mandatory overrides of AdjustmentBase


        /// <summary>
        /// Runs when the parent instrument is attached. The taper is looked up by m_name before the
        /// performance string is set, because building the performance string list reads this
        /// adjustment's taper. The registration ties this adjustment to the volume control manager,
        /// whose RefreshIsAnyVolumeControlEnabled is called after each change below.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            CalculateAndSetPerformanceString(m_position);
            //for volume control

            m_parentInstrument.VolumeControlManager.RegisterVolumeControlEnabledAdjustment(this);
        }


        /// <summary>
        /// An internal change, such as one from a sync, touches only this adjustment's own state,
        /// so a change pushed in from elsewhere does not propagate back out to other adjustments.
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }



        /// <summary>
        /// A user-driven change updates this adjustment's own MDA style and parameter first. The
        /// CPED/Lightning handler therefore runs after the style is already CPED, or already
        /// cleared.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Rebuilds the position from the fitting MDA rather than from a raw parameter. When
        /// trusted, the position is moved with SetPositionInternallyWithoutParameterChanges, so the
        /// performance string and volume control state are refreshed by hand. When not trusted,
        /// SetPositionInternally handles the move.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myOldValue = this.Value;

            double newValue = double.MinValue;
            int platformID = ((HIAInstrument)base.ParentInstrument).EngineeringInstrument.FirmwareData.FirmwareConfig.PlatformID;
            IFittingMdaV2 fittingMDA = (IFittingMdaV2)((HIAInstrument)base.ParentInstrument).FittingMDA;
            // The feature counts as on only when the MDA style is CPED and CPEDSupported accepts
            // this platform ID and firmware version. For example, style CPED on a firmware that
            // CPEDSupported rejects gives newValue 0.
            bool isCPEDSupportedRuntimeCheck = AudienceLocaleSupportedFeature.CPEDSupported(platformID, base.ParentInstrument.GetFirmwareVersion());
                    
            if (fittingMDA.WirelessRemoteStyle == WirelessRemoteStyle.CPED && isCPEDSupportedRuntimeCheck)
            {
                newValue = 1;
            }
            else
            {
                newValue = 0;
            }

            int oldPosition = this.Position;
            // The taper maps 0 or 1 to its nearest position. The branches below treat position 1
            // as enabled.
            int newPosition = this.Taper.FindNearestPositionForValue(newValue);

            // If the position is unchanged but the stored Value differs from newValue, an
            // untrusted sync still runs the internal change logic so that the MDA and parameter
            // get rewritten. A trusted sync skips this.
            if (oldPosition == newPosition)
            {
                if(!trusted)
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

            //for adjustments that needs to know just the Enabled property
            ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(new AdjustmentPositionChangeAttemptedEventArgs(newPosition,newPosition,newPosition));
        }
        #endregion

        /// <summary>
        /// isOpalOrEarlier is true only when the instrument defines MEL_REMOTE_CONTROL_STYLE and
        /// its product family is not Paris or newer; the parameter is written only in that case.
        /// Turning on always sets the style to CPED and the parameter to 1. Turning off clears the
        /// style to None only if it was CPED. If the style was RemoteControl, it is kept but the
        /// parameter is still set to 0. Any other previous style leaves both the style and the
        /// parameter untouched.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)base.ParentInstrument;
            IFittingMdaV2 fittingMDA = (IFittingMdaV2)hiaInstrument.FittingMDA;
            WirelessRemoteStyle oldRcsType = fittingMDA.WirelessRemoteStyle;

            var isOpalOrEarlier = (hiaInstrument.GetParamDefinition(MemoryTypeID.Program, ParamIdentifier.MEL_REMOTE_CONTROL_STYLE, 0) != null) && !hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer();
            if (e.NewPosition == 1)//turning this on
            {
                fittingMDA.WirelessRemoteStyle = WirelessRemoteStyle.CPED;

                if (isOpalOrEarlier)
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.Program, ParamIdentifier.MEL_REMOTE_CONTROL_STYLE, 1);
                }
            }
            else
            {
                if (oldRcsType == WirelessRemoteStyle.CPED)
                {
                    fittingMDA.WirelessRemoteStyle = WirelessRemoteStyle.None; //because this disables the feature all the way
                    if (isOpalOrEarlier)
                    {
                        hiaInstrument.SetParamValue(MemoryTypeID.Program, ParamIdentifier.MEL_REMOTE_CONTROL_STYLE, 0);
                    }
                }
                else if (oldRcsType == WirelessRemoteStyle.RemoteControl)
                {
                    if (isOpalOrEarlier)
                    {
                        hiaInstrument.SetParamValue(MemoryTypeID.Program, ParamIdentifier.MEL_REMOTE_CONTROL_STYLE, 0);
                    }
                }
            }

            //for volume control
            base.ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
            // e.NewPosition is used directly as an index into the cached performance string list,
            // so it must be a valid taper position.
            CalculateAndSetPerformanceString(e.NewPosition);
        }



        /// <summary>
        /// The only cross-adjustment effect is the shared handler, called with the CPED streamer
        /// and a flag that is true when the new position is 1.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //parameter change only for cped or lightning
            CommonAdjustmentFunctions.HandleCpedOrLightningAdapterEnabled(HIAAutoStreamingEnabledAdjustment.AudioStreamers.CPED, (e.NewPosition == 1),
                    ParentInstrument);
        }

        /// <summary>
        /// This finds the performance string from the matching taper
        /// </summary>
        /// <param name="position"></param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The list is built from the taper on the first call and then reused for the life of
            // this instance. The position indexes it directly, so the position must be within the
            // list's range.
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
            // Runs after every sync, with the old, proposed and new positions all equal to the
            // synced position. On Opal-or-earlier layouts it sets MEL_REMOTE_CONTROL_STYLE to 1 or
            // 0 to match the position, without checking the previous remote style as
            // ChangeThingsThatAffectMyself does. The volume control refresh runs on every layout.
            HIAInstrument hiaInstrument = (HIAInstrument)base.ParentInstrument;

            var isOpalOrEarlier = (hiaInstrument.GetParamDefinition(MemoryTypeID.Program, ParamIdentifier.MEL_REMOTE_CONTROL_STYLE, 0) != null) && !hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer();
            if (isOpalOrEarlier)
            {


            if (e.NewPosition == 1)//turning this on
            {
                hiaInstrument.SetParamValue(MemoryTypeID.Program, ParamIdentifier.MEL_REMOTE_CONTROL_STYLE, 1);
            }
            else
            {
                hiaInstrument.SetParamValue(MemoryTypeID.Program, ParamIdentifier.MEL_REMOTE_CONTROL_STYLE, 0);
            }
            }
            
            //for volume control
            base.ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
        }

        #region IUserControlAdjustment

        #region Mandatory overrides.


        /// <summary>
        /// Volume control and mute toggle follow position 1. Memory is always reported enabled,
        /// while ear level, tinnitus and balance control never are.
        /// </summary>
        public override bool IsVolumeControlEnabled
        {
            get { return (m_position == 1); }
        }


        public override bool IsMemoryEnabled
        {
            get { return (true); }
        }

        public override bool IsEarLevelControl
        {
            get { return (false); }
        }


        public override bool IsTinnitusLevelControlEnabled
        {
            get
            {
                return (false);
            }
        }


        public override bool IsBalanceControlEnabled
        {
            get
            {
                return (false);
            }
        }


        public override bool IsMuteToggleEnabled
        {
            get
            {
                return (base.Position == 1);
            }
        }


        #endregion

        public override bool CouldTinnitusLevelControlBeEnabled
        {
            get { return false; }
        }

        public override bool TriggersVolumeIndicators
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Returns the fixed pairing address prefix field.
        /// </summary>
        public override string Prefix
        {
            get
            {
                return m_PairingAddressPrefix;
            }
        }

    }
}
