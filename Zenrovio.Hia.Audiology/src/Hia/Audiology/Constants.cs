/*
 * Holds shared audiology constants alongside small extension methods. The constants are frequency
 * sets, per-level indices and input levels, 40-band CAM tables and tinnitus-matching levels. The
 * extensions map a nullable bool to YesNoUnknown and classify DirectionalityMode values. The
 * fields keep no state of their own, but arrays marked readonly fix only the reference, so their
 * contents can be changed by any caller and every reader sees the change. The directionality
 * checks are independent predicates whose true sets overlap, so callers must not treat them as
 * mutually exclusive.
 */
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology
{
    public static partial class Constants
    {
        #region Constants
        public const int TATRA_DP_FACTOR = 10;
        public const int ROXO_DP_FACTOR = 20;
        /// <summary>
        /// Missing-point marker. It compares exactly with ==, so it must be stored unchanged and
        /// never derived by arithmetic.
        /// </summary>
        public const int NO_DATA = -32767;
        #region Freqency Sets
        /// <summary>
        /// Every entry here and in DISPLAY_FREQUENCIES also appears in DEFAULT_FREQUENCIES, so a
        /// lookup keyed by a display frequency finds an exact DEFAULT key. DISPLAY_FREQUENCIES is
        /// this set with 250 added.
        /// </summary>
        public static readonly int[] SPL_DISPAY_FREQUENCIES = { 500, 1000, 1500, 2000, 3000, 4000 };
        /// <summary>
        /// Interpolation and lookups assume the keys are unique. Every set here is sorted
        /// ascending, although Curve sorts keys regardless.
        /// </summary>
        public static readonly int[] DEFAULT_FREQUENCIES = { 100, 125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000 };
        /// <summary>
        /// Has 24 ascending entries, the same count as DEFAULT_FREQUENCIES, but only 500, 800,
        /// 2000, 3000 and 6300 appear in both. Data keyed on one set must be interpolated to be
        /// read at the other.
        /// </summary>
        public static readonly int[] DEFAULT_TARGET_FREQUENCIES_TESLA = { 150, 500, 800, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 5600, 6300, 6900, 7500, 8100, 8800, 9400 };
        /// <summary>
        /// Is DEFAULT_FREQUENCIES with 100 and 125 dropped, 150 prepended and 9400 appended, which
        /// keeps the count at 24.
        /// </summary>
        public static readonly int[] DEFAULT_ESTAT_TARGET_FREQUENCIES_TESLA = { 150, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000, 9400 };
        /// <summary>
        /// Has 26 entries: the set two lines up without 150, with 100 and 200 added at the low end
        /// and 10000 at the top.
        /// </summary>
        public static readonly int[] DEFAULT_FREQUENCIES_TESLA = { 100, 200, 500, 800, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 5600, 6300, 6900, 7500, 8100, 8800, 9400, 10000 };
        /// <summary>
        /// Holds 20 frequencies from 100 to 8000 Hz. It lacks 750, 1500, 3000 and 6000, which
        /// DEFAULT_FREQUENCIES has, so the two sets are not interchangeable.
        /// </summary>
        public static readonly int[] THIRDOCTAVE_FREQUENCIES = { 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000 };
        /// <summary>
        /// Equals DEFAULT_FREQUENCIES without 100, so despite its name it also holds 750, 1500,
        /// 3000 and 6000 and has 23 entries.
        /// </summary>
        public static readonly int[] THIRDOCTAVE_FREQUENCIES_ROXO = {125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000 };
        public static readonly int[] DISPLAY_FREQUENCIES = { 250, 500, 1000, 1500, 2000, 3000, 4000 };
        #endregion
        #region Level Indices
        /// <summary>
        /// Level indices are positions 0 to 3 in per-level arrays.
        /// </summary>
        public static readonly int SOFT_LEVEL_INDEX = 0;
        /// <summary>
        /// For example, in a four-value per-level array the loud entry is read at index 2.
        /// </summary>
        public static readonly int AVERAGE_LEVEL_INDEX = 1;
        public static readonly int LOUD_LEVEL_INDEX = 2;
        public static readonly int MAX_LEVEL_INDEX = 3;

        /// <summary>
        /// The music input levels rise in steps of 15 from soft to loud. No level is given here for
        /// MAX_LEVEL_INDEX.
        /// </summary>
        public static readonly int SOFT_INPUT_LEVEL_MUSIC = 50;
        public static readonly int AVERAGE_INPUT_LEVEL_MUSIC = 65;
        public static readonly int LOUD_INPUT_LEVEL_MUSIC = 80;
        #endregion
        #region CAM
        /// <summary>
        /// The CAM band tables are parallel arrays of 40 entries each. An entry's index is the band
        /// number and must line up across these arrays.
        /// </summary>
        public static readonly int[] CAM_SCALE_FREQUENCIES = { 26,  55,  87, 123, 163,
                                                              208, 257, 312, 374, 442,
                                                              519, 603, 698, 803, 921,
                                                             1051, 1196, 1358, 1539, 1739,
                                                             1963, 2212, 2489, 2798, 3142,
                                                             3525, 3951, 4426, 4955, 5544,
                                                             6200, 6930, 7743, 8649, 9657,
                                                            10781, 12031, 13424, 14975, 16702 };

        /// <summary>
        /// Ascending and index-aligned with CAM_SCALE_FREQUENCIES: entry 0 pairs with 26 and entry
        /// 39 with 16702.
        /// </summary>
        public static readonly double[] CAM_SCALE_BANDWIDTHS = { 27.5059041470787, 30.6305572043839, 34.1101688435382, 37.9850621316207, 42.3001408102506,
                                                                 47.1054096572746, 52.4565539612094, 58.4155848236068, 65.0515577673552, 72.4413729784221,
                                                                 80.6706664545447, 89.8348023878406, 100.039978281445, 111.404455606691, 124.059930262151,
                                                                 138.153058715951, 153.84715751687, 171.324095868808, 190.7864032005, 212.4596161538,
                                                                 236.594892188322, 263.471920089895, 293.402161110908, 326.732458302121, 363.849055862248,
                                                                 405.18207508308, 451.210498759095, 502.467721822803, 559.547732528705, 623.111995815781,
                                                                 693.897118615538, 772.723385934133, 860.50426662795, 958.256999029176, 1067.11437909165,
                                                                 1188.33788766253, 1323.33230900354, 1473.66200996695, 1641.0690684754, 1827.49346138542 };
        /// <summary>
        /// Rises by a near-constant step of about 0.467 per band, from 14.39 at band 0 to 32.62 at
        /// band 39.
        /// </summary>
        public static readonly double[] CAM_SCALE_BANDWIDTHS_SPECTRAL_LEVEL = { 14.3942592522228, 14.861548971849, 15.3288386914752, 15.7961284111013, 16.2634181307275,
                                                                                16.7307078503537, 17.1979975699798, 17.665287289606, 18.1325770092322, 18.5998667288583,
                                                                                19.0671564484845, 19.5344461681107, 20.0017358877368, 20.469025607363, 20.9363153269892,
                                                                                21.4036050466154, 21.8708947662415, 22.3381844858677, 22.8054742054939, 23.27276392512,
                                                                                23.7400536447462, 24.2073433643724, 24.6746330839985, 25.1419228036247, 25.6092125232509,
                                                                                26.076502242877, 26.5437919625032, 27.0110816821294, 27.4783714017555, 27.9456611213817,
                                                                                28.4129508410079, 28.880240560634, 29.3475302802602, 29.8148199998864, 30.2821097195125,
                                                                                30.7493994391387, 31.2166891587649, 31.6839788783911, 32.1512685980172, 32.6185583176434 };

        /// <summary>
        /// Also 40 entries, aligned by band. Several values are negative: the lowest is -4.82 at
        /// band 34, which pairs with 9657, and the highest is band 0. A zero or sign test therefore
        /// cannot mark a missing point; NO_DATA does that.
        /// </summary>
        public static readonly double[] AVERAGE_HEARING_THRESHOLD_CURVE_CAM_SCALE_dBSPL = { 105.8279513, 62.10099516, 38.97164372, 26.90253471, 21.81356316, 18.65664114, 14.32484743, 15.0228832, 12.22005629,
                                                                                            8.07654629, 5.672993529, 4.886667337, 2.976450524, 1.468456022, 0.259400758, 0.238224844, 1.094941851,
                                                                                            0.066571003, 0.539596731, 2.409772694, 2.423212828, 3.615821077, 4.513106928, 3.155996759, 2.503880351,
                                                                                            1.249723152, -0.002473483, 1.068609073, 1.614750243, -1.235379488, -2.201680994, -1.803481942, -3.03132213,
                                                                                            -4.494436904, -4.816437585, -2.643008123, 3.362095875, 14.52035878, 32.1412473, 57.52448147};
        //Tinnitus Pitch Match consts
        public static double TARGET_TINNITUS_LEVEL_RELATIVE_TO_1KHZTONE_dBSPL = 6;                      //average of matching levels near 1kHz
        /// <summary>
        /// This and the field above are public static and not readonly, so an assignment anywhere
        /// changes the value for every later reader.
        /// </summary>
        public static double EQUAL_LOUDNESS_LEVEL_dBSPL = 100;
        #endregion
        #endregion
    }

    /// <summary>
    /// A null bool maps to Unknown, true to Yes and false to No.
    /// </summary>
    public static class YesNoUnknownExtension
    {
        public static YesNoUnknown ToYesNoUnknown(this bool? arg)
        {
            // Null is handled first, so the lifted comparison on the next line only ever sees true
            // or false.
            if (arg == null) return YesNoUnknown.Unknown;
            if (arg == true) return YesNoUnknown.Yes;
            // Reached only when arg is false.
            return YesNoUnknown.No;
        }
    }

    public static class DirectionalityModeExtensions
    {
        public static bool IsFixed(this DirectionalityMode mode)
        {
            // Omni counts as fixed and also as omni-active, so a single mode can pass more than
            // one of these checks.
            if (mode == DirectionalityMode.Omni || mode == DirectionalityMode.Directional)
            {
                return true;
            }

            return false;
        }

        public static bool HasNullSteering(this DirectionalityMode mode)
        {
            // AutomaticAdaptive is the only mode reported as null-steering, and it also passes
            // both active checks.
            if (mode == DirectionalityMode.AutomaticAdaptive)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Automatic modes count as both omni-active and directional-active, so the two checks can
        /// be true together.
        /// </summary>
        public static bool IsOmniActive(this DirectionalityMode mode)
        {
            // Dynamic and AutomaticAdaptive pass here and in IsDirectionalActive but fail IsFixed.
            // A mode named in none of these checks returns false from all four.
            if (mode == DirectionalityMode.Omni ||
                mode == DirectionalityMode.AutomaticAdaptive ||
                mode == DirectionalityMode.Dynamic)
            {
                return true;
            }

            return false;
        }

        public static bool IsDirectionalActive(this DirectionalityMode mode)
        {
            // Directional passes here and in IsFixed but fails IsOmniActive.
            if (mode == DirectionalityMode.Directional ||
                mode == DirectionalityMode.AutomaticAdaptive ||
                mode == DirectionalityMode.Dynamic)
            {
                return true;
            }

            return false;
        }
    }
}
