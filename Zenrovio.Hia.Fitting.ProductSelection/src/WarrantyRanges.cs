using System.Reflection;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// The warranty expressed in whole years (up to five years).
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum WarrantyDuration : short
    {
        /// <summary>
        /// A one year warranty.
        /// </summary>
        OneYear = 1,

        /// <summary>
        /// A two year warranty.
        /// </summary>
        TwoYears = 2,

        /// <summary>
        /// A three year warranty.
        /// </summary>
        ThreeYears = 3,

        /// <summary>
        /// A four year warranty.
        /// </summary>
        FourYears = 4,

        /// <summary>
        /// A five year warranty.
        /// </summary>
        FiveYears = 5
    }

    /// <summary>
    /// Groups the lower bound, upper bound and default warranty in whole years.
    /// </summary>
    public struct WarrantyRanges
    {
        /// <summary>
        /// A default struct holds 0 in these fields, which matches no named WarrantyDuration value.
        /// </summary>
        public WarrantyDuration MinimumWarranty;
        public WarrantyDuration MaximumWarranty;
        public WarrantyDuration DefaultWarranty;
    }

}
