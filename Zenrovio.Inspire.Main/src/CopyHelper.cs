/*
 * Exposes a smart copy of fitting data from one instrument to another for a given side, exported
 * through MEF as ICopyHelper. It passes the work to CommonFittingDataFunctions and discards both
 * flags that call reports back.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
    [Export(typeof(ICopyHelper))]
    public class CopyHelper : ICopyHelper
    {
        public void DoSmartCopyFitting(IAudiologyInstrument sourceInstrument,
            IAudiologyInstrument destinationInstrument, Side side)
        {
            bool targetsCopied = false;
            bool aidAreApplicable = false;
            CommonFittingDataFunctions.DoSmartCopyFitting(sourceInstrument, destinationInstrument, side,
                out targetsCopied, out aidAreApplicable);
        }
    }
}
