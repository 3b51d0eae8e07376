using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	/// <summary>
	/// Groups the target, DSL i/o and DSL v5 preference facades and raises FittingTargetsChanged
	/// when any monitored preference changes.
	/// </summary>
	public class FittingTargetUserPreferencesFacade : UserPreferencesFacade
	{
		public delegate void FittingTargetsChangedEventHandler();

		/// <summary>
		/// These sub-facades are created lazily on first property access and then reused for the
		/// life of this object.
		/// </summary>
		private TargetAccessUserPreferencesFacade m_TargetPrefs;

		private DSLioAccessUserPreferencesFacade m_DSLioPrefs;

		private DSLv5AccessUserPreferencesFacade m_DSLv5Prefs;

		/// <summary>
		/// Subscribers are held weakly, so a collected subscriber drops out on its own.
		/// </summary>
		private WeakMulticastDelegate<FittingTargetsChangedEventHandler> _FittingTargetsChanged;

		[WeakEvent("_FittingTargetsChanged")]
		public event FittingTargetsChangedEventHandler FittingTargetsChanged
		{
			add
			{
				WeakMulticastDelegate<FittingTargetsChangedEventHandler>.Add(ref _FittingTargetsChanged, value);
			}
			remove
			{
				WeakMulticastDelegate<FittingTargetsChangedEventHandler>.Remove(ref _FittingTargetsChanged, value);
			}
		}

		public TargetAccessUserPreferencesFacade TargetPrefs
		{
			get
			{
				if (m_TargetPrefs == null)
				{
					m_TargetPrefs = new TargetAccessUserPreferencesFacade();
				}
				return m_TargetPrefs;
			}
		}

		public DSLv5AccessUserPreferencesFacade DSLv5Prefs
		{
			get
			{
				if (m_DSLv5Prefs == null)
				{
					m_DSLv5Prefs = new DSLv5AccessUserPreferencesFacade();
				}
				return m_DSLv5Prefs;
			}
		}

		public DSLioAccessUserPreferencesFacade DSLioPrefs
		{
			get
			{
				if (m_DSLioPrefs == null)
				{
					m_DSLioPrefs = new DSLioAccessUserPreferencesFacade();
				}
				return m_DSLioPrefs;
			}
		}

		/// <summary>
		/// The monitored set includes the formula preferences 16, 89, 19, 20, 22 and 24, so a
		/// formula change also raises FittingTargetsChanged; 171 and 102 are not in this set.
		/// </summary>
		public FittingTargetUserPreferencesFacade()
		{
			UserPreferencesToMonitor.Add((UserPreference)13);
			UserPreferencesToMonitor.Add((UserPreference)14);
			UserPreferencesToMonitor.Add((UserPreference)15);
			UserPreferencesToMonitor.Add((UserPreference)16);
			UserPreferencesToMonitor.Add((UserPreference)89);
			UserPreferencesToMonitor.Add((UserPreference)19);
			UserPreferencesToMonitor.Add((UserPreference)20);
			UserPreferencesToMonitor.Add((UserPreference)22);
			UserPreferencesToMonitor.Add((UserPreference)24);
			UserPreferencesToMonitor.Add((UserPreference)25);
			UserPreferencesToMonitor.Add((UserPreference)26);
			UserPreferencesToMonitor.Add((UserPreference)27);
			UserPreferencesToMonitor.Add((UserPreference)28);
			UserPreferencesToMonitor.Add((UserPreference)29);
			UserPreferencesToMonitor.Add((UserPreference)47);
			UserPreferencesToMonitor.Add((UserPreference)48);
			UserPreferencesToMonitor.Add((UserPreference)49);
			UserPreferencesToMonitor.Add((UserPreference)50);
			UserPreferencesToMonitor.Add((UserPreference)51);
			UserPreferencesToMonitor.Add((UserPreference)52);
			UserPreferencesToMonitor.Add((UserPreference)53);
			UserPreferencesToMonitor.Add((UserPreference)98);
			UserPreferencesToMonitor.Add((UserPreference)99);
			UserPreferencesToMonitor.Add((UserPreference)100);
			UserPreferencesToMonitor.Add((UserPreference)128);
			UserPreferencesToMonitor.Add((UserPreference)189);
		}

		private void FireFittingTargetsChanged()
		{
			if (_FittingTargetsChanged != null)
			{
				_FittingTargetsChanged.Invoke();
			}
		}

		/// <summary>
		/// The base class's handling runs before this class raises its own event.
		/// </summary>
		protected override void OnMonitoredPreferencesChanged()
		{
			base.OnMonitoredPreferencesChanged();
			FireFittingTargetsChanged();
		}
	}
}
