/*
 * Adapts a Gaes DataType to IDataType by forwarding Code, PrivateFormat and PublicFormat to one
 * wrapped object. The getters tolerate a null wrapped DataType by returning fixed fallback values,
 * while the setters write straight through with no check.
 */
using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    public class GaesDataTypeWrapper : IDataType
    {
        #region DataMembers

        private DataType _dataType;
        
        #endregion

        #region constructors

        /// <summary>
        /// Stores the argument as given; a null DataType makes the getters return their fallbacks
        /// and the setters throw NullReferenceException.
        /// </summary>
        public GaesDataTypeWrapper(DataType dataType) : base()
        {
            _dataType = dataType;
        }

        /// <summary>
        /// Starts from a fresh DataType so the setters always have a target.
        /// </summary>
        public GaesDataTypeWrapper() : base()
        {
            _dataType = new DataType();
        }

        #endregion

        #region IDataType Members

        public ActionCode Code
        {
            get
            {
                if (_dataType == null)
                {
                    // Returns ActionCode.UPause when no DataType is wrapped.
                    return ActionCode.UPause;
                }
                else
                {
                    return _dataType.Code;
                }
            }
            set
            {
                _dataType.Code = value;
            }
        }

        public short PrivateFormat
        {
            get
            {
                if (_dataType == null)
                {
                    // Returns -1 when no DataType is wrapped; PublicFormat uses the same fallback.
                    return -1;
                }
                else
                {
                    return _dataType.PrivateFormat;
                }                
            }
            set
            {
                _dataType.PrivateFormat = value;
            }
        }

        public short PublicFormat
        {
            get
            {
                if (_dataType == null)
                {
                    return -1;
                }
                else
                {
                    return _dataType.PublicFormat;
                }                
            }
            set
            {
                _dataType.PublicFormat = value;
            }
        }

        #endregion
    }
}
