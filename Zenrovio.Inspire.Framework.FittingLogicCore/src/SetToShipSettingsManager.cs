/*
 * Gives lazy access to a feature command executor that restores ship settings on both ears. The
 * constructor pairs a left and a right settings proxy in one binaural proxy. The executor is
 * created on first access from the data manager's left and right instruments, that binaural proxy
 * and the data manager's communication services. The cancel-on-failure setting is passed on to the
 * same binaural proxy.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class SetToShipSettingsManager
    {
        #region Construction

        internal SetToShipSettingsManager(FittingDataManager fittingDataManager, IBeginInvoke beginInvoker)
        {
            this.fittingDataManager = fittingDataManager;
            this.beginInvoker = beginInvoker;
            // Each side proxy is given this manager along with its side.
            this.binaryFeatureCommandProxy = new BinauralFeatureCommandProxy(new SetToShipSettingsProxy(Side.Left, this), new SetToShipSettingsProxy(Side.Right, this));
        }

        internal void Initialize()
        {
        }

        #endregion

        #region Public Properties

        public FeatureCommandExecutor SetToShipSettingsCommandManager
        {
            get
            {
                if (this._setToShipSettingsCommandManager == null)
                {
                    // The executor is created once and cached, so it keeps the instruments the
                    // data manager returned on first access.
                    this._setToShipSettingsCommandManager = new FeatureCommandExecutor(this.fittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Left), this.fittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Right), this.binaryFeatureCommandProxy, this.fittingDataManager.CommServices);
                }

                return this._setToShipSettingsCommandManager;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// The flag goes to the binaural proxy that the executor also uses.
        /// </summary>
        public void CancelPendingCommandsOnFailed(bool flag)
        {
            if (this.binaryFeatureCommandProxy != null)
            { 
                this.binaryFeatureCommandProxy.CancelPendingCommandsOnFailed(flag);
            }
        }


        #endregion
        
        #region Private Fields

        private readonly FittingDataManager fittingDataManager;
        private readonly IBeginInvoke beginInvoker;
        private FeatureCommandExecutor _setToShipSettingsCommandManager;
        private BinauralFeatureCommandProxy binaryFeatureCommandProxy;

        #endregion
        
    }
}
