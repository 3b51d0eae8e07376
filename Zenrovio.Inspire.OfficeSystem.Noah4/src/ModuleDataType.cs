using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Data types of launch actions this module cannot open: NOAH starting the module with an
    /// action of one of these types is a bad launch. They lie above every type of
    /// <see cref="Noah3DataTypeCode"/> the module reads or writes.
    /// </summary>
    internal static class ModuleDataType
    {
        public const Noah3DataTypeCode BadMCOrder = (Noah3DataTypeCode)0x0400;
        public const Noah3DataTypeCode BadMCFitting = (Noah3DataTypeCode)0x0401;
        public const Noah3DataTypeCode BadMCFittingDetails = (Noah3DataTypeCode)0x0402;
        public const Noah3DataTypeCode BadMCReport = (Noah3DataTypeCode)0x0403;
    }
}
