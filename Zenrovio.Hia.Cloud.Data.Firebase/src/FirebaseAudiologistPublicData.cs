/*
 * Public-facing audiologist fields as plain settable properties with no JsonProperty attributes,
 * so serialized names follow the property names under default settings, including lower-case
 * organizationType.
 */
using Newtonsoft.Json;
using System;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    [Serializable]
    public class FirebaseAudiologistPublicData : ICloudAudiologistPublicData
    {
        public string FullName { get; set; }
        public string AutoResponseMessage { get; set; }
        public string OrganizationID { get; set; }
        public string organizationType { get; set; }
        public string EmailNotificationLanguage { get; set; }

        public bool EmailNotifications { get; set; }
        public string LocationID { get; set; }
    }
}
