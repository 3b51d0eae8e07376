/*
 * Shared base for the fall-management indicator on/off adjustments, whose subclasses only set
 * names, parameters and memory type in their constructors. Each instance starts disabled and
 * reports support for the HearingAidOnly and BiCros device types. It loads its taper from the
 * parent instrument, using the adjustment name as the key.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementIndicatorEnabledAdjustmentBase :
       HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        #region constructor

        public FallManagementIndicatorEnabledAdjustmentBase()
        {
            // Runs before any subclass constructor body, so every indicator adjustment is disabled
            // before its name and parameters are assigned.
            SetEnabledInternal(false);
        }

        #endregion constructor

        #region ICrosBiCrosAdjustment Members

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // A new array is built on every read, listing the two supported device types.
            get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros }; }
        }
        #endregion // ICrosBiCrosAdjustment Members

        protected override void OnParentSet()
        {
            // The m_name assigned by the subclass constructor is the key for the taper lookup.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
