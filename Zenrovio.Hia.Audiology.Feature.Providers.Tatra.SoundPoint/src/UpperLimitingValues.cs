/*
 * Builds, once at construction, a per-channel table of upper limits for each mapped memory
 * parameter. Limits come first from the full-on-gain parameter strings the audiology data store
 * returns for the instrument's configuration and firmware config string. Any parameter those
 * strings do not cover falls back to the firmware MaxValue on every channel. Callers then read one
 * channel array per parameter ID through the indexer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	internal class UpperLimitingValues
	{
		Dictionary<ParamIdentifier, double[]> _upperLimits;

		/// <summary>
		/// Throws KeyNotFoundException for an ID that was not in the list given to the constructor.
		/// </summary>
		public double[] this[ParamIdentifier pId]
		{
			get
			{
				return _upperLimits[pId];				
			}
		}

		public UpperLimitingValues(HIAInstrument hiaInstrument, MemoryTypeID memoryType, IList<RegisterMemoryParameterMap> paramIdentifiers, int maxChannels)
		{
			IAudiologyParametersData audParam = new AudiologyDataFactory().Create("IAudiologyParametersData") as IAudiologyParametersData;
			AudiologyInstrumentConfig devConfig = hiaInstrument.Definition.AudiologyInstrumentConfig;
			String fullOnGainFittingPreset = CommonAdjustmentFunctions.GetFWConfigString(hiaInstrument.EngineeringInstrument);

			List<String> parameters = audParam.GetFullOnGainParameters(devConfig.ProductFamilyID, devConfig.StyleID, devConfig.Matrix.Output,
														   devConfig.Matrix.Gain, devConfig.Matrix.Slope, devConfig.DesignGroupID, 
														   devConfig.CircuitFeaturePackageID, fullOnGainFittingPreset);

			_upperLimits = new Dictionary<ParamIdentifier, double[]>();
			// Database values are parsed first; the loop below fills only IDs still missing, so a
			// database limit always takes precedence over the firmware maximum.
			ParseParametersFromDatabase(parameters, paramIdentifiers, maxChannels);
			foreach (var rpm in paramIdentifiers)
			{
				var pId = rpm.MemoryParameter;
				if (!_upperLimits.ContainsKey(pId))
				{
					var resultValue = new double[maxChannels];
					for (int i = 0; i < maxChannels; ++i)
					{
						// Example: with maxChannels 4, a missing parameter gets four entries, each
						// the firmware MaxValue for that channel.
						resultValue[i] = hiaInstrument.FirmwareData.GetParamDefinition(memoryType, pId, i).MaxValue;
					}
					_upperLimits[pId] = resultValue;
				}
			}
		}

		private void ParseParametersFromDatabase(List<String> xmlParameters, IList<RegisterMemoryParameterMap> paramIds, int maxChannels)
		{
			foreach (var rpm in paramIds)
			{
				var pId = rpm.MemoryParameter;
				// A new array per parameter; channels the XML does not name stay at 0 rather than
				// the firmware maximum.
				double[] outValue = new double[maxChannels];
				foreach (String xmlParam in xmlParameters)
				{
					// Substring match only picks the candidate string. A string wins only if
					// one of its elements matches the ID exactly; otherwise the search goes on.
					if (xmlParam.Contains(pId.ToString()))
					{
						bool found = false;
						XmlTextReader xmlReader = new XmlTextReader(new StringReader(xmlParam));
						// A null resolver stops the reader from fetching external entities or
						// DTDs.
						xmlReader.XmlResolver = null;
						while (xmlReader.Read())
						{
							//just read the parameter element, don't expect to find more
							if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Memory")
								break;

							if (xmlReader.NodeType == XmlNodeType.Element &&
								xmlReader.Name == "Parameter" &&
								xmlReader.GetAttribute("ID") == pId.ToString())
							{
								// A channel outside 0 to maxChannels-1 throws at the assignment
								// below; a missing or non-numeric attribute makes Parse throw.
								int ch = int.Parse(xmlReader.GetAttribute("Channel"), CultureInfo.InvariantCulture);
								double limit = double.Parse(xmlReader.GetAttribute("Value"), CultureInfo.InvariantCulture);
								outValue[ch] = limit;
								found = true;
							}
						}
						// Stopping here means later strings naming the same ID are ignored.
						if (found)
						{
							_upperLimits[pId] = outValue;
							break;
						}
					}
				}
			}
		}
	}
}
