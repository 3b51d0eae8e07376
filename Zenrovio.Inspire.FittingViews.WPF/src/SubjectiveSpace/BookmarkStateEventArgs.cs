/*
 * Carries a BookmarkState value as event data; it is set once in the constructor and is read-only
 * afterwards.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
  public class BookmarkStateEventArgs : EventArgs
  {
    public BookmarkStateEventArgs( BookmarkState bookmarkState)
    {
      this.BookmarkState = bookmarkState;
    }

    public BookmarkState BookmarkState { get; private set; }

  }
}
