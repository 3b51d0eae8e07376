/*
 * Sets up .NET Remoting over IPC. GetObject turns a registered well-known client type into a
 * proxy, caching configuration entries in a static table that is filled lazily and never cleared.
 * CreateAndRegisterIpcChannel registers a named IPC channel with binary formatters, retries on
 * RemotingException and reports the outcome as a bool.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace Zenrovio.Inspire.Framework.Remoting
{
    public static class RemotingHelper
    {
        /// <summary>
        /// Evaluated by the static initializer through a native lookup. If that lookup throws, the
        /// first use of RemotingHelper fails with TypeInitializationException.
        /// </summary>
        private static readonly string defaultAuthorizedGroup = SidTranslator.EveryoneGroupName;
        private static readonly string defaultChannelName = "ipc";

        private static Hashtable wellKnownTypes;

        public static object GetObject(Type type)
        {
            if (wellKnownTypes == null)
            {
                wellKnownTypes = new Hashtable();
            }

            // Hashtable returns null for a missing key, so a cache miss falls through to a refresh
            // instead of throwing.
            var entry = (WellKnownClientTypeEntry) wellKnownTypes[type];
            if (entry == null)
            {
                // On a miss, every registered entry not yet cached is added. Entries with a null
                // ObjectType are skipped, and a type already present keeps its first entry.
                var types = RemotingConfiguration.GetRegisteredWellKnownClientTypes();
                foreach (var wellKnownClientTypeEntry in types)
                {
                    if ((wellKnownClientTypeEntry.ObjectType != null) && !wellKnownTypes.ContainsKey(wellKnownClientTypeEntry.ObjectType))
                    {
                        wellKnownTypes.Add(wellKnownClientTypeEntry.ObjectType, wellKnownClientTypeEntry);
                    }
                }

                entry = (WellKnownClientTypeEntry) wellKnownTypes[type];
                if (entry == null)
                    throw new RemotingException("Type \"" + type.Name + "\" not found!");
            }

            // Activator.GetObject builds a proxy for the entry's URL without contacting the
            // server.
            return Activator.GetObject(entry.ObjectType, entry.ObjectUrl);
        }

        public static bool CreateAndRegisterIpcChannel(string portName)
        {
            return CreateAndRegisterIpcChannel(portName, defaultAuthorizedGroup, defaultChannelName);
        }

        public static bool CreateAndRegisterIpcChannel(string portName, string authorizedGroup)
        {
            return CreateAndRegisterIpcChannel(portName, authorizedGroup, defaultChannelName);
        }

        public static bool CreateAndRegisterIpcChannel(string portName, string authorizedGroup, string name)
        {
            var registeredSuccessfully = false;
            // An existing channel with this name counts as success, and no new channel is created.
            if (ChannelServices.GetChannel(name) == null)
            {
                // Makes up to five attempts. After each RemotingException the thread sleeps 5 s,
                // so five failures block for about 25 s before the method returns false. Other
                // exception types are not caught and escape.
                for (var count = 0; count < 5; count++)
                {
                    var properties = new Hashtable();
                    properties["name"] = name;
                    properties["portName"] = portName;
                    properties["authorizedGroup"] = authorizedGroup;

                    var provider = new BinaryServerFormatterSinkProvider();
                    var clientProvider = new BinaryClientFormatterSinkProvider();
                    // Full lets the server formatter accept every serializable type, not only the
                    // low-level subset.
                    provider.TypeFilterLevel = TypeFilterLevel.Full;


                    try
                    {
                        ChannelServices.RegisterChannel(new IpcChannel(properties, clientProvider, provider), false);
                        registeredSuccessfully = true;
                    }
                    catch (RemotingException)
                    {
                        Thread.Sleep(5000); //if we get an exception then just try again in 5 seconds
                        continue;
                    }

                    break;
                }
            }
            else
            {
                registeredSuccessfully = true;
            }

            return registeredSuccessfully;
        }
    }
}
