/*
 * Holds display-ready details of one instrument for a data log report; nothing is computed here.
 * Each property has a public getter and an internal setter, so views can bind to it but only code
 * in this assembly can fill it in.
 */
using System.Drawing;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    public class DataLogReportDeviceInformationViewModel
    {
        public string Firmware
        {
            get;
            internal set;
        }

        public string FittingFormula
        {
            get;
            internal set;
        }

        public Image InstrumentImage
        {
            get;
            internal set;
        }

        public string Matrix
        {
            get;
            internal set;
        }

        public string Model
        {
            get;
            internal set;
        }

        public string SerialNumber
        {
            get;
            internal set;
        }

        /// <summary>
        /// Side and SideName are set separately, and nothing here keeps the text in step with the
        /// enum value.
        /// </summary>
        public Side Side
        {
            get;
            internal set;
        }

        public string SideName
        {
            get;
            internal set;
        }

        public string DataLogDates
        {
            get;
            internal set;
        }
    }
}
