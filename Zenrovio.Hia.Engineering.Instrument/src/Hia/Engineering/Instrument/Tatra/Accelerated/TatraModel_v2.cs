/*
 * A TatraModel variant whose only change is that it builds an AcousticModel_v2 when asked for its
 * acoustic model.
 */
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    public class TatraModel_v2 : TatraModel
    {
        protected override Zenrovio.Hia.Engineering.Instrument.Model.Common.IModelCalculation CreateAcousticModel()
        {
            return new AcousticModel_v2();
        }
    }
}
