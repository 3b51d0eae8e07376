/*
 * Backs the Verify Comfort panel, which plays tones and sets a sweep speed through Action
 * delegates assigned from outside and shows two translated information boxes. The constructor
 * binds each ICommand to a private Execute method that calls the matching delegate and does
 * nothing while that delegate is unset. SetPlayTonesStart, SetPlayTonesStop and
 * DisableToneControls set the Can flags as a group and then raise one change notification for all
 * properties, since the flags notify nothing by themselves. On activation, the side on which the
 * feature is enabled is worked out per instrument and checked against SupportedSide.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using SideHelper = Zenrovio.Hia.Audiology.SideHelper;
using UITranslator = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;

namespace Zenrovio.Inspire.FittingViews.WPF.VerifyComfort
{
    /// <summary>
    /// Creates the ViewModel so that a View will be bound while using the
    /// VerifyComfort feature.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VerifyComfortViewModel : AdjustmentFittingViewModel
    {
        #region Fields



        Side _FeatureEnabledSide;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Constructor for the Verify Comfort View Model.
        /// Initiates all the data members for the view model.
        /// </summary>
        [ImportingConstructor]
        public VerifyComfortViewModel(IFittingViewModelContext context, ICurrentMemoryIndexProvider currentMemoryIndexProvider) : base(context)
        {

            PresentTonesInformationCommand = new DelegateCommand(ExecutePresentTonesInformation);
            ToneWestCommand = new DelegateCommand(ExecuteToneWest);
            StopCommand = new DelegateCommand(ExecuteStop);
            ToneEastCommand = new DelegateCommand(ExecuteToneEast);
            SweepingSpeedInformationCommand = new DelegateCommand(ExecuteSweepingSpeedInformation);
            SweepSlowCommand = new DelegateCommand(ExecuteSweepSlow);
            SweepMediumCommand = new DelegateCommand(ExecuteSweepMedium);
            SweepFastCommand = new DelegateCommand(ExecuteSweepFast);

        }
        #endregion Constructor



        #region Public Methods
    
        public void SetPlayTonesStart()
        {
            // While tones play, only Stop is available.
            CanSetSlow = false;
            CanSetMedium = false;
            CanSetFast = false;
            CanStop = true;
            CanPlayWest = false;
            CanPlayEast = false;
            // A null property name tells WPF bindings that every property may have changed; this
            // is how the plain auto-property Can flags reach the view.
            OnPropertyChanged((string)null);
        }

        public void SetPlayTonesStop()
        {
            CanSetSlow = true;
            // In synchronous cloud fitting only the slow sweep is re-enabled after tones stop, and
            // medium and fast stay off.
            if (IsSynchronousCloudFitting)
            {
                CanSetMedium = false;
                CanSetFast = false;
            }
            else
            {
                CanSetMedium = true;
                CanSetFast = true;
            }
            CanStop = false;
            CanPlayWest = true;
            CanPlayEast = true;
            OnPropertyChanged((string)null);
        }

        public void DisableToneControls()
        {
            CanSetSlow = false;
            CanSetMedium = false;
            CanSetFast = false;
            CanStop = false;
            CanPlayWest = false;
            CanPlayEast = false;
            OnPropertyChanged((string)null);
        }
        #endregion Public Methods

        #region Public Properties
        public ICommand PresentTonesInformationCommand { get; private set; }

        public ICommand ToneWestCommand { get; private set; }

        public ICommand StopCommand { get; private set; }

        public ICommand ToneEastCommand { get; private set; }

        public ICommand SweepingSpeedInformationCommand { get; private set; }

        public ICommand SweepSlowCommand { get; private set; }

        public ICommand SweepMediumCommand { get; private set; }

        public ICommand SweepFastCommand { get; private set; }

        /// <summary>
        /// Each Execute method checks its delegate for null, so an unassigned delegate leaves its
        /// command doing nothing.
        /// </summary>
        public Action PlayToneWest { get; set; }

        public Action PlayToneEast { get; set; }

        public Action StopPlayingTones { get; set; }

        public Action SetSweepSlow { get; set; }

        public Action SetSweepMedium { get; set; }

        public Action SetSweepFast { get; set; }

        /// <summary>
        /// These raise no change notification; the view sees new values only after one of the Set
        /// methods above raises OnPropertyChanged with a null name.
        /// </summary>
        public bool CanPlayWest { get; set; }

        public bool CanPlayEast { get; set; }

        public bool CanStop { get; set; }

        public bool CanSetSlow { get; set; }

        public bool CanSetMedium { get; set; }

        public bool CanSetFast { get; set; }

        public IAudiometerManager AudiometerManager { get; set; }

        /// <summary>
        /// False when no AudiometerManager has been assigned.
        /// </summary>
        public bool IsSynchronousCloudFitting => AudiometerManager?.IsSynchronousCloudFitting() ?? false;
        public Side FeatureEnabledSide
        {
            get => _FeatureEnabledSide;
            set
            {
                // Every value is rejected while SupportedSide is None. Otherwise None is accepted,
                // and any other value must equal SupportedSide unless SupportedSide is Both.
                // Example: SupportedSide Left accepts Left or None but throws for Right or Both.
                if (SupportedSide == Side.None || (value != SupportedSide && SupportedSide != Side.Both && value != Side.None))
                    throw new ArgumentOutOfRangeException("Specified FeatureEnabledSide not contained in SupportedSide");  
                _FeatureEnabledSide = value;
                RaisePropertyChanged(() => FeatureEnabledSide);
            }
        }
        #endregion Public Properties

        #region Protected/Private Methods/Properties

        protected override void SetActive()
        {
            base.SetActive();

            // Runs after base activation. A side is enabled when its instrument has VerifyLoudness
            // and either has PersonalAmplification or is not an open-ear model; in cloud fitting
            // it also needs the cloud discomfort-test feature. Example: VerifyLoudness without
            // PersonalAmplification on an open-ear model gives false.
            SetFeatureEnabledSide(side =>
            {
                IAudiologyInstrument instrument = GetInstrument(side).Instrument;
                bool hasVerifyComfort = instrument.Has(AudiologyFeature.VerifyLoudness);

                bool supportsPersonalAmplification = instrument.Has(AudiologyFeature.PersonalAmplification);
                hasVerifyComfort &= supportsPersonalAmplification || (!supportsPersonalAmplification && !instrument.Model.OpenEar);

                if (IsCloudFitting)
                {
                    bool supportsPersonalAmplificationWithCloudFitting = instrument.Has(AudiologyFeature.DiscomfortTestWithSoundDisplayCloudFitting);
                    hasVerifyComfort &= supportsPersonalAmplificationWithCloudFitting;
                }

                return hasVerifyComfort;
            });
        }

        private void SetFeatureEnabledSide(Predicate<Side> isSideEnabled)
        {
            // Collects only the single sides in SupportedSide that pass the predicate; with
            // SupportedSide Both and only Right passing, the result is Right. Assigning through
            // the property applies its check, which throws while SupportedSide is None.
            var currentSupportingSide = new SideHelper();

            foreach (var currenSupportingSide in new SideHelper(SupportedSide).SingleSideIterator)
            {
                if (isSideEnabled(currenSupportingSide))
                {
                    currentSupportingSide.Add(currenSupportingSide);
                }
            }

            FeatureEnabledSide = currentSupportingSide.Side;
        }

        private void ExecutePresentTonesInformation(object parameter)
        {
            // Builds five translated paragraphs, each ending in a newline, with an extra blank
            // line after the first and the third, and shows them in an information box with an OK
            // button.
            StringBuilder infoMessage = new StringBuilder("");

            infoMessage.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.VC_Present_Tones_Information_1) + Environment.NewLine);
            infoMessage.Append(Environment.NewLine);
            infoMessage.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.VC_Present_Tones_Information_2) + Environment.NewLine);
            infoMessage.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.VC_Present_Tones_Information_3) + Environment.NewLine);
            infoMessage.Append(Environment.NewLine);
            infoMessage.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.VC_Present_Tones_Information_4) + Environment.NewLine);
            infoMessage.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.VC_Present_Tones_Information_5) + Environment.NewLine);

            SimpleCustomWpfMessageBox.Show
            (
                infoMessage.ToString(),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.VC_Title_PEC),
                MessageBoxButtons.OK,
                CustomMessageBoxIcon.Information
            );
        }

        private void ExecuteToneWest(object parameter)
        {
            if (PlayToneWest != null)
            {
                PlayToneWest();
            }
        }

        private void ExecuteStop(object parameter)
        {
            if (StopPlayingTones != null)
            {
                StopPlayingTones();
            }
        }

        private void ExecuteToneEast(object parameter)
        {
            if (PlayToneEast != null)
            {
                PlayToneEast();
            }
        }

        /// <summary>
        /// Shows one translated explanation of the sweep speeds under the same title as the tones
        /// information.
        /// </summary>
        private void ExecuteSweepingSpeedInformation(object parameter)
        {
            SimpleCustomWpfMessageBox.Show
            (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.VC_Sweeping_Speed_Information),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.VC_Title_PEC),
                MessageBoxButtons.OK,
                CustomMessageBoxIcon.Information
            );
        }

        private void ExecuteSweepSlow(object parameter)
        {
            if (SetSweepSlow != null)
            {
                SetSweepSlow();
            }
        }

        private void ExecuteSweepMedium(object parameter)
        {
            if (SetSweepMedium != null)
            {
                SetSweepMedium();
            }
        }

        private void ExecuteSweepFast(object parameter)
        {
            if (SetSweepFast != null)
            {
                SetSweepFast();
            }
        }
        #endregion Protected Methods/Properties
    }
}
