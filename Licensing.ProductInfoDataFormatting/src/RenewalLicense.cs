using System;
using System.Globalization;
using Infralution.Licensing;

namespace Licensing.ProductInfoDataFormatting
{
    /// <summary>
    /// A contract-renewal licence read from a validated key (231's renewal codes). Its product data is the
    /// key's product information as bytes (base 64), laid out as the chargeable upgrade licence's: byte 0
    /// the licence type, bytes 1 to 4 the account as a UInt32; bytes 5 to 12 hold the expiration date
    /// (DateTime ticks as an Int64).
    /// </summary>
    public class RenewalLicense
    {
        private readonly EncryptedLicense _license;

        public RenewalLicense(EncryptedLicense license)
        {
            if (license == null)
            {
                throw new ArgumentNullException(nameof(license));
            }
            _license = license;
            ProductData = string.IsNullOrEmpty(license.ProductInfo) ? new byte[0] : Convert.FromBase64String(license.ProductInfo);
        }

        public string LicenseKey
        {
            get { return _license.LicenseKey; }
        }

        public byte[] ProductData { get; private set; }

        /// <summary>
        /// The last day the renewal covers; a licence without a date has expired.
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return ProductData.Length < 13 ? DateTime.MinValue : new DateTime(BitConverter.ToInt64(ProductData, 5)); }
        }

        /// <summary>
        /// Whether the licence was issued for this account.
        /// </summary>
        public bool ValidForAccount(string account)
        {
            if (ProductData.Length < 5 || string.IsNullOrEmpty(account))
            {
                return false;
            }
            string licensed = BitConverter.ToUInt32(ProductData, 1).ToString(CultureInfo.InvariantCulture);
            return string.Equals(licensed, account.Trim().TrimStart('0'), StringComparison.Ordinal);
        }
    }
}
