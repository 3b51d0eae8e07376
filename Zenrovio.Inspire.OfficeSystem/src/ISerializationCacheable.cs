/*
 * Holds the SerializationCacheContext that cached this object; disposing that context resets this
 * to null.
 */
namespace Zenrovio.Inspire.OfficeSystem
{
  public interface ISerializationCacheable
  {
    SerializationCacheContext CacheContext { get; set; }
  }
}
