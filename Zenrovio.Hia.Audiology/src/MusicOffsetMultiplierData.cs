using System;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
/// <summary>
/// Root of MusicOffsetMultiplierData.xml: per music input level, how much of the music gain
/// offset each adaptation level takes away, e.g.
/// &lt;MusicOffsetMultiplier InputLevel="65"&gt;&lt;AdaptationLevel Level="2" PercentageDecreaseOffsetMultiplier="0.5" /&gt;...
/// </summary>
[Serializable()]
[XmlType(AnonymousType = true)]
[XmlRoot(Namespace = "", IsNullable = false)]
public class MusicOffsetMultiplierData
{
	[XmlElement("MusicOffsetMultiplier", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public MusicOffsetMultiplier[] MusicOffsetMultipliers { get; set; }
}

// ReSharper disable once CheckNamespace
[Serializable()]
[XmlType(AnonymousType = true)]
public class MusicOffsetMultiplier
{
	[XmlAttribute]
	public int InputLevel { get; set; }

	[XmlElement("AdaptationLevel", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public AdaptationLevel[] AdaptationLevel { get; set; }
}

// ReSharper disable once CheckNamespace
[Serializable()]
[XmlType(AnonymousType = true)]
public class AdaptationLevel
{
	[XmlAttribute]
	public int Level { get; set; }

	[XmlAttribute]
	public double PercentageDecreaseOffsetMultiplier { get; set; }
}
