using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// User control (gesture) manager of the Tatra-based families. No file holds this family's own
    /// settings; it takes the base manager's.
    /// </summary>
    public class TatraUserControlManager : UserControlManager
    {
        public TatraUserControlManager(IAudiologyInstrument instrument)
            : base(instrument)
        {
        }
    }
}
