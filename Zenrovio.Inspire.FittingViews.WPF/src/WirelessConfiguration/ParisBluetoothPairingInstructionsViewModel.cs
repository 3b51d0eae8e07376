/*
 * Builds the localized text and the per-accessory entries for a pairing instructions dialog. All
 * content is chosen once in the constructor from the fitting view type. Every string comes from
 * UITranslator, and the accessory name chosen for the view type is formatted into the first and
 * second bullets. Each entry in InstructionsPerAccessory pairs an accessory name, its pairing
 * instruction and an image path. The close command asks the dialog passed to the constructor to
 * close itself.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    public class ParisBluetoothPairingInstructionsViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// isMiniRemoteMicSupported is read only in the default branch, so the remote and
        /// hearing-aid variants ignore it.
        /// </summary>
        public ParisBluetoothPairingInstructionsViewModel(IWPFDialog dialog, FittingViewType viewType, bool isMiniRemoteMicSupported = true)
        {
            _wpfDialog = dialog;
            CloseCommand = new DelegateCommand(ExecuteClose);
            InstructionsPerAccessory = new List<SlotBasedAccessoryPairingInstructions>();

            // There are three variants: the remote control dialog, the table microphone dialog,
            // and a general device dialog used for every other view type.
            switch (viewType)
            {
                // The remote control variant lists two accessories: the remote control and the
                // Starlink remote.
                case FittingViewType.WirelessConfigurationAccessoryMyStarlink:
                    {
                        DialogTitle = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteDialogHeader);
                        // _accessoryName is set in each branch because InstructionsTextBullet1
                        // here and InstructionsTextBullet2 later both format it into their
                        // translated templates.
                        _accessoryName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RemoteControlName);
                        HeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteDialogHeader);
                        InstructionsText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteDialogInstructions1);
                        FinalInstructionsText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteDialogInstructions4);
                        // Formatting with the invariant culture inserts the accessory name into
                        // the translated template without culture-specific formatting.
                        InstructionsTextBullet1 = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteDialogInstructions2), _accessoryName);

                        InstructionsPerAccessory.Add(new SlotBasedAccessoryPairingInstructions(
                           name: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteDialogRemoteControl),
                           instructions: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteDialogInstructions3),
                           imagePath: RemoteControlImagePath));

                        InstructionsPerAccessory.Add(new SlotBasedAccessoryPairingInstructions(
                            name: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairStarlinkDialogStarlinkRemote),
                            instructions: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairStarlinkDialogStarlinkRemotePreInstruction1),
                            imagePath: StarlinkRemoteControlImagePath));
                    }
                    break;

                // The hearing-aid variant lists a single table microphone entry and takes its
                // final text from the same key as the default variant.
                case FittingViewType.WirelessConfigurationAccessoryMyHearingaid:
                    {
                        DialogTitle = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteMicDialogTitle);
                        _accessoryName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundPointsTableMicTableMic);
                        HeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteMicDialogHeader);
                        InstructionsText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteMicDialogInstructions1);
                        FinalInstructionsText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions4);
                        InstructionsTextBullet1 = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteMicDialogTabletInstructions2), _accessoryName);

                        InstructionsPerAccessory.Add(new SlotBasedAccessoryPairingInstructions(
                           name: UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundPointsTableMicTableMic),
                           instructions: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairRemoteMicDialogiPadInstructions3),
                           imagePath: NuanceTableMicImagePath));
                    }
                    break;

                // Every view type other than the two above lands here, including ones not listed
                // in the switch.
                default:
                    {
                        DialogTitle = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions);
                        _accessoryName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceHearingaid);

                        HeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions);
                        InstructionsText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions1);
                        FinalInstructionsText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions4);
                        InstructionsTextBullet1 = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions2), _accessoryName);

                        InstructionsPerAccessory.Add(new SlotBasedAccessoryPairingInstructions(
                            name: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceTvstreameraccessory),
                            instructions: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions5),
                            imagePath: TvStreamerImagePath));

                        // The TV streamer and multi-function accessory entries are always added,
                        // so this list holds two entries, or three when the mini remote mic is
                        // supported.
                        InstructionsPerAccessory.Add(new SlotBasedAccessoryPairingInstructions(
                            name: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceFlexaccessory),
                            instructions: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions6),
                            imagePath: MultiFunctionAccessoryImagePath));

                        // With isMiniRemoteMicSupported false, the list stops at the TV streamer
                        // and multi-function accessory entries.
                        if (isMiniRemoteMicSupported)
                        {
                            InstructionsPerAccessory.Add(new SlotBasedAccessoryPairingInstructions(
                                name: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceRemoteMic),
                                instructions: UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceRemoteMicInstructions),
                                imagePath: MiniRemoteMicImagePath));
                        }
                        break;
                    }
            }
        }

        public string DialogTitle { get; }

        public string HeaderText { get; }

        public string InstructionsText { get; }

        public string InstructionsTextBullet1 { get; }

        /// <summary>
        /// This is recomputed on every read from one shared template key, so each variant gets the
        /// same wording with its own accessory name inserted.
        /// </summary>
        public string InstructionsTextBullet2 => string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions3), _accessoryName);

        /// <summary>
        /// This bullet uses the same text for every view type and does not depend on the accessory
        /// name.
        /// </summary>
        public string InstructionsTextBullet3 => UITranslator.GetString(InspireStringEnums.InspireStringKeys.PairDeviceInstructions7);

        public string FinalInstructionsText { get; }

        /// <summary>
        /// The list is a plain List filled only in the constructor, so entries added later would
        /// raise no change notification to the view.
        /// </summary>
        public IList<SlotBasedAccessoryPairingInstructions> InstructionsPerAccessory { get; }

        public ICommand CloseCommand { get; }

        /// <summary>
        /// With a null dialog, the null-conditional call makes closing a no-op instead of throwing.
        /// </summary>
        private void ExecuteClose(object parameter)
        {
            _wpfDialog?.PerformClose();
        }

        private string _accessoryName;
        private IWPFDialog _wpfDialog;

        /// <summary>
        /// These relative image paths reach the view through ImagePath on each accessory entry.
        /// </summary>
        private const string TvStreamerImagePath = @"../Images/TVS-Popup.png";
        private const string MultiFunctionAccessoryImagePath = @"../Images/MFA-Popup.png";
        private const string RemoteControlImagePath = @"../Images/ParisRemote-Popup.png";
        private const string StarlinkRemoteControlImagePath = @"../Images/Starlink2Remote-Popup.png";
        private const string MiniRemoteMicImagePath = @"../Images/MiniMic-Popup.png";
        private const string NuanceTableMicImagePath = @"../Images/Nuance-Popup.png";
    }
}
