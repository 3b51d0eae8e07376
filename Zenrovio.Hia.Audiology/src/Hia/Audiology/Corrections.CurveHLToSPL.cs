namespace Zenrovio.Hia.Audiology
{
    public static partial class Corrections
    {
        /// <summary>
        /// Turns a hearing level curve (dB HL) into dB SPL point by point, adding the RETSPL of each
        /// frequency (as FromHLToSPL does for one point, without rounding the level). A point without
        /// data, or at a frequency whose RETSPL is missing, gives Constants.NO_DATA.
        /// </summary>
        public static Curve ConvertHLToSPL(Curve hearingLevels)
        {
            var result = new Curve(hearingLevels.Count);
            foreach (int frequency in hearingLevels.Keys)
            {
                double hearingLevel = hearingLevels[frequency];
                double retspl;
                if (hearingLevel == Constants.NO_DATA
                    || !RetsplData.Value.TryGetValue(frequency, out retspl)
                    || retspl == Constants.NO_DATA)
                {
                    result.Add(frequency, Constants.NO_DATA);
                }
                else
                {
                    result.Add(frequency, hearingLevel + retspl);
                }
            }
            return result;
        }
    }
}
