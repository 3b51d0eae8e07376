/*
 * Wraps an injected media player manager, set once in the constructor, so the view can bind to it
 * and its code-behind can reach the play and pause commands.
 */
using Zenrovio.Hia.Audiology;
using System.Runtime.CompilerServices;
using InspireStringEnums;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows.Forms.Design;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    public class MediaPlayerViewModel : PropertyChangedViewModel
    {
        public MediaPlayerViewModel(IMediaPlayerManager mediaPlayerManager)
        {
            MediaPlayerManager = mediaPlayerManager;
        }
        public IMediaPlayerManager MediaPlayerManager
        {
            get; private set;
        }
    }
}
