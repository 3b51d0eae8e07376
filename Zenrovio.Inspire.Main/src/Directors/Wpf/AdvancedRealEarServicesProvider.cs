/*
 * Serves the advanced real-ear view model with the command executor and measurement manager,
 * resolved through the controller's model on every access, and tracks which audiogram side was
 * last confirmed. It is exported through MEF under its interface; the standalone panel director
 * also creates one directly and places that instance in its child container.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main.Directors.Wpf
    {
    #region Service Provider Implementation

    [Export(typeof(IAdvancedRealEarServicesProvider))]
    internal class AdvancedRealEarServicesProvider : IAdvancedRealEarServicesProvider
        {
        /// <summary>
        /// Audiogram side that was last confirmed.
        /// </summary>
        private Side _LastConfirmedAudiogramSide = Side.InstrumentMissing;

        private readonly InspireFittingController _Controller;

        [ImportingConstructor]
        public AdvancedRealEarServicesProvider(InspireFittingController controller)
            {
            _Controller = controller;
            }

        #region IAdvancedRealEarServicesProvider Members

        public IFeatureCommandExecutor AdvancedRealEarCommandExecutor
            {
            get { return this.AdvancedRealEarMeasurementManager.AdvancedRealEarCommandExecutor; }
            }

        public AdvancedRealEarMeasurementManager AdvancedRealEarMeasurementManager
            {
            get { return this.FittingDataManager.AdvancedRealEarMeasurementManager; }
            }


        private FittingDataManager FittingDataManager
            {
            get { return _Controller.Model.FittingDataManager; }
            }

        #endregion

        /// <summary>
        /// Returns null when the side has no instrument; otherwise returns that side's ATL curve,
        /// with every side other than Right reading the left graphing data.
        /// </summary>
        private Curve GetThresholdCurve(Side side)
            {
            var sideInstrument = this.FittingDataManager.GetInstrument(side).Instrument;
            if(sideInstrument == null)
                {
                return null;
                }
            return (side == Side.Right) ? this._Controller.RightGraphingData.ATLCurve : this._Controller.LeftGraphingData.ATLCurve;

            }

        internal Side LastConfirmedAudiogramSide
            {
            get
                {
                return this._LastConfirmedAudiogramSide;
                }
            set
                {
                // The event is raised only on a real change; example: setting Left twice in a row
                // raises it once.
                if (this._LastConfirmedAudiogramSide != value)
                    {
                    _LastConfirmedAudiogramSide = value;
                    if (this.LastConfirmedAudiogramSideChanged != null)
                        {
                        this.LastConfirmedAudiogramSideChanged(this, System.EventArgs.Empty);
                        }
                    }
                }
            }

        internal event System.EventHandler LastConfirmedAudiogramSideChanged;
        }
    #endregion 

    }
