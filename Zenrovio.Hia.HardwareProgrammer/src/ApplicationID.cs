using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// The Application ID class - Serves to be an Enum like interface for quick and easy comparison of hearing aid applications anywhere within the simulator world
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public static class ApplicationID
    {
        // supported value for the Zenrovio Roxo Application
        public static readonly int ROXO_APPLICATION_ID = 160;
        /// <summary>
        /// ROXO1 has two IDs, and they report their version in different layouts; see
        /// AppIDSupportsTheOldVersionFormat and AppIDSupportsTheNewVersionFormat.
        /// </summary>
        public static readonly int ROXO1_APPLICATION_ID = 161;
        public static readonly int ROXO1_APPLICATION_ID2 = 162;
        public static readonly int ROXO2_APPLICATION_ID = 163;

        // supported values for the Zenrovio TATRA Application
        public static readonly int TATRA1_APPLICATION_ID = 176;
        public static readonly int TATRA1_APPLICATION_ID2 = 178;
        public static readonly int TATRA1_APPLICATION_ID3 = 189;
        public static readonly int TATRA2_APPLICATION_ID = 208;
        public static readonly int TATRA2_APPLICATION_ID2 = 209;
        public static readonly int TATRA2_APPLICATION_ID3 = 210;
        public static readonly int TATRA2_APPLICATION_ID4 = 211;
        /// <summary>
        /// TATRA IDs are not contiguous and TATRA3 and TATRA4 sit below the ROXO range, so families
        /// can't be found by numeric range.
        /// </summary>
        public static readonly int TATRA3_APPLICATION_ID = 114;
        public static readonly int TATRA4_APPLICATION_ID = 70;
        public static readonly int TATRA4_APPLICATION_ID2 = 74;
        public static readonly int TATRA4_APPLICATION_ID3 = 82;
        public static readonly int TATRA4_APPLICATION_ID4 = 83;
        public static readonly int TATRA5_APPLICATION_ID = 224;
        public static readonly int TATRA5_APPLICATION_ID1 = 227;

        // supported values for the Zenrovio FARADAY Application
        public static readonly int FARADAY_APPLICATION_ID = 52;
        public static readonly int FARADAY_APPLICATION_ID1 = 54;
        public static readonly int FARADAY_APPLICATION_ID2 = 56;

        /// <summary>
        /// HOPPER IDs appear in no other list, but AllAppIDsSupported leaves them out.
        /// </summary>
        public static readonly int HOPPPER_APPLICATION_ID = 48;
        public static readonly int HOPPPER_APPLICATION_ID1 = 128;

        /// <summary>
        /// These lists are returned by reference from the *Supported methods, so a caller that
        /// modifies the result changes every later family check.
        /// </summary>
        static List<int> _allRoxoSupportedAppIDs = new List<int>() { ROXO_APPLICATION_ID, ROXO1_APPLICATION_ID, ROXO1_APPLICATION_ID2, ROXO2_APPLICATION_ID};
        
        /// <summary>
        /// Must stay the union of the TATRA1 to TATRA5 lists below, or IsTatraAppID will disagree
        /// with the per-generation checks.
        /// </summary>
        static List<int> _allTatraSupportedAppIDs = new List<int>() { TATRA1_APPLICATION_ID, TATRA1_APPLICATION_ID2, TATRA1_APPLICATION_ID3, 
                                                                      TATRA2_APPLICATION_ID, TATRA2_APPLICATION_ID2, TATRA2_APPLICATION_ID3, TATRA2_APPLICATION_ID4,
                                                                      TATRA3_APPLICATION_ID, 
                                                                      TATRA4_APPLICATION_ID, TATRA4_APPLICATION_ID2, TATRA4_APPLICATION_ID3, TATRA4_APPLICATION_ID4,
                                                                      TATRA5_APPLICATION_ID, TATRA5_APPLICATION_ID1};

        static List<int> _allTatra1SupportedAppIDs = new List<int>() { TATRA1_APPLICATION_ID, TATRA1_APPLICATION_ID2, TATRA1_APPLICATION_ID3 };
        static List<int> _allTatra2SupportedAppIDs = new List<int>() { TATRA2_APPLICATION_ID, TATRA2_APPLICATION_ID2, TATRA2_APPLICATION_ID3, TATRA2_APPLICATION_ID4 };
        static List<int> _allTatra3SupportedAppIDs = new List<int>() { TATRA3_APPLICATION_ID };
        static List<int> _allTatra4SupportedAppIDs = new List<int>() {  TATRA4_APPLICATION_ID, TATRA4_APPLICATION_ID2, TATRA4_APPLICATION_ID3, TATRA4_APPLICATION_ID4 };
        static List<int> _allTatra5SupportedAppIDs = new List<int>() { TATRA5_APPLICATION_ID, TATRA5_APPLICATION_ID1 };

        static List<int> _allFaradaySupportedAppIDs = new List<int>() { FARADAY_APPLICATION_ID, FARADAY_APPLICATION_ID1, FARADAY_APPLICATION_ID2};

        static List<int> _allHopperSupportedAppIDs = new List<int>() { HOPPPER_APPLICATION_ID, HOPPPER_APPLICATION_ID1 };

        /// <summary>
        /// Returns the number of bytes per word (2) if the AppID is a Roxo AppID or 0 otherwise
        /// </summary>
        /// <param name="appID">The Application ID to check.</param>
        /// <returns>
        /// 2 for a Roxo AppID or 0 if mismatch
        /// </returns>
        public static int RoxoAppIDBytesPerWord(int appID)
        {
            // Every ID outside the ROXO list gives 0, so callers can use a zero result as "not
            // ROXO".
            if (!_allRoxoSupportedAppIDs.Contains(appID))
            {
                return 0;
            }

            return 2;
        }

        /// <summary>
        /// Determines if the specified Application ID is a supported Roxo program ID.
        /// </summary>
        /// <param name="appID">The Application ID to check.</param>
        /// <returns>
        ///   <c>True</c> if the specified Application ID is a Roxo program ID; otherwise, <c>False</c>.
        /// </returns>
        public static bool IsRoxoAppID(int appID)
        {
            if (!_allRoxoSupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if the specified Application ID is a supported TATRA program ID.
        /// </summary>
        /// <param name="appID">The Application ID to check.</param>
        /// <returns>
        ///   <c>True</c> if the specified Application ID is a TATRA program ID; otherwise, <c>False</c>.
        /// </returns>
        public static bool IsTatraAppID(int appID)
        {
            if (!_allTatraSupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        public static bool IsTatra1AppID(int appID)
        {
            if (!_allTatra1SupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        public static bool IsTatra2AppID(int appID)
        {
            if (!_allTatra2SupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        public static bool IsTatra3AppID(int appID)
        {
            if (!_allTatra3SupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        public static bool IsTatra4AppID(int appID)
        {
            if (!_allTatra4SupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        public static bool IsTatra5AppID(int appID)
        {
            if (!_allTatra5SupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if the specified Application ID is a supported FARADAY program ID.
        /// </summary>
        /// <param name="appID">The Application ID to check.</param>
        /// <returns>
        ///   <c>True</c> if the specified Application ID is a FARADAY program ID; otherwise, <c>False</c>.
        /// </returns>
        public static bool IsFaradayAppID(int appID)
        {
            if (!_allFaradaySupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if the specified Application ID is a supported HOPPER program ID.
        /// </summary>
        /// <param name="appID">The Application ID to check.</param>
        /// <returns>
        ///   <c>True</c> if the specified Application ID is a HOPPER program ID; otherwise, <c>False</c>.
        /// </returns>
        public static bool IsHopperAppID(int appID)
        {
            if (!_allHopperSupportedAppIDs.Contains(appID))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Simply returns if this App ID uses the old version method
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        public static bool AppIDSupportsTheOldVersionFormat(int appID)
        {
            // Only IDs 160 and 161 use the old version layout; 162 uses the new one and 163 uses
            // neither.
            if ((appID == ROXO1_APPLICATION_ID) || (appID == ROXO_APPLICATION_ID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Simply returns if this App ID uses the new version method
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        public static bool AppIDSupportsTheNewVersionFormat(int appID)
        {
            if (appID == ROXO1_APPLICATION_ID2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Combined list of all app ids supported by roxo, tatra and faraday.
        /// </summary>
        /// <returns></returns>
        public static List<int> AllAppIDsSupported()
        {
            // Concatenation builds a new list each call, so callers may modify it safely; HOPPER
            // IDs are not included.
            List<int> returnList = _allRoxoSupportedAppIDs.Concat(_allTatraSupportedAppIDs).Concat(_allFaradaySupportedAppIDs).ToList();
            return returnList;
        }
        /// <summary>
        /// Roxo Aid supported list of app ids 
        /// </summary>
        /// <returns></returns>
        public static List<int> RoxoAppIdsSupported()
        {
            // Returns the shared static list itself, not a copy; any change made through it
            // affects IsRoxoAppID.
            return _allRoxoSupportedAppIDs;
        }

        /// <summary>
        /// Tatra Aid supported list of app ids 
        /// </summary>
        /// <returns></returns>
        public static List<int> TatraAppIDsSupported()
        {
            return _allTatraSupportedAppIDs;
        }

        public static List<int> Tatra1AppIDsSupported()
        {
            return _allTatra1SupportedAppIDs;
        }

        public static List<int> Tatra2AppIDsSupported()
        {
            return _allTatra2SupportedAppIDs;
        }

        public static List<int> Tatra3AppIDsSupported()
        {
            return _allTatra3SupportedAppIDs;
        }

        public static List<int> Tatra4AppIDsSupported()
        {
            return _allTatra4SupportedAppIDs;
        }

        public static List<int> Tatra5AppIDsSupported()
        {
            return _allTatra5SupportedAppIDs;
        }

        /// <summary>
        /// Faraday Aid supported list of app ids 
        /// </summary>
        /// <returns></returns>
        public static List<int> FaradayAppIDsSupported()
        {
            return _allFaradaySupportedAppIDs;
        }

        /// <summary>
        /// Hopper Aid supported list of app ids 
        /// </summary>
        /// <returns></returns>
        public static List<int> HopperAppIDsSupported()
        {
            return _allHopperSupportedAppIDs;
        }
    }
}
