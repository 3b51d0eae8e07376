/*
 * Turns a Tatra builder's instrument into its beep-tone indicators and reads the MDA sections out
 * of the serialized XML. AddIndicatorManagers runs the HIA base registration first and then one
 * virtual factory per indicator, so a family can replace or drop a single indicator by overriding
 * its factory. Each factory registers its indicator only when the matching "...Enabled" adjustment
 * is present. On the XML side, FindSection locates a named element in the full document and
 * ExtractSection lifts that element's content into a standalone document that the MDA readers
 * consume.
 */
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// Base builder of the Tatra-based instrument families. It registers the instrument's
	/// indicators one factory at a time, so that each family can swap an indicator, and reads the
	/// MDA sections of the XML that <see cref="XmlTatraInstrumentSerializer"/> writes. It takes the
	/// family's other settings from the HIA base.
	/// </summary>
	public abstract partial class TatraInstrumentBuilder : HIAInstrumentBuilder
	{
		/// <summary>
		/// Element names looked up with GetElementsByTagName, so a section may sit at any depth and
		/// only the first element with the name is used.
		/// </summary>
		private const string SectionFittingMda = "SectionFittingMDA";
		private const string SectionAudiologyIdentityMda = "SectionAudiologyIdentityMDA";
		private const string SectionFirmwareConfig = "SectionFirmwareConfig";

		/// <summary>
		/// The base indicators are registered before the Tatra ones, and the Tatra factories run in
		/// this fixed order, ending with the standby factory declared in the other partial file.
		/// </summary>
		protected override void AddIndicatorManagers(HIAInstrument audInst)
		{
			base.AddIndicatorManagers(audInst);
			AddPowerOnIndicatorToIndicatorManager(audInst);
			AddLowBatteryIndicatorToIndicatorManager(audInst);
			AddVCHomeIndicatorToIndicatorManager(audInst);
			AddVCMaxIndicatorToIndicatorManager(audInst);
			AddVCMinIndicatorToIndicatorManager(audInst);
			AddVCStepIndicatorToIndicatorManager(audInst);
			AddStandbyIndicatorToIndicatorManager(audInst);
		}

		protected virtual void AddPowerOnIndicatorToIndicatorManager(IAudiologyInstrument audInst)
		{
			// Only the Enabled adjustment gates registration; the level, frequency and alert
			// adjustments are looked up and passed as found.
			if (audInst.Adjustments["PowerOnBeepTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.PowerOn, new PowerOnIndicator(audInst.Adjustments["PowerOnBeepTonesEnabled"], audInst.Adjustments["PowerOnBeepTonesLevel"], audInst.Adjustments["PowerOnBeepTonesFrequency"], audInst.Adjustments["PowerOnBeepTonesAlert"]));
			}
		}

		protected virtual void AddLowBatteryIndicatorToIndicatorManager(IAudiologyInstrument audInst)
		{
			if (audInst.Adjustments["LowBatteryBeepTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.LowBattery, new LowBatteryIndicator(audInst.Adjustments["LowBatteryBeepTonesEnabled"], audInst.Adjustments["LowBatteryBeepTonesLevel"], audInst.Adjustments["LowBatteryBeepTonesFrequency"], audInst.Adjustments["LowBatteryBeepTonesAlert"]));
			}
		}

		protected virtual void AddVCHomeIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Adjustments["VolumeControlBeepTonesEnabled"] != null)
			{
				// The volume-control indicators pass null where the power-on and low-battery
				// indicators pass their alert adjustment.
				ai.IndicatorMgr.Indicators.Add(IndicatorID.VCProgrammed, new VolumeControlProgrammedIndicator(ai.Adjustments["VolumeControlBeepTonesEnabled"], ai.Adjustments["VolumeControlBeepTonesLevel"], ai.Adjustments["VolumeControlBeepTonesFrequency"], null));
			}
		}

		protected virtual void AddVCMaxIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Adjustments["VCMaxBeepTonesEnabled"] != null)
			{
				ai.IndicatorMgr.Indicators.Add(IndicatorID.VCMax, new VolumeControlMaxIndicator(ai.Adjustments["VCMaxBeepTonesEnabled"], ai.Adjustments["VCMaxBeepTonesLevel"], ai.Adjustments["VCMaxBeepTonesFrequency"], null));
			}
		}

		protected virtual void AddVCMinIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Adjustments["VCMinBeepTonesEnabled"] != null)
			{
				ai.IndicatorMgr.Indicators.Add(IndicatorID.VCMin, new VolumeControlMinIndicator(ai.Adjustments["VCMinBeepTonesEnabled"], ai.Adjustments["VCMinBeepTonesLevel"], ai.Adjustments["VCMinBeepTonesFrequency"], null));
			}
		}

		protected virtual void AddVCStepIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Adjustments["VCIntermediateBeepTonesEnabled"] != null)
			{
				ai.IndicatorMgr.Indicators.Add(IndicatorID.VCIntermediate, new VolumeControlIntermediateIndicator(ai.Adjustments["VCIntermediateBeepTonesEnabled"], ai.Adjustments["VCIntermediateBeepTonesLevel"], ai.Adjustments["VCIntermediateBeepTonesFrequency"], null));
			}
		}

		/// <summary>
		/// Reader on the fitting MDA that the XML serializer wrote in its SectionFittingMDA element.
		/// </summary>
		public static XmlNodeReader ExtractNodeReaderForFittingMDA(string serializedData)
		{
			return new XmlNodeReader(ExtractSection(serializedData, SectionFittingMda));
		}

		/// <summary>
		/// The audiology identity MDA that the XML serializer wrote in its
		/// SectionAudiologyIdentityMDA element; null when it is not a V1 MDA.
		/// </summary>
		public override IAudiologyIdentityMda DeserializeIdentityMDA(string serializedData)
		{
			return AudiologyIdentityMdaBase.CreateFromXml(new XmlNodeReader(ExtractSection(serializedData, SectionAudiologyIdentityMda))) as IAudiologyIdentityMdaV1;
		}

		private static XmlElement ExtractSection(string serializedData, string sectionName)
		{
			XmlDocument sectionDocument = new XmlDocument();
			// The section's inner XML becomes its own document, so it must contain exactly one
			// root element or LoadXml throws an XmlException; the element returned belongs to this
			// new document, not to the full serialized instrument.
			sectionDocument.LoadXml(FindSection(serializedData, sectionName).InnerXml);
			return sectionDocument.DocumentElement;
		}

		private static XmlElement FindSection(string serializedData, string sectionName)
		{
			XmlDocument document = new XmlDocument();
			// The whole serialized string is parsed afresh on every call, so each section read
			// costs a full parse of the instrument XML.
			document.LoadXml(serializedData);
			// The XmlNodeList indexer yields null rather than throwing when no element matches,
			// which the check below turns into an XmlException naming the missing section.
			XmlElement section = (XmlElement)document.GetElementsByTagName(sectionName)[0];
			if (section == null)
			{
				throw new XmlException("The serialized instrument has no " + sectionName + " section.");
			}
			return section;
		}
	}
}
