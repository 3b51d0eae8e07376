/*
 * Serializable account record: ID, email, password hash, verified and disabled flags, and
 * timestamps held as doubles. Its property names are lowercase, unlike the other cloud types.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    [Serializable]
    public class FirebaseUserAccountInfo : ICloudUserAccountInfo
    {
        // ### Public Properties ###

        public string localId { get; set; }
        public string email { get; set; }
        public string passwordHash { get; set; }
        public bool emailVerified { get; set; }
        public double passwordUpdatedAt { get; set; }
        public double validSince { get; set; }
        public bool disabled { get; set; }
        public double lastLoginAt { get; set; }
        public double createdAt { get; set; }
    }
}
