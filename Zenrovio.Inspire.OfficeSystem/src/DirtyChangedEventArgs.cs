using System;

namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Summary description for DirtyChangedEventArgs.
	/// </summary>
	public class DirtyChangedEventArgs : EventArgs
	{
    /// <summary>
    /// Readonly, so handlers can read the new dirty state but not change it.
    /// </summary>
    public readonly bool IsDirty;
    public DirtyChangedEventArgs(bool isDirty)
    {
      IsDirty = isDirty;
    }
	}
}
