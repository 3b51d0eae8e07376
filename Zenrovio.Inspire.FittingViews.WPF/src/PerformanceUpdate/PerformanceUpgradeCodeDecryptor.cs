/*
 * Validates upgrade codes through the Infralution encrypted-license provider, configured with the
 * embedded license parameters. ValidateUpgradeCode checks a code against a serial number and
 * reports an UpgradeInvalidState without storing anything. Setting UpgradeCode normalizes the
 * text, validates it and keeps the resulting ChargeableUpgradeLicense. The UpgradeCode and
 * UpgradeType getters read that stored license back, falling back to an empty string and
 * default(UpgradePath) when none is held.
 */
using Infralution.Licensing;
using Licensing.ProductInfoDataFormatting;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public class PerformanceUpgradeCodeDecryptor
    {
        /// <summary>
        /// Set only by the UpgradeCode setter; null when no code has been set or the last one
        /// failed validation.
        /// </summary>
        private ChargeableUpgradeLicense _License;
        
        /// <summary>
        /// License parameters in XML: a product name, an RSA public key, signatures and a key
        /// strength, given to the provider as one string.
        /// </summary>
        private const string LICENSE_PARAMETERS = @"<EncryptedLicenseParameters>
	        <ProductName>Renewal</ProductName>
	        <RSAKeyValue>
	            <Modulus>nVFQQiS0uZQ0tO++cA+9DLF4dhBc9cBOs+277o6ymL4oEoTW6FF6A1nf73UBMrCBfDoH3GuCUtkv2QqrJuaxXLOw8GxONluI40sAGCyRlOLM+hxaMXEYtUdsc36ItBra5lhQ7qFFGgxSbQTgPzedMY2/1+Ljh8+iusWa5TmOkLk=</Modulus>
	            <Exponent>AQAB</Exponent>
	        </RSAKeyValue>
	        <DesignSignature>VeZXmShFeRCudae0TWvQ60TFHXPusDHJccVolLUqeYCgc/koYgZovm6JAdEuvbgXRySEWVE0JLxo0gho5bNKeYJG/2leNSQeHDlybjIMUZtvT+dyV+mG19ymeUQhi0ZfWzRfd1WOeD05AuAcQnkIlSC2m3dqWfHaho2c73lcido=</DesignSignature>
	        <RuntimeSignature>liua3AB8XXtt57ZUQLITOxlUZvlMzvVYfHyrobYrCrTfyYxXIx1OXyxgZAN+Q/NhXxQx9ouvGI/TRDVbyGw/BCKR4uWwZXCLIq+mWKFb2CF5RPShhVKv2i28iT1waQGL99C1vwGSrr8J74PoW0TokzjsuodEwd8kq4R3a3Ne0BU=</RuntimeSignature>
	        <KeyStrength>2</KeyStrength>
	        </EncryptedLicenseParameters>";
        /// <summary>
        /// Provider for encrypted key licenses
        /// </summary>
        private EncryptedLicenseProvider _Provider = new EncryptedLicenseProvider();

        /// <summary>
        /// Constructor
        /// </summary>
        public PerformanceUpgradeCodeDecryptor()
        {
            // SetParameters is a static call, so it configures the provider type as a whole and
            // runs again on every construction.
            EncryptedLicenseProvider.SetParameters(LICENSE_PARAMETERS);
        }

        /// <summary>
        /// helper function handles calling the constructor in every brach
        /// </summary>
        /// <param name="encLicense"></param>
        /// <returns></returns>
        private ChargeableUpgradeLicense CreateUpgradeLicense(EncryptedLicense encLicense)
        {
            // Passes null through so callers can assign the result directly, whether or not
            // validation produced a license.
            if (encLicense != null) 
            {  
                return new ChargeableUpgradeLicense(encLicense);
            }
            
            return null;
        }

        /// <summary>
        /// Validates an upgrade code  
        /// </summary>
        /// <param name="code">The code</param>
        /// <param name="serialNumber">The serial number the code must match</param>
        /// <returns>The validation state of the code</returns>
        public UpgradeInvalidState ValidateUpgradeCode(string code, string serialNumber)
        {
            // Uses the overload that takes the parameters explicitly, and the code is passed as
            // given, without the normalization the UpgradeCode setter applies.
            EncryptedLicense encLicense = _Provider.ValidateLicenseKey(LICENSE_PARAMETERS, code);
            if (encLicense != null)
            {
                // encLicense is non-null here, so the helper always returns a license and
                // ValidForAccount can be called without a null check.
                ChargeableUpgradeLicense license =  CreateUpgradeLicense(encLicense);
                if(license.ValidForAccount(serialNumber))
                {
                    return UpgradeInvalidState.None;
                }
                return UpgradeInvalidState.AccountDoesNotMatch;
            }

            // A null result from the provider maps to InvalidCode; exceptions from the provider
            // are not caught here, unlike in the setter.
            return UpgradeInvalidState.InvalidCode;
        }

        public string UpgradeCode
        {
            get { return _License == null ? "" : _License.LicenseKey; }
            set
            {
                // normalize string so that we can work with it logic wise
                NormalizeRenewalString(ref value);
                try
                {
                    EncryptedLicense encLicense = _Provider.ValidateLicenseKey(value);
                    _License = CreateUpgradeLicense(encLicense);
                }
                catch (System.FormatException)
                {
                    // A code the provider cannot parse clears any previously stored license.
                    _License = null;
                }
            } 
        }

        public UpgradePath UpgradeType
        {
            get { return _License == null ? default(UpgradePath) : _License.UpgradeType; }
                       
        }

        /// <summary>
        /// Uppercases the code, strips hyphens, then inserts a hyphen before every fourth character
        /// from the start; e.g. "abcd-efgh1" becomes "ABCDEFGH1", then i=8 gives "ABCDEFGH-1" and
        /// i=4 gives "ABCD-EFGH-1". Walking from the end keeps earlier indexes valid, and starting
        /// at Length-1 with i&gt;0 avoids leading or trailing hyphens.
        /// </summary>
        private void NormalizeRenewalString(ref string code)
        {
            code = code.ToUpperInvariant();
            code = code.Replace("-", "");
            
            for (int i = code.Length - 1; i > 0; i--)
            {
                if (i%4 == 0)
                {
                    code = code.Insert(i, "-");
                }
            }
        }
    }
}
