/*
 * Extension helpers that compare two audiology instruments and ask a fitting instrument's model
 * which vents it offers for another receiver matrix. Two instruments count as identical only when
 * AudiologyInstrumentBuilder finds their identity and firmware configuration identical and their
 * CROS/BiCROS device types are equal. The vent helpers give up early when no Instrument is
 * attached.
 */
using Zenrovio.Hia.Audiology;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    public static class Extensions
    {
        /// <summary>
        /// A null on either side gives false, so two null instruments are not treated as identical.
        /// </summary>
        public static bool AreInstrumentsIdentical(this IAudiologyInstrument instrument, IAudiologyInstrument anotherInstrument)
        {
            if (instrument == null || anotherInstrument == null)
            {
                return false;
            }

            bool areInstrumentEqual = AudiologyInstrumentBuilder.AreInstrumentsIdentical(instrument.IdentityMDA, instrument.FirmwareConfig,
                anotherInstrument.IdentityMDA, anotherInstrument.FirmwareConfig);
            bool areDeviceTypesEqual = instrument.CrosBiCrosDeviceType == anotherInstrument.CrosBiCrosDeviceType;

            return areInstrumentEqual && areDeviceTypesEqual;
        }

        public static bool IsOpenAnOptionForReceiver(this FittingInstrument instrument, Matrix matrix)
        {
            if (matrix != null)
            {
                //Pull the list of available Vents
                if (instrument.Instrument == null)
                {
                    return false;
                }

                // True only when the vent list for this matrix contains Open; a null matrix or a
                // missing instrument gives false.
                return instrument.Instrument.Model.GetAvailableVentsForOtherReceiver(matrix).Any(vent => vent == ModelingVent.Open);
            }

            return false;
        }

        /// <summary>
        /// Returns null, not an empty list, when no instrument is attached, so callers must check
        /// for null; the matrix is passed on without a check.
        /// </summary>
        public static List<ModelingVent> GetAvailableVentsForOtherReceiver(this FittingInstrument instrument, Matrix matrix)
        {
            if (instrument.Instrument == null)
            {
                return null;
            }

            return instrument.Instrument.Model.GetAvailableVentsForOtherReceiver(matrix);
        }
    }
}
