/*
 * Holds constants both sides share: the IPC remoting address and the name, file name and GUID of
 * the stand-alone tray process.
 */
namespace Zenrovio.Inspire.Cloud.Remoting
{
    public static class Configuration
    {
        public const string ServicePort = "InspireCloudServer";
        public const string ServiceUri = "CloudService";
        public const string ServiceRemoteUrl =  "ipc://"+ ServicePort + "/" + ServiceUri;

        public const string STAND_ALONE_APP_PROCESS_NAME = "Zenrovio.Inspire.Cloud.SystemTray";
        public const string STAND_ALONE_APP_PROCESS_FILENAME = "Zenrovio.Inspire.Cloud.SystemTray.exe";
        public const string STAND_ALONE_APP_GUID = "483EC1FE-4BD1-4FFD-A4B8-65DDB3C0149B";
    }
}
