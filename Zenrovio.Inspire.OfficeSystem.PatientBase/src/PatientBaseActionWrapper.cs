/*
 * Adapts an IPatientBaseAction to the Common.IAction contract by passing each property and data
 * call on to the wrapped action, so consuming modules never touch the PatientBase action type. An
 * instance either wraps an existing action or asks the shared API held by
 * PatientBaseOfficeSystemWrapper for a new one, so that wrapper must be constructed first. The
 * data type and the module are handed out as new wrappers on each read. IsSet reports whether an
 * action is wrapped, and the other members use the action without checking.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{

    /// <summary>
    ///  Wrapper used by consuming modules to access action objects without actually using the IPatientBaseAction interface.
    /// </summary>
    public class PatientBaseActionWrapper : Common.IAction
    {
        /// <summary>
        /// The wrapped action. It is null when built by GetLaunchInfoAction while disconnected, and
        /// then only IsSet may be called.
        /// </summary>
        private IPatientBaseAction _action;

        public PatientBaseActionWrapper(IPatientBaseAction action)
        {
            _action = action;
        }

        public PatientBaseActionWrapper()
        {
            // Reads the static API property, which stays null until a
            // PatientBaseOfficeSystemWrapper has been constructed.
            _action = PatientBaseOfficeSystemWrapper.PatientBaseAPI.CreateAction();
        }

        public DateTime ActionGroup
        {
            get { return _action.ActionGroup; }
            set { _action.ActionGroup = value; }
        }

        public DateTime CreateDate
        {
            get { return _action.CreateDate; }
        }

        public Common.IDataType DataType
        {
            // Builds a new wrapper on every read, so two reads never return the same object.
            get { return new PatientBaseDataTypeWrapper(_action.DataType); }
            set
            {
                // With no wrapped action the assignment is silently ignored.
                if (_action != null)
                {
                    if (_action.DataType == null)
                    {
                        // When the action has no data type, it is given one with the given code
                        // and zeros for format and extension; its other values stay.
                        _action.DataType = PatientBaseOfficeSystemWrapper.PatientBaseAPI.CreateDataType(value.Code, 0, 0);
                    }
                    else
                    {
                        // Only the code is copied; the existing format and extension are kept.
                        _action.DataType.Code = value.Code;
                    }
                }
            }
        }

        public string Description
        {
            get { return _action.Description; }
            set { _action.Description = value; }
        }

        public string PersistenceID
        {
            get { return _action.PersistenceID; }
        }

        public DateTime LastModifiedDate
        {
            get { return _action.LastModifiedDate; }
        }

        public Common.IModule Module
        {
            get { return new PatientBaseModuleWrapper(_action.Module); }
        }

        public int ModuleId
        {
            // Reads the ID through the action's module object, so the action needs a module.
            get { return _action.Module.ModuleId; }
        }

        public void Delete()
        {
            _action.Delete();
        }

        public string UserInitials
        {
            get { return _action.UserInitials; }
        }

        public Common.IAction ConvertData(short convertToFormat)
        {
            throw new Exception("Do I need ConvertData... I guess so");
        }

        public byte[] GetPrivateData()
        {
            return _action.GetPrivateData();
        }

        public byte[] GetPublicData()
        {
            return _action.GetPublicData();
        }

        public bool IsSet()
        {
            return _action != null;
        }

        public void SetPrivateData(byte[] data)
        {
            _action.SetPrivateData(data);
        }

        public void SetPublicData(byte[] data)
        {
            _action.SetPublicData(data);
        }

        public void Save()
        {
            _action.Save();
        }
    }
}
