namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    public partial class WolaFunComplex
    {
        /// <summary>
        /// The stacking scheme as an enumeration; Standard is WOLA_EVEN, the stacking every
        /// vector is created with.
        /// </summary>
        public enum Stacking
        {
            Standard = WOLA_EVEN
        }
    }
}
