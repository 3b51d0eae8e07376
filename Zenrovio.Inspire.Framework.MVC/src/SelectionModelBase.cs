/*
 * Gives selection models their shared two-sided structure. The constructor asks the subclass for a
 * selection manager first and then for a left and a right model side, so CreateSelectionModelSide
 * can use SelectionManager. Loading a selection fills the manager, assigns the selection and its
 * sibling to the two sides, and reports which sides are valid. The base also tracks the current
 * side, derives the supported side from which sides hold selections, and raises SideChanged and
 * PropertyChanged notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.MVC
{
  public abstract class SelectionModelBase<ManagerT, ModelSideT, OfficeSystemT> : ISelectionModel<OfficeSystemT>,
                                                                                  INotifyPropertyChanged, IDisposable
    where ModelSideT : SelectionModelSideBase
    where OfficeSystemT : IOfficeSystemSidedSelection
  {

    private readonly ManagerT _SelectionManager;
    private ModelSideT _LeftSide;
    private ModelSideT _RightSide;

    /// <summary>
    /// Subscribers are held through a weak multicast delegate rather than directly.
    /// </summary>
    [Zenrovio.Framework.WeakEventAttribute("_SideChanged")]
    public event EventHandler SideChanged
    {
      add { WeakMulticastDelegate<EventHandler>.Add(ref _SideChanged, value); }

      remove { WeakMulticastDelegate<EventHandler>.Remove(ref _SideChanged, value); }
    }

    private WeakMulticastDelegate<EventHandler> _SideChanged;

    protected abstract ManagerT CreateSelectionManager();

    public abstract void SynchronizeWithSelectionManager();

    protected abstract void PopulateSelectionManager(OfficeSystemT selection);

    public abstract ISelectionSide GetSelectionManagerSide(Side side);

    protected abstract ModelSideT CreateSelectionModelSide(Side side);

    /// <summary>
    /// The order matters: the manager must exist before the sides are built. Subclass fields with
    /// initializers are already set by this point, but subclass constructor bodies have not run.
    /// </summary>
    public SelectionModelBase()
    {
      _SelectionManager = CreateSelectionManager();
      _LeftSide = CreateSelectionModelSide(Side.Left);
      _RightSide = CreateSelectionModelSide(Side.Right);
    }

    /// <summary>
    /// The sides are cleared and the current side reset to None, so members that use the sides must
    /// not be called after disposal.
    /// </summary>
    public virtual void Dispose()
    {
      _LeftSide.Dispose();
      _RightSide.Dispose();
      _LeftSide = null;
      _RightSide = null;
      _CurrentSide = Side.None;
    }

    public ManagerT SelectionManager
    {
      get { return _SelectionManager; }
    }

    public virtual void DisassociateFromSelectionManager()
    {
      _RightSide.Selection = null;
      _LeftSide.Selection = null;
    }

    /// <summary>
    /// True when any present selection has a parent, whichever side is asked about.
    /// </summary>
    public virtual bool PromptToChangeSelectionRequired(Side side)
    {
      foreach (IOfficeSystemSelection selection in GetOfficeSystemSelections())
      {
        if (selection.Parent != null)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Only Right and Left are valid here; Both, None or any other value throw ArgumentException.
    /// </summary>
    protected ModelSideT GetSide(Side side)
    {
      switch (side)
      {
        case Side.Right:
          return _RightSide;
        case Side.Left:
          return _LeftSide;
        default:
          throw new ArgumentException("Invalid Side");
      }
    }

    public Side CurrentSide
    {
      get { return _CurrentSide; }

      set
      {
        // Setting the same value raises nothing. A change raises SideChanged first, then
        // PropertyChanged.
        if (value == _CurrentSide)
          return;

        _CurrentSide = value;
        OnSideChanged(EventArgs.Empty);
        NotifyPropertyChanged("CurrentSide");
      }
    }

    /// <summary>
    /// Starts as Both until a selection is loaded or the value is set.
    /// </summary>
    private Side _CurrentSide = Side.Both;

    private void OnSideChanged(EventArgs args)
    {
      if (_SideChanged != null)
        _SideChanged.Invoke.Invoke(this, args);
    }

    /// <summary>
    /// Built from the sides that hold a selection: Right is added before Left, and the helper
    /// combines them. With no selections, the result is whatever an empty SideHelper reports.
    /// </summary>
    public Side SupportedSide
    {
      get
      {
        SideHelper sideSupport = new SideHelper();
        foreach (Side side in new [] {Side.Right, Side.Left})
        {
          if (GetSide(side).HasSelection)
            sideSupport.Add(side);
        }
        return sideSupport.Side;
      }
    }

    /// <summary>
    /// True when any present selection has no parent.
    /// </summary>
    public bool OrphanSelectionsExist
    {
      get
      {
        foreach (IOfficeSystemSelection selection in GetOfficeSystemSelections())
        {
          if (((OfficeSystemT)selection).Parent == null)
            return true;
        }
        return false;
      }
    }

    public virtual void SetCurrentSelection(OfficeSystemT selection, out bool leftValid, out bool rightValid)
    {
      PopulateSelectionManager(selection);
      Side receivedSide = SideUtil.GetAudiologySide(selection.Side);
      Side aSide = SideUtil.GetOppositeSide(receivedSide);
      // If the loaded selection has no sibling, any selection left on the opposite side of the
      // manager is cleared, so it cannot linger next to a one-sided selection.
      IOfficeSystemSidedSelection sibling = OfficeSystemUtil.GetSibling(selection);
      if (sibling == null)
      {
        if (GetSelectionManagerSide(aSide).HasSelection)
        {
          GetSelectionManagerSide(aSide).ClearSelection();
        }
      }


      // The opposite side gets the sibling, which may be null. Validity is read only after both
      // sides are assigned.
      GetSide(receivedSide).Selection = selection;
      GetSide(aSide).Selection = sibling;
      leftValid = !_LeftSide.IsInvalidSelection;
      rightValid = !_RightSide.IsInvalidSelection;
    }

    /// <summary>
    /// Yields lazily, left before right, and skips sides with no selection.
    /// </summary>
    public IEnumerable<IOfficeSystemSelection> GetOfficeSystemSelections()
    {
      foreach (ModelSideT side in new[] { _LeftSide, _RightSide })
      {
        if (side.Selection != null)
          yield return side.Selection;
      }
    }

    public bool IsDirty
    {
      get { return _RightSide.IsDirty || _LeftSide.IsDirty; }
    }

    public bool IsRicAP(Side side)
    {
      return GetSide(side).IsRicAP;
    }

    public bool IsRicAP()
    {
      // True when either single side is RIC AP.
      return Zenrovio.Hia.Audiology.EnumExtensions.GetSingleSideIterator(Side.Both).Any(side => GetSide(side).IsRicAP);
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged(string info)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }

    #endregion
  } // class

}
