using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    /// <summary>
    /// This interface allows client to initialize/stop/and set sound playback
    /// from any calling environment such as the Sound Calibration Module, HLS, etc.
    /// </summary>
    public interface ISoundEnvironmentBase : IDisposable
    {
        /// <summary>
        /// The sound environment returns the supported sound environment.
        /// </summary>
        SoundEnvironment SoundEnvironment { get; }

        /// <summary>
        /// Returns the sound environment speaker configuration.
        /// </summary>
        int SoundEnvironmentSpeakerSetup { get; }

        /// <summary>
        /// Called once. To initialize events for each sound environment
        /// </summary>
        void Initialize();

        /// <summary>
        /// Will stop sounds from playing
        /// </summary>
        void Stop();

        /// <summary>
        /// Sets the sound to play without muting other playback sounds.
        /// Will mute other sounds in the calibration module.
        /// </summary>
        /// <param name="identifier">The sound name.</param>
        /// <param name="play">True to play.</param>
        void SetSoundPlaying(String identifier, Boolean play);

        /// <summary>
        /// Mute all playing sounds in the sound playback system.
        /// </summary>
        /// <returns></returns>
        void MuteAll();

        /// <summary>
        /// Resume playback of sound that was paused due to MuteAll.
        /// </summary>
        /// <returns></returns>
        void UnMuteAll();

        /// <summary>
        /// Update sound system must be called constantly.
        /// </summary>
        void Update();

        /// <summary>
        /// Sets the volume for the given a sound name.
        /// </summary>
        /// <param name="identifier">The sound name/identifier. </param>
        /// <param name="volume">The volume 0 to 1.</param>
        void SetVolume(String identifier, Single volume);

        /// <summary>
        /// Gets the volume level for the given sound name.
        /// </summary>
        /// <param name="identifier">The name/identifier for a given sound.</param>
        /// <returns>The volume level 0 to 1.</returns>
        Single GetVolume(String identifier);

        /// <summary>
        /// Sets the current sound environment's 3D listener position as the event/sound playback origin.
        /// </summary>
        /// <param name="position">The position where the listener will be while listening to all sounds.</param>
        void Set3DListenerPosition(String position);

        /// <summary>
        /// Sets the current sound environment's 3D listener position as the event/sound playback origin.
        /// </summary>
        /// <param name="posX">x position</param>
        /// <param name="posY">y position</param>
        /// <param name="posZ">z position</param>
        /// <param name="velX">x velocity</param>
        /// <param name="velY">y velocity</param>
        /// <param name="velZ">z velocity</param>
        /// <param name="forX">x forward position</param>
        /// <param name="forY">y forward position</param>
        /// <param name="forZ">z forward position</param>
        /// <param name="upX">x up position</param>
        /// <param name="upY">y up position</param>
        /// <param name="upZ">z up position</param>
        void Set3DListenerPosition(Single posX, Single posY, Single posZ,
                                                Single velX, Single velY, Single velZ,
                                                Single forX, Single forY, Single forZ,
                                                Single upX, Single upY, Single upZ);

        /// <summary>
        /// Sets the same single playback for the background environment sounds when you enter the sound environment.
        /// </summary>
        /// <param name="identifier">The name/identifier of the background sound.</param>
        /// <param name="isActive">True if the sound should be playing.</param>
        void SetIsActive(String identifier, Boolean isActive);

        /// <summary>
        /// Sets the current position of the supplied event. In a 3D space from the perespective of the invisible player.
        /// </summary>
        /// <param name="identifier">The given identifier to the event.</param>
        /// <param name="X">The X position of a 3D space.</param>
        /// <param name="Y">The Y position of a 3D space.</param>
        /// <param name="Z">The Z position of a 3D space.</param>
        void SetEventPosition(String identifier, Single X, Single Y, Single Z);

        /// <summary>
        /// Plays the named event from the one speaker given.
        /// </summary>
        void PlaySoundFromSingleSpeaker(String eventName, SpeakerPosition speakerPosition);

        /// <summary>
        /// Returns the event's position on one axis, matching the coordinates taken by
        /// SetEventPosition.
        /// </summary>
        Single GetEventX(String identifier);

        Single GetEventY(String identifier);

        Single GetEventZ(String identifier);
    }
}
