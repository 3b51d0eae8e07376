/*
 * Wraps a Noah 4 action behind IActionWrapper, so callers can read and write its data type,
 * description, dates, public and private data and fast view without touching the Noah type. The
 * constructor is protected, so outside code gets instances from the static Wrap and CreateNew
 * methods or from ConvertData. Most members first check that the held action exists and reports
 * IsSet, and throw NullReferenceException otherwise. Dispose drops the reference, so after it
 * those members throw. Noah errors raised in the Description, PublicData and PrivateData setters
 * are rethrown as OfficeSystemException through CreateException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    internal class ActionWrapper : IActionWrapper, IDisposable
    {
        private const string ACTION = "action";
        /// <summary>
        /// Format template with two slots, the property name and the action name; CreateException
        /// fills the second slot with String.Empty.
        /// </summary>
        private const string SETTER_ERROR_TEXT = "An Error occurred while setting the {0} property of the NOAH4 {1} Action.";
        private const string DESCRIPTION = "Description";
        private const string PUBLIC_DATA = "PublicData";
        private const string PRIVATE_DATA = "PrivateData";
        private const string CREATE_DATE = "CreateDate";
        
        /// <summary>
        /// The wrapped Noah action; it is null after Dispose, and every guarded member tests it for
        /// null together with IsSet.
        /// </summary>
        private IAction _noah4Action;

        #region constructor and dispose

        /// <summary>
        /// Rejects both a null action and one whose IsSet is false with ArgumentNullException, so a
        /// newly built wrapper always starts with a set action.
        /// </summary>
        protected ActionWrapper(IAction action)
        {
            if (action == null || !action.IsSet())
            {
                throw new ArgumentNullException(ACTION);
            }

            _noah4Action = action;
        }

        /// <summary>
        /// Only releases the reference; the Noah action itself is neither disposed nor changed, and
        /// guarded members throw NullReferenceException afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            if (_noah4Action != null)
            {
                _noah4Action = null;
            }
        }

        #endregion

        #region properties

        #region IActionWrapper Members

        /// <summary>
        /// Reads the action through OriginalAction, which already throws NullReferenceException
        /// when no set action is held. The converted action must pass the constructor's checks; any
        /// exception from the conversion or the wrapping is only logged, and null is returned. This
        /// wrapper is left unchanged.
        /// </summary>
        public ActionWrapper ConvertData(short convertToFormat)
        {
            IAction action = this.OriginalAction as IAction;

            if (action == null || !action.IsSet())
            {
                return null;
            }

            ActionWrapper converted = null;
            try
            {
                converted = new ActionWrapper(action.ConvertData(convertToFormat));
            }
            catch (Exception ex)
            {
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error("ERROR:  Audiogram could not be converted to format 200.  Exception from Noah:  " + ex.ToString());
            }

            return converted;
        }

        /// <summary>
        /// Reads and writes the format number on the action's DataType object in place.
        /// </summary>
        public short DataTypeFormat
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return _noah4Action.DataType.Format;
                }

                throw new NullReferenceException();
            }
            set
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    _noah4Action.DataType.Format = value;
                    return;
                }

                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Noah stores the code as a short, and it is cast to and from Noah3DataTypeCode, so
        /// numbers that have no named enum member pass through unchanged.
        /// </summary>
        public Noah3DataTypeCode DataTypeCode
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return (Noah3DataTypeCode)_noah4Action.DataType.Code;
                }

                throw new NullReferenceException();
            }
            set
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    _noah4Action.DataType.Code = (short)value;
                    return;
                }

                throw new NullReferenceException();
            }
        }

        public string UserInitials
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return _noah4Action.UserInitials;
                }

                throw new NullReferenceException();
            }
        }

        public string Description
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return _noah4Action.Description;
                }

                throw new NullReferenceException();
            }
            // Errors from the Noah write are wrapped in an OfficeSystemException that names
            // Description; the NullReferenceException for a missing action is thrown outside the
            // try and reaches the caller unwrapped.
            set
            {
                try
                {
                    if (_noah4Action != null && _noah4Action.IsSet())
                    {
                        _noah4Action.Description = value;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    throw CreateException(DESCRIPTION, ex);
                }

                throw new NullReferenceException();
            }
        }

        public DateTime LastModifiedDate
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return _noah4Action.LastModifiedDate;
                }

                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Public read-only view. Callers going through IActionWrapper reach the explicit
        /// implementation further down, which has the same getter but a setter that throws.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return _noah4Action.CreateDate;
                }

                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Read and written straight through to the Noah action as a DateTime.
        /// </summary>
        public DateTime ActionGroup
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return _noah4Action.ActionGroup;
                }

                throw new NullReferenceException();
            }
            set
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    _noah4Action.ActionGroup = value;
                    return;
                }

                throw new NullReferenceException();
            }
        }

        public byte[] PublicData
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return (_noah4Action.GetPublicData());
                }

                throw new NullReferenceException();
            }
            set
            {
                // A null value is replaced by an empty array, so Noah always receives an array.
                byte[] data = value;

                if (data == null)
                {
                    data = new byte[0];
                }

                try
                {
                    if (_noah4Action != null && _noah4Action.IsSet())
                    {
                        _noah4Action.SetPublicData(data);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    throw CreateException(PUBLIC_DATA, ex);
                }

                throw new NullReferenceException();
            }
        }

        public byte[] PrivateData
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return (_noah4Action.GetPrivateData());
                }

                throw new NullReferenceException();
            }
            // Null is turned into an empty array here as well, but unlike PublicData, the write is
            // silently skipped when no set action is held.
            set
            {
                byte[] data = value;

                if (data == null)
                {
                    data = new byte[0];
                }

                try
                {
                    if (_noah4Action != null && _noah4Action.IsSet())
                    {
                        _noah4Action.SetPrivateData(data);
                    }
                }
                catch (Exception ex)
                {
                    throw CreateException(PRIVATE_DATA, ex);
                }
            }
        }

        /// <summary>
        /// Hands out the raw Noah action for callers that need the Noah type; ConvertData and
        /// OriginalActionId go through it, so they share its NullReferenceException.
        /// </summary>
        public object OriginalAction
        {
            get
            {
                if (_noah4Action != null && _noah4Action.IsSet())
                {
                    return _noah4Action;
                }

                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Casts the held action to HimsaActionWrapper, so any other IAction implementation raises
        /// InvalidCastException here.
        /// </summary>
        public object OriginalActionId
        {
            get
            {
                return ((HimsaActionWrapper)this.OriginalAction).Id;
            }
        }

        public void AddReferencedAction(IActionWrapper action)
        {
        }
        #endregion
        #endregion

        #region exposed functionality

        /// <summary>
        /// Looks up the manufacturer information for this action through Noah4Root.
        /// </summary>
        public IManufacturerInfo GetManufacturerInfo()
        {
            if (_noah4Action != null && _noah4Action.IsSet())
            {
                return Noah4Root.GetManufacturerInfo(_noah4Action);
            }

            throw new NullReferenceException();
        }

        /// <summary>
        /// Removes the action from its parent collection by its Id. This wrapper keeps its
        /// reference afterwards, so the guard keeps passing for as long as Noah reports the action
        /// as set.
        /// </summary>
        public void Delete()
        {
            if (_noah4Action != null && _noah4Action.IsSet())
            {
                _noah4Action.Parent.Remove(_noah4Action.Id);
                return;
            }

            throw new NullReferenceException();
        }

        #endregion

        #region static methods

        /// <summary>
        /// Builds a new Noah action with a fixed data type code. It stamps the given item's create
        /// and last-modified dates with the current local time and copies the new action's user
        /// initials onto the item. The result is whatever Wrap returns, which is null if the new
        /// action does not report IsSet and is not an IActionWrapper.
        /// </summary>
        public static IActionWrapper CreateNew(OfficeSystemItem item)
        {
            HimsaDataTypeWrapper type = new HimsaDataTypeWrapper();
            type.Code = 1;
            IAction action = new HimsaActionWrapper();
            action.DataType = type;
            item.SetCreateDate(DateTime.Now);
            item.SetLastModifiedDate(DateTime.Now);
            item.SetUserInitials(action.UserInitials);
            IActionWrapper wrapper = Wrap(action);

            if (wrapper != null)
            {
                action = null;
            }

            return wrapper;
        }

        /// <summary>
        /// Accepts a raw Noah action or an existing wrapper. A set IAction is wrapped anew.
        /// Otherwise an object that already implements IActionWrapper, an ActionWrapper included,
        /// is returned as it is. Anything else, null included, yields null.
        /// </summary>
        public static IActionWrapper Wrap(object action)
        {
            IActionWrapper wrapper = null;
            IAction himsa = action as IAction;

            if (himsa != null && himsa.IsSet())
            {
                wrapper = new ActionWrapper(himsa);
            }

            if (wrapper != null)
            {
                return wrapper;
            }

            wrapper = action as IActionWrapper;

            if (wrapper != null)
            {
                return wrapper;
            }

            return null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the exception thrown by the setters: the message names the property, and the
        /// inner exception is kept when one is given.
        /// </summary>
        private Exception CreateException(string paramName, Exception innerException)
        {
            string message = String.Format(CultureInfo.InvariantCulture, SETTER_ERROR_TEXT, paramName, String.Empty);

            if (innerException == null)
            {
                return new OfficeSystemException(message);
            }
            else
            {
                return new OfficeSystemException(message, innerException);
            }
        }

        /// <summary>
        /// Tests writability by writing a placeholder description and then restoring the old one,
        /// and returns true only if both writes succeed. There is no IsSet check, so the
        /// NullReferenceException for a missing action is caught as well and gives false.
        /// </summary>
        public bool ActionSupportsChanges()
        {
            try
            {
                string storedDescription = this._noah4Action.Description;
                this._noah4Action.Description = "zzz";
                this._noah4Action.Description = storedDescription;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Explicit IActionWrapper members: reading works as in the public properties, while
        /// assigning through the interface always throws NotSupportedException.
        /// </summary>
        System.DateTime IActionWrapper.CreateDate
        {
            get
            {
                if (this._noah4Action != null && this._noah4Action.IsSet())
                {
                    return _noah4Action.CreateDate;
                }
                throw new NullReferenceException();
            }
            set
            {
                throw new NotSupportedException("CreateDate.Set not supported in Noah4");
            }
        }

        System.DateTime IActionWrapper.LastModifiedDate
        {
            get
            {
                if (this._noah4Action != null && this._noah4Action.IsSet())
                {
                    return _noah4Action.LastModifiedDate;
                }
                throw new NullReferenceException();
            }
            set
            {
                throw new NotSupportedException("LastModifiedDate.Set not supported in Noah4");
            }
        }

        /// <summary>
        /// Stores the bytes as a PDF fast view on the action. Unlike most members, it does nothing
        /// rather than throw when no set action is held, and the bytes are passed on without a null
        /// check.
        /// </summary>
        public void SetFastView(byte[] fastViewData)
        {
            if (_noah4Action != null && _noah4Action.IsSet())
            {
                IFastView fastView = new HimsaFastViewWrapper()
                {
                    Format = Noah4FastViewDataFormat.Pdf,
                    Data = fastViewData
                };

                _noah4Action.SetFastView(fastView);
            }
        }
    }
}
