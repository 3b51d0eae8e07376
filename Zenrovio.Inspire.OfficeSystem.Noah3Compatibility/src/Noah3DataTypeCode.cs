namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    /// <summary>
    /// Data Type Codes dictate what XML a given action contains for Noah 3.2 ONLY!
    /// </summary>
    public enum Noah3DataTypeCode : short
    {
        Audiogram = 0x0001,

        HISelectionLeft = 0x0081,

        HISelectionRight = 0x0082,

        HIFittingLeft = 0x0083,

        HIFittingRight = 0x0084,

        OtherHIInformation = 0x0087,

        OtherInformation = 0x0101,

        Order = 0x0102,

        eTONAProductOrder =  0x012C,

        eTONAStatusUpdate =  0x012D,

        eTONATransaction =  0x012E,

        Noah3Reserved = 0x0200,

        eTONAFileAttachment =  0x0104,

        ThreeShapeScanLeft =  0x0105,

        ThreeShapeScanRight =  0x0106,

        Unknown = 0x0201,

        /// <summary>
        /// The manufacturer's own generic data type: an action of this type belongs to every search
        /// by data type, and searching for it matches every action.
        /// </summary>
        ZENROVIO_GENERIC = 0x0300,

        /// <summary>
        /// A print request the module leaves in the session; searches for data skip it.
        /// </summary>
        ZENROVIO_PRINT_REQUEST = 0x0301,

        /// <summary>
        /// A remake record: its first referenced action is the fitting action it remakes.
        /// </summary>
        RemakeInfo = 0x0310,

        /// <summary>
        /// A NOAH 3 referenced-action entry (the link of an action to the action it refers to); searches for data skip it.
        /// </summary>
        ReferencedAction = 0x0311,

        /// <summary>
        /// The module's fitting action, which is never added to the current session.
        /// </summary>
        Fitting = 0x0312,

        /// <summary>
        /// The module's volume action, which is never added to the current session.
        /// </summary>
        Volume = 0x0313
    }
}
