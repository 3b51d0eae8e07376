/*
 * Holds the state of one navigation bar entry and handles its selection, visited marking,
 * expansion, hiding and drag-and-drop reordering. Selection runs NavigateToFunc through
 * SetSelected. A parent with children hands selection to its selected child, or navigates itself
 * if none is selected. A leaf that navigates successfully becomes selected, calls the onSelected
 * callback given to the constructor, and is marked visited. Drag-and-drop asks
 * SectionViewModel.Mediator to move items: once as a preview after a 0.3 second hover, and again
 * on drop.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.DragAndDrop;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Framework.Logging;
using System.Windows.Threading;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{

  public class NavBarItem : ViewModelBase, IDragSource, IDropTarget
  {
    private Action<NavBarItem> _onSelected;
    private bool isHidden;
    private bool _isHover, _isDrag, _adding, _removing, _hideContent, _showAcceptAnimation, _showAsVisited, _isExpanded, _isSelected;
    private string _name;
    private double _height = 27;
    /// <summary>
    /// Static, so it is shared by every instance. While it is true, GetDragEffects returns None for
    /// every item, so no new drag can start until the delayed reset scheduled in Drop runs.
    /// </summary>
    private static bool _dropInProgress;
    /// <summary>
    /// Holds the pending preview move started by OnDragEnter. Drop and OnDragLeave stop it so that
    /// the preview does not fire after the pointer leaves or after the drop.
    /// </summary>
    private DispatcherTimer _dragTimer;

    public NavBarItem(string name, NavBarItemType type, Action<NavBarItem> onSelected, NavBarSectionViewModel sectionViewModel)
    {
      Name = name;
      Type = type;
      _onSelected = onSelected;
      SectionViewModel = sectionViewModel;
    }

    public NavBarItemType Type { get; private set; }
    internal object ViewType { get; set; }
    public ObservableCollection<NavBarItem> ChildItems { get; set; }
    public NavBarSectionViewModel SectionViewModel { get; set; }
    public Func<bool> NavigateToFunc { get; set; }
    public string ToolTip { get; set; }
    public Action OnExpanded { get; set; }
    public bool LatestActionWasCancelled { get; private set; }
    public bool TrackVisited { get; set; }

    #region Animations
    public bool IsHover
    {
      get { return _isHover; }
      set { _isHover = value; RaisePropertyChanged(() => IsHover); }
    }

    public bool IsDrag
    {
      get { return _isDrag; }
      set { _isDrag = value; RaisePropertyChanged(() => IsDrag); }
    }

    public bool Adding
    {
      get { return _adding; }
      set { if (_adding != value) { _adding = value; RaisePropertyChanged(() => Adding); } }
    }

    public bool Removing
    {
      get { return _removing; }
      set { if (_removing != value) { _removing = value; RaisePropertyChanged(() => Removing); } }
    }

    public bool HideContent
    {
      get { return _hideContent; }
      set { if (_hideContent != value) { _hideContent = value; RaisePropertyChanged(() => HideContent); } }
    }

    public bool ShowAcceptAnimation
    {
      get { return _showAcceptAnimation; }
      set { if (_showAcceptAnimation != value) { _showAcceptAnimation = value; RaisePropertyChanged(() => ShowAcceptAnimation); } }
    }

    #endregion Animations

    public bool IsSpacer { get; set; }
    public bool ShowAsVisited
    {
      // Reads true only when the stored flag and TrackVisited are both set. An item with
      // TrackVisited off never shows as visited, even though the flag is still stored.
      get { return _showAsVisited && TrackVisited; }
      internal set
      {
        _showAsVisited = value;
        if (_showAsVisited)
        {
          // Searches only the top-level Items of the section for an item whose ChildItems contains
          // this one. Setting that parent recurses once, and the recursion stops because a
          // top-level item is not found in any child list.
          var parent = SectionViewModel.Items.FirstOrDefault(i => i.ChildItems != null && i.ChildItems.Any(c => c == this));

          if (parent != null)
            parent.ShowAsVisited = true;
        }

        // Raises the change for every top-level item and each of its children, not just this item.
        // This also happens when the flag is set to false.
        foreach (var item in SectionViewModel.Items)
        {
          item.RefreshVisited();

          if (item.ChildItems != null)
            foreach (var child in item.ChildItems)
              child.RefreshVisited();
        }
      }
    }

    public bool IsExpanded
    {
      get { return _isExpanded; }
      // Raises the change and calls OnExpanded on every set, even when the value does not change.
      set { _isExpanded = value; RaisePropertyChanged(() => IsExpanded); if (OnExpanded != null) OnExpanded(); }
    }

    public bool IsSelected
    {
      get { return _isSelected; }
      set { SetSelected(value); }
    }

    public double Height
    {
      get { return _height; }
      set { _height = value; RaisePropertyChanged(() => Height); }
    }

    public string Name
    {
      get { return _name; }
      set { if (SetProperty(ref _name, value, () => Name)) RaisePropertyChanged(() => Id); }
    }

    public string Id
    {
      // Joins Name with the enum's ToString text, so an item named "Home" with a member named X
      // gets the Id "HomeX".
      get { return Name + Type; }
    }

    public string AutomationId
    {
      get
      {
        var start = "NavBarItem_" + SectionViewModel.AutomationId + "_";
        // Because the Type property shadows the type name, Type.GetType() returns the enum's
        // System.Type. GetMember then looks up the field named after the value. If that field
        // carries a DescriptionAttribute, its text is used; otherwise the enum name is used.
        var memInfo = Type.GetType().GetMember(Type.ToString());
        if (memInfo != null && memInfo.Any())
        {
          var desc = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
          if (desc != null && desc.Any())
            return start + ((DescriptionAttribute)desc[0]).Description;
        }
        return start + Type;

      }

      
    }

    public bool IsHidden
    {
      get { return isHidden; }
      set
      {
        // When CanBeHidden is false, a request to hide is turned into false. Turning CanBeHidden
        // off later does not unhide an item that is already hidden.
        if (!canBeHidden && value == true)
        {
          value = false;
        }
        // IsHiddenChanged fires only when SetProperty reports an actual change.
        if (SetProperty(ref isHidden, value, () => IsHidden))
        {
          OnIsHiddenChanged();
        }
      }
    }

    private void OnIsHiddenChanged()
    {
      // Copies the event to a local first, so a handler removed between the null check and the
      // call cannot cause a null invoke.
      var ihc = IsHiddenChanged;
      if (ihc != null)
      {
        ihc(this, IsHidden);
      }
    }

    bool canBeHidden = true;
    public bool CanBeHidden
    {
      get { return canBeHidden; }
      set
      {
        SetProperty(ref canBeHidden, value, () => CanBeHidden); 
      }
    }

    public delegate void IsHiddenChangedHandler(NavBarItem item, bool newValue);      
    public event IsHiddenChangedHandler IsHiddenChanged;

    internal void RefreshVisited()
    {
      RaisePropertyChanged(() => ShowAsVisited);
    }


    public bool SetSelected(bool selected)
    {
      // Returns false when navigation is blocked, without resetting LatestActionWasCancelled.
      if (SectionViewModel.Mediator.NavigationIsBlocked)
        return false;

      LatestActionWasCancelled = false;

      if (selected)
      {
        if (ChildItems != null)
        {
          ShowAsVisited = true;
          // Expands on a task that is not awaited, so IsExpanded notifications and OnExpanded run
          // off the calling thread.
          Task.Factory.StartNew(() => IsExpanded = true);

          // With no child selected, the parent navigates itself, and its own _isSelected is not
          // set. Otherwise the already selected child is selected again, which runs its navigation
          // again.
          if (!ChildItems.Any(c => c.IsSelected))
            return PerformNavigation();
          else
          {
            var sel = ChildItems.First(i => i.IsSelected);
            var childCanNav = sel.SetSelected(true);
            return childCanNav;
          }
        }
        else
        {
          var canNav = false;
          try
          {
            canNav = PerformNavigation();
          }
          catch (CancelException)
          {
            canNav = false;
          }
          catch (Exception ex)
          {
            canNav = true;
            BasicLogManager.GetLogger("").Error("Error during NavBar navigation", ex);
          }
          if (canNav)
          {
            // Selection state, the notification, the callback and visited marking are all applied
            // only after a successful navigation.
            _isSelected = selected;
            RaisePropertyChanged(() => IsSelected);
            _onSelected(this);
            ShowAsVisited = true;
          }
          else
            LatestActionWasCancelled = true;

          return canNav;
        }
      }
      else
      {
        // Deselecting through SetSelected changes nothing and returns true. Deselection is done
        // with the WithoutNavigation methods.
        return true;
      }

    }

    /// <summary>
    /// Sets selection without calling NavigateToFunc and without checking NavigationIsBlocked.
    /// Selecting marks the item visited and calls the callback; deselecting collapses it.
    /// </summary>
    public void SetSelectedWithoutNavigation(bool isSelected)
    {
      LatestActionWasCancelled = false;

      _isSelected = isSelected;
      if (isSelected)
      {
        ShowAsVisited = true;
        _onSelected(this);
      }
      else
        IsExpanded = false;

      RaisePropertyChanged(() => IsSelected);
    }

    /// <summary>
    /// Calls neither the callback nor the visited marking. When deselected, the item's expansion
    /// follows isChildSelected, so a parent stays open while one of its children is selected; when
    /// selected, expansion is left as it is.
    /// </summary>
    public void SetSelectedWithoutNavigationOrNotification(bool isSelected, bool isChildSelected)
    {
      LatestActionWasCancelled = false;

      _isSelected = isSelected;
      if (!isSelected)
        IsExpanded = isChildSelected;

      RaisePropertyChanged(() => IsSelected);
    }

    private bool PerformNavigation()
    {
      // Without a NavigateToFunc, navigation fails, so such a leaf can never be selected through
      // SetSelected.
      if (NavigateToFunc == null)
        return false;

      return NavigateToFunc();
    }

    #region Drag and Drop Hanlders/Support

    public DragDropEffects GetDragEffects(object dataContext)
    {
      // Spacers can never be dragged, and no item can be dragged while a drop is still settling.
      return !_dropInProgress && !IsSpacer ? DragDropEffects.Move : DragDropEffects.None;
    }

    public object GetData(object dataContext)
    {
      return this;
    }

    public void OnDragStart()
    {
      IsDrag = true;
      HideContent = true;
    }

    public DropAnimation OnDragEnd(IDropTarget dropTarget)
    {
      IsDrag = false;
      HideContent = false;
      return DropAnimation.None;
    }

    public void OnDragAborted() { }

    public DragDropEffects GetDropEffects(object dataObject)
    {
      var item = dataObject as NavBarItem;
      // Refuses only a NavBarItem that comes from another section and cannot be hidden. Data that
      // is not a NavBarItem gets Move.
      return item != null && item.SectionViewModel != SectionViewModel && !item.CanBeHidden ? DragDropEffects.None : DragDropEffects.Move;
    }

    public void Drop(object dataObject, FrameworkElement sourceItem, FrameworkElement scopeItem)
    {
      // Reads the source from the dragged element's DataContext rather than from dataObject.
      var source = sourceItem.DataContext as NavBarItem;
      if (source != null && (source.SectionViewModel != SectionViewModel && !source.CanBeHidden))
        return;

      _dropInProgress = true;

      if (source != null)
      {
        try
        {
          if (_dragTimer != null)
            _dragTimer.Stop();
          SectionViewModel.Mediator.MoveItem(source, this, true);

          // Setting the flag to false and then to true forces a change notification, so the accept
          // animation restarts even if the flag was already true.
          source.ShowAcceptAnimation = false;
          source.ShowAcceptAnimation = true;
        }
        finally
        {
          // Placed in finally so the flag is still cleared if MoveItem throws. After 0.75 seconds,
          // both the drop flag and the accept animation are reset on the current thread's
          // dispatcher.
          Dispatcher.CurrentDispatcher.DelayInvoke(TimeSpan.FromSeconds(0.75), () =>
          {
            _dropInProgress = false;
            source.ShowAcceptAnimation = false;
          });
        }
      }
      else
      {
        _dropInProgress = false;
      }
    }

    public void OnDragEnter(object dataObject)
    {
      var sourceItem = dataObject as NavBarItem;
      if (sourceItem != null && (sourceItem.SectionViewModel != SectionViewModel && !sourceItem.CanBeHidden))
        return;

      if (sourceItem != null && sourceItem != this)
      {
        // Hovering 0.3 seconds over a different item moves the source here with false, as a
        // preview before the drop's final move with true.
        _dragTimer = Dispatcher.CurrentDispatcher.DelayInvoke(TimeSpan.FromSeconds(0.3), () =>
        {
          SectionViewModel.Mediator.MoveItem(sourceItem, this, false);
        });
      }
    }

    public void OnDragLeave(object dataObject)
    {
      if (_dragTimer != null)
        _dragTimer.Stop();
    }


    public bool CompatibleWithDragSource(IDragSource dragSource)
    {
      // Accepts only drags whose source is a NavBarItem.
      return dragSource is NavBarItem;
    }

    #endregion
  }

}
