namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

    /// <summary>
    /// Provides information about the data type used in the Actions in the PatientBase.
    /// </summary>
    /// <!-- PatientBase -->
    public class PatientBaseDataType : IPatientBaseDataType
    {
        /// <summary>
        /// Code, Format and FormatExt all stay zero in an empty data type.
        /// </summary>
        public static IPatientBaseDataType CreateEmptyDataType()
        {
            return new PatientBaseDataType();
        }

        public static IPatientBaseDataType CreateDataType(short code, int format, int formatExt)
        {
            // Convert.ToByte throws OverflowException for a format outside 0 to 255, so a larger
            // format never reaches the short Format property.
            return new PatientBaseDataType { Code = code, Format = Convert.ToByte(format), FormatExt = formatExt };
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public short Code { get; set; }

        /// <summary>
        /// The caller is responsible for setting the format extension.
        /// </summary>
        /// <value>The data format extension is an extended enumeration specific to the Data Type. For example, if the Data Type represents
        /// audio data, then the format could be .WAV, .NWAV, .MP3, OGG, etc. For a type of image it could be .GIF or .ICO.</value>
        /// <!-- PatientBase -->
        public short Format { get; set; }

        #region Implementation of IPatientBaseDataType

        /// <summary>
        /// Extended format value specific to the data type, stored as given with no range check.
        /// </summary>
        public int FormatExt { get; set; }

        #endregion
    }
}
