/*
 * Turns a one-byte wireless RF profile code into a translated display name by mapping it to a
 * string key and looking that key up through UITranslator.
 */
namespace Zenrovio.Inspire.Framework.GlobalResources
{
    public static class WirelessProfiles
    {
        /// <summary>
        /// Translates a <c>RfProfile</c> value to its name.
        /// </summary>
        /// <param name="profile">The <c>RfProfile</c> value.</param>
        /// <returns>The <c>RfProfile</c> name.</returns>
        public static string GetWirelessRFProfileName(byte profile)
        {
            // Codes 0 to 5 map to the channel 0 keys and codes 6 to 11 to the channel 1 keys, each
            // group as Default then AudioOnly in Low, Med, High order; for example, 4 gives
            // AudioOnlyCh0Med and 9 gives AudioOnlyCh1Low.
            switch (profile)
            {
                case 0: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DefaultCh0Low); 
                case 1: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DefaultCh0Med); 
                case 2: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DefaultCh0High); 
                case 3: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioOnlyCh0Low); 
                case 4: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioOnlyCh0Med);
                case 5: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioOnlyCh0High);
                case 6: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DefaultCh1Low);
                case 7: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DefaultCh1Med);
                case 8: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DefaultCh1High);
                case 9: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioOnlyCh1Low);
                case 10: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioOnlyCh1Med);
                case 11: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudioOnlyCh1High);
                // Codes 12, 13 and 17 each map to a single key; 14 to 16 have no case and fall to
                // Unknown.
                case 12: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ChargingHigh);
                case 13: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FirmwareUpdateHigh);
                case 17:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataOnlyHigh);
                // Code 254 maps to the plain Default key; any code with no case, such as 18 or
                // 255, gives the Unknown string rather than an error.
                case 254:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Default);
                default: 
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Unknown); 
            }
        }
    }
}
