using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore {
    /// <summary>
    /// Provider of other instruments for Model
    /// </summary>
    [Export(typeof(IOtherInstrumentProvider))]
    public class EarToEarServices : IOtherInstrumentProvider {
        /// <summary>
        /// Left and right are kept as a pair so either side can be found by Side; the opposite side
        /// is the slave.
        /// </summary>
        private readonly GenericPair<FittingInstrument> _Instruments;
        /// <summary>
        /// Initializes a new instance of the <see cref="EarToEarServices"/> class.
        /// </summary>
        /// <param name="leftInstrument">The left instrument.</param>
        /// <param name="rightInstrument">The right instrument.</param>
        [ImportingConstructor]
        public EarToEarServices(FittingInstrument leftInstrument, FittingInstrument rightInstrument) {
            this._Instruments = new GenericPair<FittingInstrument>(leftInstrument, rightInstrument);
        }
        #region IOtherInstrumentProvider Members

        /// <summary>
        /// Gets the master instrument.
        /// </summary>
        /// <param name="masterSide">The master side.</param>
        /// <returns></returns>
        public IAudiologyInstrument GetMaster(Side masterSide) {
            return _Instruments.GetValue(masterSide).Instrument;
        }
        /// <summary>
        /// Gets the slave instrument.
        /// </summary>
        /// <param name="masterSide">The master side.</param>
        /// <returns></returns>
        public IAudiologyInstrument GetSlave(Side masterSide) {
            // The slave is always the instrument opposite the given master side.
            return _Instruments.GetValue(masterSide.GetOppositeSide()).Instrument;
        }
        /// <summary>
        /// Gets the other instrument for the Model.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        public IAudiologyInstrument GetOtherInstrument(IAudiologyInstrument ai) {
            // The other instrument is whichever side holds a non-null instrument with a different
            // instance id. Two such sides give a multi-side value, and then null is returned.
            Side otherSide = _Instruments.GetTrueSide((ins, side) => ins.Instrument != null && ins.Instrument.UniqueObjectInstanceID != ai.UniqueObjectInstanceID);
            if (otherSide.IsSingleSide()) {
                return _Instruments.GetValue(otherSide).Instrument;
            }
            return null;
        }

        #endregion
    }
}
