/*
 * Keeps one memory's ear-to-ear phone streaming mode in line with the E2EPhoneStreamingMode
 * firmware parameter and with the memory environment. A sync reads the parameter, maps it to the
 * nearest taper position and forces Off when that mode does not fit the environment. A set makes
 * the same check the other way, putting the event's old position back before writing the
 * parameter. The external set path then updates dependent adjustments: the autocoil/telecoil
 * group, feedback cancellation for acoustic receive streams, and the monaural and transient
 * noise-reduction adjustments.
 */
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAEarToEarPhoneStreamingMode : HIAMemoryAdjustmentBase, ICrosBiCrosAdjustment
    {
        #region Constructors
        /// <summary>
        /// m_name is also the key for the taper and performance-string lookups.
        /// </summary>
        public HIAEarToEarPhoneStreamingMode()
        {
            m_name = "E2EPhoneStreamingMode";
            m_ToolTipTextBase = "E2E Phone Streaming";
            m_undoText = "Undo E2E Phone Streaming";
            m_undoTextType = UndoTextType.Changed;
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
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
        /// The mode checks compare the found taper position with E2EPhoneStreamingMode values, so
        /// taper positions have to be numbered the same as the enum.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)m_parentInstrument;
            double currentValue = Value;
            int position = Position;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            double memoryparam = ((HIAInstrument)m_parentInstrument).GetParamValue(memoryTypeID, ParamIdentifier.E2EPhoneStreamingMode);
            int firmwareValue = base.Taper.FindNearestPositionForValue(memoryparam);

            IFittingMdaV1 fittingMda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            MemoryEnvironment memEnv = fittingMda.GetMemoryEnvironment(ParentMemory.MemoryIndex);

            // NarrowFM is kept only in the four autocoil environments listed; for example NarrowFM
            // read in a Bio3Telephone memory syncs to Off.
            if ( firmwareValue == (int)E2EPhoneStreamingMode.NarrowFM 
                && !(memEnv == MemoryEnvironment.UtilityAutoCoilWBluetoothPhone || memEnv == MemoryEnvironment.UtilityAutoCoilWPhoneAcc 
                    || memEnv == MemoryEnvironment.UtilityAutoCoil || memEnv == MemoryEnvironment.OtherAutoCoil) )
            {
                firmwareValue = (int)E2EPhoneStreamingMode.Off;
            }
            else if ((firmwareValue == (int)E2EPhoneStreamingMode.NarrowInductive || firmwareValue == (int)E2EPhoneStreamingMode.WideInductive)
                        && EnumExtensions.GetMemoryEnvironmentType(memEnv) != MemoryEnvironmentType.Telecoil)
            {
                // The inductive modes are kept only in memories whose environment type is
                // Telecoil.
                firmwareValue = (int)E2EPhoneStreamingMode.Off;
            }

            // An untrusted sync at an unchanged position still rewrites the parameter when Value
            // differs from the firmware value; for example, if Off is held but firmware still
            // holds the NarrowFM value in a non-autocoil memory, the Off value is written back.
            if (position == firmwareValue)
            {
                if (!trusted && (currentValue != memoryparam))
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(position, firmwareValue, firmwareValue));
            }
            else
            {
                if (trusted)
                    SetPositionInternallyWithoutParameterChanges(firmwareValue);
                else
                    SetPositionInternally(firmwareValue);
            }
            // Unlike in the set paths, the performance string is refreshed here on every sync,
            // trusted or not.
            CalculateAndSetPerformanceString(firmwareValue);
            
        }
        #endregion Constructors
        #region Properties

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Pfs; }
        }
        #endregion

        #region Functions

        #region Functions that affect other adjustments

        /// <summary>
        /// Takes the taper value for the requested position. When the environment does not allow
        /// that mode it puts e.NewPosition back to e.OldPosition, then writes the value for
        /// whatever position remains. Because e is changed in place,
        /// ChangeThingsThatAffectOtherAdjustments on the external path sees the restored position.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            double paramToBeSet = ((List<double>)Taper)[e.NewPosition];

            IFittingMdaV1 fittingMda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            MemoryEnvironment memEnv = fittingMda.GetMemoryEnvironment(ParentMemory.MemoryIndex);

            if (paramToBeSet == (int)E2EPhoneStreamingMode.NarrowFM 
                && !(memEnv == MemoryEnvironment.UtilityAutoCoilWBluetoothPhone || memEnv == MemoryEnvironment.UtilityAutoCoilWPhoneAcc
                    || memEnv == MemoryEnvironment.UtilityAutoCoil || memEnv == MemoryEnvironment.OtherAutoCoil))
            {
                e.NewPosition = e.OldPosition;
            }
            else if (paramToBeSet == (int)E2EPhoneStreamingMode.NarrowInductive || paramToBeSet == (int)E2EPhoneStreamingMode.WideInductive)
            {
                if (EnumExtensions.GetMemoryEnvironmentType(memEnv) != MemoryEnvironmentType.Telecoil)
                {
                    e.NewPosition = e.OldPosition;
                }
            }
            // Read again after a possible revert so the written value matches e.NewPosition.
            paramToBeSet = ((List<double>)Taper)[e.NewPosition];

            instrument.SetParamValue(memoryTypeID, ParamIdentifier.E2EPhoneStreamingMode, paramToBeSet);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Runs only on the external path, after this adjustment's own parameter has been written.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Moving into or out of position 2 or 3 recalculates the autocoil/telecoil dependents;
            // other moves go straight to the noise-reduction handling.
            if (e.NewPosition == 2 || e.NewPosition == 3 || e.OldPosition == 2
                || e.OldPosition == 3)                 // The direction of accessorization for the listener has changed.
            {
                // The accessory counts as connected in non-acoustic receive environments and in
                // the two autocoil phone environments; outside those two it also needs a mode
                // other than Off.
                bool accessoryConnected = (EnumExtensions.IsReceiveStreamFromNonAcousticEnvironment(ParentMemory.MemoryEnvironment)
                    || ParentMemory.MemoryEnvironment == MemoryEnvironment.UtilityAutoCoilWBluetoothPhone 
                    || ParentMemory.MemoryEnvironment == MemoryEnvironment.UtilityAutoCoilWPhoneAcc);
                if (ParentMemory.MemoryEnvironment != MemoryEnvironment.UtilityAutoCoilWBluetoothPhone && ParentMemory.MemoryEnvironment != MemoryEnvironment.UtilityAutoCoilWPhoneAcc)
                {
                    accessoryConnected = accessoryConnected && e.NewPosition != (int)E2EPhoneStreamingMode.Off;
                }
                CommonAdjustmentFunctions.SetDependentAdjustmentsForAutocoilTelecoil(ParentMemory, accessoryConnected);

                MemoryEnvironment targetMemoryEnvironment = ParentMemory.TargetMemoryEnvironment;

                // Targets that receive an acoustic stream also get feedback cancellation disabled.
                if (EnumExtensions.IsReceiveStreamFromAcousticEnvironment(targetMemoryEnvironment))
                {
                    SetDependentAdjustmentsForAcousticReceiveStream();
                }
            }

            IMemoryAdjustment transientNoiseReduction = m_parentMemory.Adjustments["TransientNoiseReduction"];
            IMonauralNoiseReductionAdjustment monauralNoiseReduction =
                m_parentMemory.Adjustments["MonauralNoiseReduction"] as IMonauralNoiseReductionAdjustment;

            PediatricGroup pediatricGroup = ((IFittingMdaV1)m_parentInstrument.FittingMDA).PediatricGroup;

            // Switching to Off from another mode restores monaural noise reduction to its best-fit
            // setting; switching to a streaming mode lets the memory environment decide whether it
            // is turned off and whether it is enabled. Staying at Off changes nothing here.
            switch ((E2EPhoneStreamingMode)e.NewPosition)
            {
                case E2EPhoneStreamingMode.Off:
                    // We need to reset these values per our best fit setting.
                    if (monauralNoiseReduction != null && e.OldPosition != (int)E2EPhoneStreamingMode.Off)
                    {
                        monauralNoiseReduction.SetToBestFitSetting(pediatricGroup);
                    }
                    break;
                case E2EPhoneStreamingMode.NarrowFM:
                case E2EPhoneStreamingMode.NarrowInductive:
                case E2EPhoneStreamingMode.WideInductive:
                    if (monauralNoiseReduction != null)
                    {
                        monauralNoiseReduction.TurnOffBasedOnMemoryEnvironment(m_parentMemory.MemoryEnvironment, false);
                        monauralNoiseReduction.SetEnabledStateForMemoryEnvironment(m_parentMemory.MemoryEnvironment);
                    }
                    break;

                default:
                    break;
            }

            // Transient noise reduction is reset to best fit on every external change, whatever
            // the mode; the cast throws if that adjustment does not implement
            // IBestFitHandlingAdjustment.
            if (transientNoiseReduction != null)
                ((IBestFitHandlingAdjustment)transientNoiseReduction).SetToBestFitSetting(pediatricGroup);
        }

        /// <summary>
        /// Does nothing when the memory has no FeedbackCancellation adjustment or it is not an
        /// HIAAdjustmentBase.
        /// </summary>
        private void SetDependentAdjustmentsForAcousticReceiveStream()
        {
            MemoryAdjustments adjustments = ParentMemory.Adjustments;

            HIAAdjustmentBase feedbackCancellation = adjustments["FeedbackCancellation"] as HIAAdjustmentBase;
            if (feedbackCancellation != null)
            {
                feedbackCancellation.SetEnabledInternal(false);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Fills the list once per instance and indexes it by position, so position must be inside
        /// its range.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                    Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Each call returns a new one-element array holding the default CrosBiCrosDeviceType
        /// value.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new CrosBiCrosDeviceType[1];
            }
        }
    }
}
