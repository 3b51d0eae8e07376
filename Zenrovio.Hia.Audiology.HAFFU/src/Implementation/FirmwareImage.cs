/*
 * Describes a firmware image as XML: a firmware-image root with a version attribute and lists of
 * load operations, conditions, images and actions. Load deserializes it from a file path or from a
 * stream.
 */
using System.IO;
using System.Xml.Serialization;

namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
	[System.Serializable]
	[XmlRoot("firmware-image", Namespace = "", IsNullable = false)]
	public class FirmwareImage
	{
		public const string DefaultFileName = "firmware.fwi";

		[XmlAttribute("version")]
		public string VersionAttribute { get; set; }

	  [XmlArray("load")]
		[XmlArrayItem("operation", typeof(Operation), IsNullable = false)]
		public Operation[] Operations { get; set; }

		[XmlArray("conditions")]
		[XmlArrayItem("condition", typeof(Condition), IsNullable = false)]
		public Condition[] Conditions { get; set; }

		[XmlArray("images")]
		[XmlArrayItem("image", typeof(Image), IsNullable = false)]
		public Image[] Images { get; set; }

		[XmlArray("actions")]
		[XmlArrayItem("action", typeof(Action), IsNullable = false)]
		public Action[] Actions { get; set; }

		/// <summary>
		/// Opens the file read-only and closes it once deserialization ends, even if it throws.
		/// </summary>
		public static FirmwareImage Load(string filePath)
		{
			FirmwareImage image;

			using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			{
				image = (FirmwareImage)new XmlSerializer(typeof(FirmwareImage)).Deserialize(fs);
			}

			return image;
		}

		/// <summary>
		/// Reads from the stream's current position and leaves the stream open for the caller to
		/// dispose.
		/// </summary>
		public static FirmwareImage Load(Stream stream)
		{
			return (FirmwareImage)new XmlSerializer(typeof(FirmwareImage)).Deserialize(stream);
		}
	}
}
