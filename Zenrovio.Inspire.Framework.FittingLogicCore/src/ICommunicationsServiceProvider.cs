/*
 * Looks up communication services by interface type, either for the whole fitting through
 * GetInterface or for one side through GetSideInterface. It also returns the communications
 * manager.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// The communication services of a fitting, found by interface.
    /// </summary>
    public interface ICommunicationsServiceProvider
    {
        ICommunicationsMgr GetCommMgr();
        T GetInterface<T>() where T : class;
        T GetSideInterface<T>(Side side) where T : class;
        /// <summary>
        /// Builds a provider for one fitting instrument, which offers GetInterface and
        /// TryGetInterface for that side.
        /// </summary>
        ISideCommunicationsServiceProvider CreateFittingInstrumentCommunicationsServiceProvider(FittingInstrument fittingInstrument);
    }
}
