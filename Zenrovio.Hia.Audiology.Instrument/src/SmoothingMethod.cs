namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum SmoothingMethod
    {
        /// <summary>
        /// Method used to smooth a curve.
        /// </summary>
        ReplaceBandCenters = 0,
        ThirdOctaveMovingAverage = 1,
        Speech200HzSlope = 2,
        Replace500HzTo1000HzPoints = 3,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        Time = 4
    }
}
