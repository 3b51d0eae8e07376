/*
 * Forwards the session-connected check and channel creation to the library's PluginChannelFactory,
 * and hands any EngineeringException to ExceptionMapper.MapAndThrowEngineeringException.
 */
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Rpc;

namespace Zenrovio.RemoteProgrammerClient
{
    public static class PluginChannelFactory
    {
        public static bool IsSessionConnected
        {
            // Read from the library on every access, not cached here.
            get { return Hia.HardwareProgrammer.Remote.PluginChannelFactory.IsSessionConnected; }
        }

        public static ClientChannel CreateSessionChannel(string pluginName)
        {
            try
            {
                return Hia.HardwareProgrammer.Remote.PluginChannelFactory.CreateSessionChannel(pluginName);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }

            // Reached only if the mapper call returns without throwing; the caller then gets null
            // instead of a channel.
            return null;
        }

        public static ClientChannel CreateApplicationChannel(string pluginName, string locationCode)
        {
            try
            {
                return Hia.HardwareProgrammer.Remote.PluginChannelFactory.CreateApplicationChannel(pluginName, locationCode);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }

            // Same null fallback as CreateSessionChannel when the mapper returns.
            return null;
        }
    }
}
