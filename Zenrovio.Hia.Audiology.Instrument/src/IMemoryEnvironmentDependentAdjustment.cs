namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Denotes a behavior that defines environment specific hooks in various steps of switching between memories 
    /// and establishing what the current MemoryEnvironment is -- Target matching.
    /// </summary>
    public interface IMemoryEnvironmentDependentAdjustment
    {
        /// <summary>
        /// This method will return true iff the memory environment passed in as an argument is allowed for the callee.
        /// </summary>
        /// <param name="memoryEnvironment">The environment to check.</param>
        /// <returns>True if the specified memory environment is allowed.  False otherwise.</returns>
        bool IsAnAllowedMemoryEnvironment(MemoryEnvironment memoryEnvironment);

        /// <summary>
        /// This method will set the Enabled property of the adjustment (as appropriate based on the result of IsAnAllowedMemoryEnvironment and possibly
        /// other factors), and also do whatever else is necessary to set it to an appropriate value corresponding to the argument memory environment.
        /// </summary>
        /// <param name="memoryEnvironment">The environment to use.</param>
        /// <returns>True if the entity was enabled for the designated environment.  False otherwise</returns>
        bool SetEnabledStateForMemoryEnvironment(MemoryEnvironment memoryEnvironment);

        /// <summary>
        /// For an adjustment for which environment target matching does not require the adjustment position to change (for example Tinnitus, which is
        /// memory level based, hence target matching does not change the position set up by the hearing professional), this method just needs to indicate
        /// whether target matching is (would be) in progress and then the implementing class will deal with the enabled status.
        /// 
        /// For an adjustment for which target matching does require the adjustment position to change (for example Noise Reduction),
        /// no processing should be done.  Instead, this method will just retun false (no meaning in this case, it just needs some assigned value), and the
        /// allow-based status of the environment with respect to the NR adjustment will result in a call to SetEnabledStateForMemoryEnvironment.
        /// </summary>
        /// <param name="memoryEnvironment">The memory environment to use.</param>
        /// <param name="isTargetMatchInProgress">True if target matching is in progress.  False otherwise.</param>
        /// <returns>True if applicable</returns>
        bool TurnOffBasedOnMemoryEnvironment(MemoryEnvironment memoryEnvironment, bool isTargetMatchInProgress);
    }
}
