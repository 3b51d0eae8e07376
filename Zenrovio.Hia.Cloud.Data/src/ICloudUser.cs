/*
 * Describes an authenticated cloud user: tokens, expiry, authentication status, identity, the
 * linked audiologist and organization, and single sign-on details. Callers can set most of these.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    /// <summary>
    /// Interface to ensure that a cloud or authentication service can be used on the HIA
    /// </summary>
    public interface ICloudUser
    {
        DateTime ExpirationDateTime { get; }
        CloudAuthenticationStatus AuthenticationStatus { get; }
        string CloudCoreAuthenticationToken { get; set; }
        string AuthenticationRefreshToken { get; set; }

        string UserID { get; }

        ICloudAudiologist Audiologist { get; set; }
        string OrganizationId { get; set; }
        string EmailAddress { get; set; }
        bool? AccountVerified { get; set; }

        /// <summary>
        /// Expiry is given as a seconds offset, while ExpirationDateTime exposes it as an absolute
        /// time.
        /// </summary>
        void SetExpirationTime(int secondsToExpiration);

        string AuthServiceToken { get; set; }
        string HimsaToken { get; set; }
        string HimsaIdToken { get; set; }
        string HimsaRefreshToken { get; set; }
        string HimsaRegion { get; set; }
        string HimsaLoginResponseId { get; set; }
        /// <summary>
        /// This property is read-only, unlike the sign-on properties around it, so callers cannot
        /// assign it.
        /// </summary>
        bool IsHimsaSsoUser { get; }
        string HimsaTenantId { get; set; }
        string NoahEsRole { get; set; }
        string NoahEsOrganizationId { get; set; }
        string NoahEsUserId { get; set; }
    }
}
