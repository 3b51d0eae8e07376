namespace Zenrovio.Hia.Audiology.Data
{
    /// <summary>
    /// This enumeration lists all of the types of parameter sets.
    /// </summary>
    public enum ParameterSetUseType
    {
        /// <summary>
        /// The audiology instrument creation parameter set
        /// </summary>
        InstrumentCreation = 1,

        /// <summary>
        /// The audiology instrument branding parameter set
        /// </summary>
        InstrumentBranding = 2,

        /// <summary>
        /// The audiology instrument BestFit parameter set
        /// </summary>
        InstrumentBestFit = 3,

        /// <summary>
        /// The audiology instrument FOG parameter set
        /// </summary>
        InstrumentFOG = 4,

        /// <summary>
        /// The audiology instrument ship settings parameter set
        /// </summary>
        InstrumentShipSettings = 5,
    }
}
