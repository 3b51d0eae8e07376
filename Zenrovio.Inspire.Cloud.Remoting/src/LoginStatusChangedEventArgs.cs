/*
 * Carries the new login state to LoginStatusChanged handlers; it is serializable so it crosses
 * remoting by value.
 */
using System;

namespace Zenrovio.Inspire.Cloud.Remoting
{
    [Serializable]
    public class LoginStatusChangedEventArgs : EventArgs
    {
        public LoginStatusChangedEventArgs(
            bool isNowloggedIn)
        {
            this.IsNowLoggedIn = isNowloggedIn; 
        }

        public bool IsNowLoggedIn { get; }
    }
}
