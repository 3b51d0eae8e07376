/*
 * Carries one patient action in serializable form, and the static Create factory builds it from an
 * IPatientBaseAction. Create copies the public and private byte payloads as base64 text, with an
 * empty string when a payload is null. It also copies the group, description, modification date,
 * module id, the three data-type parts and the patient id. It sets OriginalId only when the
 * persistence id parses to a non-empty Guid. Create never sets Side, so Side keeps the None value
 * given by the constructor unless the caller sets it. Create also leaves Id, Location,
 * LastModifiedBy and SerialNumber at their defaults.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using System;
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    [DataContract]
    public class ActionData : IActionData
    {

        public ActionData ()
        {
            this.Side = Side.None;
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public Guid ClientId { get; set; }

        [DataMember]
        public Guid Location { get; set; }

        [DataMember]
        public Guid OriginalId { get; set; }

        /// <summary>
        /// DataContractSerializer can only write or read this interface-typed member when the
        /// concrete type behind it is known to the serializer.
        /// </summary>
        [DataMember]
        public ILastModifiedBy LastModifiedBy { get; set; }

        [DataMember]
        public DateTime LastModifiedDate { get; set; }

        [DataMember]
        public DateTime ActionGroup { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int ModuleId { get; set; }

        [DataMember]
        public ActionType DataTypeCode { get; set; }

        [DataMember]
        public int DataTypeFormat { get; set; }

        [DataMember]
        public int DataTypeFormatExt { get; set; }

        [DataMember]
        public string PublicData { get; set; }

        [DataMember]
        public string PrivateData { get; set; }

        [DataMember]
        public Side Side { get; set; }
        
		[DataMember]
		public string SerialNumber { get; set; }

        public static ActionData Create(IPatientBaseAction patientBaseAction)
        {
            var actionData = new ActionData();

            // Each getter is called twice, once for the null check and once for the encoding, so a
            // getter must return the same bytes on both calls.
            actionData.PublicData = patientBaseAction.GetPublicData() != null ? Convert.ToBase64String(patientBaseAction.GetPublicData()) : String.Empty;
            actionData.PrivateData = patientBaseAction.GetPrivateData() != null ? Convert.ToBase64String(patientBaseAction.GetPrivateData()) : String.Empty;
            actionData.ActionGroup = patientBaseAction.ActionGroup;
            actionData.Description = patientBaseAction.Description;
            actionData.LastModifiedDate = patientBaseAction.LastModifiedDate;
            actionData.ModuleId = patientBaseAction.Module.ModuleId;
            // The cast does no range check, so a code that has no ActionType member is stored as
            // an unnamed enum value.
            actionData.DataTypeCode = (ActionType)patientBaseAction.DataType.Code;
            actionData.DataTypeFormat = patientBaseAction.DataType.Format;
            actionData.DataTypeFormatExt = patientBaseAction.DataType.FormatExt;
            actionData.ClientId = patientBaseAction.PatientId;

            // PersistenceID must be a valid Guid string, or Guid.Parse throws and no ActionData is
            // returned. An empty Guid skips the assignment and leaves OriginalId at Guid.Empty.
            if (Guid.Parse(patientBaseAction.PersistenceID) != Guid.Empty)
            {
                actionData.OriginalId = Guid.Parse(patientBaseAction.PersistenceID);
            }

            return actionData;
        }
    }
}
