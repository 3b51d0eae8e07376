using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Asked whether an attempted environment change may be completed.
    /// </summary>
    public interface IEnvironmentChangeObserver
    {
        bool CanEnvironmentChangeBeCompleted();
    }
}
