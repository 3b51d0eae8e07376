using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	/// <summary>
	/// Exposes the fitting formula preferences and raises FittingFormulaChanged when any monitored
	/// one changes.
	/// </summary>
	public class FittingFormulaUserPreferenceFacade : CommonDelegateUserPreferencesFacade
	{
		public delegate void FittingFormulaChangedEventHandler();

		/// <summary>
		/// Handlers are held weakly, so a subscriber that is collected stops receiving notices
		/// without unsubscribing.
		/// </summary>
		private WeakMulticastDelegate<FittingFormulaChangedEventHandler> _FittingFormulaChanged;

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

		public bool FittingFormulaWFA
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference((UserPreference)16);
			}
		}

		public bool FittingFormulaDSLIO5
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference((UserPreference)89);
			}
		}

		public bool FittingFormulaNALNL1
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference((UserPreference)19);
			}
		}

		public bool FittingFormulaGreener
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference((UserPreference)102);
			}
		}

		public bool FittingFormulaNALR
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference((UserPreference)20);
			}
		}

		public bool FittingFormulaBERGER
		{
			get
			{
				return base.UserPrefManager.GetBoolPreference((UserPreference)22);
			}
		}

		public int DefaultFittingFormula
		{
			get
			{
				return base.UserPrefManager.GetIntPreference((UserPreference)24);
			}
		}

		/// <summary>
		/// Preference 171 is monitored here but has no getter in this class; a change to it still
		/// raises FittingFormulaChanged.
		/// </summary>
		public FittingFormulaUserPreferenceFacade()
		{
			this.UserPreferencesToMonitor.Add((UserPreference)16);
			this.UserPreferencesToMonitor.Add((UserPreference)89);
			this.UserPreferencesToMonitor.Add((UserPreference)19);
			this.UserPreferencesToMonitor.Add((UserPreference)171);
			this.UserPreferencesToMonitor.Add((UserPreference)102);
			this.UserPreferencesToMonitor.Add((UserPreference)20);
			this.UserPreferencesToMonitor.Add((UserPreference)22);
			this.UserPreferencesToMonitor.Add((UserPreference)24);
		}

		/// <summary>
		/// The base handler runs first, and this event is raised only when at least one handler is
		/// subscribed.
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
