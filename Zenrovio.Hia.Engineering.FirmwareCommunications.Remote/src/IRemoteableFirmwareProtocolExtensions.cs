/*
 * Sets the ClientChannel of any protocol object by reflection. It looks up a public instance
 * property named ClientChannel on the object's runtime type and caches the PropertyInfo per type
 * in a shared static dictionary, so the lookup runs once per type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Rpc;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Remote
{
    public static class IRemoteableFirmwareProtocolExtensions
    {
        public static void SetClientChannel(this IRemoteableFirmwareProtocol protocol, ClientChannel channel)
        {
            var type = protocol.GetType();
            PropertyInfo channelProperty;
            if (!_channelProperties.TryGetValue(type, out channelProperty))
            {
                channelProperty = type.GetProperty("ClientChannel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.GetProperty);
                if (channelProperty == null)
                {
                    // A type without such a property is silently skipped and never cached, so the
                    // reflection lookup repeats on every call for that type.
                    return;
                }
                _channelProperties[type] = channelProperty;
            }
            channelProperty.SetValue(protocol, channel);
        }

        public static readonly Dictionary<Type, PropertyInfo> _channelProperties = new Dictionary<Type, PropertyInfo>();
    }
}
