using Zenrovio.Hia.Audiology;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
    /// <summary>
    /// ViewModel interface for the Audiogram within the Verification Report
    /// </summary>
    public interface IVerificationReportAudiogramVM
    {
        /// <summary>
        /// Dictionary of points on the AC curve
        /// </summary>
        SortedList<int, double> ACCurve { get; }

        /// <summary>
        /// Dictionary of points on the no-response AC curve
        /// </summary>
        SortedList<int, double> ACCurveNoResponse { get; }

        /// <summary>
        /// Dictionary of points on the BC curve
        /// </summary>
        SortedList<int, double> BCCurve { get; }

        /// <summary>
        /// Dictionary of points on the no-response BC curve
        /// </summary>
        SortedList<int, double> BCCurveNoResponse { get; }
        
        /// <summary>
        /// Dictionary of points on the UCL curve
        /// </summary>
        SortedList<int, double> UCLCurve { get; }
     
        /// <summary>
        /// Dictionary of points on the no-response UCL curve
        /// </summary>
        SortedList<int, double> UCLCurveNoResponse { get; }

        /// <summary>
        /// Side that the data is associated with
        /// </summary>
        Side Side { get; }

        /// <summary>
        /// String representing the x-axis label based on the device type
        /// </summary>
        string XAxis { get; }

        /// <summary>
        /// String representing the y-axis label based on the device type
        /// </summary>
        string YAxis { get; }
    }

    /// <summary>
    /// Struct to denote the three different string values that represent audiogram curve information available on the instrument
    /// </summary>
    internal struct AudiogramCurveType
    {
        /// <summary>
        /// string value for the AC audiogram curve on the instrument
        /// </summary>
        internal const string AC = "AC";

        /// <summary>
        /// string value for the BC audiogram curve on the instrument
        /// </summary>
        internal const string BC = "BC";

        /// <summary>
        /// string value for the UCL audiogram curve on the instrument
        /// </summary>
        internal const string UCL = "UCL";
    }
}
