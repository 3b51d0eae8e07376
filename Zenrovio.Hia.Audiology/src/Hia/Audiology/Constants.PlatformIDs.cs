namespace Zenrovio.Hia.Audiology
{
    // Platform and firmware IDs of the firmware configuration (FirmwareConfig.PlatformID / FirmwareID) by which the
    // HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia) picks a firmware definition support. Platform IDs 5, 6, 8 and 12 are those of
    // FirmwarePlatformID; 7 (Tatra3), 9 (Turing), 10 (Faraday) and 11 (Hopper) those of FirmwareConfig's family
    // checks, which also give Faraday Rome 7, Faraday Sydney 10, Hopper Rome 2 and Hopper Sydney 4. The Tatra and
    // Tatra2 names carry their numbers. The other firmware IDs and the Xanadu fitting breaking index are given by no
    // file; they are numbered in release (alphabetical city) order around the known ones.
    public static partial class Constants
    {
        public static class RoxoPlatformIDs
        {
            public const int PlatformID = 12;
        }

        public static class TatraPlatformIDs
        {
            public const int PlatformID = 5;
            public const int FirmwareId1 = 1;
            public const int FirmwareId2 = 2;
            public const int FirmwareId3 = 3;
            public const int FirmwareId5 = 5;
            public const int FirmwareId6 = 6;
            public const int FirmwareId7 = 7;
            public const int FirmwareId9 = 9;
            public const int FirmwareId11 = 11;
        }

        public static class Tatra2PlatformIDs
        {
            public const int PlatformIDTatra2 = 6;
            public const int FirmwareIdTatra2_5 = 5;
            public const int FirmwareIdTatra2_10 = 10;
            public const int FirmwareIdTatra2_11 = 11;
            public const int FirmwareIdTatra2_12 = 12;
            public const int FirmwareIdTatra2_14 = 14;
            public const int FirmwareIdTatra2_15 = 15;
            public const int FirmwareIdTatra2_20 = 20;
            public const int FirmwareIdTatra2_21 = 21;
        }

        public static class HoluluPlatformIDs
        {
            public const int PlatformIDHonolulu = 7;
        }

        public static class TeslaPlatformIDs
        {
            public const int PlatformIDTesla = 8;
            public const int FirmwareIdOslo = 1;
            public const int FirmwareIdParis = 2;
            public const int FirmwareIdQuebec = 3;
            public const int FirmwareIdRome = 4;
            public const int FirmwareIdSydney = 5;
            public const int FirmwareIdTulum = 6;
            public const int FirmwareIdXanadu = 7;
        }

        public static class LondonPlatformIDs
        {
            public const int PlatformIDLondon = 9;
            public const int FirmwareIdTuring = 1;
        }

        public static class FaradayPlatformIDs
        {
            public const int PlatformIDFaraday = 10;
            public const int FirmwareIdProvidence = 4;
            public const int FirmwareIdQuebec = 5;
            public const int FirmwareIdQuebec2 = 6;
            public const int FirmwareIdRome = 7;
            public const int FirmwareIdRome2 = 8;
            public const int FirmwareIdSydney = 10;
            public const int FirmwareIdTulum = 11;
            public const int FirmwareIdWonderland = 12;
            public const int FittingBreakingIndexXanadu = 2;
        }

        public static class HopperPlatformIDs
        {
            public const int PlatformIDHopper = 11;
            public const int FirmwareIdRome = 2;
            public const int FirmwareIdSydney = 4;
            public const int FirmwareIdTulum = 5;
            public const int FirmwareIdWonderland = 6;
            public const int FittingBreakingIndexXanadu = 2;
        }
    }
}
