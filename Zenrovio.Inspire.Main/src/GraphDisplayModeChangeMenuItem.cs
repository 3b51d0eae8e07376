/*
 * Base for menu items that switch the fitting graph's display mode. Each subclass supplies a
 * GraphDisplayModeChange, and every state query looks up the active InspireFittingController and
 * asks its GraphDisplayModeMediator about that change. Action makes the change the default mode,
 * logs a tracking event and raises PropertyChanged for DisplayName, IsEnabled and IsActive so
 * bound views re-read them. The _isRadioButton flag decides whether the active state is reported
 * through CheckedState or through RadioState; the other one returns Unchecked. With no fitting
 * controller active, the item reads as disabled and inactive and Action does nothing.
 */
using Zenrovio.DataTracking;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.ComponentModel;

namespace Zenrovio.Inspire.Main
{
    public abstract class GraphDisplayModeChangeMenuItem : IRemovableCommand, IGraphDisplayModeChangeMenuItem, INotifyPropertyChanged
    {
        private readonly string _displayString;
        private readonly bool _isRadioButton;
        private DelegateCommand _selected;

        /// <summary>
        /// Called on every enabled and active query as well as in Action, so it should describe the
        /// same change each time.
        /// </summary>
        protected abstract GraphDisplayModeChange GetGraphDisplayModeChange();

        protected GraphDisplayModeChangeMenuItem(string displayString, bool isRadioButton)
        {
            _displayString = displayString;
            _isRadioButton = isRadioButton;
        }

        public virtual void Action()
        {
            InspireFittingController controller = AppController.Instance.ActiveController as InspireFittingController;

            //We should always be able to get the controller
            if (controller != null)
            {
                //log the tracking event
                TrackData.GraphViewChanged(this.GetType().Name);
                // The tracking name is the concrete subclass name. The notifications come after
                // the mode change so the bound properties read the new mediator state.
                controller.GraphDisplayModeMediator.SetDefaultDisplayMode(this.GetGraphDisplayModeChange());
                RaisePropertyChangeNotifications();
            }
        }

        public string DisplayString()
        {
            return _displayString;
        }

        public virtual int EnabledState()
        {
            InspireFittingController controller = AppController.Instance.ActiveController as InspireFittingController;

            // The short-circuit keeps the mediator from being touched when no fitting controller
            // is active.
            bool enabled = controller != null && controller.GraphDisplayModeMediator.CanSetDisplayMode(this.GetGraphDisplayModeChange());
            return enabled ? ComponentFactory.MenuManager.Enabled : ComponentFactory.MenuManager.Disabled;
        }

        public int CheckedState()
        {
            // Example: with _isRadioButton true, CheckedState returns Unchecked and RadioState
            // carries the active state; with it false, the roles swap.
            if (_isRadioButton)
            {
                return ComponentFactory.MenuManager.Unchecked;
            }
            else
            {
                return this.IsActiveState();
            }
        }

        public virtual int RadioState()
        {
            if (!_isRadioButton)
            {
                return ComponentFactory.MenuManager.Unchecked;
            }
            else
            {
                return this.IsActiveState();
            }
        }

        public virtual int RemovedState()
        {
            return ComponentFactory.MenuManager.Normal;
        }

        public string DisplayName
        {
            // Removes every '&' from the display string, so "&Input" gives "Input".
            get { return this.DisplayString().Replace("&", ""); }
        }

        public bool IsEnabled
        {
            get { return this.EnabledState() == ComponentFactory.MenuManager.Enabled; }
        }

        public bool IsActive
        {
            get { return this.IsActiveState() == ComponentFactory.MenuManager.Checked; }
        }

        public DelegateCommand Selected
        {
            get
            {
                // Created on first read and reused afterwards; executing it runs Action and
                // ignores the command parameter.
                return this._selected ?? (this._selected = new DelegateCommand(
                (o) =>
                {
                    this.Action();
                }));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RaisePropertyChangeNotifications()
        {

            this.OnPropertyChanged("DisplayName");
            this.OnPropertyChanged("IsEnabled");
            this.OnPropertyChanged("IsActive");
        }

        public int IsActiveState()
        {
            InspireFittingController controller = AppController.Instance.ActiveController as InspireFittingController;

            bool isActive = controller != null && controller.GraphDisplayModeMediator.IsInDisplayMode(this.GetGraphDisplayModeChange());
            return isActive ? ComponentFactory.MenuManager.Checked : ComponentFactory.MenuManager.Unchecked;
        }
    }
}
