/*
 * Represents one selectable remote control choice for the view, carrying an opaque ID passed in
 * from the caller, a Basic or Advanced type, display text, a tooltip and an embedded image. Any
 * assignment to IsSelected raises SelectionChanged, so an owner can subscribe and coordinate the
 * selection across a group of options.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    public class RemoteControlOption : PropertyChangedViewModel
    {
        private bool _isSelected;

        public event EventHandler SelectionChanged;

        public RemoteControlOption(object id, RemoteControlType type, string text, string toolTip, string image)
        {
            ID = id;
            Type = type;
            Name = text;
            ToolTip = toolTip;
            // Only a file name is passed in, and it is joined to a pack URI pointing at the
            // WirelessConfiguration/Images resources in this assembly.
            Image = new Uri(@"pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/WirelessConfiguration/Images/" + image);
        }

        public RemoteControlType Type { get; }

        public string Name { get; }

        public string ToolTip { get; }

        public Uri Image { get; }

        public object ID { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                SetProperty(ref _isSelected, value, () => IsSelected);
                // SelectionChanged fires on every assignment, including one that repeats the
                // current value, so listeners must check IsSelected themselves.
                OnSelectionChanged();
            }
        }

        private void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, new EventArgs());
        }
    }
}
