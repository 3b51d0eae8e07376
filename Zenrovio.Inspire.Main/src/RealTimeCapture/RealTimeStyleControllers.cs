/*
 * Lets the user choose the real time sound view display style and keeps that choice in step with a
 * shared display manager. RealTimeStyleController is the base component: Initialize, effective
 * once, stores the manager, subscribes to its style change event and builds the style items Bars
 * then Lines. When the manager reports a change, the overridable RefreshStyleOptions selects the
 * matching item in a subclass's control, and a user pick flows back through ChangeDisplayStyle.
 * RealTimeStyleListController binds the items to a combo box. RealTimeStyleRadioGroupController
 * binds them to radio buttons and also repositions a views balloon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    public class RealTimeStyleController : Component
    {
        private bool _Initialized;
        private List<RealTimeStyleItem> _styleItems;
        private RealTimeDisplayManager _RealTimeDisplayManager;

        public RealTimeStyleController(IContainer container)
        {
            container.Add(this);
        }

        public void Initialize(RealTimeDisplayManager realTimeDisplayManager)
        {
            // Later calls, including those made from a subclass's own Initialize, return here and
            // keep the first manager, so the event is subscribed once.
            if (_Initialized)
            {
                return;
            }

            _Initialized = true;

            _RealTimeDisplayManager = realTimeDisplayManager;
            RealTimeDisplayManager.SoundViewDisplayStyleChanged += new EventHandler(RealTimeDisplayManager_SoundViewDisplayStyleChanged);

            _styleItems = new List<RealTimeStyleItem>();
            // The radio group sizes itself from this list, so it gets two buttons: index 0 for
            // Bars and 1 for Lines.
            _styleItems.Add(new RealTimeStyleItem(RealTimeDisplayManager.SoundViewDisplayStyle.Bars));
            _styleItems.Add(new RealTimeStyleItem(RealTimeDisplayManager.SoundViewDisplayStyle.Lines));
        }

        /// <summary>
        /// Both subclasses override this to rebind their control from scratch with the stored
        /// manager and control.
        /// </summary>
        protected virtual void HandleStyleItemsChanged()
        {
        }

        protected List<RealTimeStyleItem> StyleItems
        {
            get { return _styleItems; }
        }

        protected RealTimeDisplayManager RealTimeDisplayManager
        {
            get { return _RealTimeDisplayManager; }
        }

        public void ChangeDisplayStyle(RealTimeDisplayManager.SoundViewDisplayStyle displayStyle)
        {
            // The handler is detached while DisplayStyle is written so a change event from this
            // write doesn't run RefreshStyleOptions here. A fresh delegate removes the earlier one
            // because delegates compare by target and method.
            RealTimeDisplayManager.SoundViewDisplayStyleChanged -= new EventHandler(RealTimeDisplayManager_SoundViewDisplayStyleChanged);
            RealTimeDisplayManager.DisplayStyle = displayStyle;
            RealTimeDisplayManager.SoundViewDisplayStyleChanged += new EventHandler(RealTimeDisplayManager_SoundViewDisplayStyleChanged);
        }

        private void RealTimeDisplayManager_SoundViewDisplayStyleChanged(object sender, EventArgs e)
        {
            RefreshStyleOptions();
        }

        protected virtual void RefreshStyleOptions()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing needs the manager set by Initialize, so an uninitialized controller
            // returns before touching it.
            if (!disposing || !_Initialized)
            {
                return;
            }

            RealTimeDisplayManager.SoundViewDisplayStyleChanged -= new EventHandler(RealTimeDisplayManager_SoundViewDisplayStyleChanged);

            base.Dispose(disposing);
        }
    }

    public class RealTimeStyleItem
    {
        private string _Name;
        private RealTimeDisplayManager.SoundViewDisplayStyle _DisplayStyle;

        /// <summary>
        /// Each known style gets its translated name and IsEnabled true. Any other style leaves the
        /// name null and IsEnabled false, so the list controller omits it and the radio group hides
        /// its button.
        /// </summary>
        public RealTimeStyleItem(RealTimeDisplayManager.SoundViewDisplayStyle displayStyle)
        {
            _DisplayStyle = displayStyle;

            switch (_DisplayStyle)
            {
                case RealTimeDisplayManager.SoundViewDisplayStyle.Bars:
                    _Name = UITranslator.GetString(InspireStringKeys.SpeechMapping_StyleBars);
                    IsEnabled = true;
                    break;
                case RealTimeDisplayManager.SoundViewDisplayStyle.Lines:
                    _Name = UITranslator.GetString(InspireStringKeys.SpeechMapping_StyleLines);
                    IsEnabled = true;
                    break;
                case RealTimeDisplayManager.SoundViewDisplayStyle.Cylinders:
                    _Name = UITranslator.GetString(InspireStringKeys.SpeechMapping_StyleCylinders);
                    IsEnabled = true;
                    break;
                default:
                    break;
            }
        }

        public bool IsEnabled { get; private set; }

        public RealTimeDisplayManager.SoundViewDisplayStyle DisplayStyle
        {
            get { return _DisplayStyle; }
        }

        public override string ToString()
        {
            return _Name;
        }
    }

    public class RealTimeStyleListController : RealTimeStyleController
    {
        private ComboBox _Combo;

        public RealTimeStyleListController(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Calling this again moves the controller to another combo, and the old combo's handler is
        /// detached first so it stops writing styles. A null combo leaves the controller unbound.
        /// </summary>
        public void Initialize(RealTimeDisplayManager realTimeDisplayManager, ComboBox combo)
        {
            Initialize(realTimeDisplayManager);

            if (_Combo != null)
            {
                _Combo.SelectedIndexChanged -= new EventHandler(Combo_SelectedIndexChanged);
                _Combo = null;
            }

            _Combo = combo;
            if (_Combo == null)
            {
                return;
            }

            // The combo is refilled with the enabled items in StyleItems order. The handler is
            // attached after the refill, and then RefreshStyleOptions selects the manager's
            // current style.
            _Combo.Items.Clear();
            foreach (RealTimeStyleItem item in StyleItems)
            {
                if (item.IsEnabled)
                {
                    _Combo.Items.Add(item);
                }
            }
            _Combo.SelectedIndexChanged += new EventHandler(Combo_SelectedIndexChanged);

            RefreshStyleOptions();
        }

        protected override void HandleStyleItemsChanged()
        {
            Initialize(RealTimeDisplayManager, _Combo);
        }

        protected override void RefreshStyleOptions()
        {
            // Items are the RealTimeStyleItem objects added in Initialize, so the cast holds.
            // Setting SelectedItem can raise SelectedIndexChanged, which writes the same style
            // back through ChangeDisplayStyle, and if no item matches, the selection stays as it
            // was.
            foreach (object item in _Combo.Items)
            {
                RealTimeStyleItem styleItem = (RealTimeStyleItem)item;
                if (styleItem.DisplayStyle == RealTimeDisplayManager.DisplayStyle)
                {
                    _Combo.SelectedItem = styleItem;
                    break;
                }
            }

            base.RefreshStyleOptions();
        }

        private void Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When the selection is cleared, SelectedItem is null and no style is written.
            if (_Combo.SelectedItem != null)
            {
                ChangeDisplayStyle(((RealTimeStyleItem)_Combo.SelectedItem).DisplayStyle);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (_Combo != null)
            {
                Initialize(null);
            }

            base.Dispose(disposing);
        }
    }

    internal class RealTimeStyleRadioGroupController : RealTimeStyleController
    {
        private SimpleRadioOptionGroup _RadioOptionGroup;
        private RealTimeViewsBalloon _RealTimeViewsBalloon;
        private Dictionary<RealTimeDisplayManager.SoundViewDisplayStyle, AntiAliasRadioButton> _StyleRadioMap
            = new Dictionary<RealTimeDisplayManager.SoundViewDisplayStyle, AntiAliasRadioButton>();

        public RealTimeStyleRadioGroupController(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Rebinding first detaches the old buttons and clears the map, because adding a style key
        /// that is already present to the dictionary would throw.
        /// </summary>
        public void Initialize(RealTimeDisplayManager realTimeDisplayManager, SimpleRadioOptionGroup radioOptionGroup, RealTimeViewsBalloon realTimeViewsBalloon)
        {
            Initialize(realTimeDisplayManager);

            _RealTimeViewsBalloon = realTimeViewsBalloon;

            if (_RadioOptionGroup != null)
            {
                foreach (AntiAliasRadioButton button in _StyleRadioMap.Values)
                {
                    button.CheckedChanged -= RadioButton_CheckedChanged;
                }
                _RadioOptionGroup = null;
                _StyleRadioMap.Clear();
            }

            _RadioOptionGroup = radioOptionGroup;
            if (_RadioOptionGroup == null)
            {
                return;
            }

            // Buttons pair with items by index. The Tag keeps the item so the handler can read its
            // style, and a disabled item gets a hidden button.
            _RadioOptionGroup.RadioButtonCount = StyleItems.Count;
            int count = 0;
            foreach (RealTimeStyleItem styleItem in StyleItems)
            {
                AntiAliasRadioButton button = _RadioOptionGroup.GetByIndex(count);
                button.Visible = styleItem.IsEnabled;
                button.Text = styleItem.ToString();
                button.Tag = styleItem;
                _StyleRadioMap.Add(styleItem.DisplayStyle, button);
                button.CheckedChanged += RadioButton_CheckedChanged;
                count++;
            }

            RefreshStyleOptions();
        }

        protected override void HandleStyleItemsChanged()
        {
            Initialize(RealTimeDisplayManager, _RadioOptionGroup, _RealTimeViewsBalloon);
        }

        protected override void RefreshStyleOptions()
        {
            // The manager's current style must be a key in the map, or the lookup throws. The
            // handler is detached while checking so this programmatic check doesn't call
            // ChangeDisplayStyle or reposition the balloon.
            AntiAliasRadioButton button = _StyleRadioMap[RealTimeDisplayManager.DisplayStyle];
            button.CheckedChanged -= RadioButton_CheckedChanged;
            button.Checked = true;
            button.CheckedChanged += RadioButton_CheckedChanged;

            base.RefreshStyleOptions();
        }

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            AntiAliasRadioButton button = (AntiAliasRadioButton)sender;
            // CheckedChanged also fires when a button loses its check. Only a button that became
            // checked writes the style and repositions the balloon, so Initialize must have
            // supplied a balloon.
            if (button.Checked)
            {
                ChangeDisplayStyle(((RealTimeStyleItem)button.Tag).DisplayStyle);

                _RealTimeViewsBalloon.RepositionToAnchorControl();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (_RadioOptionGroup != null)
            {
                Initialize(null);
            }

            base.Dispose(disposing);
        }
    }
}
