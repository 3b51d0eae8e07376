namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The zero member is the settled state; later members are numbered by order, so append only.
   /// </summary>
   public enum HAFirmwareUpgradeState
   {
      FirmwareAndParametersValid,
      FWUpgradeInProgress,
      ParamDownloadInProgress,
      FWUpgradeInProgress_CM3UpdateCompleted,
      CFXComplete,
      NFMIComplete,
      RadioPart2Complete,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      Failed = 7,
      HaFirmwareUploadComplete = 8,
      HaFirmwareVerifyComplete = 9,
      NotApplicable = 10,
      PostHAFWUploadRefreshNeeded = 11,
      Renegade = 12,
      UploadFirmware = 13,
      UploadStarting = 14,
      // Named by the Faraday instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Faraday).
      Requested = 15,
      Downloading = 16,
      Verifying = 17,
      Installed = 18,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        UpgradeSuccessful = 19,
        // Named by the field firmware update (Zenrovio.Hia.Audiology.HAFFU).
        AppImageConfirmed = 20,
        SsiDataImageConfirmed = 21
    }
}
