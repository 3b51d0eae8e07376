namespace Zenrovio.Hia.Audiology
{
    public partial class Curve
    {
        /// <summary>
        /// The missing-point marker under the names target generation uses; all equal
        /// Constants.NO_DATA.
        /// </summary>
        public const double InvalidPoint = Constants.NO_DATA;
        public const double InvalidValue = Constants.NO_DATA;
        public const double MISSING_VALUE = Constants.NO_DATA;
    }
}
