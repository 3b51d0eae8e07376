namespace Zenrovio.Inspire.OfficeSystem.Interfaces
{
  /// <summary>
  /// Providing this interface as a way of indirectly indicating building blocks
  /// for NOAH4 like BBs as opposed to BBs built on/using the Cloud framework
  /// </summary>
  public interface ICloudAppOfficeSystemRoot
  {
    /// <summary>
    /// Override on cloud building blocks that supports remote programming integration.
    /// Allows the IsHostAwareBuildingBlock method to determine if the building block 
    /// has a dependency on remote programming and appropriately handle initialization 
    /// when it is not supported, logging a concise error for diagnostics and not surfacing
    /// the error to the user.
    /// </summary>
    bool SupportsRemoteProgrammingIntegration { get; }
  }
}
