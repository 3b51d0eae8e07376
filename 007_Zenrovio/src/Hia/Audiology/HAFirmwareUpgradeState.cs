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
      RadioPart2Complete
   }
}
