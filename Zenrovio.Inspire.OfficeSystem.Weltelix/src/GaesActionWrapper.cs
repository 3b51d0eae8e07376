/*
 * Adapts one native hub action to the IAction interface, and every member reads through the single
 * reference it holds. The parameterless constructor asks a new Service for a blank action. The
 * other constructor takes any action, including the null that GaesModuleAPIWrapper passes while
 * disconnected. Getters fall back to sentinels: -1 for ids, DateTime.MinValue for dates, an empty
 * string for text, and null for arrays and the data type. Dispose drops the reference, after which
 * IsSet reports false and the getters return those sentinels.
 */
using System;
using Gaes.GaesHub.IGaesService;
using IGaesService = Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Thin wrapper over a native hub action. Getters return defaults when no action is held, but
    /// setters and the conversion helpers throw.
    /// </summary>
    public class GaesActionWrapper : IAction
    {
        #region DataMember

        /// <summary>
        /// The held native action, null when null was passed in or after Dispose; every getter's
        /// null check tests this field.
        /// </summary>
        private IGaesService.Action _action;       

        #endregion

        #region Constuctor

        public GaesActionWrapper()
            : base()
        {
           // Creates a new Service just to get an empty action.
           _action = new Service().CreateEmptyAction();
        }

        /// <summary>
        /// Stores the argument as given, null included, so a wrapper built here may start with
        /// IsSet false.
        /// </summary>
        public GaesActionWrapper(IGaesService.Action action)
            : base()
        {
            _action = action;
        }

        #endregion

        #region IWrapper Members

        /// <summary>
        /// Returns the held native action itself, null when none is held, for callers that need the
        /// hub type rather than IAction.
        /// </summary>
        public IGaesService.Action OriginalAction
        {
            get
            {
                if (_action == null)
                    return null;
                else
                    return _action;                
            }
        }

        #endregion

        #region IAction Members

        /// <summary>
        /// -1 marks a missing action for every id property here: ActionId, ApplicationId,
        /// ManufacturerId, PatientId and SessionId.
        /// </summary>
        public int ActionId
        {
            get
            {
                if (_action == null)
                {
                    return -1;
                }
                else
                {
                    return _action.ActionId;
                }
            }
        }

        public int ApplicationId
        {
            get
            {
                if (_action == null)
                {
                    return -1;
                }
                else
                {
                    return _action.ApplicationId;
                }
            }
        }

        /// <summary>
        /// DateTime.MinValue marks an absent date here and in GroupAction and LastModifiedDate.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                if (_action == null)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return _action.CreationDate;
                }                
            }
        }

        /// <summary>
        /// An empty string, not null, is returned when no action is held, the same as for
        /// PrivateData and PublicData.
        /// </summary>
        public string Description
        {
            get
            {
                if (_action == null)
                {
                    return "";
                }
                else
                {
                    return _action.Description;
                }                
            }
            // Description, GaesDataType and GroupAction accept values but discard them.
            set
            {
            }
        }

        /// <summary>
        /// Null when no action is held, so code that goes on to read GaesDataType.Code, as
        /// GaesActionsWrapper.Add and GaesAudiogram.FetchAudiogramFromAction do, throws
        /// NullReferenceException on an unset wrapper.
        /// </summary>
        public DataType GaesDataType
        {
            get
            {
                if (_action == null)
                {
                    return null;
                }
                else
                {
                    return _action.GaesDataType;
                }                
            }
            set
            {                
            }
        }

        public DateTime GroupAction
        {
            get
            {
                if (_action == null)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return _action.GroupAction;
                }                
            }
            set
            {
            }
        }

        public DateTime LastModifiedDate
        {
            get
            {
                if (_action == null)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return _action.LastModifiedDate;
                }                
            }
        }

        public int ManufacturerId
        {
            get
            {
                if (_action == null)
                {
                    return -1;
                }
                else
                {
                    return _action.ManufacturerId;
                }                               
            }
        }

        public int PatientId
        {
            get
            {
                if (_action == null)
                {
                    return -1;
                }
                else
                {
                    return _action.PatientId;
                }                                
            }
        }

        public string PrivateData
        {
            get
            {
                if (_action == null)
                {
                    return "";
                }
                else
                {
                    return _action.PrivateData;
                }
            }
            set
            {
                // The data setters write straight through and need a held action.
                _action.PrivateData = value;
            }
        }

        /// <summary>
        /// Null rather than an empty array when no action is held, the same as for PublicDataBytes.
        /// </summary>
        public byte[] PrivateDataBytes
        {
            get
            {
                if (_action == null)
                {
                    return null;
                }
                else
                {
                    return _action.PrivateDataBytes;
                }
            }
            set
            {
                _action.PrivateDataBytes = value;
            }
        }

        public string PublicData
        {
            get
            {
                if (_action == null)
                {
                    return "";
                }
                else
                {
                    return _action.PublicData;
                }
            }
            set
            {
                _action.PublicData = value;
            }
        }

        public byte[] PublicDataBytes
        {
            get
            {
                if (_action == null)
                {
                    return null;
                }
                else
                {
                    return _action.PublicDataBytes;
                }
            }
            set
            {
                _action.PublicDataBytes = value;
            }
        }

        /// <summary>
        /// Null rather than an empty array when no action is held, so callers must check before
        /// iterating.
        /// </summary>
        public int[] ReferencedActions
        {
            get
            {
                if (_action == null)
                {
                    return null;
                }
                else
                {
                    return _action.ReferencedActions;
                }                
            }
        }

        public int SessionId
        {
            get
            {
                if (_action == null)
                {
                    return -1;
                }
                else
                {
                    return _action.SessionId;
                }                
            }
        }
             

        #endregion

        #region public Methods

        /// <summary>
        /// Both conversions are delegated to the held action and need it to be set.
        /// </summary>
        public string ByteArrayToStr(byte[] array)
        {
            return _action.ByteArrayToStr(array);
        }

        public byte[] StrToByteArray(string str)
        {
            return _action.StrToByteArray(str);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only drops the reference; the native action is not disposed here, and the wrapper stays
        /// usable with sentinel getters.
        /// </summary>
        public void Dispose()
        {
            _action = null;
        }

        #endregion

        #region IIsSet Members

        /// <summary>
        /// True from construction until Dispose, unless null was passed in; check it before using
        /// the data setters or the conversion helpers.
        /// </summary>
        public bool IsSet()
        {
            return (_action != null);
        }

        #endregion
    }
}
