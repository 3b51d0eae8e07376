/*
 * Gives the navigation bar one place to ask about the current fitting: which side is current and
 * whether a side is valid, feature support across both instruments, read completion, current
 * memories, warnings and a few display strings. Events report instrument, side and memory changes
 * so the bar can refresh.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public interface INavBarMediatorService
    {
        bool IsSideValid(Side side);

        bool IsThereALiveFitting { get; }
        Side CurrentSide { get; }

        event EventHandler RightInstrumentChanged;
        event EventHandler LeftInstrumentChanged;
        event EventHandler SideChanged;

        /// <summary>
        /// The caller passes the test for each ReadCompleteState, so what counts as ready is
        /// decided at the call site.
        /// </summary>
        bool AreInstrumentsReadComplete(Func<ReadCompleteState, bool> isReadCompleteStateReady);

        bool SupportsFeature(FittingFeatures feature);

        bool BothInstrumentsSupportAudiologyFeature(AudiologyFeature feature);
        bool EitherInstrumentSupportsAudiologyFeature(AudiologyFeature feature);
        bool EitherInstrumentPulledFromCloud();

        string DataLoggingOtherSoundsName { get; }
        string DataLoggingOtherSoundsToolTip { get; }

        IWarningProvider WarningProvider { get; }

        InstrumentHALockCodeWatch GetInstrumentHALockCodeWatch();

        IMemory LeftInstrumentCurrentMemory { get; }
        IMemory RightInstrumentCurrentMemory { get; }

        bool IsActive { get; set; }

        event EventHandler CurrentMemoryEnvironmentChanged;
        event EventHandler CurrentMemoryIndexChanged;

        bool IsCrosFitting { get; }

        bool LeftPaneHideOverride { get; set; }
    }
}
