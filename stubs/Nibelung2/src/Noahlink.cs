// Stand-in for the NoahLink Wireless 2 programmer SDK, which no registry serves: its security helpers.
using System.Security.Cryptography;

namespace Nibelung2.Noahlink
{
    public static class SecurityHelpers
    {
        /// <summary>
        /// A new random 16-byte identity resolving key.
        /// </summary>
        public static byte[] GenerateIrk()
        {
            var irk = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(irk);
            }
            return irk;
        }
    }
}
