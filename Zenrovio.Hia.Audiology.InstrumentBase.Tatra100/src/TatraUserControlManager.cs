using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// User control (gesture) manager of the Tatra-based families. It takes the base manager's
    /// settings.
    /// </summary>
    public class TatraUserControlManager : UserControlManager
    {
        public TatraUserControlManager(IAudiologyInstrument instrument)
            : base(instrument)
        {
        }
    }
}
