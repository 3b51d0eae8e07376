/*
 * Settable account record for an audiologist that implements ICloudAudiologist; the constructor
 * fills Public with an empty public-data object, so Public starts non-null.
 */
using Newtonsoft.Json;
using System;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{

    [Serializable]
    public class FirebaseAudiologist : ICloudAudiologist
    {

        public string AudiologistID { get; set; }
        public bool OrganizationAdmin { get; set; }
        public bool EmailVerified { get; set; }

        public FirebaseAudiologist()
        {
            // Same as the bool default; every other field keeps its default value.
            OrganizationAdmin = false;
            Public = new FirebaseAudiologistPublicData();
        }

        public ICloudAudiologistPublicData Public { get; set; }


        public string Email { get; set; }
        public string LocationID { get; set; }
        public string OrganizationID { get; set; }
        public object OfficeHours { get; set; }
        public string TimeFormat { get; set; }
        public bool WantsEmailNotifications { get; set; }
        public bool AnalyticsConsent { get; set; }
        /// <summary>
        /// Nullable, so an unset value differs from zero.
        /// </summary>
        public long? AnalyticsConsentUpdatedDateTime { get; set; }
        public string CreationMethod { get; set; }

    }
}
