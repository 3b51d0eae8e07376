/*
 * Implements ICurrentSideProvider with plain settable properties; assigning CurrentSide does not
 * raise CurrentSideChanged, since nothing here invokes it.
 */
namespace Zenrovio.Inspire.Main
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using System;

    public class DummySideProvider : ICurrentSideProvider
    {
        public Side CurrentSide { get; set; }
        public Side CrosTransmitterSide { get; set; }
        public bool ShowCrosTransmitterData { get; set; }
        public event EventHandler CurrentSideChanged;
    }
}
