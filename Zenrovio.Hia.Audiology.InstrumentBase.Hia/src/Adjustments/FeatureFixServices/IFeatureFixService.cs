/*
 * Contract for a service that reports whether instrument parameters are wrong and rewrites them.
 */
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    internal interface IFeatureFixService
    {
        bool ErrorExists { get; }
        void FixProblem();
    }
}
