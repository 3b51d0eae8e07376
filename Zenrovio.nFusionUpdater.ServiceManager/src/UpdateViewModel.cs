/*
 * Presents one Update to the view by forwarding its properties, adding a localized status text and
 * raising a change notification when the selection flag changes. Hidden and Selected write
 * straight through to the wrapped Update, so any other holder of that same object sees the change.
 */
using System;
using System.Linq.Expressions;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
    public class UpdateViewModel : PropertyChangedViewModel
    {
        private readonly Update _update;

        /// <summary>
        /// Constructs a UpdateViewModel
        /// </summary>
        public UpdateViewModel(Update update)
        {
            _update = update;
        }

        public string Title
        {
            get { return _update.Title; }
        }

        public string Version
        {
            get { return _update.VersionAsString; }
        }

        public string Size
        {
            get { return Update.GetDownloadSizeText(_update); }
        }

        public bool Hidden
        {
            get
            {
                return _update.Hidden;
            }
            set
            {
                // Unlike Selected, setting Hidden raises no change notification.
                _update.Hidden = value;
            }
        }

        public bool Selected
        {
            get { return _update.Selected; }
            set
            {
                // Raises PropertyChanged only on an actual change, and UpdateDetailsViewModel
                // listens for it to refresh its description. Setting the same value again does
                // nothing.
                if (_update.Selected != value)
                {
                    _update.Selected = value;
                    RaisePropertyChanged(() => Selected);
                }
            }
        }

        public Guid Id
        {
            get { return _update.Id; }
        }

        public string StatusText
        {
            get
            {
                // Checks run in priority order: a download error wins over an installation error,
                // which wins over the Installed state. For example, an update with both errors
                // shows the download error text, and an error-free update that is not installed
                // shows the View text.
                if (_update.DownloadError != DownloadError.None)
                {
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError);
                }
                else if (_update.InstallationError != InstallationError.None)
                {
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.InstallationError);
                }
                else if (_update.State == UpdateState.Installed)
                {
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.UpdateComplete);
                }
                else
                {
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.View);
                }
            }

        }

        public bool HasError
        {
            get { return _update.HasError(); }
        }

        public string Description
        {
            get { return _update.Description; }
        }

        public DownloadError DownloadError
        {
            get { return _update.DownloadError; }
        }

        public object DownloadErrorData
        {
            get { return _update.DownloadErrorData; }
        }

        public InstallationError InstallationError
        {
            get { return _update.InstallationError; }
        }

        public object InstallationErrorData
        {
            get { return _update.InstallationErrorData; }
        }

        public Update Update
        {
            get { return _update; }
        }
    }
}
