namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Specialization of the <see cref="IInstrumentBuilder"/> which provides capabilities
    /// for requesting whether to use parameter caching.
    /// </summary>
    public interface ICachingInstrumentBuilder : IInstrumentBuilder
    {
        /// <summary>
        /// Gets or sets whether or not to use logic to cache parameters that are not required for synchronization of the
        /// instrument.  This is helpful in situation where a portion of the instrument has been read into memory (for example after a
        /// connection to smartConnect) but the instrument contains unique input mapping.  In this case, only the logic to map write fields
        /// is required to complete synchronization which results in a faster execution as not all of the register values need to be written
        /// to the hearing instrument. You must also call any of the syncronization methods available on the Audiology instrument 
        /// AND call the clear cache on the iBuilder object.  NOTE: This will require additional memory for storing the cached parameters
        /// so you will need to be sure to set this back to false and then clear the cache after performing synchronization of the instrument
        /// if really low memory consumption is needed.
        /// </summary>
        /// <example>
        /// cachingInstrumentBuilder.UseParameterCaching = true;
        /// //... do things on the instrument that will only need to write the map fields.
        /// ai.SynchronizeInstruments(); 
        /// cachingInstrumentBuilder.ClearParameterCache();
        /// </example>
        bool UseParameterCaching { get; set; }

    }
}
