/*
 * Says which side a result belongs to. Unknown is 0, so it is the default value.
 */
namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization
{
    public enum Side
    {
        Unknown = 0x0,
        Left,
        Right
    }
}
