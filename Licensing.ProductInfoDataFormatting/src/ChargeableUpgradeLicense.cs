using System;
using System.Globalization;
using Infralution.Licensing;

namespace Licensing.ProductInfoDataFormatting
{
    /// <summary>
    /// The upgrade path that a chargeable upgrade code unlocks.
    /// </summary>
    public enum UpgradePath
    {
        None = 0
    }

    /// <summary>
    /// A chargeable (performance) upgrade licence read from a validated key. Its product data is the
    /// key's product information as bytes (base 64): byte 0 the upgrade path, bytes 1 to 4 the account
    /// (the instrument serial number) as a UInt32, the layout of the program's serial-number licences.
    /// </summary>
    public class ChargeableUpgradeLicense
    {
        private readonly EncryptedLicense _license;

        public ChargeableUpgradeLicense(EncryptedLicense license)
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

        public UpgradePath UpgradeType
        {
            get { return ProductData.Length > 0 ? (UpgradePath)ProductData[0] : UpgradePath.None; }
        }

        /// <summary>
        /// Whether the licence was issued for the account with this serial number.
        /// </summary>
        public bool ValidForAccount(string serialNumber)
        {
            if (ProductData.Length < 5 || string.IsNullOrEmpty(serialNumber))
            {
                return false;
            }
            string account = BitConverter.ToUInt32(ProductData, 1).ToString(CultureInfo.InvariantCulture);
            return string.Equals(account, serialNumber.Trim().TrimStart('0'), StringComparison.Ordinal);
        }
    }
}
