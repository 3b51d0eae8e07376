/*
 * Gives a graph context menu named access to display-mode menu items held in an imported
 * dictionary. A binding that writes IsContextMenuOpen makes every item re-raise its own change
 * notifications.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    public class ContextMenuViewModel
    {
        public bool IsAllowed { get; set; } = true;

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public ContextMenuViewModel()
        {
        }

        /// <summary>
        /// Keyed by the lowercase names used below; a missing key makes the matching getter throw
        /// KeyNotFoundException.
        /// </summary>
        [Import]
        public Dictionary<string, IGraphDisplayModeChangeMenuItem> ContextMenuItems { get; set; }

        public IGraphDisplayModeChangeMenuItem MulticurveItem
        {
            get
            {
                return ContextMenuItems["multicurve"];
            }
        }

        public IGraphDisplayModeChangeMenuItem SpeechItem
        {
            get
            {
                return ContextMenuItems["speech"];
            }
        }

        public IGraphDisplayModeChangeMenuItem SinusoidItem
        {
            get
            {
                return ContextMenuItems["sinusoid"];
            }
        }

        public IGraphDisplayModeChangeMenuItem DisplayInputItem
        {
            get
            {
                return ContextMenuItems["displayinput"];
            }
        }

        public IGraphDisplayModeChangeMenuItem DisplayDeviceGainItem
        {
            get
            {
                return ContextMenuItems["displaydevicegain"];
            }
        }

        /// <summary>
        /// Always reads null, and any written value, true, false or null, makes every item refresh
        /// its notifications.
        /// </summary>
        public bool? IsContextMenuOpen
        {
            get { return null; }
            set
            {
                // these items dont notify other view models using the context menu
                foreach (KeyValuePair<string, IGraphDisplayModeChangeMenuItem> kvp in this.ContextMenuItems)
                {
                    kvp.Value.RaisePropertyChangeNotifications();
                }
            }
        }

    }
}
