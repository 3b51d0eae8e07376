namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    /// <summary>
    /// Enum specifying various types of directional compensation
    /// </summary>
    public enum DirectionalCompensationType : int
    {
        /// <summary>
        /// No directional compensation. System will operate in omni-directional mode
        /// </summary>
        NoCompensation = 0,

        /// <summary>
        /// Partial directional compensation. System will operate in partial directional mode.
        /// </summary>
        Partial = 1,

        /// <summary>
        /// Full directional compensation. System will operate in full directional mode.
        /// </summary>
        Full = 2
    }

    /// <summary>
    /// Enum specifying various DSP band indices
    /// </summary>
    public enum DspBandIndex : int
    {
        /// <summary>
        /// DSP band clipped to 50 in compression threshold; that is, the threshold value
        /// is invalid.
        /// </summary>
        DspBand0,

        /// <summary>
        /// This DSP band is centered in 500 Hz
        /// </summary>
        DspBand500,


        /// <summary>
        /// This DSP band is centered in 1000 Hz
        /// </summary>
        DspBand1000,

        /// <summary>
        /// This DSP band is centered in 1500 Hz
        /// </summary>
        DspBand1500,

        /// <summary>
        /// This DSP band is centered in 2000 Hz
        /// </summary>
        DspBand2000,

        /// <summary>
        /// This DSP band is centered in 2500 Hz
        /// </summary>
        DspBand2500,

        /// <summary>
        /// This DSP band is centered in 3000 Hz
        /// </summary>
        DspBand3000,

        /// <summary>
        /// This DSP band is centered in 3500 Hz
        /// </summary>
        DspBand3500,

        /// <summary>
        /// This DSP band is centered in 4000 Hz
        /// </summary>
        DspBand4000,

        /// <summary>
        /// This DSP band is centered in 4500 Hz
        /// </summary>
        DspBand4500,

        /// <summary>
        /// This DSP band is centered in 5000 Hz
        /// </summary>
        DspBand5000,

        /// <summary>
        /// This DSP band is centered in 5500 Hz
        /// </summary>
        DspBand5500,

        /// <summary>
        /// This DSP band is centered in 6000 Hz
        /// </summary>
        DspBand6000,

        /// <summary>
        /// This DSP band is centered in 6500 Hz
        /// </summary>
        DspBand6500,

        /// <summary>
        /// This DSP band is centered in 7000 Hz
        /// </summary>
        DspBand7000,

        /// <summary>
        /// This DSP band is centered in 7500 Hz
        /// </summary>
        DspBand7500,

        /// <summary>
        /// Total number of DSP bands
        /// </summary>
        DspBandCount
    } //end enum DspBandIndex

    /// <summary>
    /// Enum specifying iteration step (in Hz) for a frequency sweep
    /// </summary>
    internal enum FrequencyStep : int
    {
        F100hz = 100,
        F200hz = 200,
        F300hz = 300,
        F400hz = 400,
        F500hz = 500,
        F600hz = 600,
        F700hz = 700,
        F800hz = 800,
        F900hz = 900,
        F1000hz = 1000,
        F1100hz = 1100,
        F1200hz = 1200,
        F1300hz = 1300,
        F1400hz = 1400,
        F1500hz = 1500,
        F1600hz = 1600,
        F1700hz = 1700,
        F1800hz = 1800,
        F1900hz = 1900,
        F2000hz = 2000,
        F2100hz = 2100,
        F2200hz = 2200,
        F2300hz = 2300,
        F2400hz = 2400,
        F2500hz = 2500,
        F2600hz = 2600,
        F2700hz = 2700,
        F2800hz = 2800,
        F2900hz = 2900,
        F3000hz = 3000,
        F3100hz = 3100,
        F3200hz = 3200,
        F3300hz = 3300,
        F3400hz = 3400,
        F3500hz = 3500,
        F3600hz = 3600,
        F3700hz = 3700,
        F3800hz = 3800,
        F3900hz = 3900,
        F4000hz = 4000,
        F4100hz = 4100,
        F4200hz = 4200,
        F4300hz = 4300,
        F4400hz = 4400,
        F4500hz = 4500,
        F4600hz = 4600,
        F4700hz = 4700,
        F4800hz = 4800,
        F4900hz = 4900,
        F5000hz = 5000,
        F5100hz = 5100,
        F5200hz = 5200,
        F5300hz = 5300,
        F5400hz = 5400,
        F5500hz = 5500,
        F5600hz = 5600,
        F5700hz = 5700,
        F5800hz = 5800,
        F5900hz = 5900,
        F6000hz = 6000,
        F6100hz = 6100,
        F6200hz = 6200,
        F6300hz = 6300,
        F6400hz = 6400,
        F6500hz = 6500,
        F6600hz = 6600,
        F6700hz = 6700,
        F6800hz = 6800,
        F6900hz = 6900,
        F7000hz = 7000,
        F7100hz = 7100,
        F7200hz = 7200,
        F7300hz = 7300,
        F7400hz = 7400,
        F7500hz = 7500,
        F7600hz = 7600,
        F7700hz = 7700,
        F7800hz = 7800,
        F7900hz = 7900,
        F8000hz = 8000,
        F8100hz = 8100,
        F8200hz = 8200,
        F8300hz = 8300,
        F8400hz = 8400,
        F8500hz = 8500,
        F8600hz = 8600,
        F8700hz = 8700,
        F8800hz = 8800,
        F8900hz = 8900,
        F9000hz = 9000,
        F9100hz = 9100,
        F9200hz = 9200,
        F9300hz = 9300,
        F9400hz = 9400,
        F9500hz = 9500,
        F9600hz = 9600,
        F9700hz = 9700,
        F9800hz = 9800,
        F9900hz = 9900,
        F10000hz = 10000,
        F125hz = 125,
        F250hz = 250,
        F750hz = 750
    }

    /// <summary>
    /// Enum specifying various Roxo channel indices, 0-7.
    /// </summary>
    internal enum RoxoChannelIndex : int
    {
        Invalid = -1,
        Channel1,
        Channel2,
        Channel3,
        Channel4,
        Channel5,
        Channel6,
        Channel7,
        Channel8,

        ChannelCount
    }
} //end namespace
