namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// All possibile battery states.
    /// </summary>
    public enum BatteryState
    {
        /// <summary>
        /// The aid's battery state is unknown.
        /// </summary>
        NA = 0,

        /// <summary>
        /// The aid is critically low on energy.
        /// </summary>
        Low =1,

        /// <summary>
        /// The aid's battery state is normal.
        /// </summary>
        Normal = 2
    }
}
