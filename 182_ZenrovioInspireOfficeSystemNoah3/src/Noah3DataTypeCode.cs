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

        Unknown = 0x0201
    }
}
