/*
 * Extends TatraModel_v2 and changes only the acoustic calculation it creates, which becomes an
 * AcousticModel_v3.
 */
using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    using IModelCalculation = Zenrovio.Hia.Engineering.Instrument.Model.Common.IModelCalculation;

    /// <summary>
    /// Tatra Model v3. 
    /// </summary>
    public class TatraModel_v3 : TatraModel_v2
    {
        /// <summary>
        /// Returns a new instance on every call, and nothing is cached here.
        /// </summary>
        protected override IModelCalculation CreateAcousticModel()
        {
            return new AcousticModel_v3();
        }
    }
}
