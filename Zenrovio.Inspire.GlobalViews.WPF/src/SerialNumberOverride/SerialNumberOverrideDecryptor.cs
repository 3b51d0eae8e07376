using System;
using System.Globalization;
using Infralution.Licensing;
using Licensing.ProductInfoDataFormatting;
using Licensing.ProductInfoDataFormatting.SerialNumberOverride;

namespace Zenrovio.Inspire.GlobalViews.WPF.SerialNumberOverride
{
    /// <summary>
    /// Decodes a serial-number override key through the licensing library into a new-format serial
    /// and, when it differs, an old-format one.
    /// </summary>
    public class SerialNumberOverrideDecryptor
    {
        const int STANDARD_PRODUCT_OLD_SERIAL_NUMBER_LENGTH = 8;
        const int STANDARD_PRODUCT_NEW_SERIAL_NUMBER_LENGTH = 9;

        const string LICENSE_PARAMETERS = @"<EncryptedLicenseParameters>
	        <ProductName>Renewal</ProductName>
	        <RSAKeyValue>
	            <Modulus>YOUR_RSA_MODULUS</Modulus>
	            <Exponent>AQAB</Exponent>
	        </RSAKeyValue>
	        <DesignSignature>YOUR_DESIGN_SIGNATURE</DesignSignature>
	        <RuntimeSignature>YOUR_RUNTIME_SIGNATURE</RuntimeSignature>
	        <KeyStrength>2</KeyStrength>
		</EncryptedLicenseParameters>";

        readonly EncryptedLicenseProvider _EncryptedLicenseProvider = new EncryptedLicenseProvider();

        /// <summary>
        /// Constructor
        /// </summary>
        public SerialNumberOverrideDecryptor()
        {
            // The provider parameters are set before any key is validated.
            EncryptedLicenseProvider.SetParameters(LICENSE_PARAMETERS);
        } // SerialNumberOverrideDecryptor

        public Tuple<string, string> GetSerialNumber(string key)
        {
            // A key that fails validation surfaces from the licensing call, not from this method.
            // ProductData byte 0 holds the type code and bytes 1 to 4 hold the sequence number as
            // a UInt32.
            SerialNumberOverrideLicense licence = new SerialNumberOverrideLicense(_EncryptedLicenseProvider.ValidateLicenseKey(LICENSE_PARAMETERS, key));
            var productTypeCode = Convert.ToString(licence.ProductData[0], CultureInfo.InvariantCulture);

            bool isLegacySerialNumber = false;
            // Serial numbers for legacy products will be encoded with one more character at start    
            if (productTypeCode.Length == 2)
            {
                // A two-digit code such as 13 becomes type code 3 and marks the key as legacy.
                productTypeCode = productTypeCode.Substring(1);
                isLegacySerialNumber = true;
            }

            var sequenceNumber = Convert.ToString(BitConverter.ToUInt32(licence.ProductData, 1), CultureInfo.InvariantCulture);

            System.Tuple<string, string> result;

            // Check for serial numbers for legacy hardware.
            if (isLegacySerialNumber)
            {
                // Legacy serials use only the 9-digit padding, so 1234 becomes type code plus
                // 000001234. The old slot is returned empty.
                sequenceNumber = sequenceNumber.PadLeft(STANDARD_PRODUCT_NEW_SERIAL_NUMBER_LENGTH, '0');

                return new System.Tuple<string, string>(productTypeCode + sequenceNumber, string.Empty); // only the new format is used since this is legacy hardware.
            }

            // Pad the string to format the string into the following serial number format: DDT0000000#
            var oldFormattedSequenceNumber = sequenceNumber.PadLeft(STANDARD_PRODUCT_OLD_SERIAL_NUMBER_LENGTH - 1, '0');
            var newFormattedSequenceNumber = sequenceNumber.PadLeft(STANDARD_PRODUCT_NEW_SERIAL_NUMBER_LENGTH - 1, '0');

            // Concatenates the first product type code with the old sequence number
            var oldSequenceNumber = productTypeCode + oldFormattedSequenceNumber;

            // Concatenates the first product type code with the new sequence number
            var newSequenceNumber = productTypeCode + newFormattedSequenceNumber;

            // If the two serial numbers are equal, remove the old ID to prevent 2 sequence numbers 
            if (newSequenceNumber == oldSequenceNumber)
            {
                oldSequenceNumber = string.Empty;
            }

            // Always send the new ID and not send the old one if the two match from above
            result = new System.Tuple<string, string>(newSequenceNumber, oldSequenceNumber);
            return result;
        }
    }
}
