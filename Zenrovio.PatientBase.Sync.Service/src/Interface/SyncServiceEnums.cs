/*
 * Enumerations shared with the gRPC config, sync and security services, each member tagged with
 * OriginalName so protobuf reflection maps it to its wire name. Under proto3 rules a field that
 * was never set reads as its zero member, so an empty message decodes as None, Unknown,
 * SyncFailed, Unspecified, Cloud or Success.
 */
using Google.Protobuf.Reflection;

namespace Zenrovio.PatientBase.Sync.Service.Interface
{
  public enum ConflictType
  {
    [OriginalName("None")] None = 0,
    [OriginalName("NonePreserveRole")] NonePreserveRole = 1,
    [OriginalName("Password")] Password = 2,
    [OriginalName("Admin")] Admin = 3,
    [OriginalName("PasswordAdmin")] PasswordAdmin = 4,
  }

  public enum DbStatus
  {
    [OriginalName("Unknown")] Unknown = 0,
    [OriginalName("Active")] Active = 1,
    [OriginalName("Inactive")] Inactive = 2,
    [OriginalName("Use")] Use = 3,
    [OriginalName("Create")] Create = 4,
    [OriginalName("Error")] Error = 5,
  }

  public enum SyncProgress
  {
    [OriginalName("SyncFailed")] SyncFailed = 0,
    [OriginalName("Initializing")] Initializing = 1,
    [OriginalName("Downloading")] Downloading = 2,
    [OriginalName("Uploading")] Uploading = 3,
    [OriginalName("CopyingCloudData")] CopyingCloudData = 4,
    [OriginalName("MergingLocalData")] MergingLocalData = 5,
    [OriginalName("Complete")] Complete = 6,
    [OriginalName("Canceled")] Canceled = 7,
  }

  public enum SyncStatus
  {
    [OriginalName("Unspecified")] Unspecified = 0,
    /// <summary>
    /// The wire names differ from the C# names here, so renaming these members does not change what
    /// the service sends, but editing OriginalName does.
    /// </summary>
    [OriginalName("SyncStatusSuccess")] Success = 1,
    [OriginalName("SyncStatusError")] Error = 2,
    /// <summary>
    /// The nonzero values are single bits (1, 2, 4, 8, 16), unlike the sequential values of the
    /// other enums.
    /// </summary>
    [OriginalName("Disconnected")] Disconnected = 4,
    [OriginalName("VersionIncompatibilityMajor")] VersionIncompatibilityMajor = 8,
    [OriginalName("VersionIncompatibilityMinor")] VersionIncompatibilityMinor = 16,
  }

  public enum UserSource
  {
    [OriginalName("Cloud")] Cloud = 0,
    [OriginalName("Local")] Local = 1,
  }

  public enum ValidationResult
  {
    /// <summary>
    /// Zero is the success case, so a response whose result field was left unset reads as Success.
    /// </summary>
    [OriginalName("Success")] Success = 0,
    [OriginalName("KeyNotFound")] KeyNotFound = 1,
    [OriginalName("KeyUsed")] KeyUsed = 2,
    [OriginalName("KeyExpired")] KeyExpired = 3,
  }
}
