/*
 * Declares three enums: a four-step status, four shell kinds, and eight crossover members with
 * explicit integer values.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    public enum SpeechLevelAcousticTranslationStatus
    {
        /// <summary>
        /// Members take 0 to 3 in declared order, so NotInitialized is the default value.
        /// </summary>
        NotInitialized,
        MemoryInitialized,
        AllReceiverDataSet,
        AverageAndMaxSpeechLeveldBSet,
    }

    public enum ShellType
    {
        FS,
        HS,
        LP,
        BE,
    }

    public enum RoxoCrossover
    {
        /// <summary>
        /// Casting gives the stated number, e.g. (int)Crossover1 is 250.
        /// </summary>
        Crossover1 = 250,
        Crossover2 = 750,
        Crossover3 = 1750,
        Crossover4 = 2750,
        Crossover5 = 3750,
        Crossover6 = 4750,
        Crossover7 = 5750,
        Crossover8 = 7750,
    }
}
