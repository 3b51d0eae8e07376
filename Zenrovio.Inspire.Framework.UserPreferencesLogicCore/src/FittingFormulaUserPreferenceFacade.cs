/*
 * Exposes the fitting formula preferences as read-only properties backed by UserPrefManager, and
 * raises FittingFormulaChanged when any preference in its monitored set changes. The constructor
 * fills UserPreferencesToMonitor. The base class reports changes through
 * OnMonitoredPreferencesChanged, and this class forwards that to the event's subscribers.
 */
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	public class FittingFormulaUserPreferenceFacade : CommonDelegateUserPreferencesFacade
	{
		public delegate void FittingFormulaChangedEventHandler();

		private WeakMulticastDelegate<FittingFormulaChangedEventHandler> _FittingFormulaChanged;

		/// <summary>
		/// The attribute names the backing field as a string, so the string must match
		/// _FittingFormulaChanged if the field is renamed. Add and remove pass the field by ref so
		/// the helper can replace the stored delegate.
		/// </summary>
		[WeakEvent("_FittingFormulaChanged")]
		public event FittingFormulaChangedEventHandler FittingFormulaChanged
		{
			add
			{
				WeakMulticastDelegate<FittingFormulaChangedEventHandler>.Add(ref _FittingFormulaChanged, value);
			}
			remove
			{
				WeakMulticastDelegate<FittingFormulaChangedEventHandler>.Remove(ref _FittingFormulaChanged, value);
			}
		}

		/// <summary>
		/// Each getter asks the preference manager on every call; nothing is cached here, so the
		/// values follow the manager's current state.
		/// </summary>
		public bool FittingFormulaWFA
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaWFA);
			}
		}

		public bool FittingFormulaDSLIO5
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaDSLIO5);
			}
		}

		public bool FittingFormulaNALNL1
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaNALNL1);
			}
		}

		public bool FittingFormulaGreener
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaGreener);
			}
		}

		public bool FittingFormulaNALR
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaNALR);
			}
		}

		public bool FittingFormulaBERGER
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaBERGER);
			}
		}

		/// <summary>
		/// Returned as the raw int the manager stores; no conversion to FittingFormula happens
		/// here.
		/// </summary>
		public int DefaultFittingFormula
		{
			get
			{
				return base.UserPrefManager.GetIntPreference(UserPreference.DefaultFittingFormula);
			}
		}

		/// <summary>
		/// FittingFormulaNALNL2 is monitored here but has no getter in this class; a change to it still
		/// raises FittingFormulaChanged.
		/// </summary>
		public FittingFormulaUserPreferenceFacade()
		{
			this.UserPreferencesToMonitor.Add(UserPreference.FittingFormulaWFA);
			this.UserPreferencesToMonitor.Add(UserPreference.FittingFormulaDSLIO5);
			this.UserPreferencesToMonitor.Add(UserPreference.FittingFormulaNALNL1);
			this.UserPreferencesToMonitor.Add(UserPreference.FittingFormulaNALNL2);
			this.UserPreferencesToMonitor.Add(UserPreference.FittingFormulaGreener);
			this.UserPreferencesToMonitor.Add(UserPreference.FittingFormulaNALR);
			this.UserPreferencesToMonitor.Add(UserPreference.FittingFormulaBERGER);
			this.UserPreferencesToMonitor.Add(UserPreference.DefaultFittingFormula);
		}

		/// <summary>
		/// Base handling runs first, then subscribers are notified; the null check skips the invoke
		/// when no handler has been stored.
		/// </summary>
		protected override void OnMonitoredPreferencesChanged()
		{
			base.OnMonitoredPreferencesChanged();
			if (_FittingFormulaChanged != null)
			{
				_FittingFormulaChanged.Invoke();
			}
		}
	}
}
