using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Adjustment used for enabling the wireless balance control Adjustment
    /// </summary>
    public class HIADigitalBalanceControlEnabledAdjustment : HIAInstrumentAdjustmentBase, ICrosBiCrosAdjustment
    {
        #region Member Variables
        /// <summary>
        /// The side the tapers were last loaded for; compared on each FittingMDA change so tapers
        /// are only reloaded when the side really changes.
        /// </summary>
        private Side _instrumentSide;
        private Taper _switch1E2ETaper;
        private Taper _switch2E2ETaper;
        #endregion

        #region constructors
        /// <summary>
        /// Constructor for adjustment
        /// </summary>
        public HIADigitalBalanceControlEnabledAdjustment()
            : base()
        {
            m_name = "DigitalBalanceControlEnabled";

            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ToolTip_DigitalBalanceEnable);
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Undo_DigitalBalanceEnable);

        }
        #endregion

        #region properties 

        /// <summary>
        /// AdjustmentType specifies if this is an assistance or controller adjustment
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Assistance; }
        }

        /// <summary>
        /// Called after this adjustment has been added to an instrument.  Subscribes to changes of the FittingMDA to follow side changes
        /// </summary>
        protected override void OnParentSet()
        {
            _instrumentSide = ParentInstrument.Side;
            // Side changes arrive through FittingMDA; the handler is removed again in
            // PerformDispose so the instrument does not keep this adjustment alive.
            ParentInstrument.FittingMDA.Changed += new EventHandler(FittingMDA_Changed);
            SetTapers();
        }

        /// <summary>
        /// Resynchronize the adjustment position and the actual parameter values following a parameter change. 
        /// </summary>
        /// <param name="trusted">the dirtiness of the parameters. true if all parameters were loaded correctly.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = ParentInstrument as HIAInstrument;

            double oldValue = Value;
            int oldPosition = Position;
            double newValue = instrument.GetParamValue(MemoryTypeID.Global, ParamIdentifier.DigitalBalanceSwitch1E2EDisable);
            // Only switch 1 is read back; switch 2 is assumed to follow the same position, since
            // both are always written together from one position.
            int newPosition = _switch1E2ETaper.FindNearestPositionForValue(newValue);

            if (oldPosition != newPosition)
            {
                // setting DE2E balance must compute dependent parameters
                if (trusted)
                {
                    // Trusted parameters already hold the right values, so only the position and
                    // text move; untrusted ones are rewritten from the new position.
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
            else
            {
                if (trusted == false)
                {
                    // Same position but a stored value off the taper point means the device
                    // drifted, so both switch parameters are rewritten to the taper values.
                    if (oldValue != newValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                }
            }
        }

        /// <summary>
        /// Called as a result of a controller setting the postion internally
        /// calls change things that affect myself
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// This is called as a result of the UI or external source setting the position 
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // Indicator availability depends on this setting, so it is recalculated only for
            // external changes; internal changes come from a controller that handles it.
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// All effects that have been split off into another function to be called when the position is set
        /// externally.
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // DE2E balance must compute dependent parameters
            SetParametersBasedOnPosition(e.NewPosition);
        }

        /// <summary>
        /// Effects on other adjustments when this adjustment is set externally
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);
        }

        /// <summary>
        /// Loads the switch tapers, using side specific tapers where the product requires them.
        /// </summary>
        private void SetTapers()
        {
            HIAInstrument instrument = ParentInstrument as HIAInstrument;
            string sideSuffix = string.Empty;

            // Only Custom products use side suffixed tapers, and only for Left or Right; any other
            // side uses the plain taper names.
            if (instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Custom)
            {
                if (instrument.Side == Side.Left || instrument.Side == Side.Right)
                {
                    sideSuffix = instrument.Side.ToString();
                }
            }

            _switch1E2ETaper = instrument.TaperLookup.GetAdjustmentTaper(Name + "Switch1E2E" + sideSuffix);
            _switch2E2ETaper = instrument.TaperLookup.GetAdjustmentTaper(Name + "Switch2E2E" + sideSuffix);
            // The base taper is switch 1, so position lookups and performance strings follow
            // switch 1.
            m_taper = _switch1E2ETaper;
        }

        /// <summary>
        /// This method calculates a string to display in the performance
        /// box when the adjustment is set to a given position.
        /// </summary>
        /// <param name="position">Position of adjustment.</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The string list is built once from the taper present at that time; a later taper
            // reload by side does not rebuild it.
            if (!m_performanceListFilled)
            {
                HIAInstrument instrument = ParentInstrument as HIAInstrument;
                m_performanceStringList = instrument.TaperLookup.
                    FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
        
        /// <summary>
        /// Performs weighting and compensation calculations and sets all appropriate parameters.
        /// </summary>
        /// <param name="position">Position to set parameters for.</param>
        private void SetParametersBasedOnPosition(int position)
        {
            HIAInstrument instrument = ParentInstrument as HIAInstrument;

            // Both switches are written from the same position so they always stay in step.
            instrument.SetParamValue(MemoryTypeID.Global, ParamIdentifier.DigitalBalanceSwitch1E2EDisable, _switch1E2ETaper[position]);
            instrument.SetParamValue(MemoryTypeID.Global, ParamIdentifier.DigitalBalanceSwitch2E2EDisable, _switch2E2ETaper[position]);

            CalculateAndSetPerformanceString(position);
        }


        /// <summary>
        /// handles changes of FittingMDA Side property 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FittingMDA_Changed(object sender, EventArgs e)
        {
            if (_instrumentSide != ParentInstrument.Side)
            {
                _instrumentSide = ParentInstrument.Side;
                SetTapers();
                // New side tapers can map the same position to other values, so the parameters are
                // rewritten for the current position.
                SetParametersBasedOnPosition(Position);
            }
        }

        #endregion

        #region ICrosBiCrosAdjustment Members

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // Only the HaloBiCROS device type supports this adjustment.
            get { return new[] { CrosBiCrosDeviceType.HaloBiCROS }; }
        }

        #endregion

        #region Dispose Methods
        /// <summary>
        /// Releases resources used by this class.  private. 
        /// </summary>
        protected override void PerformDispose()
        {
            // The parent or its FittingMDA may be null here, so the handler is detached only when
            // both exist.
            if (this.ParentInstrument != null && this.ParentInstrument.FittingMDA != null)
            {
                this.ParentInstrument.FittingMDA.Changed -= FittingMDA_Changed;
            }

            base.PerformDispose();
        }

        #endregion

    }
}
