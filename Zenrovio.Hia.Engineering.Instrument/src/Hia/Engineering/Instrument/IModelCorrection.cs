namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// This interface provides the ability to calculate the level of high side compression.
    /// This will give different valus for the new and old models
    /// </summary>
    /// <remarks>
    /// Since we cannot guarantee all HAs will have compression (especially when we include life models), 
    /// we should have a low priority on gaurnateeing all HAs will always have the same model instance.
    /// </remarks>
    /// <example>
    /// The factory passed to the EngineeringInstrument will return an instance of Firmware class, as that
    /// is the only model the clients will be using right now.
    /// </example>
    public interface IModelCorrection
    {    
        /// <summary>
        /// Given a frequency and level, gets the gain in dB for the frequency to
        /// account for the voltage gain included in the digital signal passed to the acoustic translator
        /// </summary>
        /// <param name="Frequency">Frequency in Hz</param>
        /// <param name="Level">Level in dB SPL</param>
        /// <returns>The total gain for the given frequency</returns>
        double GetAcousticGain(int Frequency, int Level);
    }
}
