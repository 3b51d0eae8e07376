using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Gives the side currently worked on.
    /// </summary>
    public interface ICurrentSideProvider
    {
        Side CurrentSide { get; set; }

        // The members below are the ones the fitting views (Zenrovio.Inspire.FittingViews.WPF) and the main program (Zenrovio.Inspire.Main) call; the
        // main program's data-context provider implements them over the fitting model.
        event EventHandler CurrentSideChanged;

        Side CrosTransmitterSide { get; }

        bool ShowCrosTransmitterData { get; }
    }
}
