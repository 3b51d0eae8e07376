namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    /// <summary>
    /// Speaker counts held as mutable static fields rather than constants, so any caller can change
    /// them for the whole process.
    /// </summary>
    public struct NumberOfSpeakers
    {
        /// <summary>
        ///The number of speakers that the application is configured to playback 
        /// </summary>
        public static int NoSpeakers = 0;

        /// <summary>
        /// The number of speakers that the application is configured to playback 
        /// </summary>
        public static int TwoSpeakers = 2;

        /// <summary>
        /// The number of speakers that the application is configured to playback 
        /// </summary>
        public static int FiveSpeakers = 5;

        /// <summary>
        /// The number of speakers that the application is configured to playback 
        /// </summary>
        public static int Bass = 1;
    }
}
