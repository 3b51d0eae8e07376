namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Single microphone noise reduction of a memory (Off, then increasing strengths). Each
    /// product builder decides whether it offers it (the base factory is abstract) and gives its
    /// tapers, tool tips and best fit setting.
    /// </summary>
    public abstract class HIASingleMicNoiseReductionAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// The off position and the first on position.
        /// </summary>
        public enum Settings
        {
            Off = 0,
            On = 1
        }

        protected HIASingleMicNoiseReductionAdjustment()
        {
            m_name = "SingleMicNoiseReduction";
        }

        /// <summary>
        /// Moves to the position best fit prescribes for the memory.
        /// </summary>
        public abstract void SetToBestFitSetting();

        /// <summary>
        /// Reloads the tapers and tool tips, e.g. after the firmware changed its attenuation
        /// tables; with updatePosition the position is taken from the parameters again.
        /// </summary>
        public abstract void RefreshTapersAndToolTips(bool updatePosition);

        /// <summary>
        /// Allows SetEnabled to be called from outside the class.
        /// </summary>
        public void SetEnabledToCallInternalMethod(bool isEnabled)
        {
            SetEnabled(isEnabled);
        }

        /// <summary>
        /// Enables or disables the noise reduction as the telecoil state of the memory requires.
        /// </summary>
        public virtual void SetEnabledBasedOnCoil(bool isEnabled)
        {
            SetEnabled(isEnabled);
        }
    }
}
