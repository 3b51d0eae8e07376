using System.Globalization;
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// An object that provides a the necessary inputs required by the RTD Thread.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RTDThreadInput : ThreadInputBase
    {
        private VirtualInstrument _virtualInstrument;
        private uint _dataPopulationRate;

        /// <summary>
        /// Creates a new instance of the <see cref="RTDThreadInput">RTDThread</see> class.
        /// </summary>
        /// <param name="VirtualInstrument">The virtual instrument.</param>
        /// <param name="DataPopulationRate">The data population rate.</param>
        public RTDThreadInput(VirtualInstrument VirtualInstrument, uint DataPopulationRate = 250)
            : base("RTDThread_Side_" + VirtualInstrument.Side.ToString(CultureInfo.InvariantCulture))
        {
            _virtualInstrument = VirtualInstrument;
            _dataPopulationRate = DataPopulationRate;
        }

        #region Properties
        /// <summary>
        /// Provides a reference to the <see cref="VirtualInstrument">Virtual Instrument</see>
        /// </summary>
        public VirtualInstrument VirtualInstrument
        {
            get
            {
                return _virtualInstrument;
            }
        }

        /// <summary>
        /// Rate at which to populate the data.
        /// </summary>
        public uint DataPopulationRate
        {
            get
            {
                return _dataPopulationRate;
            }
        }
        #endregion
    }
}
