using System;
using System.Globalization;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using PbAPI = Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// Plain in-memory action. Only Save reaches the data layer, through the API it was created
    /// with.
    /// </summary>
    public class PatientBaseAction : IPatientBaseAction
    {

        private IPatientBaseAPI _patientBaseApi;
        private Guid _patientId = Guid.Empty;

        private PatientBaseAction(IPatientBaseAPI patientBaseApi, Guid patientId)
        {
            _patientBaseApi = patientBaseApi;
            _patientId = patientId;
        }

        /// <summary>
        /// A CreateActionStub gives us a small action used only as a key.
        /// </summary>
        /// <param name="patientBaseApi"></param>
        /// <param name="patientId"></param>
        /// <param name="persistenceId"></param>
        /// <returns></returns>
        public static IPatientBaseAction CreateActionStub(IPatientBaseAPI patientBaseApi, Guid patientId, string persistenceId)
        {
            // The stub carries the given persistenceId as its PersistenceID.
            return new PatientBaseAction(patientBaseApi, patientId)
            {
                PersistenceID = persistenceId
            };
        }

        /// <summary>
        /// Begijn the creation of an actoin that will be created and saved in the DAL.
        /// </summary>
        /// <param name="patientBaseApi">The PatientBaseAPI to use in DAL calls.</param>
        /// <param name="patientId">The ID of the patient the action is attached to.</param>
        /// <returns>The created IPatientBaseAction</returns>
        public static IPatientBaseAction CreateAction(IPatientBaseAPI patientBaseApi, Guid patientId)
        {
            // The empty PersistenceID marks a new action that has not yet been persisted.
            return new PatientBaseAction(patientBaseApi, patientId)
            {
                PersistenceID = Guid.Empty.ToString(),
                ActionGroup = DateTime.UtcNow,
                LastModifiedDate = DateTime.UtcNow,
                Module = new PatientBaseModule{ModuleId = patientBaseApi.GetLaunchInfo().ModuleId, Name = string.Empty, Path = string.Empty},
                ModuleId = patientBaseApi.GetLaunchInfo().ModuleId,
            };
        }

        /// <summary>
        /// Creates an action an action that already exists. Used when converting from data layer DTO
        /// to business logic object. Many properties are read only.
        /// </summary>
        /// <param name="patientBaseApi">The PatientBaseAPI to use in DAL calls.</param>
        /// <param name="patientId">The ID of the patient the action is attached to.</param>
        /// <param name="actionData">The ActionData.</param>
        /// <returns>The created IPatientBaseAction</returns>
        public static IPatientBaseAction CreateAction(IPatientBaseAPI patientBaseApi, Guid patientId, Data.Common.IActionData actionData)
        {
            // CreateDate mirrors ActionGroup, so the stored action group also serves as the
            // creation date.
            var action = new PatientBaseAction(patientBaseApi, patientId)
            {
                ActionGroup = actionData.ActionGroup,
                DataType = PatientBaseDataType.CreateDataType((short)actionData.DataTypeCode, actionData.DataTypeFormat, actionData.DataTypeFormatExt),
                Description = actionData.Description,
                SerialNumber = actionData.SerialNumber
            };
            // Both data fields are stored as Base64 text. A null string throws
            // ArgumentNullException and malformed text throws FormatException.
            action.SetPrivateData(Convert.FromBase64String(actionData.PrivateData));
            action.SetPublicData(Convert.FromBase64String(actionData.PublicData));
            action.Module = new PatientBaseModule { ModuleId = actionData.ModuleId, Name = string.Empty, Path = string.Empty };
            action.ModuleId = actionData.ModuleId;
            action.PersistenceID = actionData.Id.ToString();
            action.LastModifiedDate = actionData.LastModifiedDate;
            action.Side = actionData.Side.ToString();
            // UserInitials is actually the full name of the last modifier, for example "Jane Doe";
            // if either part is null the result keeps a leading or trailing space.
            action.UserInitials = string.Format(CultureInfo.InvariantCulture, "{0} {1}", actionData.LastModifiedBy.FirstName, actionData.LastModifiedBy.LastName);
            return action;
        }

        /// <summary>
        /// A factory method used from CreateAction.
        /// </summary>
        /// <param name="patientBaseApi">The patient base api.</param>
        /// <param name="patientId">The patient id.</param>
        /// <param name="dataType">The data type.</param>
        /// <returns></returns>
        public static IPatientBaseAction CreateAction(IPatientBaseAPI patientBaseApi, Guid patientId, IPatientBaseDataType dataType)
        {
            return new PatientBaseAction(patientBaseApi, patientId)
            {
                DataType = dataType,
                ActionGroup = DateTime.UtcNow,
                PersistenceID = Guid.Empty.ToString(),
                LastModifiedDate = DateTime.UtcNow,
                Module = new PatientBaseModule{ModuleId = patientBaseApi.GetLaunchInfo().ModuleId, Name = string.Empty, Path = string.Empty},
                ModuleId = patientBaseApi.GetLaunchInfo().ModuleId,
            };
        }

        #region IPatientSession

        /// <summary>
        /// Gets the PatientId we were given.
        /// </summary>
        public Guid PatientId
        {
            get { return _patientId; }
        }

        /// <summary>
        /// Gets or sets the ActionGroup for this action.
        /// </summary>
        public DateTime ActionGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Create Date for this action.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                // There is no separate creation date; changing ActionGroup also changes
                // CreateDate.
                return ActionGroup;
            }
        }

        /// <summary>
        /// Gets or sets the DataType for this action.
        /// </summary>
        public IPatientBaseDataType DataType
        {
            get;
            set;
        }

        /// <summary>
        /// Deletes this action from the data store.
        /// </summary>
        public void Delete()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets or sets the description for the action.
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the private data for the action.
        /// </summary>
        /// <returns>A byte array containing the private data.</returns>
        public byte[] GetPrivateData()
        {
            // Returns the stored array itself, not a copy, so changes made by the caller affect
            // the action.
            return _privateData;
        }

        /// <summary>
        /// Gets the public data for the action.
        /// </summary>
        /// <returns>A byte array containing the public data.</returns>
        public byte[] GetPublicData()
        {
            return _publicData;
        }

        private byte[] _privateData;
        private byte[] _publicData;

        /// <summary>
        /// Gets or sets the Last Modifed date (UTC) for this action.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get;
            set;
        }

        /// <summary>
        /// The Module the action source is associated with.
        /// </summary>
        public IPatientBaseModule Module
        {
            get;
            private set;
        }

        /// <summary>
        /// The module id of the module that created the action.
        /// </summary>
        public int ModuleId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the persistence ID for the action.
        /// </summary>
        public string PersistenceID
        {
            get;
            private set;
        }

        /// <summary>
        /// Saves the current state of the action.
        /// </summary>
        public void Save()
        {
            // The persistence ID is not updated from what SaveAction returns, so a new action
            // keeps the empty Guid after saving.
            _patientBaseApi.SaveAction(this);

            // tell the UI we just saved and to update date/data timestamps
            PatientBaseObjectMonitor.BroadcastSessionDirty(this.ActionGroup);
        }

        public string SerialNumber { get; set; }

        /// <summary>
        /// Sets the private data for the action.
        /// </summary>
        /// <param name="data">A byte array containing the private data.</param>
        public void SetPrivateData(byte[] data)
        {
            // Keeps a reference to the caller's array; null is accepted as given.
            _privateData = data;
        }

        /// <summary>
        /// Sets the public data for the action.
        /// </summary>
        /// <param name="data">A byte array containing the public data.</param>
        public void SetPublicData(byte[] data)
        {
            _publicData = data;
        }

        public string Side { get; set; }

        /// <summary>
        /// Gets the user intials of the last person to modify this action.
        /// </summary>
        public string UserInitials { get; private set; }

        #endregion
    }
}
