/*
 * Base class that connects each facade to one shared preferences manager and tracks which
 * monitored preferences changed in the latest batch. The constructor subscribes to the manager's
 * start, per-preference and end events. The start event clears the changed set, each change is
 * recorded only if it is in UserPreferencesToMonitor, and the end event calls
 * OnMonitoredPreferencesChanged when anything was recorded. Subclasses fill the monitor collection
 * and override that hook.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public abstract class UserPreferencesFacade
    {
        #region Members

        UserPreferencesManager m_userPreferencesManager;
        UserPreferencesCollection m_userPreferencesToMonitorCol;
        UserPreferencesCollection m_userPreferencesChangedCol;

        #endregion Members
        #region Constructors

        public UserPreferencesFacade()
        {
            // Every facade instance uses the single manager held by the proxy, which creates it on
            // first use.
            this.m_userPreferencesManager = UserPreferencesManagerProxy.Manager;
            this.m_userPreferencesChangedCol = new UserPreferencesCollection();
            this.m_userPreferencesToMonitorCol = new UserPreferencesCollection();
            this.m_userPreferencesManager.StartUserPreferencesChanged += new UserPreferencesManager.StartUserPreferencesChangedEventHandler(Manager_StartUserPreferencesChanged);
            this.m_userPreferencesManager.UserPreferenceChanged += new UserPreferencesManager.UserPreferenceChangedEventHandler(Manager_UserPreferenceChanged);
            this.m_userPreferencesManager.EndUserPreferencesChanged += new UserPreferencesManager.EndUserPreferencesChangedEventHandler(Manager_EndUserPreferencesChanged);
        }
        #endregion Constructors

        #region Methods

        private void Manager_UserPreferenceChanged(UserPreference changedPreference)
        {
            // A shortcut for when nothing is monitored; the Contains check below would find
            // nothing in that case anyway.
            if (this.m_userPreferencesToMonitorCol.Count == 0)
                return;
            if (this.m_userPreferencesToMonitorCol.Contains(changedPreference))
                this.m_userPreferencesChangedCol.Add(changedPreference);
        }

        private void Manager_StartUserPreferencesChanged()
        {
            this.m_userPreferencesChangedCol.Clear();
        }

        private void Manager_EndUserPreferencesChanged()
        {
            if (this.m_userPreferencesChangedCol.Count > 0)
            {
                OnMonitoredPreferencesChanged();
            }
        }

        protected virtual void OnMonitoredPreferencesChanged()
        {
        }

        /// <summary>
        /// Answers for the most recent batch only. The set is kept after the end event and cleared
        /// at the next start, so it can be queried from OnMonitoredPreferencesChanged or later.
        /// </summary>
        public bool HasUserPreferenceChanged(UserPreference preference)
        {
            return this.m_userPreferencesChangedCol.Contains(preference);
        }


        #endregion Methods
        #region Properties

        protected UserPreferencesManager UserPrefManager
        {
            get { return this.m_userPreferencesManager; }
        }

        protected UserPreferencesCollection UserPreferencesToMonitor
        {
            get { return this.m_userPreferencesToMonitorCol; }
        }

        #endregion Properties
    }
}
