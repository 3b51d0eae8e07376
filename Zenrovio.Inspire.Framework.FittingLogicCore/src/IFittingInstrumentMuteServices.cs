/*
 * Exposes the last known mute state as read-only. Changing it goes through AttemptSetMuteState,
 * which returns a bool, so the property has no setter.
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
    /// Mute state of a fitting instrument.
    /// </summary>
    public interface IFittingInstrumentMuteServices
    {
        bool LastKnownMuteState { get; }
        bool AttemptSetMuteState(bool mute);
    }
}
