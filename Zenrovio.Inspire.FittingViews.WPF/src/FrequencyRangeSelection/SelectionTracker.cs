/*
 * Tracks click, Ctrl-click, Shift-click and drag (lasso) selection over UI elements that carry an
 * ISelectable through the SelectionObject attached property. When that property is set,
 * SelectionObjectPropertyChanged walks up the visual tree to the nearest element holding a
 * SelectionTracker and registers the element with that tracker, together with its selection group
 * container. Registered elements are tracked only while loaded: their mouse handlers are attached
 * on Loaded and detached on Unloaded, and _LoadedSelectableElements is the map every handler
 * reads. A mouse down records an anchor element and screen point, and later mouse moves and
 * Shift-clicks select each element in the anchor's group whose screen bounds meet the rectangle
 * from the anchor to the pointer. SelectionTrackerCreator is a binding converter that builds a
 * tracker from a bound FrequencyRangeMapping.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
  /// <summary>
  /// This class provides the implementation for the SelectionTracker Attached Property.
  /// </summary>
  public class SelectionTracker : DependencyObject
  {
    #region Fields

    /// <summary>
    /// Holds the tracker instance on an ancestor element; selectable descendants find it by walking
    /// up the visual tree.
    /// </summary>
    public static readonly DependencyProperty SelectionTrackerProperty = 
      DependencyProperty.RegisterAttached("SelectionTracker", typeof(SelectionTracker), typeof(SelectionTracker),
        new UIPropertyMetadata(null));

    /// <summary>
    /// Set on each selectable element, and its change callback is what registers the element with a
    /// tracker, so setting it before the element has a visual parent finds no tracker unless the
    /// element holds one itself.
    /// </summary>
    public static readonly DependencyProperty SelectionObjectProperty =
      DependencyProperty.RegisterAttached("SelectionObject", typeof(ISelectable), typeof(SelectionTracker),
        new UIPropertyMetadata(null, SelectionObjectPropertyChanged));

    /// <summary>
    /// When true on a clicked element, a Ctrl-click falls through to the plain-click behaviour
    /// instead of toggling.
    /// </summary>
    public static readonly DependencyProperty IgnoreCtrlClickProperty =
      DependencyProperty.RegisterAttached("IgnoreCtrlClick", typeof(bool), typeof(SelectionTracker));

    /// <summary>
    /// Marks an element whose selectable descendants form one lasso group; Shift-extension and drag
    /// selection only touch elements that share the anchor's container.
    /// </summary>
    public static readonly DependencyProperty IsSelectionGroupContainerProperty =
      DependencyProperty.RegisterAttached("IsSelectionGroupContainer", typeof(bool), typeof(SelectionTracker),
        new UIPropertyMetadata(false));

    /// <summary>
    /// An ordinary property on the tracker itself, not attached, defaulting to true; when false
    /// there is no mouse capture, no Shift-extension and no drag selection.
    /// </summary>
    public static readonly DependencyProperty AllowLassoProperty =
      DependencyProperty.Register("AllowLasso", typeof(bool), typeof(SelectionTracker), new FrameworkPropertyMetadata(true));

    /// <summary>
    /// Pairs the selectable object with its group container; it rides in the element's Tag until
    /// the element is loaded, and then lives in _LoadedSelectableElements.
    /// </summary>
    private class SelectionData
    {
      public readonly ISelectable SelectableObject;
      public readonly FrameworkElement SelectionGroupContainer;

      public SelectionData(ISelectable selectableObject, FrameworkElement selectionGroupContainer)
      {
        this.SelectableObject = selectableObject;
        this.SelectionGroupContainer = selectionGroupContainer;
      }
    }

    /// <summary>
    /// Null when the parameterless constructor is used, or when the converter receives a value that
    /// is not a mapping; plain clicks then clear and select directly.
    /// </summary>
    private FrequencyRangeMapping _FrequencyRangeMapping;
    /// <summary>
    /// Anchor of the lasso, kept in screen coordinates so it can be compared with the screen
    /// positions of elements under other parents.
    /// </summary>
    private Point _OriginallyClickedScreenLocation;
    /// <summary>
    /// Anchor element and its group container, replaced on every mouse down that does not extend a
    /// Shift lasso.
    /// </summary>
    private FrameworkElement _OriginallyClickedElement;
    private FrameworkElement _OriginalSelectionGroupContainer;

    /// <summary>
    /// Holds only elements that are registered and currently loaded; every mouse handler indexes
    /// into it, so handlers must be detached whenever an entry is removed.
    /// </summary>
    private Dictionary<FrameworkElement, SelectionData> _LoadedSelectableElements = new Dictionary<FrameworkElement, SelectionData>();
    /// <summary>
    /// Elements that were already selected when a Ctrl-click began; lasso updates leave them as
    /// they are. Cleared on every mouse down.
    /// </summary>
    private List<FrameworkElement> _SelectionsPreservedForCtrl_Click = new List<FrameworkElement>();
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor used by SelectionTrackerCreator.
    /// </summary>
    public SelectionTracker(FrequencyRangeMapping mapping)
    {
      this._FrequencyRangeMapping = mapping;
    }

    public SelectionTracker() { }
    #endregion

    /// <summary>
    /// Adds a selectable element and begins tracking its selection once it is loaded.
    /// </summary>
    private void AddSelectionObject(FrameworkElement selectableElement, ISelectable selectableObject, FrameworkElement selectionGroupContainer)
    {
      //Do not try to load the same element twice.
      if (this._LoadedSelectableElements.ContainsKey(selectableElement))
        this.StopTrackingSelection(selectableElement);

      // BeginTrackingSelection casts the Tag back to SelectionData, so the Tag must still hold
      // this object when Loaded fires.
      selectableElement.Tag = new SelectionData(selectableObject, selectionGroupContainer);

      // Loaded and Unloaded stay attached after an unload, so an element removed from the tree and
      // added back resumes tracking.
      selectableElement.Loaded += selectableElement_Loaded;
      selectableElement.Unloaded += selectableElement_Unloaded;

      // An element already in the tree will not raise Loaded again, so tracking starts right away.
      if (selectableElement.IsLoaded)
        BeginTrackingSelection(selectableElement);
    }

    #region loaded and unloaded
    private void selectableElement_Loaded(object sender, RoutedEventArgs e)
    {
      BeginTrackingSelection((FrameworkElement)sender);
    }

    private void selectableElement_Unloaded(object sender, RoutedEventArgs e)
    {
      StopTrackingSelection((FrameworkElement)sender);
    } 
    #endregion

    #region Helper Methods
    private void BeginTrackingSelection(FrameworkElement selectableElement)
    {
      // Both Loaded and the IsLoaded check in AddSelectionObject can reach here; without this
      // guard the handlers would be added twice and Add would throw on the duplicate key.
      if (!this._LoadedSelectableElements.ContainsKey(selectableElement))
      {
        this._LoadedSelectableElements.Add(selectableElement, (SelectionData)selectableElement.Tag);

        selectableElement.PreviewMouseDown += element_PreviewMouseDown;
        selectableElement.MouseEnter += element_MouseEnter;
      }
    }

    private void StopTrackingSelection(FrameworkElement unloadedElement)
    {
      
      // Removing a missing key or a handler that was never attached does nothing, so this can run
      // for any element.
      this._LoadedSelectableElements.Remove(unloadedElement);

      unloadedElement.PreviewMouseDown -= element_PreviewMouseDown;
      unloadedElement.MouseEnter -= element_MouseEnter;
    }

    private void element_MouseEnter(object sender, MouseEventArgs e)
    {
      FrameworkElement clickedElement = (FrameworkElement)sender;
      // Hovering only sets the preview flag; the MouseLeave handler is attached on each hover and
      // removes itself.
      _LoadedSelectableElements[clickedElement].SelectableObject.IsSelectionPreviewed = true;
      clickedElement.MouseLeave += selectionPreviewedElement_MouseLeave;
    }

    private void selectionPreviewedElement_MouseLeave(object sender, MouseEventArgs e)
    {
      FrameworkElement clickedElement = (FrameworkElement)sender;
      clickedElement.MouseLeave -= selectionPreviewedElement_MouseLeave;

      SelectionData selectionData;
      // TryGetValue is used because the element may have been unloaded and dropped from the map
      // while the pointer was over it.
      if (_LoadedSelectableElements.TryGetValue(clickedElement, out selectionData))
      {
        selectionData.SelectableObject.IsSelectionPreviewed = false;
      }
    }

    private void element_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      FrameworkElement clickedElement = (FrameworkElement)sender;

      //here is where we set the focus of the user control to get the border.
      bool wasFocusable = clickedElement.Focusable;
      // Focus() succeeds only on focusable elements, so focusability is switched on just long
      // enough to take focus and is then restored.
      clickedElement.Focusable = true;
      clickedElement.Focus();
      clickedElement.Focusable = wasFocusable;

      bool isControlBeingHeld = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
      bool isShiftBeingHeld = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;

      _SelectionsPreservedForCtrl_Click.Clear();

      ISelectable selectableObject = _LoadedSelectableElements[clickedElement].SelectableObject;

      // Ctrl-click toggles the clicked object and leaves all others alone; the selections captured
      // beforehand are shielded from a following drag.
      if (isControlBeingHeld && !GetIgnoreCtrlClick(clickedElement))
      {
        PreserveSelectionsForCtrl_Click();

        selectableObject.IsSelected = !selectableObject.IsSelected;

        // At least one object stays selected: toggling off the last selected one turns it back on.
        // The check scans loaded elements of every group.
        if (!IsAnyObjectSelected())
          selectableObject.IsSelected = true;
      }
      else if (this._FrequencyRangeMapping != null)
      {
        //The _FrequencyRangeMapping functionality updates the visual of the charts
        //to represent the ISelectable selections. it is better for the _FrequencyRangeMapping to update the ISelectable
        //than for it to not work at all. otherwise, clicking on a trace shows no selectedgridline or text.
        if (selectableObject is FrequencyRange)
        {
          // A FrequencyRange or FrequencyRangeGroup is selected through the mapping, which sets
          // the ISelectable states itself; any other object is only set selected, without clearing
          // the others.
          this._FrequencyRangeMapping.SelectFrequencyRanges(new[] { (FrequencyRange)selectableObject });
        }
        else if (selectableObject is FrequencyRangeGroup)
        {
          this._FrequencyRangeMapping.SelectFrequencyRanges(((FrequencyRangeGroup)selectableObject).GetFrequencyRanges());
        }
        else
        {
          selectableObject.IsSelected = true;
        }
      }
      else // no _FrequencyRangeMapping; no FrequencyRanges selected, etc.
      {
        // Without a mapping, a plain click leaves the clicked object as the only selected one
        // among the loaded elements of every group.
        ClearAllSelections();
        selectableObject.IsSelected = true;
      }

      //Determine if we are going to be in lasso mode; or try and re-enter lasso mode.
      bool isLassoMode = false;

      // Shift-click extends from the existing anchor only if the anchor is still loaded and the
      // clicked element shares its group container. The anchor is not moved, so repeated
      // Shift-clicks all measure from the same first click.
      if (isShiftBeingHeld && this.AllowLasso && this._OriginallyClickedElement != null &&
          this._OriginallyClickedElement.IsLoaded && HasOriginalSelectionGroupContainer(clickedElement))
      {
        //keep the original clicked on element selected.
        _LoadedSelectableElements[_OriginallyClickedElement].SelectableObject.IsSelected = true;

        ExtendSelectionWithLasso(e);

        isLassoMode = true;
      }

      // Any other click, including a Shift-click in a different group, becomes the new anchor.
      if (!isLassoMode)
        SaveOriginalSelectionClick(clickedElement, e);

      //Reclaim mouse in case clicking quickly.
      if (this.AllowLasso)
        clickedElement.CaptureMouse();

      // The mouse capture above keeps MouseMove and PreviewMouseUp arriving at the clicked element
      // while the pointer is dragged outside it; these two handlers live only until the next mouse
      // up.
      clickedElement.PreviewMouseUp += element_PreviewMouseUp;
      clickedElement.MouseMove += element_MouseMove;
    }

    private void element_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      FrameworkElement clickedElement = (FrameworkElement)sender;

      // Releases the capture taken on mouse down and detaches the drag handlers, which ends the
      // lasso.
      if (AllowLasso) clickedElement.ReleaseMouseCapture();

      clickedElement.PreviewMouseUp -= element_PreviewMouseUp;
      clickedElement.MouseMove -= element_MouseMove;
    }

    private void element_MouseMove(object sender, MouseEventArgs e)
    {
      // A drag after any mouse down reselects the anchor's group by the rectangle, so a plain
      // click followed by a drag selects everything swept.
      this.ExtendSelectionWithLasso(e);
    }

    #region helper methods

    private void SaveOriginalSelectionClick(FrameworkElement clickedElement, MouseButtonEventArgs e)
    {
      this._OriginallyClickedElement = clickedElement;
      this._OriginallyClickedScreenLocation = clickedElement.PointToScreen(e.GetPosition(clickedElement));
      this._OriginalSelectionGroupContainer = this._LoadedSelectableElements[clickedElement].SelectionGroupContainer;
    }

    private bool HasOriginalSelectionGroupContainer(FrameworkElement f)
    {
      // Compares by reference. Registered elements always have a non-null container, so before the
      // first click, while the stored container is still null, no element matches.
      return this._LoadedSelectableElements[f].SelectionGroupContainer == this._OriginalSelectionGroupContainer;
    }

    private bool IsAnyObjectSelected()
    {
      bool isAnySelected = false;

      foreach (SelectionData selectableElement in this._LoadedSelectableElements.Values)
      {
        if (selectableElement.SelectableObject.IsSelected)
        {
          isAnySelected = true;
          break;
        }
      }

      return isAnySelected;
    }

    private void PreserveSelectionsForCtrl_Click()
    {
      foreach (KeyValuePair<FrameworkElement, SelectionData> entry in this._LoadedSelectableElements)
      {
        if (entry.Value.SelectableObject.IsSelected)
        {
          this._SelectionsPreservedForCtrl_Click.Add(entry.Key);
        }
      }
    }

    private void ExtendSelectionWithLasso(MouseEventArgs e)
    {
      if (!this.AllowLasso)
        return;

      // The pointer is read relative to the anchor element and converted to screen space, the same
      // space as the stored anchor point.
      Point currentMousePosition = this._OriginallyClickedElement.PointToScreen(e.GetPosition(this._OriginallyClickedElement));
      // A Rect built from two corners covers both corners whatever the drag direction: anchor
      // (100, 50) and pointer (40, 80) give X 40 to 100 and Y 50 to 80.
      Rect mouseRectangle = new Rect(this._OriginallyClickedScreenLocation, currentMousePosition);

      foreach (FrameworkElement selectableElement in this._LoadedSelectableElements.Keys)
      {
        //Don't change the original element clicked on.
        if (selectableElement != this._OriginallyClickedElement &&
            //Don't change ones selected by CTRL-CLICK.
            !this._SelectionsPreservedForCtrl_Click.Contains(selectableElement) &&
            HasOriginalSelectionGroupContainer(selectableElement))
        {
          Rect selectableRectangle = new Rect(
            selectableElement.PointToScreen(new Point(0, 0)),
            new Size(selectableElement.ActualWidth, selectableElement.ActualHeight));
          // Example: an element at screen (60, 70) sized 20 by 20 covers X 60 to 80 and Y 70 to
          // 90, meets the rectangle above and becomes selected; one at (120, 70) does not and is
          // deselected.
          this._LoadedSelectableElements[selectableElement].SelectableObject.IsSelected = mouseRectangle.IntersectsWith(selectableRectangle);
        }
      }
    }

    private void ClearAllSelections()
    {
      // Clears loaded elements in every group, not only the clicked element's group.
      foreach (SelectionData selectableElement in this._LoadedSelectableElements.Values)
      {
        selectableElement.SelectableObject.IsSelected = false;
      }
    }
    #endregion
    #endregion

    #region attached properties
    /// <summary>
    /// Gets the selection tracker.
    /// </summary>
    /// <param name="obj">Object that the XAML Attached Property exists</param>
    /// <returns></returns>
    public static SelectionTracker GetSelectionTracker(DependencyObject obj)
    {
      return (SelectionTracker)obj.GetValue(SelectionTrackerProperty);
    }

    /// <summary>
    /// Sets the selection tracker in order to track selection.
    /// </summary>
    /// <param name="obj">Object that the XAML Attached Property exists</param>
    /// <param name="value">Value of the XAML Attached Property</param>
    public static void SetSelectionTracker(DependencyObject obj, SelectionTracker value)
    {
      obj.SetValue(SelectionTrackerProperty, value);
    }

    /// <summary>
    /// Gets the selection object.
    /// </summary>
    /// <param name="obj">Object that the XAML Attached Property exists</param>
    /// <returns></returns>
    public static ISelectable GetSelectionObject(DependencyObject obj)
    {
      return (ISelectable)obj.GetValue(SelectionObjectProperty);
    }

    /// <summary>
    /// Sets the selection object to include in the selection.
    /// </summary>
    /// <param name="obj">Object that the XAML Attached Property exists</param>
    /// <param name="value">Value of the XAML Attached Property</param>
    public static void SetSelectionObject(DependencyObject obj, ISelectable value)
    {
      obj.SetValue(SelectionObjectProperty, value);
    }

    /// <summary>
    /// Runs when SelectionObject changes. Only an ISelectable set on a FrameworkElement is handled;
    /// any other value, including null, registers nothing and leaves an earlier registration in
    /// place.
    /// </summary>
    public static void SelectionObjectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is FrameworkElement && e.NewValue is ISelectable)
      {
        ISelectable selectableObject = (ISelectable)e.NewValue;
        FrameworkElement selectableElement = (FrameworkElement)d;
        FrameworkElement selectionGroupContainer = null;

        // The element itself may be its own group container.
        if (GetIsSelectionGroupContainer(selectableElement))
          selectionGroupContainer = selectableElement;

        SelectionTracker tracker = GetSelectionTracker(selectableElement);

        //tracker isn't set yet; is there a parent with a tracker?
        DependencyObject elementCheck = selectableElement;
        // Climbs the visual tree up to and including the first element that holds a tracker. Each
        // container passed on the way replaces the one found so far, so the outermost container
        // wins.
        while (tracker == DependencyProperty.UnsetValue || tracker == null)
        {
          elementCheck = VisualTreeHelper.GetParent(elementCheck);

          // Reaching the root without finding a tracker registers nothing.
          if (elementCheck == null)
            return;

          tracker = GetSelectionTracker(elementCheck);

          if (GetIsSelectionGroupContainer(elementCheck))
            selectionGroupContainer = elementCheck as FrameworkElement;
        }

        // An element with no group container on the path up to the tracker is not tracked at all.
        if (selectionGroupContainer != null)
          tracker.AddSelectionObject(selectableElement, selectableObject, selectionGroupContainer);
      }
    }

    public static bool GetIgnoreCtrlClick(DependencyObject obj)
    {
      return (bool)obj.GetValue(IgnoreCtrlClickProperty);
    }

    public static void SetIgnoreCtrlClick(DependencyObject obj, bool value)
    {
      obj.SetValue(IgnoreCtrlClickProperty, value);
    }

    public static bool GetIsSelectionGroupContainer(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsSelectionGroupContainerProperty);
    }

    public static void SetIsSelectionGroupContainer(DependencyObject obj, bool value)
    {
      obj.SetValue(IsSelectionGroupContainerProperty, value);
    }

    #endregion attached properties

    public bool AllowLasso
    {
      get { return (bool)GetValue(AllowLassoProperty); }
      set { SetValue(AllowLassoProperty, value); }
    }
  }

  /// <summary>
  /// Link the InitializeSelectionTracker value converter to XAML Binding.
  /// </summary>
  public class SelectionTrackerCreator : IValueConverter
  {
    #region IValueConverter Members

    /// <summary>
    /// Converts the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="targetType">Type of the target.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns></returns>
    public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Each conversion yields a new tracker with empty state; a bound value that is not a
      // FrequencyRangeMapping gives a tracker without a mapping.
      return new SelectionTracker(value as FrequencyRangeMapping);
    }

    /// <summary>
    /// Converts the back.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="targetType">Type of the target.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns></returns>
    /// <exception cref="System.NotSupportedException"></exception>
    public object ConvertBack(object value, System.Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
    {
      // The conversion works in one direction only.
      throw new System.NotSupportedException();
    }

    #endregion IValueConverter Members
  }
}
