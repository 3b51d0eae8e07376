namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// The EngineeringIdentityMda can be in various modes depending on what operations need to be 
    /// completed on the binary data in OperationsAea.ped.
    /// </summary>
    public enum EngineeringIdentityMdaAccessMode
    {
        /// <summary>
        /// EngineeringIdentityMda can change all values.
        /// </summary>      
        FullAccess,
        /// <summary>
        /// EngineeringIdentityMda can not change any values.
        /// </summary>
        ReadOnly,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        ReadWrite = 2
    }
}
