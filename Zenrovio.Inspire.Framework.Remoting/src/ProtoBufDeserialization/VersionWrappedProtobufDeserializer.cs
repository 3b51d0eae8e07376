/*
 * Reads a payload wrapped in a VersionedEntity in two steps. It reads the envelope first, then
 * deserializes the envelope's ByteSerialization bytes as the requested type.
 */
using System.IO;
using ProtoBuf;

namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization
{
    public static class VersionWrappedProtobufDeserializer
    {
        public static T Deserialize<T>(byte[] bytes)
        {
            T ret;
            using (var memStream = new MemoryStream(bytes))
            {
                ret = Deserialize<T>(memStream);
            }

            return ret;
        }

        public static T Deserialize<T>(Stream source)
        {
            // Both overloads end up here, so every deserialization through this class takes the
            // one shared lock and runs one at a time.
            lock (GpbLockObjectProvider.LockObject)
            {
                // If ByteSerialization is null, the MemoryStream constructor throws
                // ArgumentNullException.
                using (var stream = new MemoryStream(Serializer.Deserialize<VersionedEntity>(source).ByteSerialization))
                {
                    return (T)Serializer.NonGeneric.Deserialize(typeof(T), stream);
                }
            }
        }
    }
}
