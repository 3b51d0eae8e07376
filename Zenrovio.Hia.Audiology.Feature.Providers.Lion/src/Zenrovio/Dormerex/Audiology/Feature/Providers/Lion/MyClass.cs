/*
 * Declares an empty public class that has no members.
 */
namespace Zenrovio.Dormerex.Audiology.Feature.Providers.Lion
{
    public class MyClass
    {
    }
}
