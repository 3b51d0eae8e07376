using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    /// <summary>
    /// Interface to control access to a specific memory's tinnitus functionality
    /// </summary>
    public interface ITinnitusMemoryController : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets whether the tinnitus stimulus generator is turned on.
        /// </summary>
        bool StimulusEnabled { get; set; }

        /// <summary>
        /// Gets whether the tinnitus stimulus generator is able to be turned on. This can change depending on whether we
        /// are connected to the device and receiver streaming is running. 
        /// </summary>
        bool StimulusAvailable { get; }

        /// <summary>
        /// Event fired when the value of <see cref="StimulusEnabled" /> has changed.
        /// </summary>
        event EventHandler StimulusEnabledChanged;

        /// <summary>
        /// Gets whether the telephone environment with tinnitus is enabled.
        /// </summary>
        bool DisabledDueToTelephoneEnvironment { get; }

        /// <summary>
        /// Gets whether the tinnitus is disabled while the telephone offset environment is enabled.
        /// </summary>
        bool DisabledDueToTelephoneOffsetEnvironment { get; }

        /// <summary>
        /// Gets whether the tinnitus is disabled while the Receive Streaming environment is enabled.
        /// </summary>
        bool DisabledDueToReceiveStreamingOffsetEnvironment { get; }

        /// <summary>
        /// Gets whether the tinnitus is disabled while the disabled environment is enabled.
        /// </summary>
        bool DisabledDueToDisabledEnvironment { get; }

        /// <summary>
        /// Gets whether tinnitus is disabled while the stream boost environment is enabled.
        /// </summary>
        bool DisabledDueToStreamBoostEnvironment { get; }

        /// <summary>
        /// Gets the levels of stimulation per frequency band.
        /// </summary>
        SortedList<int, double> StimulusLevels { get; }

        /// <summary>
        /// Gets the overall noise level.
        /// </summary>
        double OverallNoiseLevel { get; }

        /// <summary>
        /// Gets whether the tinnitus bar in DataLog is available or not.
        /// </summary>
        bool IsDataLogStimulusLevelGaugeEnabled { get; }

        /// <summary>
        /// Gets or sets whether the device is muting the microphones when the tinnitus stimulation is enabled.
        /// </summary>
        bool MicrophoneMuteEnabled { get; set; }

        /// <summary>
        /// Event fired when the value of <see cref="MicrophoneMuteEnabled" /> has changed.
        /// </summary>
        event EventHandler MicrophoneMuteEnabledChanged;
    }
}
