using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using StringKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels
{
  /// <summary>
  /// Manages the display and interaction for a list of helpful actions that can be displayed to the user
  /// </summary>
  public abstract class ShowSessionsViewModel : PropertyChangedViewModel
  {
    #region Fields

    /// <summary>
    /// The collection of sessions built from the session data.
    /// </summary>
    private List<SessionViewModel> _sessions = null;


    /// <summary>
    /// The collection of actions viewmodels to be bound against the view
    /// </summary>
    private List<ActionViewModel> _retrievedActions = null;

    /// <summary>
    /// The action that has been selected by the user
    /// </summary>
    private ActionViewModel _selectedSession = null;

    #endregion

    #region Commands

    /// <summary>
    /// Gets the command that can execute the action taken by the show sessions view
    /// </summary>
    public ICommand OkCommand { get; protected set; }

    /// <summary>
    /// Gets the command that can execute the action taken by the show sessions view
    /// </summary>
    public ICommand CancelCommand { get; protected set; }

    #endregion

    #region Command methods
    /// <summary>
    /// Determines if the given command can execute
    /// </summary>
    /// <param name="parameter">Command parameter; not used.</param>
    /// <returns>True if the command can be executed</returns>
    protected bool CanExecuteOK(object parameter)
    {
      // OK stays disabled until an action is chosen; both setting SelectedSession and rebuilding
      // the list re-raise CanExecuteChanged so this is re-queried.
      return SelectedSession != null;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the number of sessions that can be returned to this usercontrol
    /// </summary>
    public int NumberOfRetrievableSessions
    {
      get
      {
        // Before the first UpdateSessions call the list is null, so this reports zero rather than
        // throwing.
        if (_sessions != null)
        {
          return _sessions.Count;
        }
        else
        {
          return 0;
        }
      }
    }

    /// <summary>
    /// Gets the actions to be displayed as potential session that the 
    /// user has as their reach
    /// </summary>
    public List<ActionViewModel> RetrievedActions
    {
      get
      {
        // Null until UpdateSessions runs; each call replaces the list instead of changing it in
        // place, so bindings see the change through the property notification.
        return _retrievedActions;
      }
    }


    /// <summary>
    /// Gets or sets the session selected by the user or 
    /// through standard navigation methods
    /// </summary>
    public ActionViewModel SelectedSession
    {
      get 
      {
        return _selectedSession;
      }
      set 
      {
        // Assigning the same action again does nothing, so no extra notifications go out.
        if (_selectedSession != value)
        {
          if (_selectedSession != null)
          {
            // Only the old selection is cleared here; the new one is expected to have IsSelected
            // already set, because selection normally arrives through
            // actionViewModel_PropertyChanged.
            _selectedSession.IsSelected = false;
          }
          // update field; bubble changes 
          _selectedSession = value;
          // OkCommand has to be a DelegateCommand by now, or the cast below gives null and the
          // call throws; subclasses must assign it in their constructors.
          this.RaisePropertyChanged(() => SelectedSession);

          //force an update to the buttons
          (OkCommand as DelegateCommand).FireCanExecuteChanged();
        }
      }
    }
    

    #endregion  

    #region Event Methods

    /// <summary>
    /// Update the collection of actions that can be displayed
    /// </summary>
    /// <param name="items">Collection of actions from which viewmodels can be constructed</param>
    public void UpdateSessions(IEnumerable<ISessionData> items)
    {
      //clear the session collection
      _sessions = new List<SessionViewModel>();

      //get list of all action view models
      foreach (ISessionData item in items)
      {
        // Items whose OfficeSystemObject is not a fitting are skipped entirely and never shown.
        ActionViewModel actionViewModel = null;
              
        if(item.OfficeSystemObject is IOfficeSystemFitting)
        {  
          actionViewModel = new ActionViewModel()
            {
              CreateDate = item.CreateDate.Date,
              CreateTime = item.CreateDate.ToShortTimeString(),
              Description = item.FullDescription,
              OfficeSystemObject = item.OfficeSystemObject,
              Side = item.Side,
              DisplaySide = item.Side,
              IsSelected = false,
              ShouldSwapFit = item.IsSwapFittableItem
            };

          // Initials, custom description and product name are only filled for OfficeSystemItem
          // objects; anything else keeps empty defaults.
          if(actionViewModel.OfficeSystemObject is OfficeSystemItem)
          {
            OfficeSystemItem officeSystemItem = actionViewModel.OfficeSystemObject as OfficeSystemItem;
            actionViewModel.UserInitials = officeSystemItem.UserInitials;
            actionViewModel.CustomDescription = officeSystemItem.CustomDescription;
            actionViewModel.HasCustomDescription = !string.IsNullOrEmpty(actionViewModel.CustomDescription);
            
            if(officeSystemItem is IOfficeSystemFitting)
            {
              actionViewModel.IsFitting = true;
              actionViewModel.ProductName = (officeSystemItem as IOfficeSystemFitting).ProductName;
              actionViewModel.OfficeSystemItemTypeLabel = UITranslator.GetString(StringKeys.Common_Control_Fitting);
            }
          }
          
          // find session for actions create date or create a new one
          SessionViewModel session = _sessions.FirstOrDefault(s => s.Date.Date == actionViewModel.CreateDate.Date);
          // Sessions group by calendar day only, so two fittings made at 09:00 and 17:00 on the
          // same date end up in one session.
          if(session != null)
          {
            // look for right/left action with same fit token and add as sibling to the action found
            ActionViewModel siblingActionViewModel = null;
            
            if (actionViewModel.OfficeSystemObject is IOfficeSystemFitting)
            {
              IOfficeSystemFitting thisFit = actionViewModel.OfficeSystemObject as IOfficeSystemFitting;
              foreach (object action in session.Actions)
              {
                // Each item is checked only against actions already in the same day's session, so
                // a sibling recorded on another day is never linked.
                if (((ActionViewModel) action).OfficeSystemObject is IOfficeSystemFitting &&
                    ((ActionViewModel) action).OfficeSystemObject is OfficeSystemItem && thisFit is OfficeSystemItem)
                {
                  OfficeSystemItem thatActionItem = ((ActionViewModel) action).OfficeSystemObject as OfficeSystemItem;
                  OfficeSystemItem thisFitItem = thisFit as OfficeSystemItem;
                  
                  // The link is one-way: an earlier action's SiblingToken must match this item's
                  // own Token. The null checks cover SiblingToken only, not Token.
                  if (thatActionItem.Info.SiblingToken != null && thisFitItem.Info.SiblingToken != null &&
                      thatActionItem.Info.SiblingToken.TokenID == thisFitItem.Info.Token.TokenID)
                  {
                    siblingActionViewModel = (ActionViewModel) action;

                    // found it, update marriage
                    siblingActionViewModel.Sibling = actionViewModel;
                    actionViewModel.Sibling = siblingActionViewModel;
                    // The first match wins and the search stops, so each pair holds at most two
                    // linked actions.
                    break;
                  }
                }
              }
            }

            // A paired item is never added to the session; the action already listed stands for
            // both ears and is shown as binaural.
            if (siblingActionViewModel != null)
            {
              // this fit has a sibling, combine these actions as one entry until support for
              // more than 2 siblings is developed.
              siblingActionViewModel.DisplaySide = Side.Binaural;
              // When both ears use the same product the name is left as is. Otherwise the listed
              // action's name becomes "Left: A, Right: B", ordered by that action's Side.
              if (string.Compare(actionViewModel.ProductName, siblingActionViewModel.ProductName, System.StringComparison.CurrentCulture) != 0)
              {
                string linkedProducts = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                  "{0}: ", UITranslator.GetString(StringKeys.Fitting_ProductSelection_ProductSelectionSide_Left));
                string linkedProductsType = string.Format(System.Globalization.CultureInfo.CurrentCulture, ", {0}: ",
                  UITranslator.GetString(StringKeys.Fitting_ProductSelection_ProductSelectionSide_Right));
                // needs process on how to handle product names that are different
                if (siblingActionViewModel.Side == Side.Left)
                {
                  siblingActionViewModel.ProductName = linkedProducts + siblingActionViewModel.ProductName
                                                                      + linkedProductsType +
                                                       actionViewModel.ProductName;
                }
                else
                {
                  siblingActionViewModel.ProductName = linkedProducts + actionViewModel.ProductName
                                                                      + linkedProductsType +
                                                       siblingActionViewModel.ProductName;
                }
              }
            }
            else
            {
              // Any item without a sibling in the session becomes its own row.
              session.Actions.Add(actionViewModel);
            }
          }
          else
          {
            // The first item seen for a date creates the session, so sessions keep the order in
            // which their dates first occur in the input.
            _sessions.Add(new SessionViewModel()
              {
                Date = item.CreateDate.Date,
                Description = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{1}: {0}",
                  item.CreateDate.Date.ToShortDateString(), UITranslator.GetString(StringKeys.Toast_Sessions_EdrDate)),
                Actions = new System.Collections.ObjectModel.ObservableCollection<ActionViewModel>()
              });
            _sessions.Last().Actions.Add(actionViewModel);
          }
        }                
      }

      // update side for all sessions based on the sides of it's actions
      foreach (SessionViewModel sessionVM in _sessions)
      {
        // Session side is worked out from each action's own Side, not from DisplaySide, so
        // absorbed siblings do not count toward it.
        SideHelper helper = new SideHelper();
        foreach (ActionViewModel actionVM in sessionVM.Actions)
        {
          helper.Add(actionVM.Side);
        }

        sessionVM.Side = helper.Side;
      }

      List<ActionViewModel> actions = new List<ActionViewModel>();
      foreach (SessionViewModel session in _sessions)
      {
        // Only the first row of each session is marked, so the view can put a date header above
        // it.
        bool isFirstActionInSession = true;
        foreach (object action in session.Actions)
        {
          if (action is ActionViewModel)
          {
            ActionViewModel actionVM = (ActionViewModel)action;

            // ui return items
            actions.Add(actionVM);

            // The handler is added on every rebuild, and nothing shown here ever removes it from
            // older actions.
            actionVM.PropertyChanged += actionViewModel_PropertyChanged;

            if (isFirstActionInSession)
            {
              actionVM.IsFirstActionInSession = true;
              isFirstActionInSession = false;
            }
          }
        }
      }

      //ui return items
      _retrievedActions = actions;

      // NumberOfRetrievableSessions counts day groups, not rows, so it can be smaller than
      // RetrievedActions.Count.
      this.RaisePropertyChanged( () => RetrievedActions );

      // update command can executes (Ok. Cancel default is always true)
      (OkCommand as DelegateCommand).FireCanExecuteChanged();

      this.RaisePropertyChanged( () => NumberOfRetrievableSessions );
    }

    /// <summary>
    /// Triggered when the viewmodel detects that a property has changed
    /// </summary>
    /// <param name="sender">Viewmodel raising this event</param>
    /// <param name="e">Specific property information that changed</param>
    void actionViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      ActionViewModel actionViewModel = sender as ActionViewModel;
      // Only a change to true is acted on; a change to false leaves SelectedSession as it is.
      if (e.PropertyName == "IsSelected" && actionViewModel != null && actionViewModel.IsSelected)
      {
        this.SelectedSession = actionViewModel;
      }
    }
    #endregion
  }
}
