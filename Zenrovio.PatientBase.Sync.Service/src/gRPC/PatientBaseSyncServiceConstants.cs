/*
 * Loopback host name and the three ports that the gRPC client classes combine into their
 * plain-http service addresses.
 */
namespace Zenrovio.PatientBase.Sync.Service.gRPC
{
  public static class PatientBaseSyncServiceConstants
  {
    public const string HostName = "localhost";
    public const int ConfigServicePort = 62578;
    public const int SyncServicePort = 62579;
    public const int SecurityServicePort = 62580;
  }
}
