/*
 * An adjustment that exposes the audiology instrument it belongs to.
 */
namespace Zenrovio.Hia.Audiology.Instrument {
    public interface IInstrumentAdjustment : IAdjustment {
        IAudiologyInstrument ParentInstrument {
            get;
        }
    }
}
