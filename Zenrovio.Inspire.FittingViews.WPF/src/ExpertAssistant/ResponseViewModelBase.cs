/*
 * Abstract base for bindable response items. Subclasses supply the ID, the text and an execute
 * command. This class holds an IsEnabled flag that raises change notification through SetProperty
 * and can be cleared with Disable.
 */
using System.Windows.Input;

using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    public abstract class ResponseViewModelBase : PropertyChangedViewModel
    {
        public abstract int ID { get; }
        public abstract string Text { get; }

        public abstract ICommand ExecuteResponseCommand { get; }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set { this.SetProperty(ref this._isEnabled, value, () => this.IsEnabled); }
        }

        protected ResponseViewModelBase(bool isEnabled)
        {
            this.IsEnabled = isEnabled;
        }

        public void Disable()
        {
            this.IsEnabled = false;
        }
    }
}
