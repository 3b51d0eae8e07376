/*
 * Holds the swap-fit command machinery: a binaural proxy made from one SwapFitProxy per side, and
 * a FeatureCommandExecutor built on first use. The executor combines that proxy with the fitting
 * data manager's left and right instruments and its communication services.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommands;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Managers
{
    public class SwapFitManager
    {        
        private readonly FittingDataManager _fittingDataManager;
        private readonly IBeginInvoke _beginInvoker;
        private readonly BinauralFeatureCommandProxy _binaryFeatureCommandProxy;
        private FeatureCommandExecutor _swapFitCommandManager;
        
        public SwapFitManager(FittingDataManager fittingDataManager, IBeginInvoke beginInvoker)
        {
            _fittingDataManager = fittingDataManager;
            _beginInvoker = beginInvoker;
            // Each per-side proxy gets this manager and its own side, and both are wrapped in one
            // binaural proxy that is shared by the executor.
            _binaryFeatureCommandProxy = new BinauralFeatureCommandProxy(new SwapFitProxy(Side.Left, this),
                                                                         new SwapFitProxy(Side.Right, this));
        }

        public FeatureCommandExecutor SwapFitCommandManager
        {
            get
            {
                // The executor is created on the first get and reused afterwards. The instruments
                // it holds are the ones the data manager returned at that first access.
                if (_swapFitCommandManager == null)
                {
                    _swapFitCommandManager =
                        new FeatureCommandExecutor(_fittingDataManager.GetInstrument(Side.Left), _fittingDataManager.GetInstrument(Side.Right),
                                                   _binaryFeatureCommandProxy,
                                                   _fittingDataManager.CommServices);
                }
                return _swapFitCommandManager;
            }
        }

        public void CancelPendingCommandsOnFailed(bool flag)
        {
            if (_binaryFeatureCommandProxy != null)
            {
                _binaryFeatureCommandProxy.CancelPendingCommandsOnFailed(flag);
            }
        }
    }
}
