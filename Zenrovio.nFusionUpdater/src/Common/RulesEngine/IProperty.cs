/*
 * Gives read-only string access to values looked up by a property name.
 */
namespace Zenrovio.nFusionUpdater.Common.RulesEngine
{
    public interface IProperty
    {
        string this[string propertyName] { get; }
    }
}
