/*
 * Carries two closing-related flags. Both start from the constructor arguments and stay writable,
 * so a handler can change IsSafeToClose or IsUserInformed and the code that raised the event can
 * then read what the handlers left.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Summary description for OfficeSystemClosingEventArgs.
	/// </summary>
	public class OfficeSystemClosingEventArgs : EventArgs
	{
    private bool _isSafeToClose;
    private bool _isUserInformed;

    public OfficeSystemClosingEventArgs(bool isSafeToClose, bool isUserInformed)
    {
      _isSafeToClose = isSafeToClose;
      _isUserInformed = isUserInformed;
    }

    public bool IsSafeToClose
    {
      get { return _isSafeToClose; }
      set { _isSafeToClose = value; }
    }

    public bool IsUserInformed
    {
      get { return _isUserInformed; }
      set { _isUserInformed = value; }
    }
	}
}
