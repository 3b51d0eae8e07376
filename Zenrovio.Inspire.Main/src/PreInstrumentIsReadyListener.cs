/*
 * A side-specific InstrumentIsReadyListener that changes one thing: TreatNullInstrumentAsReady
 * returns false. Construction and all other behaviour come from the base class.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main
{
    internal class PreInstrumentIsReadyListener : InstrumentIsReadyListener
    {
        public PreInstrumentIsReadyListener(Side side, ICommunicationsServiceProvider commServices, SideOperation instrumentReady) :
            base(side, commServices, instrumentReady)
        {
        }

        protected override bool TreatNullInstrumentAsReady
        {
            get
            {
                return false;
            }
        }
    }
}
