/*
 * Adapts a patient-base IAction to the IActionWrapper interface of the Noah 3 compatibility layer.
 * Instances come from the static Wrap, CreateNew and ConvertData, because the constructor is
 * protected and rejects a null or unset action. Nearly every member re-checks that the held action
 * is non-null and IsSet before forwarding to it, and throws NullReferenceException otherwise, so
 * those members start failing once Dispose clears the reference. The Description, PublicData and
 * PrivateData setters turn exceptions from the underlying action into an OfficeSystemException
 * built by CreateException, and the message names the property.
 */
using System;
using System.Globalization;
using System.Linq;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    internal class ActionWrapper : IActionWrapper
    {
        /// <summary>
        /// Parameter name reported by the ArgumentNullException in the constructor.
        /// </summary>
        private const string ACTION = "action";
        /// <summary>
        /// Message template with two placeholders; CreateException fills {0} with one of the
        /// property-name constants below.
        /// </summary>
        private const string SETTER_ERROR_TEXT = "An Error occurred while setting the {0} property of the cloud {1} Action.";
        private const string DESCRIPTION = "Description";
        private const string PUBLIC_DATA = "PublicData";
        private const string PRIVATE_DATA = "PrivateData";
        private const string CREATE_DATE = "CreateDate";

        /// <summary>
        /// The only state the wrapper has; every property reads and writes through this reference
        /// and keeps no values of its own.
        /// </summary>
        private IAction _patientBaseAction;

        protected ActionWrapper(IAction action)
        {
            // An action that exists but is not IsSet is rejected the same way as null, and both
            // cases report the parameter name "action".
            if (action == null || !action.IsSet())
            {
                throw new ArgumentNullException(ACTION);
            }
            _patientBaseAction = action;
        }

        /// <summary>
        /// Drops the reference without disposing the underlying IAction; a second call finds null
        /// and does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (_patientBaseAction != null)
            {
                _patientBaseAction = null;
            }
        }

        /// <summary>
        /// Convert the data from the old format to the new format.
        /// </summary>
        /// <param name="convertToFormat">The format to convert the data.</param>
        /// <returns>An ActionWrapper with converted data</returns>
        public ActionWrapper ConvertData(short convertToFormat)
        {
            IAction pbAction = OriginalAction as IAction;
            if (pbAction == null || !pbAction.IsSet())
            {
                return null;
            }

            ActionWrapper successWrappedAction = null;
            // Both steps can throw. The constructor throws when the conversion returns null or an
            // unset action, so each of these failures ends as a null result rather than an
            // exception.
            try
            {
                var newAction = pbAction.ConvertData(convertToFormat);
                successWrappedAction = new ActionWrapper(newAction);
            }
            catch
            {
                // Silently return null. Calling code will interpret this as underlying converison failed.
                // We hope the noah integration code will just move on for unknown format.
            }

            return successWrappedAction;
        }

        public short DataTypeFormat
        {
            get
            {
                if (this._patientBaseAction != null && this._patientBaseAction.IsSet())
                {
                    return this._patientBaseAction.DataType.Format;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
            set
            {
                if (this._patientBaseAction != null && this._patientBaseAction.IsSet())
                {
                    this._patientBaseAction.DataType.Format = value;
                    return;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
        }

        public Noah3DataTypeCode DataTypeCode
        {
            get
            {
                if (this._patientBaseAction != null && this._patientBaseAction.IsSet())
                {
                    // The cast accepts any short, including values with no named member, and the
                    // setter casts back to short, so a stored code round-trips unchanged.
                    return (Noah3DataTypeCode)this._patientBaseAction.DataType.Code;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
            set
            {
                if (this._patientBaseAction != null && this._patientBaseAction.IsSet())
                {
                    this._patientBaseAction.DataType.Code = (short)value;
                    return;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
        }

        public string UserInitials
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction.UserInitials;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
        }

        public string Description
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction.Description;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
            set
            {
                // Only exceptions thrown while checking or assigning are wrapped; the
                // NullReferenceException for a missing action is thrown after the try block and
                // reaches the caller unwrapped.
                try
                {
                    if (this._patientBaseAction != null && this._patientBaseAction.IsSet())
                    {
                        this._patientBaseAction.Description = value;
                        return;
                    }
                }
                catch (Exception innerException)
                {
                    var ex = CreateException(DESCRIPTION, innerException);
                    throw ex;
                }
                throw new NullReferenceException();
            }
        }

        public DateTime LastModifiedDate
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction.LastModifiedDate;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
        }

        public DateTime CreateDate
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction.CreateDate;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
        }

        public DateTime ActionGroup
        {
            get
            {
                if(_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                   return  _patientBaseAction.ActionGroup;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
            set
            {
                if(_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                     _patientBaseAction.ActionGroup = value;
                    return;
                }
                else
                {
                    throw new NullReferenceException();
                }

            }
        }

        public byte[] PublicData
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction.GetPublicData();
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
            set
            {
                // A null value is passed on as a zero-length array, so SetPublicData never
                // receives null.
                var publicData = value ?? new byte[0];

                try
                {
                    if (_patientBaseAction != null && _patientBaseAction.IsSet())
                    {
                         _patientBaseAction.SetPublicData(publicData);
                         return;
                    }
                }
                catch (Exception innerException)
                {
                    var ex = CreateException(PUBLIC_DATA, innerException);
                    throw ex;
                }

                throw new NullReferenceException();
            }
        }

        public byte[] PrivateData
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction.GetPrivateData();
                }
                else
                {
                    throw new NullReferenceException();
                }

            }
            set
            {
                // As with PublicData, null becomes a zero-length array before it reaches the
                // action.
                var privateData = value ?? new byte[0];

                try
                {
                    if (_patientBaseAction != null && _patientBaseAction.IsSet())
                    {
                        _patientBaseAction.SetPrivateData(privateData);
                    }
                }
                catch (Exception innerException)
                {
                    // The message names "PrivateData", and the original exception is kept as the
                    // inner exception.
                    var ex = CreateException(PRIVATE_DATA, innerException);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returns the wrapped IAction itself, typed as object; ConvertData casts it back to
        /// IAction.
        /// </summary>
        public object OriginalAction
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
        }

        public object OriginalActionId
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    // The PersistenceID is returned boxed as object.
                    return _patientBaseAction.PersistenceID;
                }

                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// The argument is ignored, so this wrapper keeps no record of referenced actions.
        /// </summary>
        public void AddReferencedAction(IActionWrapper action)
        {
            // no op
        }

        public Interfaces.IManufacturerInfo GetManufacturerInfo()
        {
            if (_patientBaseAction != null && _patientBaseAction.IsSet())
            {
                // The lookup is delegated to PatientBaseRoot, which receives the raw action rather
                // than this wrapper.
                return PatientBaseRoot.GetManufacturerInfo(_patientBaseAction);
            }
            else
            {
                throw new NullReferenceException();
            }
        }

        public void Delete()
        {
            if (_patientBaseAction != null && _patientBaseAction.IsSet())
            {
                _patientBaseAction.Delete();
            }
            else
            {
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Creates a fresh PatientBaseActionWrapper with a new data type, stamps the given item's
        /// create and last-modified dates from two separate local DateTime.Now reads, copies the
        /// new action's UserInitials onto the item, and then wraps the action. The item must be an
        /// OfficeSystemBaseItem, or the casts throw InvalidCastException before anything is
        /// wrapped. The result is null if Wrap rejects the action.
        /// </summary>
        public static IActionWrapper CreateNew(OfficeSystemItem item)
        {
            IActionWrapper successfullyWrappedPatientBaseDataType = null;
            var patientBaseDataType = new PatientBaseDataTypeWrapper { Code = 1 };
            IAction action = new PatientBaseActionWrapper()
            {
                DataType = (IDataType)patientBaseDataType
            };

            ((OfficeSystemBaseItem)item).SetCreateDate(DateTime.Now);
            ((OfficeSystemBaseItem)item).SetLastModifiedDate(DateTime.Now);
            item.SetUserInitials(action.UserInitials);

            successfullyWrappedPatientBaseDataType = Wrap(action);
            if (successfullyWrappedPatientBaseDataType != null)
            {
                action = null;
            }

            return successfullyWrappedPatientBaseDataType;
        }

        /// <summary>
        /// Checks in order. An IAction that IsSet gets a new ActionWrapper. Otherwise an object
        /// that already implements IActionWrapper is returned unchanged. Anything else, including
        /// null or an unset IAction that is not itself a wrapper, yields null.
        /// </summary>
        public static IActionWrapper Wrap(object action)
        {
            IActionWrapper actionWrapper = null;
            var pbAction = action as IAction;
            if (pbAction != null && pbAction.IsSet())
            {
                actionWrapper = new ActionWrapper(pbAction);
            }

            // return when we have a value
            if (actionWrapper != null)
            {
                return actionWrapper;
            }

            // Cloud only has one noah3 implementation
            actionWrapper = action as IActionWrapper;
            if (actionWrapper != null)
            {
                return actionWrapper;
            }

            // Give up
            return null;
        }

        /// <summary>
        /// Example: paramName "PublicData" gives "An Error occurred while setting the PublicData
        /// property of the cloud  Action.", with two spaces where {1} is empty. All three setters
        /// pass a caught exception, so they reach only the constructor that takes an inner
        /// exception.
        /// </summary>
        private Exception CreateException(string paramName, Exception innerException)
        {
            // Supplies both placeholders {0} and {1} of the template; {1} is left empty.
            var message = string.Format(CultureInfo.InvariantCulture, ActionWrapper.SETTER_ERROR_TEXT, paramName, string.Empty);

            Exception newException = null;

            if (innerException == null)
            {
                newException = new OfficeSystemException(message);
            }
            else
            {
                newException = new OfficeSystemException(message, innerException);
            }

            return newException;
        }

    #region IActionWrapper explicit implementation
        /// <summary>
        /// Reached only through an IActionWrapper reference, which is the type Wrap and CreateNew
        /// return. The getter matches the public CreateDate; the setter throws
        /// NotSupportedException.
        /// </summary>
        DateTime IActionWrapper.CreateDate
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction.CreateDate;
                }
                throw new System.NullReferenceException();
            }
            set
            {
                throw new NotSupportedException("CreateDate.Set not supported in Cloud Office System");
            }
        }

        /// <summary>
        /// Same arrangement as CreateDate: the getter reads through the action, and the interface
        /// setter is refused.
        /// </summary>
        DateTime IActionWrapper.LastModifiedDate
        {
            get
            {
                if (_patientBaseAction != null && _patientBaseAction.IsSet())
                {
                    return _patientBaseAction.LastModifiedDate;
                }
                throw new System.NullReferenceException();
            }
            set
            {
                throw new NotSupportedException("LastModifiedDate.Set not supported in Cloud Office System");
            }
        }

        public void SetFastView(byte[] fastViewData)
        {
            throw new NotSupportedException("SetFastView is not supported in Cloud Office System.");
        }

        /// <summary>
        /// Requires the wrapped action to be a PatientBaseActionWrapper; for any other IAction, or
        /// after Dispose, the as-cast yields null and the call throws NullReferenceException.
        /// </summary>
        public void Save()
        {
            (_patientBaseAction as PatientBaseActionWrapper).Save();
        }

        #endregion
    }
}
