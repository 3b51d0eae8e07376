/*
 * Presents general application preferences as typed properties over UserPrefManager, plus
 * dataset-backed option tables for view pickers. Getters read the stored value. Setters only stage
 * a pending value through the SetPending methods, and the constructor shows such a value being
 * applied with CommitPendingUpdates. A static flag makes the first construction after the type
 * loads turn ShowOrderIncentive off and commit at once. UpdateInspirePropertyStore copies a few of
 * these values, with the application version and theme name, into the application property store
 * and saves it.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	public class GeneralAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade, IDefaultViewHelper, ITargetAudienceLocaleProvider
	{
		/// <summary>
		/// Static, so all instances share it; once it is set, later constructions skip the order
		/// incentive check.
		/// </summary>
		private static bool _OrderIncentiveCriteriaRun = false;

		public bool DisplayThresholdsOnSplGraph
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.DisplayThresholdsOnSplGraph);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayThresholdsOnSplGraph, value);
			}
		}

		public bool DisplayShadingOnSplGraph
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.DisplayShadingOnSplGraph);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayShadingOnSplGraph, value);
			}
		}

		public bool DefaultEAToAdvancedView
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public int DefaultGraphicalView
		{
			get
			{
				return base.UserPrefManager.GetIntPreference(UserPreference.DefaultGraphicalView);
			}
			set
			{
				base.UserPrefManager.SetPendingIntPreference(UserPreference.DefaultGraphicalView, value);
			}
		}

		/// <summary>
		/// Stored as an int and cast both ways with no range check, so an int with no matching
		/// GraphicalViewType member still passes through.
		/// </summary>
		public GraphicalViewType DefaultGraphicalViewAsEnum
		{
			get
			{
				return (GraphicalViewType)DefaultGraphicalView;
			}
			set
			{
				DefaultGraphicalView = (int)value;
			}
		}

		/// <summary>
		/// GetFilteredGraphicalViewOptions rebuilds this on every read; it is not cached.
		/// </summary>
		public DataTable DefaultGraphicalViewOptions
		{
			get
			{
				return GetFilteredGraphicalViewOptions();
			}
		}

		private DataTable GetFilteredGraphicalViewOptions()
		{
			// The table comes from the dataset attached to the DefaultGraphicalView preference,
			// and rows are removed from that same table object.
			DataTable table = base.UserPrefManager.GetDatasetPreference(UserPreference.DefaultGraphicalView).Tables["GraphicalView"];
			// The audience check reads UITranslator.Context.targetAudience, not the TargetAudience
			// preference. For this one audience, the rows with Value 2 and 3 are dropped from the
			// options.
			if (UITranslator.Context.targetAudience == "Medtronic")
			{
				// The filter text is built with invariant formatting, giving "Value = 2".
				// FirstOrDefault means only the first matching row is removed, and a missing row
				// is skipped without error.
				DataRow realEarResponseRow = table.Select(FormattableString.Invariant(FormattableStringFactory.Create("Value = {0}", 2))).FirstOrDefault();
				if (realEarResponseRow != null)
				{
					table.Rows.Remove(realEarResponseRow);
				}
				DataRow simulatedInsertionGainRow = table.Select(FormattableString.Invariant(FormattableStringFactory.Create("Value = {0}", 3))).FirstOrDefault();
				if (simulatedInsertionGainRow != null)
				{
					table.Rows.Remove(simulatedInsertionGainRow);
				}
			}
			return table;
		}

		public DataTable InspireModeOptions
		{
			get
			{
				// Unlike DefaultGraphicalViewOptions, this table comes back unfiltered, straight
				// from the InspireMode preference's dataset.
				return base.UserPrefManager.GetDatasetPreference(UserPreference.InspireMode).Tables["InspireModeType"];
			}
		}

		public int InspireMode
		{
			get
			{
				return base.UserPrefManager.GetIntPreference(UserPreference.InspireMode);
			}
			set
			{
				base.UserPrefManager.SetPendingIntPreference(UserPreference.InspireMode, value);
			}
		}

		/// <summary>
		/// Several properties map to preference keys with other names, for example
		/// InSituAudiometryTonePulsed to InSituAudiometryTone, DisplayLRRL to
		/// SupportLeftRaiseRightLowerUserControl and MuteDevicesAutomatically to
		/// MuteDeviceAutomatically. Use the key when tracing storage.
		/// </summary>
		public bool InSituAudiometryTonePulsed
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.InSituAudiometryTone);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.InSituAudiometryTone, value);
			}
		}

		/// <summary>
		/// String preferences pass through unchanged; no validation or trimming happens here.
		/// </summary>
		public string Region
		{
			get
			{
				return base.UserPrefManager.GetStringPreference(UserPreference.Region);
			}
			set
			{
				base.UserPrefManager.SetPendingStringPreference(UserPreference.Region, value);
			}
		}

		public string Country
		{
			get
			{
				return base.UserPrefManager.GetStringPreference(UserPreference.Country);
			}
			set
			{
				base.UserPrefManager.SetPendingStringPreference(UserPreference.Country, value);
			}
		}

		public string TargetAudience
		{
			get
			{
				return base.UserPrefManager.GetStringPreference(UserPreference.TargetAudience);
			}
			set
			{
				base.UserPrefManager.SetPendingStringPreference(UserPreference.TargetAudience, value);
			}
		}

		/// <summary>
		/// True for either "VA" or "SyleDor VA"; the comparison is exact and case-sensitive.
		/// </summary>
		public bool IsTargetAudienceVA
		{
			get
			{
				// Reads the preference up to twice, once per comparison.
				if (!(TargetAudience == "VA"))
				{
					return TargetAudience == "SyleDor VA";
				}
				return true;
			}
		}

		public string Locale
		{
			get
			{
				return base.UserPrefManager.GetStringPreference(UserPreference.Locale);
			}
			set
			{
				base.UserPrefManager.SetPendingStringPreference(UserPreference.Locale, value);
			}
		}

		public string VoiceLanguage
		{
			get
			{
				return base.UserPrefManager.GetStringPreference(UserPreference.VoiceLanguageGeneral);
			}
			set
			{
				base.UserPrefManager.SetPendingStringPreference(UserPreference.VoiceLanguageGeneral, value);
			}
		}

		public bool EnableRemoteCloudProgramming
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.RemoteCloudProgramming);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.RemoteCloudProgramming, value);
			}
		}

		/// <summary>
		/// Holds the numeric id matched against the "value" column of
		/// DefaultFittingScreenViewOptions when DefaultFittingScreenViewName is built.
		/// </summary>
		public int DefaultFittingScreenView
		{
			get
			{
				return base.UserPrefManager.GetIntPreference(UserPreference.DefaultFittingScreenView);
			}
			set
			{
				base.UserPrefManager.SetPendingIntPreference(UserPreference.DefaultFittingScreenView, value);
			}
		}

		public bool DisplayLRRL
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.SupportLeftRaiseRightLowerUserControl);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.SupportLeftRaiseRightLowerUserControl, value);
			}
		}

		public bool DisplayDownUp
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.SupportDownUpUserControl);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.SupportDownUpUserControl, value);
			}
		}

		public bool DisplaySprinklerIncrease
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.SupportSprinklerIncreaseUserControl);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.SupportSprinklerIncreaseUserControl, value);
			}
		}

		public bool ShowUserControlsPopup
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.ShowUserControlsPopup);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.ShowUserControlsPopup, value);
			}
		}

		public bool ShowTinnitusWizardPopup
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.ShowTinnitusWizardPopup);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.ShowTinnitusWizardPopup, value);
			}
		}

		public string DefaultFittingScreenViewName
		{
			get
			{
				return GetTranslatedScreenNameFromScreenId();
			}
		}

		private string GetTranslatedScreenNameFromScreenId()
		{
			// Finds the first options row whose "value" column, converted with the invariant
			// culture, equals DefaultFittingScreenView. The where clause reads that property again
			// for each row it tests.
			DataRow screenRow = (from row in DefaultFittingScreenViewOptions.AsEnumerable()
			where Convert.ToInt32(row["value"], CultureInfo.InvariantCulture) == DefaultFittingScreenView
			select row).FirstOrDefault();
			// The row's "name" text is itself used as the translation key. Example: if
			// DefaultFittingScreenView is 3 and a row has value 3 and a non-empty name, that name
			// is translated. If no row has value 3, or its name is empty, the fixed fallback key
			// below is used.
			if (screenRow != null && !string.IsNullOrEmpty(screenRow["name"].ToString()))
			{
				return UITranslator.GetString(screenRow["name"].ToString());
			}
			return UITranslator.GetString((InspireStringKeys)1640259);
		}

		public DataTable DefaultFittingScreenViewOptions
		{
			get
			{
				// Returned unfiltered and fetched again on each read, including each call to
				// GetTranslatedScreenNameFromScreenId.
				return base.UserPrefManager.GetDatasetPreference(UserPreference.DefaultFittingScreenView).Tables["FittingScreenView"];
			}
		}

		public bool EnableSessionDescriptionPrompt
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool DisplayMaxOutputCurve
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.DisplayMaxOutputCurve);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayMaxOutputCurve, value);
			}
		}

		public bool LaunchMediaPlayerAutomatically
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.LaunchMediaPlayerAutomatically);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.LaunchMediaPlayerAutomatically, value);
			}
		}

		public bool ShowMatricesInSelectProducts
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.ShowMatricesInSelectProducts);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.ShowMatricesInSelectProducts, value);
			}
		}

		public bool AutomaticFirstFit
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.AutomaticFirstFit);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.AutomaticFirstFit, value);
			}
		}

		public bool ShowModelingGrid
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool ShowOrderIncentive
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.ShowOrderIncentive);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.ShowOrderIncentive, value);
			}
		}

		public bool MuteDevicesAutomatically
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.MuteDeviceAutomatically);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.MuteDeviceAutomatically, value);
			}
		}

		public bool ShowPatientNamesInToast
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.ShowPatientNamesInToast);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.ShowPatientNamesInToast, value);
			}
		}

		public string HearingAidLockCode
		{
			get
			{
				return base.UserPrefManager.GetStringPreference(UserPreference.HearingAidLockCode);
			}
			set
			{
				base.UserPrefManager.SetPendingStringPreference(UserPreference.HearingAidLockCode, value);
			}
		}

		public bool EnableOneWayMemoryLinking
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.OneWayMemoryLinking);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.OneWayMemoryLinking, value);
			}
		}

		/// <summary>
		/// The getter reports false whenever the current office system root lacks fast data
		/// support, whatever is stored. The setter stages the value regardless, so a value that was
		/// set may not show on read.
		/// </summary>
		public bool SaveFastData
		{
			get
			{
				if (OfficeSystemManager.CurrentRoot.SupportsFastData)
				{
					return base.UserPrefManager.GetBoolPreference(UserPreference.SaveFastData);
				}
				return false;
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.SaveFastData, value);
			}
		}

		public bool ApplyAutoGainAdjust
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.ApplyAutoGainAdjust);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.ApplyAutoGainAdjust, value);
			}
		}

		public bool EnableHardwareAcceleration
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.EnableHardwareAcceleration);
			}
			set
			{
				base.UserPrefManager.SetPendingBoolPreference(UserPreference.EnableHardwareAcceleration, value);
			}
		}

		public GeneralAccessUserPreferencesFacade()
		{
			// Only the first construction does this: if ShowOrderIncentive is on, it is staged off
			// and pending updates are committed at once through
			// UserPreferencesManagerProxy.Manager.
			if (!_OrderIncentiveCriteriaRun)
			{
				_OrderIncentiveCriteriaRun = true;
				if (ShowOrderIncentive)
				{
					ShowOrderIncentive = false;
					UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);
				}
			}
		}

		/// <summary>
		/// Writes five entries into the shared InspirePropertiesInstance store, each as a name, a
		/// .NET type name and a string value.
		/// </summary>
		public void UpdateInspirePropertyStore()
		{
			ApplicationPropertyStore inspirePropertiesInstance = ApplicationPropertyStore.InspirePropertiesInstance;
			// The version string comes from a VersionNumberProvider built from PFSVersionManager's
			// manufacturer and version display text.
			string inspireAssemblyVersion = new VersionNumberProvider(PFSVersionManager.Instance.Manufacturer, PFSVersionManager.Instance.VersionDisplayText).InspireAssemblyVersion;
			inspirePropertiesInstance.AddOrUpdateProperty(new ApplicationProperty("InspireVersion", "System.String", inspireAssemblyVersion));
			// TargetAudience, Locale and EnableRemoteCloudProgramming are read through the getters
			// above at the time of the call.
			inspirePropertiesInstance.AddOrUpdateProperty(new ApplicationProperty("TargetAudience", "System.String", TargetAudience));
			inspirePropertiesInstance.AddOrUpdateProperty(new ApplicationProperty("Locale", "System.String", Locale));
			// The bool is written with the invariant culture, giving "True" or "False" to go with
			// the System.Boolean type name.
			inspirePropertiesInstance.AddOrUpdateProperty(new ApplicationProperty("RemoteCloudProgramming", "System.Boolean", EnableRemoteCloudProgramming.ToString(CultureInfo.InvariantCulture)));
			inspirePropertiesInstance.AddOrUpdateProperty(new ApplicationProperty("Skin", "System.String", ThemeDataManager.Instance.ThemeBaseName));
			// Save runs once after all five updates; if an earlier line throws, this call saves
			// nothing.
			inspirePropertiesInstance.Save();
		}
	}
}
