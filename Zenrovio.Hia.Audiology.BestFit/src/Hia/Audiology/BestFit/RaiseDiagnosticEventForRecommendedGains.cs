using System;
using Zenrovio.Hia.Audiology.TargetMatch;

namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// This event is raised by a call to BestFitMemory().
    /// </summary>
    /// <remarks>
    /// This event provides access to the results of the TargetMatch call made by BestFitMemory().  (Internally BestFitMemory() attempts
    /// to make a Level-1 TargetMatch serialzied pass, while a Level-2 parallel pass fallback solution may also be performed if the 
    /// serialized solve failed, inaccurate, or had unsatisfied constraints).  An OptionDescriptor is also retrieved, it describe the details
    /// about the system option that was selected for each band range (overall description, potentially could run along several channels and frequency
    /// ranges).  By chaining of all the option descriptors together; the details about the TargetMatch result can also be found. These sources
    /// of information form the core of the data made available with this event.
    /// </remarks>
    public class RaiseDiagnosticEventForRecommendedGains : EventArgs
    {

        /// <summary>
        /// The recommended gains for the instrument if it calculated
        /// </summary>
        public double[] BandGains;
        /// <summary>
        /// Gains per channel for soft, average and loud inputs; they are stored as given, so a null
        /// array is kept as null.
        /// </summary>
        public double[] SoftChannelGains;
        public double[] AverageChannelGains;
        public double[] LoudChannelGains;

        /// <summary>
        /// Reference to the resulting TargetMatchService.   This is provided directly as a means of giving access to
        /// any TargetMatch data that might be of further interest to the user of the BestFitservice. 
        /// </summary>
        public TargetMatchService TargetMatchService;

        /// <summary>
        /// Initializes a new instance of the RaiseDiagnosticEventForRecommendedGains class. 
        /// </summary>
        /// <param name="bandGains">Recommended bandGains</param>
        public RaiseDiagnosticEventForRecommendedGains(double[] bandGains , double[] softChannelGains, double[] averageChannelGains, double[] loudChannelGains, TargetMatchService targetMatchService)
        {
            BandGains = bandGains;
            SoftChannelGains = softChannelGains;
            AverageChannelGains = averageChannelGains;
            LoudChannelGains = loudChannelGains;
            // The arrays and service are held by reference, so later changes to them by the
            // producer are visible to event handlers.
            TargetMatchService = targetMatchService;
        }
       
    }
}
