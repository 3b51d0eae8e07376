/*
 * Presents one connected TeleHear patient. The display name comes from the patient given to the
 * constructor, while each side's device model, style and serial number are computed on every read
 * from ConnectedPatientInfo, which callers set separately. One command asks for confirmation and
 * starts a new cloud fitting, allowed only while the active view is not a fitting view; the other
 * opens the patient's device page in the TeleHear portal. None of the computed properties raise
 * change notifications, so bindings see new values only when they read again.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    public class PatientConnectedViewModel : PropertyChangedViewModel
    {
        #region ICommands

        private ICommand _loadCloudSessionCommand;
        private ICommand _openTeleHearDetailPage;

        public string LoadCloudSessionText
        {
            get { return "This is the button text"; }
        }

        /// <summary>
        /// Created once on first read; its can-execute check reruns CanStartRemoteSession each time
        /// it is queried.
        /// </summary>
        public ICommand LoadCloudSessionCommand
        {
            get
            {
                return _loadCloudSessionCommand ??
                       (_loadCloudSessionCommand = new DelegateCommand((object obj) =>
                                                                                       {
                                                                                           StartRemoteSession();
                                                                                       }, (object obj) =>
                                                                                                            {
                                                                                                                return CanStartRemoteSession();
                                                                                                            }));
            }
        }

        /// <summary>
        /// Opens the portal page and has no can-execute condition.
        /// </summary>
        public ICommand OpenTeleHearDetailPage
        {
            get
            {
                return _openTeleHearDetailPage ??
                       (_openTeleHearDetailPage = new DelegateCommand((object obj) =>
                                                                                    {
                                                                                        LaunchTeleHearDetailPage();
                                                                                    }));
            }
        }

        #endregion

        #region Helpers
        public string ConnectedPatientDisplayName
        {
            get
            {
                // Null when no patient was passed in.
                return SelectedPatient?.PatientDisplayName;
            }
        }

        private DeviceInfo RightDevice
        {
            get
            {
                var info = ConnectedPatientInfo;
                // With no extended info yet, both side lookups yield null and every device
                // property falls back to an empty string.
                if (info == null)
                {
                    return null;
                }

                // The right-side entry is the one whose AidSide is "1". SingleOrDefault gives null
                // when none matches and throws when more than one does.
                return info.DeviceInfo.SingleOrDefault(deviceInfo => deviceInfo.AidSide == "1");
            }
        }

        public String RightDeviceModel
        {
            get { return RightDevice?.Model ?? string.Empty; }
        }

        public String RightDeviceStyle
        {
            get { return GetDeviceStyle(RightDevice); }
        }

        public String RightDeviceSerialNumber
        {
            get { return RightDevice?.SerialNumber ?? string.Empty; }
        }

        private DeviceInfo LeftDevice
        {
            get
            {
                var info = ConnectedPatientInfo;
                if (info == null)
                {
                    return null;
                }

                // The left side matches AidSide "0", with the same single-match rule as the right.
                return info.DeviceInfo.SingleOrDefault(deviceInfo => deviceInfo.AidSide == "0");
            }
        }

        public String LeftDeviceModel
        {
            get { return LeftDevice?.Model ?? string.Empty; }
        }

        public String LeftDeviceStyle
        {
            get { return GetDeviceStyle(LeftDevice); }
        }

        public String LeftDeviceSerialNumber
        {
            get { return LeftDevice?.SerialNumber ?? string.Empty; }
        }
        #endregion

        /// <summary>
        /// Set from outside after construction; the device properties, the fitting start and the
        /// portal link all read it.
        /// </summary>
        public ConnectedPatientExtendedInfo ConnectedPatientInfo { get; set; }

        public ConnectedPatient SelectedPatient { get; private set; }

        /// <summary>
        /// Stores only the patient; ConnectedPatientInfo stays null until it is assigned.
        /// </summary>
        public PatientConnectedViewModel(ICloudServiceProvider serviceProvider, ConnectedPatient connectedPatient) 
        {
            SelectedPatient = connectedPatient;
        }

        private void StartRemoteSession()
        {
            string result = SimpleCustomWpfMessageBox.Show(
                UITranslator.GetString(InspireStringKeys._1644739_Cloud_Fitting_Start_QuestionMessage),
                UITranslator.GetString(InspireStringKeys._1644738_Cloud_Fitting_Start_QuestionTitle),
                System.Windows.Forms.MessageBoxButtons.OKCancel, CustomMessageBoxIcon.Question);

            // Any answer other than OK, including closing the box, leaves things as they are.
            if (result == CustomMessageBoxResult.OK)
            {
                Zenrovio.Inspire.Framework.MVC.ModelHelpers.CloudInstrumentFitting.StartNewFitting(Zenrovio.Inspire.Cloud.CloudService.Instance, ConnectedPatientInfo);
            }
        }

        private bool CanStartRemoteSession()
        {
            //Cannot start if we are already in a fitting or in the middle of configuring one.
            return !(AppController.Instance.ActiveView is IFittingView);
        }

        private String GetDeviceStyle(DeviceInfo device)
        {
            // Parses Style as an invariant integer, casts it to the audiology Style enum and
            // appends Matrix. E.g. Style "2" and Matrix "M" give the enum's name for 2 followed by
            // " M", or "2 M" if no member has that value. A non-numeric Style makes int.Parse
            // throw.
            return device != null
                ? string.Format(CultureInfo.CurrentCulture, "{0} {1}", (Zenrovio.Hia.Audiology.Definition.Style)int.Parse(device.Style, CultureInfo.InvariantCulture),
                    device.Matrix)
                : string.Empty;
        }

        private void LaunchTeleHearDetailPage()
        {
             // Requires ConnectedPatientInfo to be set, since both branches read its PatientID.
             var cloudServiceProvider = CloudManager.Instance.ServiceProvider;
             string patientUrl;

             // Single sign-on users get a URL built by the provider; other users get the e-mail
             // and auth token escaped into the query string.
             if (cloudServiceProvider.CurrentUser.IsHimsaSsoUser)
             {
                 patientUrl = cloudServiceProvider.GetHimsaAuthenticatedTelehearPortalUrl(
                     this.ConnectedPatientInfo.PatientID, cloudServiceProvider.CurrentUser.UserID);
             }
             else
             {
                 // Email and token are URL-escaped, with null treated as empty; the portal
                 // address, patient id and user id go in unescaped. E.g. patient 5 and user 7 end
                 // the redirect path with /portal/patients/5/thrive/device-info/7.
                 patientUrl = String.Format(CultureInfo.InvariantCulture,
                     "{0}/authenticate-user?email={1}&authToken={2}&redirectUrl=/portal/patients/{3}/thrive/device-info/{4}",
                     CloudManager.Instance.ServiceProvider.TeleHearPortalUrl,
                     Uri.EscapeDataString(CloudManager.Instance.ServiceProvider.CurrentUser.EmailAddress ?? string.Empty),
                     Uri.EscapeDataString(CloudManager.Instance.ServiceProvider.CurrentUser.AuthServiceToken ?? string.Empty),
                     this.ConnectedPatientInfo.PatientID,
                     CloudManager.Instance.ServiceProvider.CurrentUser.UserID);
             }
            // Opens the finished URL with the system's default handler.
            Process.Start(patientUrl);
        }
    }
}
