/*
 * Wraps a remote-programming request together with its patient and audiologist. It exposes
 * pass-through accessors for display and renders a multi-line diagnostic dump. ToString reads
 * across all three objects and their nested dictionaries, and returns an empty string if any step
 * throws. The stored database ID is used only to build the two Firebase console links that end
 * that dump. Binary serialization of this Serializable class also serializes the objects behind
 * its three interface properties, so their runtime types must be serializable too.
 */
using Zenrovio.Hia.Cloud.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Zenrovio.Inspire.Cloud.Remoting
{
    [Serializable]
    public class PatientRemoteProgrammingRequest
    {
        /// <summary>
        /// No argument is checked; a null patient, request or audiologist only surfaces when an
        /// accessor or ToString dereferences it.
        /// </summary>
        public PatientRemoteProgrammingRequest(ICloudRemoteProgrammingRequest request, ICloudPatient patient, ICloudAudiologist audiologist, string databaseID)
        {
            this.Request = request; 
            this.Patient = patient;
            this.Audiologist = audiologist;
            this._databaseID = databaseID;
        }

        /// <summary>
        /// Fills the project segment, {0}, of both console links; nothing else reads it.
        /// </summary>
        private string _databaseID;
        public ICloudRemoteProgrammingRequest Request { get; }

        public ICloudPatient Patient { get; }

        public ICloudAudiologist Audiologist { get; }

        /// <summary>
        /// These name accessors forward to Patient and throw if Patient is null.
        /// </summary>
        public string PatientFirstName
        {
            get { return Patient.FirstName; }
        }

        public string PatientLastName
        {
            get { return Patient.LastName; }
        }

        public string PatientDisplayName
        {
            get { return Patient.PatientDisplayName; }
        }

        public Dictionary<string, OSInfoDetails> OSInfo
        {
            get { return Request.OSInfo; }
        }

        public override string ToString()
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                // PatientFirstName.ToString throws on a null name, which lands in the catch and
                // blanks the entire dump. Later fields use ?. so that nulls print as empty text.
                builder.AppendLine("Patient Name: " + this.PatientFirstName.ToString(CultureInfo.InvariantCulture) + " " + this.PatientLastName.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Patient ID/Request Patient ID: " + this.Patient.PatientID.ToString(CultureInfo.InvariantCulture) + " / " + this.Request.PatientID.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Request Audiologist ID: " + this.Request.AudiologistID.ToString(CultureInfo.InvariantCulture));
                // AidOne is dereferenced directly but AidTwo uses ?., so a missing second aid
                // prints blank while a missing first aid empties the whole dump.
                builder.AppendLine("Aid One/Aid Two: " + this.Request.AidOne.ToString(CultureInfo.InvariantCulture) + " / " + this.Request.AidTwo?.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Status: " + this.Request.Status.ToString());
                // The "F" format writes the full date and long time under the invariant culture,
                // so the text does not vary with the machine's locale.
                builder.AppendLine("Date Submitted/Date Replied: " + this.Request.DateSubmitted.ToString("F", CultureInfo.InvariantCulture) + " / " + this.Request.DateReplied.ToString("F", CultureInfo.InvariantCulture));
                builder.AppendLine("Request Title: " + this.Request.RequestTitle?.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Request Details: " + this.Request.RequestDetails?.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Ear Side: " + this.Request.EarSide?.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Severity: " + this.Request.Severity?.ToString(CultureInfo.InvariantCulture));
                // If WhenOccurs is null, calling ToArray throws, and the catch returns an empty
                // string.
                builder.AppendLine("When Occurs: " + string.Join(",", this.Request.WhenOccurs.ToArray()));
                builder.AppendLine("AudMessage: " + this.Request.AudMessage?.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Message: " + this.Request.Message?.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Manufacturer: " + this.Request.Manufacturer.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("GlobalParametersUpdatedStatus: " + this.Request.GlobalParametersUpdatedStatus);
                builder.AppendLine("Rating/RatingSecondary: " + Request.PatientSatisfactionRating + " / " + Request.PatientSatisfactionRatingSecondary);
                builder.AppendLine("PriorRating/PriorRatingSecondary: " + Request.PriorPatientSatisfactionRating + " / " + Request.PriorPatientSatisfactionRatingSecondary);
                builder.AppendLine("IsFollowup: " + Request.IsFollowup);
                builder.AppendLine("Audiologist ID: " + this.Audiologist.AudiologistID.ToString(CultureInfo.InvariantCulture));
                // Audiologist.Public is dereferenced without ?., so only FullName itself may be
                // null here.
                builder.AppendLine("Audiologist Name: " + this.Audiologist.Public.FullName?.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Audiologist IsAdmin: " + this.Audiologist.OrganizationAdmin.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Audiologist Organization ID: " + this.Audiologist.Public.OrganizationID?.ToString(CultureInfo.InvariantCulture));
                builder.AppendLine("Audiologist Auto Response: " + this.Audiologist.Public.AutoResponseMessage?.ToString(CultureInfo.InvariantCulture));
                // Each repeated block has its own line marker (^, *, ~, +), so the sections stay
                // apart in the flat text.
                foreach (var os in this.OSInfo)
                {
                    builder.AppendLine(" ^ OSName: " + os.Value.OSName);
                    builder.AppendLine(" ^ ModuleId: " + os.Value.ModuleId);
                    builder.AppendLine(" ^ PatientId: " + os.Value.PatientId);
                }
                foreach (var response in Request.MemoriesRequested)
                {
                    builder.AppendLine(" * Memory Requested: " + response.Key.ToString());
                    builder.AppendLine(" * Memory Status: " + response.Value);
                }
                foreach (var response in Request.MemoriesUpdated)
                {
                    builder.AppendLine(" ~ Memory Updated: " + response.Key.ToString());
                    builder.AppendLine(" ~ Memory Status: " + response.Value);
                }
                foreach (var response in Request.SelfCheckResults)
                {
                    builder.AppendLine(" + Self-Check Side: " + response.Key);
                    builder.AppendLine(" + Self-Check Circuit: " + response.Value.Circuit);
                    builder.AppendLine(" + Self-Check HRSensor: " + response.Value.HRSensor);
                    builder.AppendLine(" + Self-Check Microphone: " + response.Value.Microphone);
                    builder.AppendLine(" + Self-Check Receiver: " + response.Value.Receiver);
                }
                builder.AppendLine("Link to request in Firestore: " + GetFirestoreAddress(Request));
                // Uses Append rather than AppendLine, so the returned text has no trailing
                // newline.
                builder.Append("Link to serialization in Cloud Storage: " + GetCloudStorageSerializationAddress(Request));
                return builder.ToString();
            }
            catch (Exception)
            {
                // Every exception, not only nulls, collapses to an empty string, and the cause is
                // not kept.
                return string.Empty;
            }
        }

        private string GetFirestoreAddress(ICloudRemoteProgrammingRequest request)
        {
            string link = "https://console.firebase.google.com/u/0/project/{0}/database/firestore/data~2FTrulink~2FData~2FUsers~2F{1}~2FAudiologists~2F{2}~2FIndividualRequests~2F{3}";

            // Fills {0} with the database ID and {1} to {3} with the patient, audiologist and
            // request IDs. For example, patient 12, audiologist 7 and request 3 give a link ending
            // in Users~2F12~2FAudiologists~2F7~2FIndividualRequests~2F3.
            return string.Format(CultureInfo.InvariantCulture, link, _databaseID, request.PatientID, request.AudiologistID, request.RequestID);
        }

        private string GetCloudStorageSerializationAddress(ICloudRemoteProgrammingRequest request)
        {
            // {0} appears twice, once as the project and once as the {0}.appspot.com storage
            // location. Only the patient ID follows, so the link points at the patient's
            // Instrument folder, not at a single file.
            string link = "https://console.firebase.google.com/u/0/project/{0}/storage/{0}.appspot.com/files~2FTrulink~2FData~2FUsers~2F{1}~2FModes~2FRealMode~2FInstrument~2F";

            // The arguments after _databaseID stop at PatientID because this template has no {2}
            // or {3} slot.
            return string.Format(CultureInfo.InvariantCulture, link, _databaseID, request.PatientID);
        }

        /// <summary>
        /// Casting to int tests for enum value zero, which these properties treat as no rating
        /// given.
        /// </summary>
        public bool IsRatingPresent { get { return (int)Request.PatientSatisfactionRating != 0; } }
        public PatientSatisfactionRating Rating { get { return Request.PatientSatisfactionRating; } }

        public bool IsSecondaryRatingPresent { get { return (int)Request.PatientSatisfactionRatingSecondary != 0; } }
        public PatientSatisfactionRatingSecondary SecondaryRating { get { return Request.PatientSatisfactionRatingSecondary; } }

        /// <summary>
        /// Reads through the PriorRating property rather than Request directly; both return the
        /// same value.
        /// </summary>
        public bool IsPriorRatingPresent { get { return (int)PriorRating != 0; } }
        public PatientSatisfactionRating PriorRating { get { return Request.PriorPatientSatisfactionRating; } }

        public bool IsPriorSecondaryRatingPresent { get { return (int)PriorSecondaryRating != 0; } }
        public PatientSatisfactionRatingSecondary PriorSecondaryRating { get { return Request.PriorPatientSatisfactionRatingSecondary; } }
    }
}
