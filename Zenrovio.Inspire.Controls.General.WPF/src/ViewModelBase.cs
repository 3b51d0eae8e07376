/*
 * A base view model holding an active flag that can be mirrored to a shared IIsActive object.
 * Setting IsActive writes through to the shared object, and the shared object's IsActiveChanged
 * event flows back into the local flag. Subclasses override SetActive and SetInactive, which run
 * only when the flag actually changes. Cleanup detaches the event handler.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public abstract class ViewModelBase : PropertyChangedViewModel
    {
        private IIsActive _IsActive;
        private bool _Active;

        /// <summary>
        /// A view model with no shared active flag.
        /// </summary>
        protected ViewModelBase() : this(null)
        {
        }

        /// <summary>
        /// The subscription starts at once. The local flag starts false whatever the shared object
        /// currently holds.
        /// </summary>
        public ViewModelBase(IIsActive isActive)
        {
            _IsActive = isActive;
            BindToActiveChanged();
        }

        public bool IsActive
        {
            get { return _Active; }
            set
            {
                if (_IsActive != null)
                {
                    // If this write raises IsActiveChanged, the handler updates the flag first and
                    // the call below then sees no change, so the hooks do not run twice.
                    _IsActive.IsActive = value;
                }
                SetActive(value);
            }
        }

        private void SetActive(bool value)
        {
            // Setting the same value again does nothing, so each hook fires once per transition.
            if (_Active != value)
            {
                _Active = value;

                if (_Active)
                {
                    SetActive();
                }
                else
                {
                    SetInactive();
                }
            }
        }

        protected virtual void SetActive()
        {
        }

        protected virtual void SetInactive()
        {
        }

        /// <summary>
        /// Stops following the shared active flag; the view model is no longer used.
        /// </summary>
        public virtual void Cleanup()
        {
            if (_IsActive != null)
            {
                _IsActive.IsActiveChanged -= active_IsActiveChanged;
            }
        }

        private void active_IsActiveChanged(object sender, System.EventArgs e)
        {
            if (_IsActive != null)
            {
                var active = _IsActive.IsActive;
                SetActive(active);
            }
        }

        #region Fitting specific items

        private void BindToActiveChanged()
        {
            if (_IsActive != null)
            {
                _IsActive.IsActiveChanged += active_IsActiveChanged;
            }
        }

        #endregion
    }
}
