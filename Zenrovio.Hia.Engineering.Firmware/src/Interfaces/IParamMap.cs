namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// This class describes a specific target memory block that a set of named parameter groups should reside within when the firmware is built.
    /// </summary>
    /// <remarks>
    /// This class is used by the platform map during firmware initialization.  The platform map contains a collection of maps.  Each
    /// map defines a specific physical location in instrument memory n to store the specified set of parameter values.  As a result,
    /// this class describes where any given parameter lives in instrument memory (i.e. what memory block contains the parameter).
    ///
    /// Here is where we find out what csv file defined parameters live within a specific indicated memory
    /// block.   Examples of memory block types to put declare param set types within include:
    /// Filterbank param set type (used to tune a High pass filter for example) and Receiver params
    /// to hold information about the hardware characteristics (i.e.Knowles RIE64, ODF Elite09) of the receiver being used.
    /// </remarks>
    public interface IParamMap
    {
        /// <summary>
        /// The physical memory block the parameter space lives within.
        /// </summary>
        Memory.MemoryTypeID MemoryType { get; }
        /// <summary>
        /// The parameter set type identifier.
        /// </summary>
        ParamSetType ParamSetType { get; }
    }
}
