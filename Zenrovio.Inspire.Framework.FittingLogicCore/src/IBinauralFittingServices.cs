using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Services of a fitting that spans both sides.
    /// </summary>
    public interface IBinauralFittingServices
    {
        NewEnvironments.IOldMemoryEnvironmentService OldMemoryEnvironmentService { get; }
    }
}
