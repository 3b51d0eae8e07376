/*
 * Holds parsed hearing aid data: a sequence of CurrentGenParameter values, the audiology, fitting
 * and engineering MDA strings, and an optional firmware configuration. A second plain class
 * carries the same three MDA strings, with wrapped parameters and the firmware configuration kept
 * as a string.
 */
using System.Collections.Generic;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore.Cloud.Deserializer;


namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	public class ParsedHearingAidComponents
	{
		/// <summary>
		/// Leaves FirmwareConfiguration unset, so it stays null; a caller that needs it must use
		/// the other constructor or assign the property.
		/// </summary>
		public ParsedHearingAidComponents(List<CurrentGenParameter> currentGenParameters,
								          string audiologyMda, string fittingMda, string engineeringMda)
		{
			CurrentGenParameters = currentGenParameters;
			AudiologyMda = audiologyMda;
			FittingMda = fittingMda;
			EngineeringMda = engineeringMda;
		}

		public ParsedHearingAidComponents(IEnumerable<CurrentGenParameter> currentGenParameters,
										  string audiologyMda, string fittingMda, string engineeringMda,
										  IFirmwareConfiguration firmwareConfiguration)
		{
			// Keeps the sequence reference as given, so later changes to the underlying collection
			// show through CurrentGenParameters.
			CurrentGenParameters = currentGenParameters;
			AudiologyMda = audiologyMda;
			FittingMda = fittingMda;
			EngineeringMda = engineeringMda;
			FirmwareConfiguration = firmwareConfiguration;
		}

		public IEnumerable<CurrentGenParameter> CurrentGenParameters { get; set; }
		public string AudiologyMda { get; set; }
		public string FittingMda { get; set; }
		public string EngineeringMda { get; set; }
		public IFirmwareConfiguration FirmwareConfiguration { get; set; }
	}


	public class ParsedHearingAidComponentsWrapper
	{
		public List<NonMdaParameterWrapper> ProcessedParameters { get; set; }
		public string AudiologyMda { get; set; }
		public string FittingMda { get; set; }
		public string EngineeringMda { get; set; }
		/// <summary>
		/// Unlike ParsedHearingAidComponents, this holds the firmware configuration as a string
		/// rather than as an IFirmwareConfiguration.
		/// </summary>
		public string FirmwareConfiguration { get; set; }
	}
}
