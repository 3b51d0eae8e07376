/*
 * Builds the data behind an update-details view: each Update is wrapped in an UpdateViewModel, and
 * the list is exposed together with a close command and a description text for the current
 * selection. A change in any wrapper's Selected flag raises a change notification for
 * SelectedUpdateDescription, so a bound view re-reads the text. The text is the selected update's
 * own description or, when that update has an error, localized download and installation error
 * messages built by the two private helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
    public class UpdateDetailsViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Constructs a UpdateDetailsViewModel
        /// </summary>
        public UpdateDetailsViewModel(Action<object> closeAction, List<Update> updates)
        {
            // Wraps the supplied close action as a command the view can bind to.
            CloseCommand = new DelegateCommand(closeAction);
            var updatesViewModel = new List<UpdateViewModel>();
            foreach (var update in updates)
            {
                var updateViewModel = new UpdateViewModel(update);
                updatesViewModel.Add(updateViewModel);
                // Only a change to Selected matters here, because the description depends on
                // nothing but which updates are selected; other property changes are ignored.
                updateViewModel.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "Selected")
                    {
                        // The lambda names the property without a string literal.
                        RaisePropertyChanged(() => SelectedUpdateDescription);
                    }
                };
            }
            Updates = updatesViewModel;
        }

        public ICommand CloseCommand { get; private set; }

        public List<UpdateViewModel> Updates { get; private set; }

        /// <summary>
        /// Recomputed on each read by filtering Updates, so it reflects the Selected flags as they
        /// are now.
        /// </summary>
        private List<UpdateViewModel> SelectedUpdates
        {
            get
            {
                return Updates.FindAll(updateViewModel => updateViewModel.Selected);
            }
        }

        public string SelectedUpdateDescription
        {
            get
            {
                // Starts empty, which is also the result when zero updates or several updates are
                // selected.
                string strDescriptionText = string.Empty;
                List<UpdateViewModel> selectedUpdates = SelectedUpdates;
                // only show details for one selection
                if (selectedUpdates.Count() == 1)
                {
                    var selectedUpdate = selectedUpdates[0];
                    if (selectedUpdates[0].HasError)
                    {
                        // Both helpers return an empty string for error kinds they do not map, so
                        // either part may be missing.
                        var downloadErrorDescription = GetDownloadErrorDescription(selectedUpdate);
                        var installationErrorDescription = GetInstallationErrorDescription(selectedUpdate);

                        strDescriptionText = downloadErrorDescription;
                        // A blank line separates the two messages only when both are present. For
                        // example, a WebException download error plus a MissingManifest
                        // installation error gives the download line, two newlines, then the
                        // installation line, while a lone download error comes back with no
                        // trailing newlines. If HasError is true but neither error kind is mapped,
                        // the text stays empty.
                        if (strDescriptionText != string.Empty && installationErrorDescription != string.Empty)
                        {
                            strDescriptionText += Environment.NewLine + Environment.NewLine;
                        }
                        strDescriptionText += installationErrorDescription;
                    }
                    else
                    {
                        // An update without an error shows its own description unchanged.
                        strDescriptionText = selectedUpdate.Description;
                    }
                }
                return strDescriptionText;
            }
        }

        /// <summary>
        /// Maps the update's DownloadError to a localized line made of a prefix, a colon and a
        /// space, then a detail message. Most cases format the detail template with
        /// DownloadErrorData under the current culture. None and any unlisted value reach the
        /// default branch and give an empty string.
        /// </summary>
        private string GetDownloadErrorDescription(UpdateViewModel selectedUpdate)
        {
            switch (selectedUpdate.DownloadError)
            {
                case DownloadError.InvalidDirectoryNameError:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadErrorIllegalCharactersInPath),
                        selectedUpdate.DownloadErrorData);

                // This case formats with its own inaccessible backup directory string key.
                case DownloadError.InaccessibleBackupDirectory:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadErrorInaccessibleBackupDirectory),
                        selectedUpdate.DownloadErrorData);

                // An unauthorized access is reported with the inaccessible-target-directory
                // message.
                case DownloadError.UnauthorizedAccessError:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadErrorInaccessibleTargetDirectory),
                        selectedUpdate.DownloadErrorData);

                case DownloadError.InvalidDownloadUriString:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadErrorInvalidDownloadUriString),
                        selectedUpdate.DownloadErrorData);

                // A web failure uses the retry template, with DownloadErrorData as its argument.
                case DownloadError.WebException:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadErrorRetry),
                        selectedUpdate.DownloadErrorData);

                // This detail message takes no argument, so DownloadErrorData is not used here.
                case DownloadError.ValidationError:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadErrorFileSizeMismatch);

                case DownloadError.RetryWithSpaceCheck:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadErrorRetryWithSpaceCheck),
                        selectedUpdate.DownloadErrorData);

                case DownloadError.InvalidForWebsiteFileName:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString("The URI formed by combining BaseAddress and address is invalid."),
                        selectedUpdate.DownloadErrorData);

                case DownloadError.FileInUse:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString("The local file specified by fileName is in use by another thread."),
                        selectedUpdate.DownloadErrorData);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Follows the same pattern for installation errors: a prefix, a colon and a space, then
        /// the detail. InvalidManifest uses a fixed message, the other two mapped kinds format
        /// InstallationErrorData, and every other value, including None, returns an empty string.
        /// </summary>
        private string GetInstallationErrorDescription(UpdateViewModel selectedUpdate)
        {
            switch (selectedUpdate.InstallationError)
            {
                case InstallationError.InvalidManifest:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.InstallationError)
                        + ": "
                        + UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.InstallationErrorInvalidManifest);

                case InstallationError.MissingManifest:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.InstallationError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.InstallationErrorMissingManifest),
                        selectedUpdate.InstallationErrorData);

                case InstallationError.FileOpeningError:
                    return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.InstallationError)
                        + ": "
                        + string.Format(
                        CultureInfo.CurrentCulture,
                        UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.InstallationErrorResourceAccess),
                        selectedUpdate.InstallationErrorData);
                default:
                    return string.Empty;
            }
        }
    }
}
