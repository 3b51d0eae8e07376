/*
 * Defines the audiologist account record and its public profile as fully settable interfaces.
 * OrganizationID and LocationID appear on both interfaces; nothing here keeps the two copies in
 * step.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public interface ICloudAudiologist
    {
        ICloudAudiologistPublicData Public { get; set; }
        string AudiologistID { get; set; }
        bool OrganizationAdmin { get; set; }
        bool EmailVerified { get; set; }
        string Email { get; set; }
        string LocationID { get; set; }
        string OrganizationID { get; set; }
        /// <summary>
        /// Typed as object, so its shape is fixed by the implementation and the data source, not by
        /// this contract.
        /// </summary>
        object OfficeHours { get; set; }
        string TimeFormat { get; set; }
        bool WantsEmailNotifications { get; set; }
        bool AnalyticsConsent { get; set; }
        /// <summary>
        /// Nullable, so a missing consent timestamp is null rather than zero.
        /// </summary>
        long? AnalyticsConsentUpdatedDateTime { get; set; }
        string CreationMethod { get; set; }
    }

    public interface ICloudAudiologistPublicData
    {
        string FullName { get; set; }
        string AutoResponseMessage { get; set; }
        string OrganizationID { get; set; }
        string organizationType { get; set; }
        string EmailNotificationLanguage { get; set; }
        bool EmailNotifications { get; set; }
        string LocationID { get; set; }
    }
}
