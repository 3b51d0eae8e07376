/*
 * Result of IConnectToCloud.ValidateMachineKey: a key validation value and a database version
 * mismatch flag.
 */
using Zenrovio.PatientBase.Sync.Contract;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public class KeyValidationResult
    {
        public KeyValidation KeyValidation { get; set; }

        public bool DatabaseVersionMismatch { get; set; }
    }
}
