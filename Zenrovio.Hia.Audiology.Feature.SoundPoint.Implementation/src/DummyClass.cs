/*
 * Declares an empty public class that has no members or behaviour.
 */
namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Implementation
{
    public class DummyClass
    {
    }
}
