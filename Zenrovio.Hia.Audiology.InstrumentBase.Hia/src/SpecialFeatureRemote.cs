namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Positions of the RemoteControlSpecialFeature adjustment named by the memory indicators.
    /// </summary>
    public enum SpecialFeatureRemote
    {
        // It follows in sequence after RemoteControlSpecialFeature's
        // members (None 0 .. Favorite 7), the positions the same adjustment takes.
        ProgramSwitch = 8
    }
}
