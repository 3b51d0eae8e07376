/*
 * Holds the XML namespace and its prefix that the serialization helpers register on their
 * serializers.
 */
namespace Zenrovio.Hia.Fitting.Reports.Utils
{
    /// <summary>
    /// Serialization namespace strings.
    /// </summary>
    public struct SerializationStrings
    {
        public static readonly string NAMESPACE = "http://Zenrovio.Hia.Fitting.Reports.Schemas";
        public static readonly string NS = "ns";
    }
}
