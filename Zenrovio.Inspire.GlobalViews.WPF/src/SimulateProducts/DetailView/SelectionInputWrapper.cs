/*
 * Adapts a SelectionInput for binding. Text, key, checked and enabled state are read through to
 * the input, and the input's CheckedChanged events become Checked property-change notifications.
 * The remaining display properties are plain values held only by the wrapper. Dispose, or the
 * finalizer, detaches the handler.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
    public class SelectionInputWrapper : PropertyChangedViewModel, ISelectionInputWrapper, IDisposable
    {
        private SelectionInput _input = null;
        private bool _isDisposed;

        public SelectionInputWrapper(SelectionInput input)
        {
            _input = input;
            // Through this subscription the input keeps a reference to the wrapper until Dispose
            // removes it.
            input.CheckedChanged += input_CheckedChanged;
        }

        ~SelectionInputWrapper()
        {
            Dispose(false);
        }

        private void input_CheckedChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Checked);
        }

        public string Text
        {
            get { return _input.Text; }
        }

        public bool Checked
        {
            get { return _input.Checked; }
            set
            {
                // The handler is detached around the write so the input's own CheckedChanged
                // cannot raise a second notification; exactly one is raised here before
                // reattaching.
                _input.CheckedChanged -= input_CheckedChanged;
                _input.Checked = value;
                RaisePropertyChanged(() => Checked);
                _input.CheckedChanged += input_CheckedChanged;
            }
        }

        public string Key
        {
            get { return _input.Key; }
        }

        public bool Selected { get; set; }

        public bool IsPreviewed { get; set; }


        public Visibility Visibility
        {
            get;
            set;
        }
        public bool Enabled
        {
            get { return _input.Enabled; }
        }
        public String ToolTip
        {
            get;
            set;
        }
        public String Name
        {
            get;
            set;
        }
        public Boolean Visible
        {
            get;
            set;
        }

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // Only the first call unsubscribes, and later calls stop at the guard. The disposing
            // flag is not consulted, so the finalizer path also unsubscribes.
            _input.CheckedChanged -= input_CheckedChanged;
            _isDisposed = true;
        }

        #endregion

    }
}
