using System;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Wrapper class for Himsa DataType, which is not visible to HI. An HI client knows only IDataType.
    /// </summary>
    public class HimsaDataTypeWrapper : IDataType
    {
        private DataType _dataType;

        public HimsaDataTypeWrapper(DataType dataType)
        {
            _dataType = dataType;
        }

        public HimsaDataTypeWrapper()
        {
            _dataType = new DataType();
        }

        public Int16 Code
        {
            // Both accessors throw when the wrapped data type is null.
            get { return _dataType.Code; }
            set { _dataType.Code = value; }
        }

        public Int16 Format
        {
            get { return _dataType.Format; }
            set { _dataType.Format = value; }
        }
    }
}
