/*
 * Describes connected patients at three levels. ConnectedPatientExtendedInfo carries office-system
 * links and device details. ConnectedPatientBasicInfo holds just an ID and the audiologist
 * identifiers. ConnectedPatient wraps an ICloudPatient and the extended info, and its getters
 * forward name, ID and manufacturer reads to those objects. Because the getters read the wrapped
 * objects each time, later changes to them show through, and a null wrapped object makes the
 * matching getter throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class ConnectedPatientExtendedInfo
    {
        /// <summary>
        /// References are stored as given, with no null checks; a null OSInfo or DeviceInfo only
        /// surfaces when Manufacturer or ToString is read.
        /// </summary>
        public ConnectedPatientExtendedInfo(string patientId, Dictionary<string, OSInfoDetails> osInfoDetails, DeviceInfo[] deviceInfo)
        {
            this.PatientID = patientId;
            this.OSInfo = osInfoDetails;
            this.DeviceInfo = deviceInfo;
        }

        public string PatientID { get; set; }
        public Dictionary<string, OSInfoDetails> OSInfo { get; set; }
        /// <summary>
        /// Falls back to "Zenrovio" when the device list is empty or the first device has no
        /// manufacturer, but throws if DeviceInfo itself is null.
        /// </summary>
        public string Manufacturer { get => DeviceInfo.FirstOrDefault()?.Manufacturer ?? "Zenrovio"; }
        public DeviceInfo[] DeviceInfo { get; set; }

        /// <summary>
        /// Builds a multi-line log text: the manufacturer first, then three caret-marked lines per
        /// office-system entry, then six star-marked lines per device.
        /// </summary>
        public override string ToString()
        {
            try
            {
                var retVal = new StringBuilder();

                retVal.AppendLine($"Manufacturer: {Manufacturer}");
                // Only the dictionary values are printed; the keys do not appear in the output.
                foreach (var osInfo in OSInfo)
                {
                    retVal.AppendLine($" ^ OSName: {osInfo.Value.OSName}");
                    retVal.AppendLine($" ^ ModuleId: {osInfo.Value.ModuleId}");
                    retVal.AppendLine($" ^ PatientId: {osInfo.Value.PatientId}");
                }

                foreach (var device in DeviceInfo)
                {
                    retVal.AppendLine($" * AidSide: {device.AidSide}");
                    retVal.AppendLine($" * CircuitFeaturePackageId: {device.CircuitFeaturePackageId}");
                    retVal.AppendLine($" * Matrix: {device.Matrix}");
                    retVal.AppendLine($" * Model: {device.Model}");
                    retVal.AppendLine($" * SerialNumber: {device.SerialNumber}");
                    retVal.Append($" * Style: {device.Style}");
                }

                return retVal.ToString();
            }
            catch (Exception)
            {
                // Any exception in the body gives an empty string; for example, a null DeviceInfo
                // makes the Manufacturer line throw, and so does a null OSInfo.
                return string.Empty;
            }
        }
    }

    /*
     * Use when we need basic info about a Patient who is currently connected to the RealTime Servers 
     */
    public class ConnectedPatientBasicInfo
    {
        /// <summary>
        /// Stores both values as given; ConnectedAudiologists is not copied, so it reflects later
        /// changes to the source sequence.
        /// </summary>
        public ConnectedPatientBasicInfo(string patientId, IEnumerable<string> connectedAudiologists)
        {
            this.PatientID = patientId;
            this.ConnectedAudiologists = connectedAudiologists;
        }

        public string PatientID { get; set; }
        public IEnumerable<string> ConnectedAudiologists { get; set; }

        public override string ToString()
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine($"Patient ID: {this.PatientID}");
                // The identifiers are joined with single spaces, so ["a1","a2"] prints "Connected
                // Audiologists: a1 a2"; a null sequence makes string.Join throw, and the catch
                // then returns an empty string.
                sb.Append($"Connected Audiologists: {string.Join(" ", this.ConnectedAudiologists)}");

                return sb.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Combines the cloud patient record, the real-time extended info and a waiting-room flag for
    /// display.
    /// </summary>
    [Serializable]
    public class ConnectedPatient
    {
        public ConnectedPatient(ICloudPatient patient, ConnectedPatientExtendedInfo extendedInfo, bool isPatientInWaitingRoom)
        {
            this.Patient = patient;
            this.PatientExtendedInfo = extendedInfo;
            this.IsPatientInWaitingRoom = isPatientInWaitingRoom;
        }

        public ICloudPatient Patient { get; }
        public ConnectedPatientExtendedInfo PatientExtendedInfo { get; }
        /// <summary>
        /// Each name and ID getter reads Patient on every call, so a null Patient makes all four
        /// throw NullReferenceException.
        /// </summary>
        public string PatientDisplayName { get => Patient.PatientDisplayName; }
        public string PatientFirstName { get => Patient.FirstName; }
        public string PatientLastName { get => Patient.LastName; }
        public string PatientId { get => Patient.PatientID; }
        /// <summary>
        /// Throws if PatientExtendedInfo is null; otherwise follows the "Zenrovio" fallback of the
        /// extended info.
        /// </summary>
        public string Manufacturer { get => PatientExtendedInfo.Manufacturer; }
        /// <summary>
        /// The only settable member, so the waiting-room state can change while the patient and
        /// extended info stay fixed.
        /// </summary>
        public bool IsPatientInWaitingRoom { get; set; }
    }
}
