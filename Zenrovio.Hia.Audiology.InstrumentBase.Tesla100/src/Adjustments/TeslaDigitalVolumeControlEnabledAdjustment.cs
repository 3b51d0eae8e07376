/*
 * Makes the digital volume control enabled adjustment follow the instrument's side. OnParentSet
 * records the side and subscribes to the fitting data area's Changed event. When that event
 * reports a different side, SetTapers reloads four switch tapers whose names include a side suffix
 * for BiCros products, and the parameters are then reapplied for the current position. Switch1
 * acts as the master taper, and the class reports HearingAidOnly and BiCros as its supported CROS
 * device types.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments {
    public class TeslaDigitalVolumeControlEnabledAdjustment : HIADigitalVolumeControlEnabledAdjustment, ICrosBiCrosAdjustment {
        /// <summary>
        /// Starts as Undefined and is set in OnParentSet; FittingMDA_Changed compares against this
        /// cached value to detect a side change.
        /// </summary>
        private Side _instrumentSide = Side.Undefined;
        private Zenrovio.Hia.Audiology.Instrument.Taper _switch1Taper = null;
        private Zenrovio.Hia.Audiology.Instrument.Taper _switch2Taper = null;
        private Zenrovio.Hia.Audiology.Instrument.Taper _switch1E2ETaper = null;
        private Zenrovio.Hia.Audiology.Instrument.Taper _switch2E2ETaper = null;

        public void RefreshParameters() {
            this.OnSyncPositionWithParameters(true);
            SetParametersBasedOnPosition(this.Position);
        }

        protected override void OnParentSet() {
            _instrumentSide = this.ParentInstrument.Side;
            ((IManufacturerDataArea)(this.ParentInstrument.FittingMDA)).Changed += new EventHandler(FittingMDA_Changed);
            // The handler is hooked before the base call, so side changes made during base setup
            // are also seen.
            base.OnParentSet();
        }

        protected override void OnSyncPositionWithParameters(bool trusted) {
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e) {
            SetParametersBasedOnPosition(e.NewPosition);
        }

        protected override void SetTapers() {
            HIAInstrument hiaInstrument = this.ParentInstrument as HIAInstrument;
            // For BiCros Left or Right, the name gets a suffix, e.g. Name + "Switch1Left"; for any
            // other side or product type, the suffix stays empty and the unsuffixed names are
            // used.
            string sideSuffix = string.Empty;
            if (hiaInstrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.BiCros) {
                if (hiaInstrument.Side == Side.Left || hiaInstrument.Side == Side.Right) {
                    sideSuffix = hiaInstrument.Side.ToString();
                }
            }
            //Setup the Tapers
            _switch1Taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(this.Name + "Switch1" + sideSuffix);
            _switch2Taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(this.Name + "Switch2" + sideSuffix);
            _switch1E2ETaper = hiaInstrument.TaperLookup.GetAdjustmentTaper(this.Name + "Switch1E2E" + sideSuffix);
            _switch2E2ETaper = hiaInstrument.TaperLookup.GetAdjustmentTaper(this.Name + "Switch2E2E" + sideSuffix);
            //Switch1 is the master taper.
            m_taper = _switch1Taper;
        }

        private void SetParametersBasedOnPosition(int position) {
        }

        /// <summary>
        /// Handles the Changed event of the DataArea control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FittingMDA_Changed(object sender, EventArgs e) {
            // Other data area changes are ignored; tapers are rebuilt only when the side differs
            // from the cached one.
            if (_instrumentSide != this.ParentInstrument.Side) {
                _instrumentSide = this.ParentInstrument.Side;
                SetTapers();
                SetParametersBasedOnPosition(this.Position);
            }
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes {
            // A new array is built on every read.
            get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros }; }
        }
    }
}
