/*
 * Presents two selection inputs as one selectable item, checked and enabled only when both inputs
 * are. Setting Checked or Selected writes the same value to both inputs. Change events from either
 * input are passed on as Checked or Enabled property-change notifications. Text adds a suffix
 * registered for the second input's key to the first input's text. Dispose, or the finalizer,
 * detaches the handlers attached in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
    public class DualSelectionInputWrapper : PropertyChangedViewModel, ISelectionInputWrapper
    {
        private bool _isDisposed;

        public Hia.Fitting.ProductSelection.SelectionInput Input1 { get; private set; }

        public Hia.Fitting.ProductSelection.SelectionInput Input2 { get; private set; }


        public DualSelectionInputWrapper(Hia.Fitting.ProductSelection.SelectionInput input1, Hia.Fitting.ProductSelection.SelectionInput input2)
        {
            Input1 = input1;
            Input2 = input2;

            input1.CheckedChanged += input_CheckedChanged;
            input2.CheckedChanged += input_CheckedChanged;

            input1.EnabledChanged += input_EnabledChanged;
            input2.EnabledChanged += input_EnabledChanged;
        }

        /// <summary>
        /// Maps a second-input key to the suffix text that Text appends.
        /// </summary>
        private Dictionary<string, string> _textOverrideDictionary = new Dictionary<string, string>();

        public string Text
        {
            get
            {
                // Example: Input1.Text "Alpha" with an entry mapping Input2.Key to "Beta" gives
                // "Alpha Beta"; with no entry it gives "Alpha".
                if (_textOverrideDictionary.ContainsKey(Input2.Key))
                {
                    return Input1.Text + " " + _textOverrideDictionary[Input2.Key];
                }
                else
                {
                    return Input1.Text;
                }
            }
        }

        public void AddTextOverrideToDictionary(string key, string text)
        {
            // The first text registered for a key wins, and later calls with the same key are
            // ignored rather than throwing.
            if (!_textOverrideDictionary.ContainsKey(key))
            {
                _textOverrideDictionary.Add(key, text);
            }
        }

        ~DualSelectionInputWrapper()
        {
            Dispose(false);
        }

        private void input_EnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Enabled);
        }

        private void input_CheckedChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Checked);
        }

        public bool Checked
        {
            get
            {
                return Input1.Checked && Input2.Checked;
            }
            set
            {
                // The handlers are detached during the two writes so any CheckedChanged raised by
                // the inputs cannot trigger extra notifications, such as one seen after Input1
                // changes but before Input2 does. One notification is raised after both are set.
                Input1.CheckedChanged -= input_CheckedChanged;
                Input2.CheckedChanged -= input_CheckedChanged;

                Input1.Checked = value;
                Input2.Checked = value;
                RaisePropertyChanged(() => Checked);

                Input1.CheckedChanged += input_CheckedChanged;
                Input2.CheckedChanged += input_CheckedChanged;
            }
        }

        /// <summary>
        /// Joins both keys with a slash, for example "a" and "b" give "a/b".
        /// </summary>
        public string Key { get { return Input1.Key + "/" + Input2.Key; } }

        public bool Selected
        {
            get { return Input1.Checked && Input2.Checked; }
            set
            {
                // Same write-both-inputs sequence as the Checked setter, with the handlers
                // detached during the writes.
                Input1.CheckedChanged -= input_CheckedChanged;
                Input2.CheckedChanged -= input_CheckedChanged;

                Input1.Checked = value;
                Input2.Checked = value;
                RaisePropertyChanged(() => Checked);

                Input1.CheckedChanged += input_CheckedChanged;
                Input2.CheckedChanged += input_CheckedChanged;
            }
        }

        public bool IsPreviewed { get; set; }

        public Visibility Visibility { get; set; }

        /// <summary>
        /// False as soon as either input is disabled.
        /// </summary>
        public bool Enabled { get { return Input1.Enabled && Input2.Enabled; } }

        public string ToolTip { get; set; }

        public string Name { get; set; }

        public bool Visible { get; set; }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // The flag makes repeated calls detach the handlers only once. The disposing argument
            // is not consulted, so the finalizer path does the same work.
            if (_isDisposed) return;

            Input1.CheckedChanged -= input_CheckedChanged;
            Input2.CheckedChanged -= input_CheckedChanged;
            Input1.EnabledChanged -= input_EnabledChanged;
            Input2.EnabledChanged -= input_EnabledChanged;

            _isDisposed = true;
        }
    }
}
