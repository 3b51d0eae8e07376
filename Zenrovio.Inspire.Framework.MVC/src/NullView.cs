/*
 * Stands in where an IView is expected but there is no real view: it has no model or controller,
 * matches no view type and only records that it was disposed.
 */
using System;
namespace Zenrovio.Inspire.Framework.MVC
{
  internal class NullView : IView, IDisposable
  {
    public object GetModel()
    {
      return null;
    }

    public Controller GetController()
    {
      return null;
    }

    public bool IsViewType(object type)
    {
      return false;
    }

    public bool IsDisposed
    {
      get { return _IsDisposed; }
    }

    private bool _IsDisposed = false;

    public string GetViewDescription()
    {
      return "Null View";
    }

    public void Dispose()
    {
      // Only the flag changes; there are no resources to release, and calling this more than once
      // has no further effect.
      _IsDisposed = true;
    }
  }

}
