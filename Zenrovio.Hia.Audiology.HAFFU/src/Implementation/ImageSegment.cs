/*
 * Holds one image segment read from XML attributes; every value, offset included, is kept as
 * unparsed text.
 */
using System;
using System.Xml.Serialization;

namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
	[Serializable]
	public class ImageSegment
	{
		[XmlAttribute("condition")]
		public string Condition { get; set; }

		[XmlAttribute("file")]
		public string File { get; set; }

		[XmlAttribute("offset")]
		public string Offset { get; set; }

		[XmlAttribute("target-memory")]
		public string TargetMemory { get; set; }
	} //end ImageSegment
}
