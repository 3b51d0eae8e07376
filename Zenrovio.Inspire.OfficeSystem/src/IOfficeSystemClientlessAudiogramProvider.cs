using System;

namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// A model determined to provide beyond client specific audiogram functionality.  
  /// Specifically intended to be used to drive the Unified onboarding wizard.
  /// </summary>
  public interface IOfficeSystemClientlessAudiogramProvider
  {
    /// <summary>
    /// Obtains the audiogram to be used in onboarding, which current lives within the Client_Audiogram.Audiogram.
    /// That said, organizationally, this seems overloaded and hacky to do this and come back to get it later.
    /// This interface was created to make it more apparent where these audiograms are sourced.
    /// 
    /// Note that the underlying Audiogram can be changed through UpdateClientlessAudiogramViaNOAHCompliantData.
    /// </summary>
    IOfficeSystemAudiogram ClientlessAudiogram { get; }

    /// <summary>
    /// Occurs when the clientless audiogram is changed (likely via ui interaction)
    /// </summary>
    event EventHandler ClientlessAudiogramChanged;

    /// <summary>
    /// Sets the clientless audiogram data to be local data that exists within the Audiogram module itself (rather than the appropriating the global client_audiogram table)
    /// </summary>
    /// <param name="audiogramBlobNoahVersion">The NOAH audiogram version number of the BLOB data provided.</param>
    /// <param name="data">audiogram blob data</param>
    void UpdateClientlessAudiogramViaNOAHCompliantData(int audiogramBlobNoahVersion, byte[] data);

    /// <summary>
    /// Gets the raw clientless NOAH data (BLOB) that reflects the current clientless audiogram.
    /// This includes all BLOB versions.
    /// </summary>
    byte[] LastUpdatedClientlessAudiogramRawNOAHData { get; }
  }
}
