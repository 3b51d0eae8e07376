using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using System.Linq;

namespace Zenrovio.Hia.Engineering.InstrumentCommunications
{
    public class InstrumentMeasurements
	{
        #region Private fields
		private IFirmwareMeasurements _IFirmwareMeasurements;
        private EngineeringInstrument _engInstrument;
        #endregion

        #region Internal constructors
		internal InstrumentMeasurements(
			IFirmwareMeasurements	iFirmwareMeasurements,
			EngineeringInstrument engInstrument)
		{
            _IFirmwareMeasurements = iFirmwareMeasurements;
            _engInstrument = engInstrument;
		}
        #endregion

        #region Public methods

        /// <summary>
        /// max output level + 20db 
        /// </summary>
        public double[] GetAcousticRealTimeData()
        {
            IMeasurementData measurementData = _IFirmwareMeasurements.GetOutputLevels();
            // The measurement's values in channel order, copied into a new array.
            double[] d = measurementData.Cast<double>().ToArray();


            // The offset table has 12 entries, so more than 12 output levels throws
            // IndexOutOfRangeException; fewer simply uses the leading offsets.
            for (int i = 0; i < d.Length; i++)
            {
                // The offsets are added in place to the returned array, e.g. a raw level of -20.0
                // in band 0 becomes 93.5.
                d[i] += s_modelCalculation[i];
            }

            return d;
        }

        #endregion

        /// <summary>
        ///  testing value not included in Gemini data 
        ///  difference between max output of ANSI_Biological_AGC_off and the max output level to have room for 20db more
        /// </summary>
        private static readonly double[] s_modelCalculation = new double[] { 113.5, 112.3, 111.5, 111.8, 112.2, 109.0, 105.5, 102.8, 101.4, 100.3, 100.3, 100.3 };
    }
}
