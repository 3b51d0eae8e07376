/*
 * Builds the URLs for the online hearing-aid order, earmold order and repair forms, and exposes
 * the commands, patient name and connectivity state that a product-services view binds to. An
 * order command first asks the office system for a current patient, then, if online, assembles a
 * query string from the patient, the current audiogram, the product selection and the shipping
 * preferences, and opens it in the default browser. Every parameter passes through a
 * create-then-add pipeline, so a missing value drops its whole "name=value" pair instead of
 * leaving an empty key. Handlers attached in the constructor stay on the shared sources until
 * Dispose removes them.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Web;
using System.Windows;
using System.Windows.Input;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Shared.OrderSchema;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Main.ProductServices
{
    using ICommand = System.Windows.Input.ICommand;
    /// <summary>
    /// Implements IDisposable only to unsubscribe from the connectivity and patient events attached
    /// in the constructor.
    /// </summary>
    public class ProductServicesViewModel : PropertyChangedViewModel, IDisposable
    {
        /// <summary>
        /// Fixed audiogram frequencies in Hz; the position of each entry fixes its slot in the
        /// comma-separated air and bone curve values, so reordering or inserting here shifts every
        /// slot.
        /// </summary>
        private static int[] SupportedFrequencies = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        private SelectionController _selectionController;
        /// <summary>
        /// Stays null when the communications controller's current view is not a
        /// CommunicationsView.
        /// </summary>
        private AudiogramGraphsViewModel _audiogramGraphsViewModel;

        public AudiogramGraphsViewModel AudiogramGraphsViewModel => _audiogramGraphsViewModel;

		public bool ConnectedToInternet
		{
			get
			{
				return WebHelper.IsConnectedToInternet;
			}
		}

		/// <summary>
		/// Returns null while online, so the bound control shows no tooltip.
		/// </summary>
		public string NoInternetTooltip
		{
			get
			{
				if (!ConnectedToInternet)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.TheProductServicesTabIsCurrentlyUnavailableBecauseTheComputerIsNotConnected);
				}
				return null;
			}
		}

		/// <summary>
		/// The wording drops the repair option when the service-request UI feature is off, matching
		/// SuppressRepairOrder.
		/// </summary>
		public string OrderText
		{
			get
			{
				if (SuppressRepairOrder)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.OrderLower);
				}
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.OrderOrRepairLower);
			}
		}

		public bool CanSwitchPatients => OfficeSystemRoot.Instance.OfficeSystemSupportsSwitchingClients;
		public string PatientName => OfficeSystemRoot.Instance.CurrentClient.FirstName + " " + OfficeSystemRoot.Instance.CurrentClient.LastName;


		/// <summary>
		/// A non-empty OverrideOnlineOrderingBaseURL app setting is returned as is, with none of
		/// the TargetAudience, Locale or Version query values that the default URL carries.
		/// </summary>
		private static string OrderBaseURL
        {
			get
			{
				string overrideOnlineOrderingBaseURL = ConfigurationManager.AppSettings["OverrideOnlineOrderingBaseURL"];
				if (!string.IsNullOrEmpty(overrideOnlineOrderingBaseURL))
				{
					return overrideOnlineOrderingBaseURL;
				}
				string baseUrl = "https://orderredirect.example/onlineordering.aspx";
				string versionDisplay = new VersionNumberProvider().PFSVersionDisplay;
				return baseUrl + "?TargetAudience=" + UrlEncode(TranslationManager.TargetAudience) + "&Locale=" + UrlEncode(TranslationManager.Locale) + "&Version=" + UrlEncode(versionDisplay);
			}
		}
        /// <summary>
        /// Carries only the audience, locale and version; no patient, audiogram or product data is
        /// added to repair requests.
        /// </summary>
        private static string RepairBaseURL
		{
			get
			{
				string baseUrl = "https://orderredirect.example/repair.aspx";
				string versionDisplay = new VersionNumberProvider().PFSVersionDisplay;
				return baseUrl + "?TargetAudience=" + UrlEncode(TranslationManager.TargetAudience) + "&Locale=" + UrlEncode(TranslationManager.Locale) + "&Version=" + UrlEncode(versionDisplay);
			}
        }

        public ProductServicesViewModel(SelectionController selectionController)
        {
            _selectionController = selectionController;


			// The audiogram graphs come from whatever communications view is current when this
			// view model is built and are not refreshed later.
			var commsViewModel = GetCommunicationsViewModel();
			_audiogramGraphsViewModel = commsViewModel?.AudiogramGraphsViewModel;
			
			HearingAidOrderCommand = new DelegateCommand(ExecuteHearingAidOrderCommand);
			EarmoldOrderCommand = new DelegateCommand(ExecuteEarmoldOrderCommand);
			RepairOrderCommand = new DelegateCommand(ExecuteRepairOrderCommand);
			ClientCommand = new DelegateCommand(ExecuteClient);
			AudiogramCommand = new DelegateCommand(ExecuteAudiogram);

			// These handlers keep this instance referenced by the shared sources until Dispose
			// detaches them.
			WebHelper.ConnectedToInternetStateChanged += WebHelper_ConnectedToInternetStateChanged;
			OfficeSystemRoot.Instance.PatientChanged += Instance_PatientChanged;
			// PatientUpdated reuses the same handler because both events only need PatientName
			// re-read.
			OfficeSystemRoot.Instance.PatientUpdated += Instance_PatientChanged;
		}

		public bool SuppressEarmoldOrder => !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.EarmoldOrder);
		public bool SuppressRepairOrder => !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ServiceRequest);

		private void WebHelper_ConnectedToInternetStateChanged(object sender, EventArgs e)
		{
			// NoInternetTooltip depends on ConnectedToInternet, so both must be raised together.
			RaisePropertyChanged(() => ConnectedToInternet);
			RaisePropertyChanged(() => NoInternetTooltip);
		}
		
		private void Instance_PatientChanged(object sender, EventArgs e)
		{
			RaisePropertyChanged(() => PatientName);
		}

		public ICommand HearingAidOrderCommand { get; private set; }
		public ICommand EarmoldOrderCommand { get; private set; }
		public ICommand RepairOrderCommand { get; private set; }
		public ICommand ClientCommand { get; private set; }
		public ICommand AudiogramCommand { get; private set; }

		/// <summary>
		/// Does nothing if no current patient is chosen or confirmed, or if the computer is
		/// offline; tracking is recorded only after the browser launch call.
		/// </summary>
		private void ExecuteHearingAidOrderCommand(object parameter)
		{
			if (OfficeSystemRoot.Instance.PromptForCurrentPatientIfNecessary())
			{
				if (ConnectedToInternet)
				{
					string orderURL = GetHearingAidOrderURL();

					DebugURLIfDesired(orderURL);
					WebHelper.LaunchDefaultBrowser(orderURL);
					TrackData.TrackOnlineOrderFormLaunched("Product Services", "Hearing Aid");
				}
			}
		}

		/// <summary>
		/// Same guard order as the hearing-aid command, but the URL omits product data and adds the
		/// category parameter.
		/// </summary>
		private void ExecuteEarmoldOrderCommand(object parameter)
		{
			if (OfficeSystemRoot.Instance.PromptForCurrentPatientIfNecessary())
			{
				if (ConnectedToInternet)
				{
					string orderURL = GetEarmoldOrderURL();

					DebugURLIfDesired(orderURL);
					WebHelper.LaunchDefaultBrowser(orderURL);
					TrackData.TrackOnlineOrderFormLaunched("Product Services", "Earmold");
				}
			}
		}

		/// <summary>
		/// RepairBaseURL is rebuilt on each read, so the shown, launched and tracked URL come from
		/// two separate evaluations.
		/// </summary>
		private void ExecuteRepairOrderCommand(object parameter)
		{
			if (OfficeSystemRoot.Instance.PromptForCurrentPatientIfNecessary())
			{
				if (ConnectedToInternet)
				{
					DebugURLIfDesired(RepairBaseURL);
					WebHelper.LaunchDefaultBrowser(RepairBaseURL);
					TrackData.TrackOnlineOrderFormLaunched("Product Services", "Repair");
				}
			}
		}

		void ExecuteClient(object parameter)
		{
			OfficeSystemRoot.Instance.InvokeClient(OfficeSystemRoot.InvokeClientReturnScreen.MainWindowProductSelection);
		}

		void ExecuteAudiogram(object parameter)
		{
			OfficeSystemRoot.Instance.InvokeAudiogram();
		}

		/// <summary>
		/// The setting is compared case-insensitively to "true"; when on, the URL goes to the
		/// clipboard and a modal message box holds up the browser launch until dismissed.
		/// </summary>
		private void DebugURLIfDesired(string url)
        {
			string urlDebugSetting = SDKAppSettings.GetAppSettingFromAnywhere("DisplayOnlineURLInMsgBoxBeforeLaunching");
			if (urlDebugSetting != null && urlDebugSetting.ToLowerInvariant() == "true")
			{
				Clipboard.SetData(DataFormats.Text, url);
				MessageBox.Show("URL (placed on clipboard):\r\n\r\n" + url);
			}
		}

		/// <summary>
		/// Passing true is what adds the side, family, style, circuit feature package and matrix
		/// parameters.
		/// </summary>
		internal string GetHearingAidOrderURL()
        {
			return ConstructOrderParameters(true);
		}

		internal string GetEarmoldOrderURL()
        {
			// Product information is left out for earmolds; only the patient, audiogram, account,
			// locale and catalog parameters plus the fixed category value are sent.
			string baseUrl = ConstructOrderParameters(false);
			return AddParameter(baseUrl, CreateQueryParameter(ParameterNames.Category, "4"));
		}

		private static CommunicationsViewModel GetCommunicationsViewModel()
        {
			CommunicationsViewModel commsViewModel = null;
			CommunicationsView communicationsView = AppController.Instance.CommunicationsController.CurrentView as CommunicationsView;
			if (communicationsView != null)
			{
				commsViewModel = communicationsView.CommunicationsViewModel;
			}
			return commsViewModel;
        }

		/// <summary>
		/// Parameters are appended in a fixed order: patient name and birth date, air then bone
		/// thresholds left before right, UCL, MCL, the optional product block, then account,
		/// ship-to account, locale and catalog id.
		/// </summary>
		private string ConstructOrderParameters(bool includeProductInfo)
        {
			string url = OrderBaseURL;

			url = AddParameter(url, GetFirstNameParameter());
			url = AddParameter(url, GetLastNameParameter());
			url = AddParameter(url, GetDOBParameter());
			url = AddParameter(url, GetAudiogramAirParameter(Side.Left));
			url = AddParameter(url, GetAudiogramAirParameter(Side.Right));
			url = AddParameter(url, GetAudiogramBoneParameter(Side.Left));
			url = AddParameter(url, GetAudiogramBoneParameter(Side.Right));
			url = AddParameter(url, GetAudiogramUCLParameter());
			url = AddParameter(url, GetAudiogramMCLParameter());
			// The product block is skipped while a live fitting is active on either side of any
			// manager, or when no selection model exists.
			if (includeProductInfo && _selectionController != null && _selectionController.Model != null && !CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager())
			{
				ProductSelectionSideBase productSelectionLeft = _selectionController.Model.GetSelectionManagerSide(Side.Left) as ProductSelectionSideBase;
				ProductSelectionSideBase productSelectionRight = _selectionController.Model.GetSelectionManagerSide(Side.Right) as ProductSelectionSideBase;
				// The left side wins when both sides have an instrument, so family and style
				// always come from the left in a binaural selection.
				ProductSelectionSideBase productSelectionUsed = productSelectionLeft.HasSelectedInstrument ? productSelectionLeft
					: (productSelectionRight.HasSelectedInstrument ? productSelectionRight : null);
				// A mixed selection (different family or style per side) drops the whole product
				// block, including side, circuit feature package and matrix.
				if (!IsMixedSelection(productSelectionLeft, productSelectionRight) && (productSelectionUsed != null))
				{
					url = AddParameter(url, GetSideSelectionParameter());
					url = AddParameter(url, GetProductFamilyParameter(productSelectionUsed));
					url = AddParameter(url, GetProductStyleParameter(productSelectionUsed));
					if (productSelectionLeft != null && productSelectionLeft.HasSelectedInstrument)
					{
						url = AddParameter(url, GetCircuitFeaturePackageParameter(productSelectionLeft, Side.Left));
						url = AddParameter(url, GetMatrixParameter(productSelectionLeft, Side.Left));
					}
					if (productSelectionRight != null && productSelectionRight.HasSelectedInstrument)
					{
						url = AddParameter(url, GetCircuitFeaturePackageParameter(productSelectionRight, Side.Right));
						url = AddParameter(url, GetMatrixParameter(productSelectionRight, Side.Right));
					}
				}
			}
			url = AddParameter(url, GetAccountIdParameter());
			url = AddParameter(url, GetShipToAccountIdParameter());
			url = AddParameter(url, GetLocaleParameter());
			url = AddParameter(url, GetCatalogIdParameter());

			return url;
		}

		/// <summary>
		/// A single-side model is never mixed, so the per-side configs are compared only for
		/// binaural models; matching family and style counts as not mixed even if circuit feature
		/// packages differ.
		/// </summary>
		private bool IsMixedSelection(ProductSelectionSideBase productSelectionLeft, ProductSelectionSideBase productSelectionRight)
		{
			if (_selectionController.Model.SupportedSide.IsSingleSide())
				return false;

			if (productSelectionLeft.SelectedInstrumentConfig.ProductFamilyID != productSelectionRight.SelectedInstrumentConfig.ProductFamilyID)
				return true;

			if (productSelectionLeft.SelectedInstrumentConfig.StyleID != productSelectionRight.SelectedInstrumentConfig.StyleID)
				return true;

			return false;
		}

		private string GetFirstNameParameter()
		{
			if (!string.IsNullOrEmpty(OfficeSystemRoot.Instance.CurrentClient.FirstName))
			{
				return CreateQueryParameter(ParameterNames.FirstName, OfficeSystemRoot.Instance.CurrentClient.FirstName);
			}
			return string.Empty;
		}

		private string GetLastNameParameter()
		{
			if (!string.IsNullOrEmpty(OfficeSystemRoot.Instance.CurrentClient.LastName))
			{
				return CreateQueryParameter(ParameterNames.LastName, OfficeSystemRoot.Instance.CurrentClient.LastName);
			}
			return string.Empty;
		}

		/// <summary>
		/// DateTime.MinValue marks an unknown birth date and yields no parameter; only month and
		/// year are sent, e.g. a March 1950 birth date gives "3,1950", whose comma is then
		/// percent-encoded by CreateQueryParameter.
		/// </summary>
		private string GetDOBParameter()
		{
			if (OfficeSystemRoot.Instance.CurrentClient.BirthDate != DateTime.MinValue)
			{
				return CreateQueryParameter(ParameterNames.DateOfBirth,
					OfficeSystemRoot.Instance.CurrentClient.BirthDate.Month.ToString(CultureInfo.InvariantCulture) + "," +
					OfficeSystemRoot.Instance.CurrentClient.BirthDate.Year.ToString(CultureInfo.InvariantCulture));
			}
			return string.Empty;
		}

		/// <summary>
		/// With no current audiogram, or an empty curve for that side, no parameter is added
		/// because ParseAudiogramCurve returns null and CreateQueryParameter turns null into an
		/// empty string.
		/// </summary>
		private string GetAudiogramAirParameter(Side side)
        {
			if (AudiogramManager.Instance.CurrentAudiogram == null)
				return string.Empty;

			string parameterName = (side == Side.Left) ? 
				ParameterNames.AudiogramAirLeft :
				ParameterNames.AudiogramAirRight;

			return CreateQueryParameter(parameterName, ParseAudiogramCurve(AudiogramManager.Instance.CurrentAudiogram.GetATLCurve(side)));
        }

		private string GetAudiogramBoneParameter(Side side)
        {
			if (AudiogramManager.Instance.CurrentAudiogram == null)
				return string.Empty;

			string parameterName = (side == Side.Left) ? 
				ParameterNames.AudiogramBoneLeft :
				ParameterNames.AudiogramBoneRight;

			return CreateQueryParameter(parameterName, ParseAudiogramCurve(AudiogramManager.Instance.CurrentAudiogram.GetBoneThresholdCurve(side)));
		}

		private string GetAudiogramUCLParameter()
		{
			// Speech levels are read from an order-header audiogram built from the current
			// client's audiogram, not from AudiogramManager.
			var orderHeader = OfficeSystemRoot.Instance.OrderSchemaBuilder.CreateOrderHeaderAudiogram(OfficeSystemRoot.Instance.CurrentClient.Audiogram);

			string leftUnc = string.Empty;
			string rightUnc = string.Empty;
			string bothUnc = string.Empty;

			if (orderHeader.Speech == null)
				return string.Empty;

			// If a speech type repeats, the last entry of that type wins; a value that fails
			// VerifyAudiogramPointValue leaves its slot empty.
			foreach (var s in orderHeader.Speech)
			{
				switch(s.Type)
				{
					case OrderHeaderAudiogramSpeechType.Left:
						leftUnc = CommonFittingDataFunctions.VerifyAudiogramPointValue((float)s.UCL) ? s.UCL.ToString(CultureInfo.InvariantCulture) : string.Empty;
						break;
					case OrderHeaderAudiogramSpeechType.Right:
						rightUnc = CommonFittingDataFunctions.VerifyAudiogramPointValue((float)s.UCL) ? s.UCL.ToString(CultureInfo.InvariantCulture) : string.Empty;
						break;
					case OrderHeaderAudiogramSpeechType.Both:
						bothUnc = CommonFittingDataFunctions.VerifyAudiogramPointValue((float)s.UCL) ? s.UCL.ToString(CultureInfo.InvariantCulture) : string.Empty;
						break;
				}
			}

			if (rightUnc == string.Empty && bothUnc == string.Empty && leftUnc == string.Empty)
				return string.Empty;

			// Slot order is right, both, left; e.g. right 95, no both value, left 100 gives
			// "95,,100", sent only when at least one slot is filled.
			string paramValue = rightUnc + "," + bothUnc + "," + leftUnc;

			return CreateQueryParameter(ParameterNames.UncomfortableLevel, paramValue);
		}

		/// <summary>
		/// Mirrors GetAudiogramUCLParameter but reads the MCL of each speech entry.
		/// </summary>
		private string GetAudiogramMCLParameter()
		{
			var orderHeader = OfficeSystemRoot.Instance.OrderSchemaBuilder.CreateOrderHeaderAudiogram(OfficeSystemRoot.Instance.CurrentClient.Audiogram);

			string leftUnc = string.Empty;
			string rightUnc = string.Empty;
			string bothUnc = string.Empty;

			if (orderHeader.Speech == null)
				return string.Empty;

			foreach (var s in orderHeader.Speech)
			{
				switch (s.Type)
				{
					case OrderHeaderAudiogramSpeechType.Left:
						leftUnc = CommonFittingDataFunctions.VerifyAudiogramPointValue((float)s.MCL) ? s.MCL.ToString(CultureInfo.InvariantCulture) : string.Empty;
						break;
					case OrderHeaderAudiogramSpeechType.Right:
						rightUnc = CommonFittingDataFunctions.VerifyAudiogramPointValue((float)s.MCL) ? s.MCL.ToString(CultureInfo.InvariantCulture) : string.Empty;
						break;
					case OrderHeaderAudiogramSpeechType.Both:
						bothUnc = CommonFittingDataFunctions.VerifyAudiogramPointValue((float)s.MCL) ? s.MCL.ToString(CultureInfo.InvariantCulture) : string.Empty;
						break;
				}
			}

			if (rightUnc == string.Empty && bothUnc == string.Empty && leftUnc == string.Empty)
				return string.Empty;

			// Same right, both, left slot order as the UCL value.
			string paramValue = rightUnc + "," + bothUnc + "," + leftUnc;

			return CreateQueryParameter(ParameterNames.MostComfortableLevel, paramValue);
		}

		private string GetSideSelectionParameter()
		{
			// Undefined and None produce no parameter; Left, Right and Both map to "L", "R" and
			// "B".
			if (_selectionController.Model.SupportedSide == Side.Undefined || _selectionController.Model.SupportedSide == Side.None)
				return string.Empty;

			return CreateQueryParameter(ParameterNames.SideSelection, ConvertSideToParamValueCode(_selectionController.Model.SupportedSide));
		}

		private string GetProductFamilyParameter(ProductSelectionSideBase productSelectionSide)
        {
			var config = productSelectionSide.SelectedInstrumentConfig;
			return CreateQueryParameter(ParameterNames.ProductFamily, config.ProductFamilyID.ToString(CultureInfo.InvariantCulture));
		}

		private string GetProductStyleParameter(ProductSelectionSideBase productSelectionSide)
		{
			var config = productSelectionSide.SelectedInstrumentConfig;
			return CreateQueryParameter(ParameterNames.ProductStyle, config.StyleID.ToString(CultureInfo.InvariantCulture));
		}
		
		private string GetCircuitFeaturePackageParameter(ProductSelectionSideBase productSelectionSide, Side side)
		{
			var config = productSelectionSide.SelectedInstrumentConfig;
			string paramName = (side == Side.Left) ?
				ParameterNames.CircuitFeaturePackageLeft :
				ParameterNames.CircuitFeaturePackageRight;

			return CreateQueryParameter(paramName, config.CircuitFeaturePackageID.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Sent only when the configuration has a matrix and some matrix in the side's list is both
		/// selected and not recommended; the value is output then gain from the configuration's
		/// matrix.
		/// </summary>
		private string GetMatrixParameter(ProductSelectionSideBase productSelectionSide, Side side)
		{
			if (productSelectionSide.SelectedInstrumentConfig.Matrix == null)
				return string.Empty;

			var selectedAndNotRecommendedMatrix = productSelectionSide.Matrices.Where(m => m.Selected && m.Recommended == false).FirstOrDefault();
			if (selectedAndNotRecommendedMatrix == null)
				return string.Empty;

			string[] value = new string[2] {
                productSelectionSide.SelectedInstrumentConfig.Matrix.Output.ToString(CultureInfo.InvariantCulture),
				productSelectionSide.SelectedInstrumentConfig.Matrix.Gain.ToString(CultureInfo.InvariantCulture)
			};
			string paramName = (side == Side.Left) ?
				ParameterNames.MatrixLeft :
				ParameterNames.MatrixRight;

			return CreateQueryParameter(paramName, value);
		}

		/// <summary>
		/// Each call reads the preferences through a new facade, and an empty bill-to number adds
		/// nothing.
		/// </summary>
		private string GetAccountIdParameter()
		{
			ShippingTabUserPreferencesFacade shippingTabPrefs = new ShippingTabUserPreferencesFacade();
			if (string.IsNullOrEmpty(shippingTabPrefs.BillToAccountNumber))
				return string.Empty;

			return CreateQueryParameter(ParameterNames.AccountId, shippingTabPrefs.BillToAccountNumber);
		}

		private string GetShipToAccountIdParameter()
		{
			ShippingTabUserPreferencesFacade shippingTabPrefs = new ShippingTabUserPreferencesFacade();
			if (string.IsNullOrEmpty(shippingTabPrefs.ShipToAccountNumber))
				return string.Empty;

			return CreateQueryParameter(ParameterNames.ShipToAccountId, shippingTabPrefs.ShipToAccountNumber);
		}

		private string GetLocaleParameter()
		{
			return CreateQueryParameter(ParameterNames.Locale, UrlEncode(TranslationManager.Locale));
		}

		/// <summary>
		/// Without a selection manager, the catalog id falls back to the user preference for the
		/// current target audience, so a catalog parameter is always added.
		/// </summary>
		private string GetCatalogIdParameter()
		{
			if (_selectionController == null || _selectionController.Model == null || _selectionController.Model.SelectionManager == null)
			{
				int catalogId = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience);
				return CreateQueryParameter(ParameterNames.CatalogId, catalogId.ToString(CultureInfo.InvariantCulture));
			}
			else
				return CreateQueryParameter(ParameterNames.CatalogId, _selectionController.Model.SelectionManager.CatalogID.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// HttpUtility.UrlEncode leaves apostrophes unescaped, so they are replaced with %27
		/// afterwards; null passes through as null.
		/// </summary>
		private static string UrlEncode(string s)
		{
			return s == null ? null : HttpUtility.UrlEncode(s).Replace("'", "%27");
		}

		/// <summary>
		/// The separator is skipped only when the URL ends in "?"; the default base URL already has
		/// a query, so each parameter is joined with "&amp;".
		/// </summary>
		private static string AddParameter(string url, string param)
		{
			if (string.IsNullOrEmpty(param))
				return url;

			if (!url.EndsWith("?"))
				url += "&";

			return url + param;
		}

		/// <summary>
		/// A null value yields an empty string, which AddParameter then ignores; the whole value is
		/// encoded, so any commas in it are percent-encoded.
		/// </summary>
		private static string CreateQueryParameter(string parameterName, string parameterValue)
		{
			if (parameterValue == null)
				return string.Empty;

			return parameterName + "=" + UrlEncode(parameterValue);
		}

		/// <summary>
		/// The commas between values stay literal while each value is encoded; a null element
		/// concatenates as empty, keeping its slot, e.g. only 1000 Hz at 40 dB in an air curve
		/// gives ",,,H,,,,,," with nine commas for ten slots.
		/// </summary>
		private static string CreateQueryParameter(string parameterName, string[] parameterValues)
		{
			if (parameterValues == null)
				return string.Empty;

			string paramString = parameterName + "=";
			for (int i = 0; i < parameterValues.Count(); i++)
			{
				paramString += UrlEncode(parameterValues[i]);
				if (i < (parameterValues.Count() - 1))
					paramString += ",";
			}

			return paramString;
		}
		/// <summary>
		/// Returns null for a missing or empty curve so the caller adds nothing; otherwise always
		/// returns ten slots, left null where the curve lacks that frequency or
		/// ConvertResponseToParamValueCode returns empty.
		/// </summary>
		private static string[] ParseAudiogramCurve(Zenrovio.Hia.Audiology.AudiogramCurve airLeft)
        {
			if (airLeft == null || airLeft.Count == 0)
				return null;

			// All fields are needed, so make an array of the 250 to 8k response, empty if not present.
			string[] parameterValue = new string[SupportedFrequencies.Count()];
			for (int index = 0; index < SupportedFrequencies.Count(); index++)
			{
				int frequency = SupportedFrequencies[index];
				if (airLeft.ContainsKey(frequency))
				{
					parameterValue[index] = ConvertResponseToParamValueCode(airLeft[frequency].Value, airLeft[frequency].AudiogramPointType);
				}
			}

			return parameterValue;
		}

		/// <summary>
		/// Any other side value maps to an empty code.
		/// </summary>
		private static string ConvertSideToParamValueCode(Side side)
		{
			switch (side)
			{
				case Side.Left:
					return "L";
				case Side.Right:
					return "R";
				case Side.Both:
					return "B";
			}
			return string.Empty;
		}

		/// <summary>
		/// Maps only exact 5 dB steps from -10 to 130: -10 gives "2", -5 "1", 0 "0", 5 "a", and
		/// each further 5 dB the next letter, up to 130 as "z"; any other value, such as 42.5,
		/// gives an empty string.
		/// </summary>
		private static string ConvertResponseToParamValueCode(double response, AudiogramPointType audiogramPointType)
		{
			string responseCode = string.Empty;

			if (response == -10)
				responseCode = "2";
			else if (response == -5)
				responseCode = "1";
			else if (response == 0)
				responseCode = "0";
			else if (response == 5)
				responseCode = "a";
			else if (response == 10)
				responseCode = "b";
			else if (response == 15)
				responseCode = "c";
			else if (response == 20)
				responseCode = "d";
			else if (response == 25)
				responseCode = "e";
			else if (response == 30)
				responseCode = "f";
			else if (response == 35)
				responseCode = "g";
			else if (response == 40)
				responseCode = "h";
			else if (response == 45)
				responseCode = "i";
			else if (response == 50)
				responseCode = "j";
			else if (response == 55)
				responseCode = "k";
			else if (response == 60)
				responseCode = "l";
			else if (response == 65)
				responseCode = "m";
			else if (response == 70)
				responseCode = "n";
			else if (response == 75)
				responseCode = "o";
			else if (response == 80)
				responseCode = "p";
			else if (response == 85)
				responseCode = "q";
			else if (response == 90)
				responseCode = "r";
			else if (response == 95)
				responseCode = "s";
			else if (response == 100)
				responseCode = "t";
			else if (response == 105)
				responseCode = "u";
			else if (response == 110)
				responseCode = "v";
			else if (response == 115)
				responseCode = "w";
			else if (response == 120)
				responseCode = "x";
			else if (response == 125)
				responseCode = "y";
			else if (response == 130)
				responseCode = "z";

			if (responseCode == string.Empty)
				return string.Empty;

			// Codes for points that are not sound-field thresholds are upper-cased, e.g. 40 dB
			// becomes "H" but stays "h" for sound field; digit codes are unchanged.
			if(audiogramPointType != AudiogramPointType.SoundFieldThresholds)
            {
				responseCode = responseCode.ToUpperInvariant();
            }
			return responseCode;
		}

        /// <summary>
        /// Query keys shared by all parameter builders; renaming any value changes what the order
        /// site receives.
        /// </summary>
        private struct ParameterNames
        {
			public static string AccountId = "ac";
			public static string AudiogramAirLeft = "al";
			public static string AudiogramAirRight = "ar";
			public static string AudiogramBoneLeft = "bl";
			public static string AudiogramBoneRight = "br";
			public static string Category = "cat";
			public static string CatalogId = "pc";
			public static string CircuitFeaturePackageLeft = "cfpl";
			public static string CircuitFeaturePackageRight = "cfpr";
			public static string DateOfBirth = "db";
			public static string FirstName = "fn";
			public static string LastName = "ln";
			public static string Locale = "loc";
			public static string MatrixLeft = "mxl";
			public static string MatrixRight = "mxr";
			public static string MostComfortableLevel = "mcl";
			public static string ProductFamily = "pf";
			public static string ProductStyle = "ps";
			public static string ShipToAccountId = "sac";
			public static string SideSelection = "sd";
			public static string UncomfortableLevel = "ucl";
		}

        /// <summary>
        /// Must be called once the view model is no longer used; otherwise the shared event sources
        /// keep it alive and keep raising property changes on it.
        /// </summary>
        public void Dispose()
        {
			WebHelper.ConnectedToInternetStateChanged -= WebHelper_ConnectedToInternetStateChanged;
			OfficeSystemRoot.Instance.PatientChanged -= Instance_PatientChanged;
			OfficeSystemRoot.Instance.PatientUpdated -= Instance_PatientChanged;
		}
	}
}
