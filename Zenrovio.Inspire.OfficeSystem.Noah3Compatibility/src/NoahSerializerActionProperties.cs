#region
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
#endregion

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public partial class NoahSerializer
    {
        /// <summary>
        /// Stores a serialized item in its action: the private data is the BinaryFormatter image of
        /// the info and compressed item bytes (what Deserialize reads back), in the NOAH 3 format
        /// of this serializer. The item may be null (a record rebuilt from a file).
        /// </summary>
        public static void PopulateActionProperties(IActionWrapper action, OfficeSystemInfo info, BinaryData bData, OfficeSystemItem item)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, bData);
                action.PrivateData = stream.ToArray();
            }

            action.DataTypeFormat = NOAH3_FORMAT;
        }
    }
}
