using System;
using Infralution.Licensing;

namespace Licensing.ProductInfoDataFormatting.SerialNumberOverride
{
    /// <summary>
    /// A serial-number override licence read from a validated key. Its product data is the key's product
    /// information as bytes (base 64): byte 0 the product type code, bytes 1 to 4 the sequence number as a
    /// UInt32, as 231's serial-number override decryptor reads them.
    /// </summary>
    public class SerialNumberOverrideLicense
    {
        public SerialNumberOverrideLicense(EncryptedLicense license)
        {
            if (license == null)
            {
                throw new ArgumentNullException(nameof(license));
            }
            ProductData = string.IsNullOrEmpty(license.ProductInfo) ? new byte[0] : Convert.FromBase64String(license.ProductInfo);
        }

        public byte[] ProductData { get; private set; }
    }
}
