using Zenrovio.Hia.Audiology;
using System;
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IActionData
    {
        [DataMember]
        Guid Id { get; set; }

        [DataMember]
        Guid ClientId { get; set; }

        [DataMember]
        Guid OriginalId { get; set; }

        [DataMember]
        ILastModifiedBy LastModifiedBy { get; set; }

        [DataMember]
        DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// ActionGroup is a DateTime, which is why GetActionListByActionGroup selects by a start
        /// date and an end date.
        /// </summary>
        [DataMember]
        DateTime ActionGroup { get; set; }

        [DataMember]
        string Description { get; set; }

        [DataMember]
        int ModuleId { get; set; }

        [DataMember]
        ActionType DataTypeCode { get; set; }

        [DataMember]
        int DataTypeFormat { get; set; }

        [DataMember]
        int DataTypeFormatExt { get; set; }

        [DataMember]
        string PublicData { get; set; }

        [DataMember]
        string PrivateData { get; set; }

        [DataMember]
        Side Side { get; set; }

        [DataMember]
        string SerialNumber { get; set; }
    }

    /// <summary>
    /// Member values are fixed numbers, not positions. A new member needs an explicit value that
    /// clashes with none here.
    /// </summary>
    public enum ActionType
    {
        Audiogram = 1,
        SelectionLeft = 129,
        SelectionRight = 130,
        FittingLeft = 131,
        FittingRight = 132,
        JournalEntry = 256,
        Order = 258,
        // The codes mirror NOAH's data type codes; Unknown takes
        // NOAH's unknown code (Zenrovio.Inspire.OfficeSystem.Noah3Compatibility's Noah3DataTypeCode.Unknown) and Audiogram22 the number of its name.
        Audiogram22 = 22,
        /// <summary>
        /// 0x0201 is 513, and 0x0401–0x0406 are 1025–1030. All of these lie above the highest NOAH
        /// code listed here (Order, 258).
        /// </summary>
        Unknown = 0x0201,
        // The kinds of action that the session headers (Zenrovio.Inspire.OfficeSystem.PatientBase's PatientBaseAPI.GetActionHeaders) pick out;
        // neither NOAH's codes nor any file give their numbers, so they take free codes above NOAH's.
        AudiometricConfig = 0x0401,
        Graph = 0x0402,
        HaController = 0x0403,
        SmartHAController = 0x0404,
        Guide = 0x0405,
        SmartGuide = 0x0406
    }
}
