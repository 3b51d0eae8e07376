using System;
using System.Collections.Generic;
using System.Collections;
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
	/// Provides access to user preferences and stores all kinds of delegates.
	/// </summary>
	public abstract class CommonDelegateUserPreferencesFacade : UserPreferencesFacade
    {
        #region Member Data
		/// <summary>
		/// Maps each UserPreference to its MyDelegate. An entry exists only once something has
		/// subscribed to that preference.
		/// </summary>
		private Hashtable m_preferenceDelegates;
         #endregion

        /// <summary>
		/// Performs the work of createding a Hashtable, that will store preferences and delegates to handle the preference changed event that is registered.
		/// </summary>
		public CommonDelegateUserPreferencesFacade()
        {
			m_preferenceDelegates = new Hashtable();
        }



        /// <summary>
		/// Notifies listeners when any of the preferences we are monitoring have changed
		/// </summary>
		protected override void OnMonitoredPreferencesChanged()
        {
            // Base processing runs before the per-preference handlers fire.
            base.OnMonitoredPreferencesChanged ();

			foreach (UserPreference up in UserPreferencesToMonitor)
			{
				// A handler is raised only when its preference both changed and has a registered
				// delegate. Monitored preferences with no entry are passed over.
				if (HasUserPreferenceChanged (up))
				{
					if (m_preferenceDelegates.Contains(up))
					{
						MyDelegate del = (MyDelegate)m_preferenceDelegates[up];
						del.OnUserPreferenceChanged ();
					}
				}
			}
        }

		#region "MyDelegate" data being collected.

		public delegate void UserPreferenceChangedEventHandler();

		protected class MyDelegate
		{
			/// <summary>
			/// m_handler
			/// </summary>
			[WeakEvent("m_weakHandler")]
			public event UserPreferenceChangedEventHandler m_handler
			{
				add
				{
					// Handlers are held weakly, so a subscription alone does not keep a subscriber
					// alive.
					WeakMulticastDelegate<UserPreferenceChangedEventHandler>.Add(ref m_weakHandler, value);
				}
				remove
				{
					WeakMulticastDelegate<UserPreferenceChangedEventHandler>.Remove(ref m_weakHandler, value);
				}
			}

			private WeakMulticastDelegate<UserPreferenceChangedEventHandler> m_weakHandler;

			public void OnUserPreferenceChanged()
			{
				// Null until the first handler is added, so raising with no subscribers does
				// nothing.
				if (m_weakHandler != null)
				{
					m_weakHandler.Invoke();
				}
			}
		}
		#endregion

			
		protected MyDelegate getMyDelegate(UserPreference preference)
		{
			// The first request for a preference adds it to the monitored set and creates its
			// entry. Later calls reuse that entry, and removing handlers never deletes it.
			MyDelegate del = (MyDelegate)m_preferenceDelegates[preference];
			if (del == null)
			{
				UserPreferencesToMonitor.Add (preference);
				del = new MyDelegate();
				m_preferenceDelegates.Add(preference, del);
			}
			return del;
		}
    }
}
