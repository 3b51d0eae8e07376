using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Custom Automation UI
    /// </summary>
    public interface ICustomUITestScreen
    {
        /// <summary>
        /// Open
        /// </summary>
        void Open(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument, Action writeAction);
    }
}
