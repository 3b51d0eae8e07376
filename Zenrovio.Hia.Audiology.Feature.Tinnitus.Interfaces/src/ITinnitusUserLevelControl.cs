using System;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    /// <summary>
    /// Interface to enable/disable the long push gesture functionality for the tinnitus user volume control.
    /// </summary>
    public interface ITinnitusUserLevelControl
    {
        /// <summary>
        /// Disables the long push gesture functionality for the tinnitus user volume control.
        /// </summary>
        void Disable();

        /// <summary>
        /// Starts using the long push gesture functionality for the tinnitus user volume control.
        /// </summary>
        void UseLongPushAndHold();

        /// <summary>
        /// Starts device tracking of the volume control operation and direction with a short tap.
        /// </summary>
        void UseShortPush();

        /// <summary>
        /// Returns if the long push gesture functionality for the tinnitus user volume control is enabled or disabled.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Returns if the long push gesture functionality for the tinnitus user volume control is in use.
        /// </summary>
        bool IsUsingLongPushAndHold { get; }

        /// <summary>
        /// Returns if the tinnitus user volume control will use tracking of the volume control operation and direction with a short tap.
        /// </summary>
        bool IsUsingShortPush { get; }

        /// <summary>
        /// Notifies of status change for the tinnitus user volume control type.
        /// </summary>
        event EventHandler UserControlTypeChanged;

        /// <summary>
        /// Gets the value in dB that was used to step up the tinnitus user volume control.
        /// </summary>
        double Step { get; }

        /// <summary>
        /// The range of device volume control.
        /// </summary>
        double Range { get; }

    }
}
