using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    public partial class WeltelixSerializer
    {
        /// <summary>
        /// Stores a serialized item in its action: the private data is the BinaryFormatter image of
        /// the info and compressed item bytes (what Deserialize reads back), in the format of this
        /// serializer, under the first data type code that SerializationWrapper reads back.
        /// </summary>
        private static void PopulateActionProperties(IActionWrapper action, OfficeSystemInfo info, BinaryData bData, OfficeSystemItem item)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, bData);
                action.PrivateData = stream.ToArray();
            }

            action.DataTypeFormat = WELTELIX_FORMAT;
            action.DataTypeCode = (ActionCode)129;
        }
    }
}
