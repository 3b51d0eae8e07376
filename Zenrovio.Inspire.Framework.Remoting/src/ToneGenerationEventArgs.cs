/*
 * Immutable event arguments for tone generation requests. Each class takes a side as a string, and
 * most also take a frequency and an acoustic level. The constructors store values as passed,
 * without checks.
 */
using System;

namespace Zenrovio.Inspire.Framework.Remoting
{
    public class ToneGenerationEventArgs : EventArgs
    {
        public string Side { get; }

        public ToneGenerationEventArgs(string side)
        {
            Side = side;
        }
    }

    /// <summary>
    /// A tone at a set frequency and level, with no duration of its own.
    /// </summary>
    public class ToneWithFrequencyAndLevelEventArgs : EventArgs
    {
        public string Side { get; }
        public int Frequency { get; }
        public double AcousticLevel { get; }

        public ToneWithFrequencyAndLevelEventArgs(string side, int frequency, double acousticLevel)
        {
            Side = side;
            Frequency = frequency;
            AcousticLevel = acousticLevel;
        }
    }

    /// <summary>
    /// Adds a Duration to the frequency and level for a single tone.
    /// </summary>
    public class GenerateIndividualToneEventArgs : EventArgs
    {
        public string Side { get; }
        public int Frequency { get; }
        public double AcousticLevel { get; }

        public double Duration { get; }

        public GenerateIndividualToneEventArgs(string side, int frequency, double acousticLevel, double duration)
        {
            Side = side;
            Frequency = frequency;
            AcousticLevel = acousticLevel;
            Duration = duration;
        }
    }

    /// <summary>
    /// Has the same fields as ToneWithFrequencyAndLevelEventArgs, so only the type distinguishes
    /// the two.
    /// </summary>
    public class GenerateIndividualToneWithResponseEventArgs : EventArgs
    {
        public string Side { get; }
        public int Frequency { get; }
        public double AcousticLevel { get; }

        public GenerateIndividualToneWithResponseEventArgs(string side, int frequency, double acousticLevel)
        {
            Side = side;
            Frequency = frequency;
            AcousticLevel = acousticLevel;
        }
    }

    /// <summary>
    /// Adds ToneDuration, SilenceDuration and RepeatCount for a sequence. RepeatCount is stored
    /// unchecked, so zero or negative values reach handlers as given.
    /// </summary>
    public class GenerateToneSequenceEventArgs : EventArgs
    {
        public string Side { get; }
        public int Frequency { get; }
        public double AcousticLevel { get; }

        public double ToneDuration { get; }
        public double SilenceDuration { get; }
        public int RepeatCount { get; }

        public GenerateToneSequenceEventArgs(string side, int frequency, double acousticLevel, double toneDuration,
            double silenceDuration, int repeatCount)
        {
            Side = side;
            Frequency = frequency;
            AcousticLevel = acousticLevel;
            ToneDuration = toneDuration;
            SilenceDuration = silenceDuration;
            RepeatCount = repeatCount;
        }
    }

}
