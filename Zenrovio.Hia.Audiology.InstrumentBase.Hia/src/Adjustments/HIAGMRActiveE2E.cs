/*
 * Runs the "GMRActiveE2E" on/off adjustment, which mirrors the GMRMemoryEnable serial-number
 * parameter. The adjustment may be On only while at least one memory has an automatic environment
 * and the E2E pair address is valid. During sync, the OnSync flag turns off the pair-address
 * guards and the automatic-memory check so that the device value can be loaded unchanged. Outside
 * sync, attempts to turn it On without a valid pair address are reverted and the control is
 * disabled. An external On change also pushes On into every memory-change gesture's E2E
 * adjustment. UpdateEnabledState enables the control when it is On or any automatic memory exists.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAGMRActiveE2E : HIAInstrumentAdjustmentBase, ISetEnablePropertyExternally
    {
        public override AdjustmentType AdjustmentType { get { return AdjustmentType.Adjustment; } }

        /// <summary>
        /// True only while OnSyncPositionWithParameters runs; the guards in
        /// OnSetPositionInternally, OnSetPositionExternally, SetEnabled and
        /// ChangeThingsThatAffectMyself check it to let device values through.
        /// </summary>
        private bool OnSync = false;

        public HIAGMRActiveE2E()
        {
            m_name = "GMRActiveE2E";
        }

        public virtual void SetPositionBasedOnOtherAdjustments()
        {
            IUserControlManager hiaUserControlsManager = ParentInstrument.UserControlManager;
            // The position is recomputed only when the user controls allow memory changes;
            // otherwise it is left as is, but the enabled state is still refreshed.
            if (hiaUserControlsManager.IsMemoryChangeEnabled == true)
            {
                var isE2EMemoryEnabled = hiaUserControlsManager.IsE2EMemoryEnabled;
                var isThereAnAutomaticMemory = ParentInstrument.Memories.Any(memory => memory.MemoryEnvironment.IsAutomaticMemoryEnvironment());

                // Position is 1 only if E2E memory is enabled and an automatic memory exists, e.g.
                // E2E enabled but no automatic memory gives 0.
                Position = (isE2EMemoryEnabled &&
                    isThereAnAutomaticMemory)
                    ? 1
                    : 0;
            }

            UpdateEnabledState();
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)ParentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            try
            {
                OnSync = true;
                double oldValue = Value;
                double param = ((HIAInstrument)ParentInstrument).GetParamValue(MemoryTypeID.Serial_Number, ParamIdentifier.GMRMemoryEnable);
                int oldPosition = Position;
                int newPosition = Taper.FindPositionForValue(param);

                // A device value of On is demoted to Off when no memory is automatic, so the
                // adjustment never shows On without an automatic memory.
                if (newPosition == (int)OnOff.On)
                {
                    var isThereAnAutomaticMemory = ParentInstrument.Memories.Any(memory => memory.MemoryEnvironment.IsAutomaticMemoryEnvironment());
                    if (!isThereAnAutomaticMemory)
                    {
                        newPosition = (int)OnOff.Off;
                    }
                }

                if (oldPosition == newPosition)
                {
                    // Same position but a different raw value on an untrusted sync re-applies the
                    // position, which writes the taper value back over the device value.
                    if (!trusted && (oldValue != param))
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                }
                else
                {
                    if (trusted)
                    {
                        // A trusted sync moves to the device position without writing parameters;
                        // an untrusted one goes through the normal internal set, which writes
                        // them.
                        SetPositionInternallyWithoutParameterChanges(newPosition);
                    }
                    else
                    {
                        SetPositionInternally(newPosition);
                    }
                }

                UpdateEnabledState();
                CalculateAndSetPerformanceString(newPosition);
            }
            finally
            {
                // Cleared in finally so an exception during sync cannot leave the guards
                // permanently bypassed.
                OnSync = false;
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Outside sync, a request for On without a valid E2E pair address is reverted to the
            // old position and the control is disabled.
            if ((OnSync == false) && !ParentInstrument.IsE2EPairAddressValid() && (e.NewPosition == (int)OnOff.On))
            {
                e.NewPosition = e.OldPosition;
                SetEnabled(false);
                return;
            }

            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if ((OnSync == false) && !ParentInstrument.IsE2EPairAddressValid() && (e.NewPosition == (int)OnOff.On))
            {
                e.NewPosition = e.OldPosition;
                SetEnabled(false);
                return;
            }

            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (OnSync == false)
            {
                // Only an Off-to-On transition outside sync is checked; without an automatic
                // memory it is reverted to Off and nothing is written.
                if ((e.NewPosition == (int)OnOff.On) && (e.OldPosition == (int)OnOff.Off))
                {
                    var isThereAnAutomaticMemory = ParentInstrument.Memories.Any(memory => memory.MemoryEnvironment.IsAutomaticMemoryEnvironment());
                    if (!isThereAnAutomaticMemory)
                    {
                        e.NewPosition = (int)OnOff.Off;
                        return;
                    }
                }
            }

            var param = Taper[e.NewPosition];

            var isE2EMemoryStillEnabled = ParentInstrument.UserControlManager.IsE2EMemoryEnabled;
            // Writes unless the value is 0 while E2E memory is still enabled; e.g. switching to a
            // taper value of 0.0 with E2E memory on leaves the device parameter unchanged.
            if ((param != 0.0) || (isE2EMemoryStillEnabled != true))
            {
                ((HIAInstrument)ParentInstrument).SetParamValue(MemoryTypeID.Serial_Number, ParamIdentifier.GMRMemoryEnable, param);
            }
            UpdateEnabledState();

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Only turning On is propagated: each memory-change gesture that has an E2E adjustment
            // is set to the same position.
            if (e.NewPosition == (int)OnOff.On)
            {
                var padEMemoryGestureAdjustments =
                    from gesture in ParentInstrument.UserControlManager.GestureAdjustments
                    where gesture.PositionAsUserControlFunction.IsMemoryChange() &&
                          gesture.E2EAdjustment != null
                    select gesture.E2EAdjustment;

                foreach (IGestureE2EAdjustment padEMemoryGestureAdjustment in padEMemoryGestureAdjustments)
                {
                    padEMemoryGestureAdjustment.Position = e.NewPosition;
                }
            }
        }

        protected virtual void CalculateAndSetPerformanceString(int position)
        {
            if (m_performanceListFilled == false)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        protected override void SetEnabled(bool isEnabled)
        {
            // Outside sync, a missing or invalid E2E pair address forces the control disabled
            // whatever isEnabled asks for.
            if ((OnSync == false) && !ParentInstrument.IsE2EPairAddressValid())
            {
                base.SetEnabled(false);
                return;
            }
            base.SetEnabled(isEnabled);
        }

        public virtual void UpdateEnabledState()
        {
            var isThereAnAutomaticMemory = ParentInstrument.Memories.Any(memory => memory.MemoryEnvironment.IsAutomaticMemoryEnvironment());
            // Enabled when the adjustment is On or any memory is automatic; SetEnabled can still
            // override this when the pair address is invalid.
            bool shouldEnable = (Position == (int)OnOff.On) ||
                isThereAnAutomaticMemory;

            SetEnabled(shouldEnable);
        }

        public void Enable(bool enable)
        {
            SetEnabled(enable);
        }
    }
}
