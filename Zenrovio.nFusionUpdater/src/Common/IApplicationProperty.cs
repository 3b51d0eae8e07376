/*
 * Read-only view of one named, typed application property, all as strings.
 */
namespace Zenrovio.nFusionUpdater.Common
{
    public interface IApplicationProperty
    {
        string Name { get; }
        string TypeName { get; }
        string Value { get; }
    }
}
