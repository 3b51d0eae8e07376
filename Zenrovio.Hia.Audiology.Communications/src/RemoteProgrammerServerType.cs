/*
 * Kind of remote programmer server, where zero means Unknown.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public enum RemoteProgrammerServerType
    {
        Unknown = 0,
        RegistrationServer,
        ProgrammingServer
    }
}
