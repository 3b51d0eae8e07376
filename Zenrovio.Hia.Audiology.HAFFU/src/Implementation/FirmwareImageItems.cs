using System;
using System.Xml.Serialization;

namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
	/// <summary>
	/// An "operation" of the "load" list of a firmware image; its contents are not read by the upgrade.
	/// </summary>
	[Serializable]
	public class Operation
	{
	}

	/// <summary>
	/// A "condition" of the "conditions" list of a firmware image; its contents are not read by the upgrade.
	/// </summary>
	[Serializable]
	public class Condition
	{
	}

	/// <summary>
	/// An "image" of a firmware image: its id and the segments (files) it is made of.
	/// </summary>
	[Serializable]
	public class Image
	{
		[XmlAttribute("id")]
		public string Id { get; set; }

		[XmlElement("segment")]
		public ImageSegment[] ImageSegments { get; set; }
	}

	/// <summary>
	/// An "action" of the "actions" list of a firmware image; its contents are not read by the upgrade.
	/// </summary>
	[Serializable]
	public class Action
	{
	}
}
