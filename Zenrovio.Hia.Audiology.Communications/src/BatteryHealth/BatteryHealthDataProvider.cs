/*
 * Supplies fixed battery data for the health calculation: a charge lookup table chosen by key, and
 * one battery profile. GetBatteryCharacteristics names the table key that EvaluateBattery passes
 * to GetStateOfChargeTable, so the two must stay in step.
 */
using System;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Communications.BatteryHealth
{
    internal static class BatteryHealthDataProvider
    {
        /// <summary>
        /// Builds a new array on each call, so a caller that changes it affects no other caller. An
        /// unknown key, null included, reaches the default branch and throws.
        /// </summary>
        public static int[] GetStateOfChargeTable(string key)
        {
            switch (key)
            {
                //Use for Juno Xanadu products with lithium battery.
                case "Varta_Accu60And90":
                    // 101 entries, indexed by charge percentage 0 to 100, that are compared
                    // against millivolt readings; GetSocValue needs them in rising order.
                    return new int[] { 1138, 1142, 1145, 1148, 1150, 1151, 1153, 1154, 1156, 1159, 1162, 1165, 1169, 1171, 1174, 1177, 1179, 1181, 1183, 1185, 1187,
                    1189, 1191, 1192, 1194, 1195, 1196, 1198, 1199, 1200, 1201, 1202, 1203, 1205, 1206, 1207, 1208, 1209, 1210, 1211, 1213,
                    1214, 1215, 1217, 1218, 1219, 1221, 1223, 1225, 1226, 1229, 1231, 1233, 1236, 1239, 1243, 1246, 1250, 1253, 1257, 1259,
                    1262, 1265, 1268, 1271, 1275, 1277, 1281, 1284, 1287, 1290, 1293, 1296, 1300, 1302, 1305, 1308, 1311, 1314, 1318, 1321,
                    1324, 1327, 1331, 1334, 1337, 1341, 1344, 1348, 1351, 1354, 1358, 1362, 1365, 1369, 1373, 1377, 1381, 1385, 1390, 1400 };

                //Use for Xanadu products with Li-Ion Titanium battery.
                case "Zenipower_Z22A":
                    // Same layout. Where adjacent percentages share a value, the downward scan
                    // returns the higher percentage; for example, a reading equal to entries 31
                    // and 32 gives 32.
                    return new int[] { 1133, 1148, 1163, 1178, 1192, 1196, 1200, 1203, 1207, 1208, 1209, 1210, 1211, 1213, 1215, 1217, 1219, 1220, 1221, 1222, 1223,
             1224, 1225, 1226, 1228, 1229, 1231, 1233, 1234, 1235, 1236, 1237, 1237, 1239, 1240, 1241, 1242, 1243, 1243, 1244, 1244,
             1246, 1247, 1249, 1250, 1251, 1251, 1252, 1253, 1254, 1255, 1257, 1258, 1259, 1260, 1261, 1262, 1263, 1264, 1265, 1266,
             1268, 1271, 1273, 1275, 1279, 1283, 1286, 1290, 1293, 1295, 1298, 1301, 1303, 1305, 1307, 1309, 1311, 1314, 1317, 1319,
             1322, 1324, 1326, 1328, 1331, 1334, 1337, 1340, 1342, 1344, 1346, 1348, 1351, 1354, 1357, 1359, 1363, 1367, 1370, 1374 };

                default:
                    throw new NotImplementedException("Cannot find StateOfCharge table for key:  " + key);
            }
        }

        /// <summary>
        /// Just use the largest power battery as our "spec" battery characteristics model.
        /// </summary>
        /// <param name="audiologyInstrumentConfig"></param>
        /// <returns></returns>
        public static BatteryCharacteristics GetBatteryCharacteristics(Definition.AudiologyInstrumentConfig audiologyInstrumentConfig)
        {

           // The config argument is not read: every instrument gets this rechargeable profile,
           // with a 20 mAh capacity and the Zenipower_Z22A table, and NonRechargeableBatterySize
           // stays null.
           return new BatteryCharacteristics()
            {
                IsRechargeable = true,
                NormalDrainInMilliAmps = 0.78333336f,
                BleStreamingDrainInMilliAmps = 1.066666675f,
                NfmiStreamingDrainInMilliAmps = 1.416666627f,
                BatteryCapacityInMilliAmpHours = 20,
                StateOfChargeTableKey = "Zenipower_Z22A"
            };
        }
    }
}
