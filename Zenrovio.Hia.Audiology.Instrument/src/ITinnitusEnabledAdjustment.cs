namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This interface should be implemented on tinnitus related handling adjustments.
    /// A method is useful for not allowing any tinnitus settings when a device is programmed
    /// to have tinnitus disabled.
    /// </summary>
    public interface ITinnitusEnabledAdjustment
    {
        #region Properties

        /// <summary>
        /// Property which can be queried to determine if the device is allowing tinnitus controls. 
        /// The answer to this comes from the model.
        /// </summary>
        bool IsTinnitusControlEnabled { get; }

        #endregion Properties
    }
}
