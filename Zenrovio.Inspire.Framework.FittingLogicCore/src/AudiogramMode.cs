namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Which audiogram the fitting works from.
    /// </summary>
    public enum AudiogramMode
    {
        None,
        Regular,
        InSitu,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        Fit = 3,
        UCL = 4,
        RealEar = 5,
        FromAudiogramGraph = 6,
        EarLevel = 7,
        MixedOnSimulation = 8,
        Patient = 9,
        Simulated = 10,
        SimulationFitting = 11,
        // Names that Zenrovio.Inspire.Main uses.
        Speech = 12,
    }
}
