namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using global::Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

    /// <summary>
    /// Wraps an IPatientBaseDataType object mirroring 
    /// the Noah property signatures for the IDataType interface
    /// to improve integration within the system
    /// </summary>
    public class PatientBaseDataTypeWrapper : IDataType
    {
        /// <summary>
        /// All members forward to this object without null checks, so it must be non-null before
        /// use.
        /// </summary>
        private IPatientBaseDataType _dataType = null;


        /// <summary>
        /// Constructor to create a Wrapper object based on the PatientBasePatientBaseDataType
        /// </summary>
        /// <param name="dataType">The DataType object from the Noah Office System that will be wrapped</param>
        public PatientBaseDataTypeWrapper(IPatientBaseDataType dataType)
        {
            _dataType = dataType;
        }

        /// <summary>
        /// Empty constructor creates the wrapper around a new instance of the PatientBase type. 
        /// </summary>
        public PatientBaseDataTypeWrapper()
        {
            // Depends on PatientBaseOfficeSystemWrapper.PatientBaseAPI already being available
            // when the parameterless constructor runs.
            _dataType = PatientBaseOfficeSystemWrapper.PatientBaseAPI.CreateDataType();
        }

        #region Code

        /// <summary>
        /// Get/Set the code for the datatype
        /// </summary>
        public short Code
        {
            get
            {
                // Code and Format read and write straight through to the wrapped data type, with
                // no local copy kept.
                return _dataType.Code;
            }

            set
            {
                _dataType.Code = value;
            }
        }

        #endregion

        #region Format

        /// <summary>
        /// Get/Set the format for the datatype
        /// </summary>
        public short Format
        {
            get
            {
                return _dataType.Format;
            }

            set
            {
                _dataType.Format = value;
            }
        }

        #endregion

     
    }

   
}
