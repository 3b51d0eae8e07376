/*
 * Groups the preferences that affect fitting targets and raises FittingTargetsChanged whenever any
 * monitored one changes. Three sub-facades for target, DSLio and DSLv5 access are created lazily
 * on the first property read and then reused. The constructor registers the monitored preferences.
 * The base class calls OnMonitoredPreferencesChanged, which runs the base handling and then
 * FireFittingTargetsChanged.
 */
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	public class FittingTargetUserPreferencesFacade : UserPreferencesFacade
	{
		public delegate void FittingTargetsChangedEventHandler();

		/// <summary>
		/// These three fields stay null until their matching property is first read.
		/// </summary>
		private TargetAccessUserPreferencesFacade m_TargetPrefs;

		private DSLioAccessUserPreferencesFacade m_DSLioPrefs;

		private DSLv5AccessUserPreferencesFacade m_DSLv5Prefs;

		private WeakMulticastDelegate<FittingTargetsChangedEventHandler> _FittingTargetsChanged;

		/// <summary>
		/// The attribute string must match the backing field name, and add and remove pass that
		/// field by ref so the helper can swap the stored delegate.
		/// </summary>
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
				// The sub-facade is built on first access and the same instance is returned
				// afterwards. Constructing this facade therefore builds none of the three.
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
		/// The monitored set includes the formula preferences FittingFormulaWFA, FittingFormulaDSLIO5, FittingFormulaNALNL1,
		/// FittingFormulaNALR, FittingFormulaBERGER and DefaultFittingFormula, so a formula change also
		/// raises FittingTargetsChanged; FittingFormulaNALNL2 and FittingFormulaGreener are not in this set.
		/// </summary>
		public FittingTargetUserPreferencesFacade()
		{
			// Besides target levels and formula choices, the set covers conversions, DSLv5
			// options, birth date, transducer and experience-level settings. A change in any of
			// them raises the same parameterless event, so subscribers cannot tell which one
			// changed.
			UserPreferencesToMonitor.Add(UserPreference.TargetLevelSoft);
			UserPreferencesToMonitor.Add(UserPreference.TargetLevelMedium);
			UserPreferencesToMonitor.Add(UserPreference.TargetLevelLoud);
			UserPreferencesToMonitor.Add(UserPreference.FittingFormulaWFA);
			UserPreferencesToMonitor.Add(UserPreference.FittingFormulaDSLIO5);
			UserPreferencesToMonitor.Add(UserPreference.FittingFormulaNALNL1);
			UserPreferencesToMonitor.Add(UserPreference.FittingFormulaNALR);
			UserPreferencesToMonitor.Add(UserPreference.FittingFormulaBERGER);
			UserPreferencesToMonitor.Add(UserPreference.DefaultFittingFormula);
			UserPreferencesToMonitor.Add(UserPreference.MulticurveLevelOption);
			UserPreferencesToMonitor.Add(UserPreference.TargetInputStimulus);
			UserPreferencesToMonitor.Add(UserPreference.BinauralCorrection);
			UserPreferencesToMonitor.Add(UserPreference.AirboneGapCorrection);
			UserPreferencesToMonitor.Add(UserPreference.BestFitPerformedOnFittingFormulaChange);
			UserPreferencesToMonitor.Add(UserPreference.BirthDate);
			UserPreferencesToMonitor.Add(UserPreference.TransducerType);
			UserPreferencesToMonitor.Add(UserPreference.HLtoSPLConversion);
			UserPreferencesToMonitor.Add(UserPreference.RearEarTo2ccCouplerConversion);
			UserPreferencesToMonitor.Add(UserPreference.MaximumOutput);
			UserPreferencesToMonitor.Add(UserPreference.SpeechSpectrum);
			UserPreferencesToMonitor.Add(UserPreference.HearingAidCircuit);
			UserPreferencesToMonitor.Add(UserPreference.DSLv5Audiometry);
			UserPreferencesToMonitor.Add(UserPreference.DSLv5UsenHL);
			UserPreferencesToMonitor.Add(UserPreference.DSLv5nHLeHLConversion);
			UserPreferencesToMonitor.Add(UserPreference.ExperienceManagerDefaultLevel);
			UserPreferencesToMonitor.Add(UserPreference.ApplyDefaultExperienceLevelAtBestFit);
		}

		/// <summary>
		/// Invokes only when a handler has been stored in the field.
		/// </summary>
		private void FireFittingTargetsChanged()
		{
			if (_FittingTargetsChanged != null)
			{
				_FittingTargetsChanged.Invoke();
			}
		}

		/// <summary>
		/// Base processing runs before subscribers are notified.
		/// </summary>
		protected override void OnMonitoredPreferencesChanged()
		{
			base.OnMonitoredPreferencesChanged();
			FireFittingTargetsChanged();
		}
	}
}
