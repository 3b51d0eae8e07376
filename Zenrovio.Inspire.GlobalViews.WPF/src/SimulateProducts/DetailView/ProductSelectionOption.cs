/*
 * Wraps one selection input as a list item for a side's product selection. Name, tooltip and key
 * are copied once when the item is built. Selected and Enabled read the input live. The input's
 * change events are passed on as Selected and Enabled notifications. Writing Selected updates the
 * input and clears the parent's Cancelled flag. Dispose, or the finalizer, detaches the event
 * handlers.
 */
using System;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
    public class ProductSelectionOption : PropertyChangedViewModel, ISelectionInputWrapper
    {
        private SelectionInput _productSelectionInput;

        private string _name;

        private string _key;

        private string _toolTip;

        private ProductSelectionSideViewModel _parent;

        private bool _isDisposed;

        public ProductSelectionOption(ProductSelectionSideViewModel parent, SelectionInput input)
        {
            _parent = parent;
            _productSelectionInput = input;
            // Copied once, so later changes to the input's Text, Tooltip or Key do not reach this
            // item.
            this.Name = input.Text;
            this.ToolTip = input.Tooltip;
            this.Key = input.Key;
            input.CheckedChanged += _productSelectionInput_CheckedChanged;
            input.EnabledChanged += _productSelectionInput_EnabledChanged;

            // The side comes from the parent, so parent must not be null.
            Side = parent.Side;
        }

        ~ProductSelectionOption()
        {
            Dispose(false);
        }

        private void _productSelectionInput_EnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Enabled);
        }

        private void _productSelectionInput_CheckedChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Selected);
        }

        public string Name
        {
            get { return _name; }
            private set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Key
        {
            get { return _key; }
            private set
            {
                _key = value;
                RaisePropertyChanged(() => Key);
            }
        }

        public string ToolTip
        {
            get
            {
                return _toolTip;
            }

            set
            {
                _toolTip = value;
                RaisePropertyChanged(() => ToolTip);
            }
        }

        /// <summary>
        /// True only while an input is attached; Enabled and Selected also check for it before
        /// reading it.
        /// </summary>
        public bool Visible { get { return _productSelectionInput != null; } }

        public bool Enabled { get { return _productSelectionInput != null && _productSelectionInput.Enabled; } }

        private bool _IsPreviewed;
        public bool IsPreviewed
        {
            get { return _IsPreviewed; }
            set
            {
                _IsPreviewed = value;
                RaisePropertyChanged(() => IsPreviewed);
            }
        }

        private Side _side;
        public Side Side
        {
            get { return _side; }
            private set
            {
                _side = value;
                RaisePropertyChanged(() => Visible);
            }
        }

        public Visibility Visibility
        {
            // Fixed at Visible, independent of the Visible flag.
            get { return Visibility.Visible; }
        }

        public bool Selected
        {
            // False when there is no input, whatever the input state would otherwise be.
            get { return Visible && _productSelectionInput != null && _productSelectionInput.Checked; }
            set
            {
                // Without an input the assignment is ignored and no notification is raised.
                if (_productSelectionInput != null)
                {
                    _productSelectionInput.Checked = value;
                    // Any write through Selected clears the parent's Cancelled flag, whichever
                    // value is written.
                    if (_parent.Cancelled)
                    {
                        _parent.Cancelled = false;
                    }
                    RaisePropertyChanged(() => Selected);
                }
            }
        }

        /// <summary>
        /// Checked and Text are plain stored values, not linked to the input; Selected is the
        /// property tied to the input's checked state.
        /// </summary>
        public bool Checked { get; set; }

        public string Text { get; set; }

        #region IDisposable Functionality

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // The flag makes the handlers detach only once, whether Dispose or the finalizer runs
            // first.
            if (_isDisposed) return;
            _productSelectionInput.CheckedChanged -= _productSelectionInput_CheckedChanged;
            _productSelectionInput.EnabledChanged -= _productSelectionInput_EnabledChanged;
            _isDisposed = true;
        }

        #endregion
    }
}
