namespace Zenrovio.Hia.Engineering.Data.Sql
{
    /// <summary>
    /// Values are database ids and must keep their numbers.
    /// </summary>
    public enum ModelPartType
    {
        /// <summary>
        /// Receiver model part id
        /// </summary>
        Receiver = 1,
        
        /// <summary>
        /// Mircophone model part id
        /// </summary>
        Microphone = 2,
        /// <summary>
        /// Hybrid model part id
        /// </summary>
        Hybrid = 3,
        
        /// <summary>
        /// Shell model part id
        /// </summary>
        Shell = 4,
        /// <summary>
        /// Platform Revision model part id
        /// </summary>
        PlatformRevision = 5
             
    }

    /// <summary>
    /// Values are database ids and must keep their numbers.
    /// </summary>
    public enum ParameterSetType
    {
        /// <summary>
        /// Basic parameter set type id
        /// </summary>
        Basic = 1,
        /// <summary>
        /// Feature parameter set type id
        /// </summary>
        Feature = 2
    }

    
}
