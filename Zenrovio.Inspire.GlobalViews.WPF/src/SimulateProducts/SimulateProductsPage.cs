/*
 * Acts as one radio-style item in the page list, holding a zero-based page number, a display label
 * and a callback. Setting IsChecked to true on an unchecked page stores the value and calls the
 * callback with the page number. Setting it to false through the property does nothing, so
 * unchecking goes through SetUnchecked, which skips the callback.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
    using System;
    using Zenrovio.Inspire.Controls.General.WPF;

    public class SimulateProductsPage : ViewModelBase
    {
        private bool _isChecked;

        public SimulateProductsPage(int pageNumber, string label, Action<int> onChecked)
        {
            this.PageNumber = pageNumber;
            this.Label = label;
            this.OnChecked = onChecked;
        }

        public int PageNumber { get; set; }

        public string Label { get; set; }

        public bool IsChecked
        {
            get => this._isChecked;

            set
            {
                if (this._isChecked == false && value)
                {
                    this._isChecked = value;
                    this.RaisePropertyChanged(() => this.IsChecked);
                    if (this.OnChecked != null)
                    {
                        this.OnChecked(this.PageNumber);
                    }
                }
            }
        }

        public void SetUnchecked()
        {
            this._isChecked = false;
            this.RaisePropertyChanged(() => this.IsChecked);
        }

        public Action<int> OnChecked { get; set; }
    }
}
