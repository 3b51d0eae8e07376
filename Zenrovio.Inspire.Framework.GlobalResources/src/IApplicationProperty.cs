namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// All three members are read-only strings; the type travels by name, not as a Type object.
    /// </summary>
    public interface IApplicationProperty
    {
        /// <summary>
        /// The name of the property.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// The type of the property.
        /// </summary>
        string TypeName { get; }
        /// <summary>
        /// The value of the property.
        /// </summary>
        string Value { get; }
    }
}
