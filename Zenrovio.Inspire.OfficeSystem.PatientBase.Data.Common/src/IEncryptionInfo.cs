/*
 * Id and key string from which DataEncryptionService builds its AES key, IV and salt.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IEncryptionInfo
    {
        Guid Id { get; set; }
        string EncryptionKey { get; set; }
    }
}
