/*
 * Ties an IMultiAdjustment to an AudiologyDisplayParameter and subscribes to the parameter's
 * PropertyChanged event when constructed.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class DataBoundMultiAdjustmentWrapper
    {
        IMultiAdjustment _multiAdj;
        AudiologyDisplayParameter _parameter;


        public DataBoundMultiAdjustmentWrapper(IMultiAdjustment multiAdj, AudiologyDisplayParameter param)
        {
            _parameter = param;
            // The subscription happens before _multiAdj is stored, so a null param throws here.
            _parameter.PropertyChanged += _parameter_PropertyChanged;
            _multiAdj = multiAdj;
        }


        void _parameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }
    }
}
