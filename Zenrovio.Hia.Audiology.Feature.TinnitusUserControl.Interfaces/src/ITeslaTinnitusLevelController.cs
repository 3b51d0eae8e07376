namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// Tesla implementation of the disptach, which supports attentuation limit. 
    /// Controller for level control settings supported by tesla.
    /// Interface between the feature controller and AB40's implementation of the controller.
    /// </summary>
    public interface ITeslaTinnitusLevelController : ITinnitusLevelController
    {
        /// <summary>
        /// True if the Attenuation Limit setting is enabled, false otherwise.
        /// </summary>
        bool IsLevelControlAttenuationLimitEnabled { get; }

        /// <summary>
        /// Gets the attentuation limit value in dB SPL.
        /// </summary>
        double LevelControlAttenuationLimitIndB { get; }

        /// <summary>
        /// Sets the attenutation limit to 2 dB.
        /// </summary>
        void SetAttenuationLimitTo2dB();

        /// <summary>
        /// Sets the attenutation limit to 4 dB.
        /// </summary>
        void SetAttenuationLimitTo4dB();

        /// <summary>
        /// Sets the attenutation limit to 6 dB.
        /// </summary>
        void SetAttenuationLimitTo6dB();

        /// <summary>
        /// Sets the attenutation limit to 8 dB.
        /// </summary>
        void SetAttenuationLimitTo8dB();

        /// <summary>
        /// Sets the attenutation limit to 10 dB.
        /// </summary>
        void SetAttenuationLimitTo10dB();

        /// <summary>
        /// Sets the attenutation limit to 12 dB.
        /// </summary>
        void SetAttenuationLimitTo12dB();

        /// <summary>
        /// Sets the attenutation limit to 14 dB.
        /// </summary>
        void SetAttenuationLimitTo14dB();

        /// <summary>
        /// Sets the attenutation limit to 16 dB.
        /// </summary>
        void SetAttenuationLimitTo16dB();

        /// <summary>
        /// Sets the attenutation limit to 18 dB.
        /// </summary>
        void SetAttenuationLimitTo18dB();

        /// <summary>
        /// Sets the attenutation limit to 20 dB.
        /// </summary>
        void SetAttenuationLimitTo20dB();

        /// <summary>
        /// Sets the level control attenuation limit to a given position.
        /// </summary>
        /// <param name="position">The level control attenuation limit position.</param>
        void SetLevelControlAttenuationLimitToPosition(int position);

        /// <summary>
        /// Interface to the bindable attenuation limit for this feauture.
        /// </summary>
        IBindableTinnitusAttenuationLimit BindableAttenuationLimit { get; }

        /// <summary> The binaural controller will subscribe to this event and update
        /// the other side of the fitting synchonously.</summary>
        event System.EventHandler AttenuationLimitBinauralSyncRequired;
    }
}
