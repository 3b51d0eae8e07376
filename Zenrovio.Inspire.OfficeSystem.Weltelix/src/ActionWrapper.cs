using System;
using System.Linq;
using Gaes.GaesHub.IGaesService;
using IGaesService = Gaes.GaesHub.IGaesService;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using System.Globalization;
using Zenrovio.Inspire.Framework.GlobalResources;
using AudioDataStandard;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Wraps the GAES Action Object to its needed subset.
    /// This type of wrapper will protect future assembly reference changes, by inserting a thin layer
    /// That simply makes an inheritance contract.
    /// </summary>
    class ActionWrapper : IActionWrapper, IDisposable
    {
        /// <summary>
        /// Used as the parameter name when the constructor rejects a missing or unset action.
        /// </summary>
        private const string ACTION = "action";
        /// <summary>
        /// Format slot 0 takes the property name and slot 1 the action's data type code, e.g.
        /// "PublicData" and the code name.
        /// </summary>
        private const string SETTER_ERROR_TEXT = "An Error occurred while setting the {0} property of the NOAH4 {1} Action.";
        private const string DESCRIPTION = "Description";
        private const string PUBLIC_DATA = "PublicData";
        private const string PRIVATE_DATA = "PrivateData";
        private const string CREATE_DATE = "CreateDate";

        private IAction _gaesAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionWrapper"/> class.
        /// </summary>
        /// <param name="action">The action to be wrapped.</param>
        protected ActionWrapper(IAction action)
        {
            // An action that exists but reports IsSet false is refused the same way as null, so
            // every wrapper starts out holding a set action.
            if (action == null || !action.IsSet())
            {
                throw new ArgumentNullException(ACTION);
            }

            this._gaesAction = action;
        }

        #region IDisposable Members

        /// <summary>
        /// Dropping the reference makes every later member throw NullReferenceException, since each
        /// one checks the field first.
        /// </summary>
        public virtual void Dispose()
        {
            if (_gaesAction != null)
            {
                this._gaesAction = null;
            }
        }

        #endregion

        #region IActionWrapper Members
        /// <summary>
        /// Conversion of actions is not supported; this always returns null.
        /// </summary>
        /// <param name="convertToFormat">The conversion format.</param>
        /// <returns>Always null.</returns>
        public IAction ConvertData(short convertToFormat)
        {
            return null;
        }

        /// <summary>
        /// Gets and sets the action group.
        /// </summary>
        public DateTime ActionGroup
        {
            get
            {
                // Every accessor below follows this rule: a disposed or unset action throws
                // NullReferenceException rather than returning a default.
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.GroupAction;
                }
                throw new NullReferenceException();
            }
            set
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    _gaesAction.GroupAction = value;
                    return;
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// The data type format of the action.
        /// </summary>
        public short DataTypeFormat
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    // Reads through GaesDataType, so a set action whose data type is null still
                    // throws here.
                    return _gaesAction.GaesDataType.PublicFormat;
                }
                throw new NullReferenceException();
            }
            set
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    _gaesAction.GaesDataType.PublicFormat = value;
                    return;
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Gets and sets the type of the data the action represents.
        /// </summary>
        public IGaesService.ActionCode DataTypeCode
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.GaesDataType.Code;
                }
                throw new NullReferenceException();
            }
            set
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    _gaesAction.GaesDataType.Code = value;
                    return;
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Gets and sets a brief description of the action
        /// </summary>
        public string Description
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.Description;
                }
                throw new NullReferenceException();
            }
            set
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    _gaesAction.Description = value;
                    return;
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// The most recent date the action was modified.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.LastModifiedDate;
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// The Date of Creation of this Action.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.CreationDate;
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Gets and sets the public data as a byte[].
        /// </summary>
        public byte[] PublicData
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.PublicDataBytes;
                }
                throw new NullReferenceException();
            }
            set
            {
                // A null value is stored as an empty array, so the action never receives null
                // public data.
                byte[] temp = value;
                if (temp == null)
                {
                    temp = new byte[0];
                }

                // Failures raised by the action while storing are rethrown as
                // OfficeSystemException naming the property; an unset action still falls through
                // to NullReferenceException.
                try
                {
                    if (_gaesAction != null && _gaesAction.IsSet())
                    {
                        _gaesAction.PublicDataBytes = temp;
                        return;
                    }
                }
                catch (Exception e)
                {
                    throw CreateException(PUBLIC_DATA, e);
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Gets and sets the private data as a byte[].
        /// </summary>
        public byte[] PrivateData
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.PrivateDataBytes;
                }
                throw new NullReferenceException();
            }
            set
            {
                // Same rule as PublicData: null becomes an empty array before it is stored.
                byte[] temp = value;
                if (temp == null)
                {
                    temp = new Byte[0];
                }

                try
                {
                    if (_gaesAction != null && _gaesAction.IsSet())
                    {
                        _gaesAction.PrivateDataBytes = temp;
                        return;
                    }
                }
                catch (Exception e)
                {
                    throw CreateException(PRIVATE_DATA, e);
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Hands back the wrapped action itself so callers can reach members this wrapper does not
        /// expose.
        /// </summary>
        public object OriginalAction
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction;
                }
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Adds the referenced action.
        /// </summary>
        /// <param name="action">The action.</param>
        public void AddReferencedAction(IActionWrapper action)
        {
        }

        /// <summary>
        /// Gets the manufacturer info pertinent to the action.
        /// </summary>
        /// <returns>The manufacturer info of the wrapped action.</returns>
        public IManufacturerInfo GetManufacturerInfo()
        {
            if (_gaesAction != null && _gaesAction.IsSet())
            {
                return GaesRoot.GetManufacturerInfo(_gaesAction);
            }
            throw new NullReferenceException();
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a new audiogram action and stamps the item's creation and modification dates.
        /// </summary>
        /// <returns>The wrapped new action.</returns>
        public static IActionWrapper CreateNew(OfficeSystemItem item)
        {
            // Only audiogram actions are created by this method.
            IGaesService.DataType dataType = new IGaesService.DataType();
            dataType.Code = IGaesService.ActionCode.NG_Audiogram;

            // The parameterless constructor asks a new Service for an empty action;
            // GaesActionWrapper ignores the assigned data type.
            GaesActionWrapper newActionInfo = new GaesActionWrapper();
            newActionInfo.GaesDataType = dataType;

            // The dates are stamped on the item, not on the action; both calls read the clock
            // separately and can differ slightly.
            item.SetCreateDate(DateTime.Now);
            item.SetLastModifiedDate(DateTime.Now);

            // Returns null if the new action reports IsSet false, since Wrap refuses unset
            // actions.
            return Wrap(newActionInfo);
        }

        /// <summary>
        /// Wraps the specified GAES action.
        /// </summary>
        /// <param name="action">The action to be wrappered.</param>
        /// <returns>The wrapper, or null if the object cannot be wrapped.</returns>
        public static IActionWrapper Wrap(object action)
        {
            // Checked in order: a set IAction is wrapped fresh, an existing IActionWrapper passes
            // through unchanged, anything else gives null.
            IActionWrapper actionWrapper = null;

            IAction tempLegacyAction = action as IAction;
            if (tempLegacyAction != null && tempLegacyAction.IsSet())
            {
                actionWrapper = new ActionWrapper(tempLegacyAction);
            }
            
            if (actionWrapper != null)
            {
                return actionWrapper;
            }

            actionWrapper = action as IActionWrapper;
            if (actionWrapper != null)
            {
                return actionWrapper;
            }

            return null;
        }

        /// <summary>
        /// Creates the officesystem exception.
        /// </summary>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="innerException">The inner exception.</param>
        /// <returns>an officesystem exception</returns>
        private Exception CreateException(string paramName, Exception innerException)
        {
            // An empty action name is used when no data type is known, so building the message
            // cannot itself throw on a missing type.
            string actionName = (_gaesAction != null && _gaesAction.GaesDataType != null) ? _gaesAction.GaesDataType.Code.ToString() : String.Empty;
            String message = String.Format(CultureInfo.InvariantCulture, SETTER_ERROR_TEXT, paramName, actionName);
            Exception officeSystemException;
            if (innerException == null)
            {
                officeSystemException = new OfficeSystemException(message);
            }
            else
            {
                officeSystemException = new OfficeSystemException(message, innerException);
            }

            return officeSystemException;
        }
        #endregion

        #region IActionWrapper Members


        // This is listed here because the interface here differs from the interface in the Client code.  Until
        // the interface figuration becomes more congruent, this leaves this code.
        DateTime IActionWrapper.CreationDate
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.CreationDate;
                }
                throw new NullReferenceException();
            }
            set
            {
                throw new NotSupportedException("CreateDate.Set not supported in Gaes");
            }
        }


        DateTime IActionWrapper.LastModifiedDate
        {
            get
            {
                if (_gaesAction != null && _gaesAction.IsSet())
                {
                    return _gaesAction.LastModifiedDate;
                }
                throw new NullReferenceException();
            }
            set
            {
                throw new NotSupportedException("LastModifiedDate.Set not supported in Gaes");
            }
        }

        

        #endregion

        #region IActionWrapper Members


        /// <summary>
        /// Always throws; callers must not rely on fast views here.
        /// </summary>
        public void SetFastView(byte[] fastViewData)
        {
            throw new NotSupportedException("SetFastView is not supported in Gaes.");
        }

        #endregion
    }
}
