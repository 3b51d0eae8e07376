using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// The communication services of one side, found by interface.
    /// </summary>
    public interface ISideCommunicationsServiceProvider
    {
        T GetInterface<T>() where T : class;
        T TryGetInterface<T>() where T : class;
    }
}
