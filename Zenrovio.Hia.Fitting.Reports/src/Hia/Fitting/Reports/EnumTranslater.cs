/*
 * Builds dictionaries that turn audiology enum values (fitting formula, side, input stimulus,
 * client type and view mode) into display text. Each public property returns GetItem from a static
 * TranslationItemCache that was built with the matching private builder method, so callers never
 * call the builders themselves. Every builder creates a new Dictionary, adds one entry per listed
 * enum value with text from AudiologyTranslator.GetString, and returns it. Enum values a builder
 * does not list are absent from its map, so reading them through the indexer throws
 * KeyNotFoundException, while TryGetValue or ContainsKey does not.
 */
namespace Zenrovio.Hia.Fitting.Reports
{
	#region Using Directives

	using System.Collections.Generic;
	using Zenrovio.Hia.Audiology;
	using InspireStringEnums = InspireStringEnums.AudiologyStringKeys;

	#endregion

	/// <summary>
	///     Translates enum definition text strings.
	/// </summary>
	internal sealed class EnumTranslater
	{
		#region Public Properties

		/// <summary>
		/// Callers index this map by formula. The entries come from
		/// GetFittingFormulaEnumToStringMap, and whether GetItem reuses an earlier result is up to
		/// TranslationItemCache.
		/// </summary>
		public static IDictionary<FittingFormula, string> FittingFormulaEnumToStringMap
		{
			get
			{
				return _fittingFormulaEnumToStringMap.GetItem( );
			}
		}

		public static IDictionary<Side, string> SideEnumToStringMap
		{
			get
			{
				return _sideEnumToStringMap.GetItem( );
			}
		}

		public static IDictionary<InputStimulus, string> InputStimulusToStringMap
		{
			get
			{
				return _inputStimulusToStringMap.GetItem( );
			}
		}

		public static IDictionary<Client_Type, string> Client_TypeToStringMap
		{
			get
			{
				return _clientTypeToStringMap.GetItem( );
			}
		}

		public static IDictionary<ViewMode, string> ViewModeToStringMap
		{
			get
			{
				return _viewModeToStringMap.GetItem( );
			}
		}

		#endregion

		#region Data

		/// <summary>
		/// Each cache is given a delegate to its builder. These static initializers run before any
		/// static field is first read, so the getters never see a null cache.
		/// </summary>
		private static TranslationItemCache<IDictionary<FittingFormula, string>> _fittingFormulaEnumToStringMap =
			new TranslationItemCache<IDictionary<FittingFormula, string>>(GetFittingFormulaEnumToStringMap);

		private static TranslationItemCache<IDictionary<Side, string>> _sideEnumToStringMap =
			new TranslationItemCache<IDictionary<Side, string>>(GetSideEnumToStringMap);

		private static TranslationItemCache<IDictionary<InputStimulus, string>> _inputStimulusToStringMap =
			new TranslationItemCache<IDictionary<InputStimulus, string>>(GetInputStimulusToStringMap);

		private static TranslationItemCache<IDictionary<Client_Type, string>> _clientTypeToStringMap =
			new TranslationItemCache<IDictionary<Client_Type, string>>(GetClientTypeToStringMap);

		private static TranslationItemCache<IDictionary<ViewMode, string>> _viewModeToStringMap =
			new TranslationItemCache<IDictionary<ViewMode, string>>(GetViewModeToStringMap);

		#endregion

