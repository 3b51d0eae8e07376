/*
 * Sets up the level adjustment for one indicator tone. The constructor points the inherited level
 * logic at an acoustic firmware parameter and names the companion frequency adjustment. The class
 * reports that it applies only to the Receiver device type in a CROS/BiCROS setup.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class BalanceStepIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        public BalanceStepIndicatorTonesLevelAdjustment()
        {
            m_name = "BalanceStepIndicatorTonesLevel";

            // The inherited level logic reads and writes this acoustic parameter. It is set in the
            // constructor, together with the frequency adjustment name below.
            m_acousticLevelFirmwareParameter = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.TDHAdjacentLocationIndicatorDeviceLocationLevel;

            m_indicatorFrequencyAdjustmentName = "BalanceStepIndicatorTonesFrequency";
        }

        #region ICrosBiCrosAdjustment Members

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // A new list is built on each read, so a caller that changes the result doesn't
                // affect later reads.
                return new List<CrosBiCrosDeviceType>() {
                        CrosBiCrosDeviceType.Receiver
                    };
            }
        }

        #endregion
    }
}
