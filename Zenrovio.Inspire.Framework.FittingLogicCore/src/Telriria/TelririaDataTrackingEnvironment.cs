namespace Zenrovio.Inspire.Framework.FittingLogicCore.Telriria
{
    /// <summary>
    /// An enumerated list of Telriria Environment types.
    /// Environment refers to which server the user is pulling/pushing data from.
    /// </summary>
    internal enum TelririaDataTrackingEnvironment
    {
        /// <summary>
        /// Zero means no server is chosen, so a value left at its default never points at a real
        /// environment.
        /// </summary>
        None = 0,

        /// <summary>
        /// The local
        /// </summary>
        Local,

        /// <summary>
        /// The staging
        /// </summary>
        Staging,

        /// <summary>
        /// The production
        /// </summary>
        Production,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Live = 4
    }
}