		/// <summary>
		/// Adds nineteen formulas, including Undefined, so an unset formula still finds a text. Add
		/// throws ArgumentException if two listed names share one underlying enum value, and that
		/// would make building the whole map fail.
		/// </summary>
		private static IDictionary<FittingFormula, string> GetFittingFormulaEnumToStringMap()
		{
			IDictionary<FittingFormula, string> formulaMap = new Dictionary<FittingFormula, string>();

			// Each text is fetched once, when the builder runs, and stored as a string. Later
			// lookups therefore return what the translator gave at build time, not at the moment
			// of the lookup.
			formulaMap.Add(FittingFormula.CAM2, AudiologyTranslator.GetString(InspireStringEnums.CAM2));
			formulaMap.Add(FittingFormula.CAM_CHILD_OR_CAMEQ5_IE, AudiologyTranslator.GetString(InspireStringEnums.CAM2_CHILD));
			formulaMap.Add(FittingFormula.CAM_UNKNOWN, AudiologyTranslator.GetString(InspireStringEnums.CAM2_DEFAULT_UNKNOWN));
			formulaMap.Add(FittingFormula.CAMEQ5, AudiologyTranslator.GetString(InspireStringEnums.CAMEQ5));
			formulaMap.Add(FittingFormula.PHIMAX, AudiologyTranslator.GetString(InspireStringEnums.CAMEQ5_ELROTO));
			formulaMap.Add(FittingFormula.Pogo2, AudiologyTranslator.GetString(InspireStringEnums.DSL_I_O));
			formulaMap.Add(FittingFormula.DSL5, AudiologyTranslator.GetString(InspireStringEnums.DSL_V5));
			formulaMap.Add(FittingFormula.Berger, AudiologyTranslator.GetString(InspireStringEnums.IDEAL));
			formulaMap.Add(FittingFormula.IGO, AudiologyTranslator.GetString(InspireStringEnums.IGO));
			formulaMap.Add(FittingFormula.NAL_R, AudiologyTranslator.GetString(InspireStringEnums.NAL_R));
			formulaMap.Add(FittingFormula.NAL_RP, AudiologyTranslator.GetString(InspireStringEnums.NAL_RP));
			formulaMap.Add(FittingFormula.NALNonlinear, AudiologyTranslator.GetString(InspireStringEnums.NAL_NL1));
			formulaMap.Add(FittingFormula.NAL_NL2, AudiologyTranslator.GetString(InspireStringEnums.NAL_NL2));
			formulaMap.Add(FittingFormula.PHIMAX_ADULT, AudiologyTranslator.GetString(InspireStringEnums.PHIMAX_ADULT));
			formulaMap.Add(FittingFormula.PHIMAX_KIDS, AudiologyTranslator.GetString(InspireStringEnums.PHIMAX_KIDS));
			formulaMap.Add(FittingFormula.PHIMAX_POWER, AudiologyTranslator.GetString(InspireStringEnums.PHIMAX_POWER));
			formulaMap.Add(FittingFormula.SKYLINE, AudiologyTranslator.GetString(InspireStringEnums.ELROTO_SKYLINE));
			formulaMap.Add(FittingFormula.DSLv5Pediatrics, AudiologyTranslator.GetString(InspireStringEnums.DSL50_V5_AUDIENT));
			formulaMap.Add(FittingFormula.Undefined, AudiologyTranslator.GetString(InspireStringEnums.UNKNOWN));

			return formulaMap;
		}

		/// <summary>
		/// Lists four sides; BOTH is the same value as BINAURAL and shows BINAURAL's text. Reading a
		/// side that is not listed throws.
		/// </summary>
		private static IDictionary<Side, string> GetSideEnumToStringMap()
		{
			IDictionary<Side, string> sideMap = new Dictionary<Side, string>();

			sideMap.Add(Side.Binaural, AudiologyTranslator.GetString(InspireStringEnums.BINAURAL));
			sideMap.Add(Side.Right, AudiologyTranslator.GetString(InspireStringEnums.RIGHT));
			sideMap.Add(Side.Left, AudiologyTranslator.GetString(InspireStringEnums.LEFT));
			sideMap.Add(Side.Center, AudiologyTranslator.GetString(InspireStringEnums.CENTER));

			return sideMap;
		}

		private static IDictionary<InputStimulus, string> GetInputStimulusToStringMap()
		{
			IDictionary<InputStimulus, string> inputStimulusToStringMap = new Dictionary<InputStimulus, string>();

			// Undefined is the only entry across these builders whose text is not fetched from
			// AudiologyTranslator. It maps to string.Empty, so reading it does not throw.
			inputStimulusToStringMap.Add(InputStimulus.Undefined, string.Empty);
			inputStimulusToStringMap.Add(InputStimulus.ENVIRONMENTAL_MICS, AudiologyTranslator.GetString(InspireStringEnums.ENVIROMICS));
			inputStimulusToStringMap.Add(InputStimulus.TELECOIL, AudiologyTranslator.GetString(InspireStringEnums.TELECOIL));

			return inputStimulusToStringMap;
		}

		/// <summary>
		/// None is given its own unknown-client text instead of being left out, so indexing by None
		/// does not throw. The order of the Add calls has no effect on lookups.
		/// </summary>
		private static IDictionary<Client_Type, string> GetClientTypeToStringMap()
		{
			IDictionary<Client_Type, string> clientType = new Dictionary<Client_Type, string>();

			clientType.Add(Client_Type.ADULT_EXPERIENCED, AudiologyTranslator.GetString(InspireStringEnums.EXPERIENCED));
			clientType.Add(Client_Type.None, AudiologyTranslator.GetString(InspireStringEnums.UNKNOWN_CLIENT_TYPE));
			clientType.Add(Client_Type.ADULT_UNEXPERIENCED, AudiologyTranslator.GetString(InspireStringEnums.UNEXPERIENCED));

			return clientType;
		}

		/// <summary>
		/// Only the tuned and untuned settings modes are mapped. Indexing with any ViewMode value
		/// outside these two throws KeyNotFoundException.
		/// </summary>
		private static IDictionary<ViewMode, string> GetViewModeToStringMap()
		{
			IDictionary<ViewMode, string> viewMode = new Dictionary<ViewMode, string>();

			viewMode.Add(ViewMode.TunedAidsSettings, AudiologyTranslator.GetString(InspireStringEnums.TUNED_AIDS_SETTINGS));
			viewMode.Add(ViewMode.UntunedAidsSettings, AudiologyTranslator.GetString(InspireStringEnums.UNTUNED_AIDS_SETTINGS));

			return viewMode;
		}
	}
}
