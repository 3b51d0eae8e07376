using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// Manages the LevelView with respect to the RealTimeDisplayManager using a list of 
    /// radio buttons as the UI
    /// </summary>
    public class RealTimeViewRadioGroupController : RealTimeViewController
    {
        private SimpleRadioOptionGroup _RadioOptionGroup = null;
        /// <summary>
        /// Maps each display mode to its button, so every view item must have a distinct
        /// DisplayMode or Add throws.
        /// </summary>
        private Dictionary<RealTimeDataType, AntiAliasRadioButton> _ItemRadioMap = new Dictionary<RealTimeDataType, AntiAliasRadioButton>();

        #region constructor
        /// <summary>
        /// Creates a lististener
        /// </summary>
        public RealTimeViewRadioGroupController(IContainer container)
            : base(container)
        {
        }
        #endregion constructor

        #region methods

        /// <summary>
        /// Intitialzies the listener.
        /// </summary>
        public void Initialize(RealTimeDisplayManager realTimeDisplayManager, SimpleRadioOptionGroup radioOptionGroup)
        {
            // Old button handlers are removed after the base Initialize, so any refresh it
            // triggers can still find the old map entries.
            Initialize(realTimeDisplayManager);

            // clean up the old state
            {
                if (_RadioOptionGroup != null)
                {
                    foreach (AntiAliasRadioButton radio in _ItemRadioMap.Values)
                        radio.CheckedChanged -= RadioButton_CheckedChanged;

                    _RadioOptionGroup = null;
                    _ItemRadioMap.Clear();
                }
            }

            // store the new state
            _RadioOptionGroup = radioOptionGroup;

            if (_RadioOptionGroup == null)
                return;

            // Setting the count rebuilds the buttons, so the old button instances are discarded
            // and the map must already be empty.
            _RadioOptionGroup.RadioButtonCount = this.ViewItems.Count;
            int index = 0;
            foreach (RealTimeViewItem item in this.ViewItems)
            {
                // GetByIndex returns null past the end, but the count was just set to
                // ViewItems.Count, so every index here has a button.
                AntiAliasRadioButton radio = _RadioOptionGroup.GetByIndex(index);
                radio.Text = item.ToString();
                radio.Tag = item;
                _ItemRadioMap.Add(item.DisplayMode, radio);

                // hook in the listener
                radio.CheckedChanged += RadioButton_CheckedChanged;
                ++index;
            }

            // refresh the radio buttons
            RefreshViewOptions();
        }

        /// <summary>
        /// Refreshes the view options.
        /// </summary>
        protected override void RefreshViewOptions()
        {
            // AfterFeedback and QAB must both be view items; otherwise the indexer throws
            // KeyNotFoundException.
            _ItemRadioMap[RealTimeDataType.AfterFeedback].Enabled = _ItemRadioMap[RealTimeDataType.QAB].Enabled = (this.RealTimeDisplayManager.ViewMode != RealTimeDisplayManager.SupportedViewMode.OutputOnly);

            // set the radio button with the associated value to checked
            AntiAliasRadioButton radio = _ItemRadioMap[RealTimeCaptureManager.DataCaptureMode];
            // The handler is detached while checking, so a refresh does not feed back into
            // ChangeDisplayMode.
            radio.CheckedChanged -= RadioButton_CheckedChanged;
            radio.Checked = true;
            radio.CheckedChanged += RadioButton_CheckedChanged;

            // refresh the enabled state
            base.RefreshViewOptions();
        }

        #endregion methods

        #region event handlers

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            var radio = (AntiAliasRadioButton)sender;

            // Checking one button unchecks its sibling, which also raises CheckedChanged, so only
            // the button that became checked acts.
            if (radio.Checked)
                ChangeDisplayMode(((RealTimeViewItem)radio.Tag).DisplayMode);
        }
        #endregion event handlers

        #region overrides

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            // Initialize(null) removes the button handlers and clears the map before base
            // disposal.
            if (_RadioOptionGroup != null)
                Initialize(null);

            base.Dispose(disposing);
        }

        #endregion overrides
    }
}
