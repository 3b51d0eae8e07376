/*
 * Mediates boolean selection across a pair of view models: setting IsSelected writes the same
 * value to every view model in the pair inside one binaural transaction. Previewing is not
 * supported.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class DefaultBooleanMediator : IAdjustmentMediator<bool>
    {
        private readonly IBinauralTransactionManager _manager;
        readonly GenericPair<IBooleanAdjustmentViewModel> _booleanVMs =  new GenericPair<IBooleanAdjustmentViewModel>(null, null);

        public DefaultBooleanMediator(IBinauralTransactionManager manager, GenericPair<IBooleanAdjustmentViewModel> vms)
        {
            _manager = manager; 
            _booleanVMs = vms;
        }

        /// <summary>
        /// The side argument is ignored, so a single-side request still changes both view models.
        /// </summary>
        public void SetIsSelected(Side side, bool value)
        {
            using(_manager.CreateBinauralFittingDataTransaction(string.Empty))
            {
                foreach (IBooleanAdjustmentViewModel booleanVm in _booleanVMs.Enumerate())
                {
                    booleanVm.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Preview requests are accepted but have no effect.
        /// </summary>
        public void SetIsPreviewed(Side side, bool value)
        {
        }

        /// <summary>
        /// IsPreviewed therefore always reports false.
        /// </summary>
        public bool IsPreviewed(Side side)
        {
            return false;
        }
    }
}
