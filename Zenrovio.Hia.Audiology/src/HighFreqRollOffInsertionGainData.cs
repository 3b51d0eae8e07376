/*
 * Maps an XML document for XmlSerializer: a root element holding repeated
 * HighFrequencyRollOffSlope elements. Each carries InsertionGainSlope and StartFrequency
 * attributes plus any number of AppliesToFittingFormula child elements, whose text is a fitting
 * formula name. The types live in the global namespace.
 */
using System;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
[Serializable()]
[XmlType(AnonymousType = true)]
[XmlRoot(Namespace = "", IsNullable = false)]
public class HighFreqRollOffInsertionGainData
{
	private HighFrequencyRollOffSlope[] _highFrequencyRollOffSlopes;

	[XmlElement("HighFrequencyRollOffSlope", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public HighFrequencyRollOffSlope[] HighFrequencyRollOffSlopes
	{
		get
		{
			return _highFrequencyRollOffSlopes;
		}
		set
		{
			_highFrequencyRollOffSlopes = value;
		}
	}
}

// ReSharper disable once CheckNamespace
[Serializable()]
[XmlType(AnonymousType = true)]
public class HighFrequencyRollOffSlope
{
	private AppliesToFittingFormula[] m_appliesToFittingFormula;

	private string _insertionGainSlope;

	private string _startFrequency;

	/// <summary>
	/// With IsNullable set, an element marked xsi:nil becomes a null entry in the array.
	/// </summary>
	[XmlElement("AppliesToFittingFormula", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
	public AppliesToFittingFormula[] AppliesToFittingFormula
	{
		get
		{
			return m_appliesToFittingFormula;
		}
		set
		{
			m_appliesToFittingFormula = value;
		}
	}

	/// <summary>
	/// Kept as raw attribute text; no numeric parsing happens here.
	/// </summary>
	[XmlAttribute]
	public string InsertionGainSlope
	{
		get
		{
			return _insertionGainSlope;
		}
		set
		{
			_insertionGainSlope = value;
		}
	}

	[XmlAttribute]
	public string StartFrequency
	{
		get
		{
			return _startFrequency;
		}
		set
		{
			_startFrequency = value;
		}
	}
}

// ReSharper disable once CheckNamespace
[Serializable()]
[XmlType(AnonymousType = true)]
public class AppliesToFittingFormula
{
	private string _fittingFormula;

	/// <summary>
	/// The element's text content becomes this value.
	/// </summary>
	[XmlText()]
	public string FittingFormula
	{
		get
		{
			return _fittingFormula;
		}
		set
		{
			_fittingFormula = value;
		}
	}
}
