/*
 * Plain settable Id and key pair implementing IEncryptionInfo, in the form DataEncryptionService
 * reads.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public class EncryptionInfo : IEncryptionInfo
    {
        public System.Guid Id { get; set; }
        public string EncryptionKey { get; set; }
    }
}
