using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// An action of a synchronous remote programming session.
    /// </summary>
    public interface ISynchronousRemoteProgrammingAction
    {
        ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange();
    }
}
