/*
 * Backs the initial-fit experience dialog. It works out which ears still need the dialog and
 * offers four experience choices, one of which carries a list of other-manufacturer entries. On OK
 * it writes the chosen level into each included instrument's fitting data and runs the initial
 * best fit. The constructor records the incoming side, builds the option lists, narrows
 * CurrentSide to the qualifying ears, and then recomputes the manufacturer levels for that
 * narrowed side. Selection lives on the option objects, and their change events are re-raised as
 * IsAnyOptionSelected so that bindings on it refresh.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using DataTracking;
    using Hia.Audiology;
    using Hia.Audiology.Instrument;
    using Inspire.Framework.FittingLogicCore;
    using Inspire.Framework.GlobalResources;
    using Inspire.OfficeSystem;
    using InspireStringEnums;
    using Shared.Controls.WPF;
    using EnumExtensions = Hia.Audiology.EnumExtensions;

    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InitialExperienceManagerViewModel : ExperienceManagerViewModel
    {
        /// <summary>
        /// Compared by exact string equality with the manufacturer name from ManufacturerInfos; on
        /// a match a translated display name replaces the raw name in the ExperienceWithUs text.
        /// </summary>
        private const string PartnerGroupManufacturerName = "Northwind Hearing Alliance";

        /// <summary>
        /// Side held by the base class when the dialog was created; ExecuteOk puts it back, because
        /// DetermineSide overwrites CurrentSide with only the ears that need the dialog.
        /// </summary>
        private readonly Side _savedSide;
        /// <summary>
        /// Shared by reference with the ExperienceWithOther option's SecondaryOptions, so the level
        /// updates made in the constructor are seen through that option as well.
        /// </summary>
        private List<OtherManufacturer> _otherManufacturers;
        private List<InitialExperienceManagerOption> _initialExperienceManagerOptions;

        [ImportingConstructor]
        public InitialExperienceManagerViewModel(ExperienceManagerOptionRadioButtonViewModel experienceManagerOptionRadioButtonViewModel, IFittingViewModelContext context)
            : base(experienceManagerOptionRadioButtonViewModel, context)
        {
            // Must be captured before DetermineSide replaces CurrentSide.
            _savedSide = CurrentSide;
            // The options must exist before DetermineSide runs; the manufacturer levels are
            // recomputed afterwards, so the severe-to-profound check sees the narrowed side.
            CreateInitialExperienceManagerOptions();
            DetermineSide();
            // The first levels were computed while CreateOtherManufacturer ran against the
            // unnarrowed side; only the four non-power entries depend on the loss check, and they
            // are rewritten here.
            foreach (OtherManufacturer otherManufacturer in _otherManufacturers)
            {
                otherManufacturer.ExperienceLevel = GetExperienceLevelForManufacturerOption(otherManufacturer.Manufacturer);
            }
        }

        /// <summary>
        /// The side is fixed by DetermineSide, so the dialog never lets the user switch ears.
        /// </summary>
        public override bool AllowSideChange
        {
            get { return false; }
        }

        public List<InitialExperienceManagerOption> InitialExperienceManagerOptions
        {
            get { return _initialExperienceManagerOptions; }
        }

        /// <summary>
        /// Recomputed on every read; Option_PropertyChanged raises its change notification whenever
        /// an option reports a change.
        /// </summary>
        public bool IsAnyOptionSelected
        {
            get { return _initialExperienceManagerOptions.Any(o => o.IsSelected); }
        }

        /// <summary>
        /// If several options are selected, the first one in list order wins; the result is null
        /// when none is selected.
        /// </summary>
        private InitialExperienceManagerOption SelectedOption
        {
            get
            {
                if (!IsAnyOptionSelected)
                {
                    return null;
                }

                return _initialExperienceManagerOptions.First(o => o.IsSelected);
            }
        }

        /// <summary>
        /// With nothing selected this yields Off. For ExperienceWithOther, the level comes from the
        /// chosen manufacturer entry, so its own Off level is never used. For example, with a
        /// severe-to-profound loss and the first entry chosen it gives Level3, and without that
        /// loss it gives Level1.
        /// </summary>
        private ExperienceLevelGeneration2 SelectedExperienceLevel
        {
            get
            {
                var selectedOption = SelectedOption;
                if (selectedOption == null)
                {
                    return ExperienceLevelGeneration2.Off;
                }

                if (selectedOption.HasSecondaryOptions)
                {
                    return selectedOption.SelectedSecondaryOption.ExperienceLevel;
                }

                return selectedOption.ExperienceLevel;
            }
        }

        /// <summary>
        /// Applies the selection to every single ear in the narrowed CurrentSide, then restores the
        /// recorded side and lets the base class finish. SelectedOption is read several times and
        /// is not null-checked here.
        /// </summary>
        protected override void ExecuteOk(object parameter)
        {
            foreach (Side side in EnumExtensions.GetSingleSideIterator(CurrentSide))
            {
                FittingInstrument fittingInstrument = Instruments.GetValue(side);
                var bestFitter = new BestFitter(fittingInstrument);
                var fittingMda = (IFittingMdaV6)fittingInstrument.Instrument.FittingMDA;
                PediatricGroup pediatricGroup = fittingMda.PediatricGroup;
                // The dialog's generation-2 level is converted to the fitting model's enum and
                // stored on the instrument before the best fit is initialized with the same value.
                InitialFitExperienceLevel experienceLevel = EnumExtensions.ConvertToInitialFitExperienceLevel(SelectedExperienceLevel);
                fittingMda.InitialFitExperienceLevel = experienceLevel;
                // Power fitting is passed as a separate flag as well as through the Power
                // experience level.
                bool isPowerFitting = SelectedOption.ExperienceOption == InitialExperienceOption.PowerFitting;
                bestFitter.InitialFitInitialize(pediatricGroup, experienceLevel, isPowerFitting);
                // Called once per ear in the loop, so a two-ear fit records the event twice. The
                // manufacturer text is the enum name of the chosen entry for ExperienceWithOther
                // and empty for the other options.
                TrackData.TrackExperienceManagerInitialFit(
                    SelectedOption.DataTrackingValue,
                    SelectedOption.HasSecondaryOptions ? SelectedOption.SelectedSecondaryOption.Manufacturer.ToString() : string.Empty);
            }

            CurrentSide = _savedSide;
            base.ExecuteOk(parameter);
        }

        /// <summary>
        /// Builds the set of ears that should get the dialog and stores it in CurrentSide; if no
        /// ear qualifies, the result is Side.None.
        /// </summary>
        private void DetermineSide()
        {
            Side side = Side.None;
            foreach (Side singleSide in EnumExtensions.GetSingleSideIterator(Side.Both))
            {
                // A missing pair entry or a missing instrument skips the ear instead of failing.
                IAudiologyInstrument instrument = Instruments?.GetValue(singleSide)?.Instrument;
                if (instrument == null)
                {
                    continue;
                }

                var fittingMda = (IFittingMdaV6)instrument.FittingMDA;
                // Ears already adjusted by BestFitPro are left out even if their flag is set.
                if (fittingMda.ChangedByBestFitPro)
                {
                    continue;
                }

                // The app setting forces the dialog only on an exact, case-sensitive match with
                // "true"; the BestFitPro skip above still applies.
                if (fittingMda.ShouldShowExperienceManagerDialog || SDKAppSettings.GetAppSettingFromAnywhere("AlwaysShowInitialExperienceManagerDialog") == "true")
                {
                    side = EnumExtensions.AddSide(side, singleSide);
                    // The flag is cleared as soon as the ear is taken, so the dialog is not
                    // requested again for it, even if OK is never pressed.
                    fittingMda.ShouldShowExperienceManagerDialog = false;

                    // A CROS receiver pulls in the opposite ear when that ear holds a transmitter,
                    // even if the transmitter's own flag is not set. For example, a receiver on
                    // the right with a transmitter on the left gives Both.
                    if (instrument.CrosBiCrosDeviceType == Hia.Audiology.Definition.CrosBiCrosDeviceType.Receiver)
                    {
                        Side oppositeSide = EnumExtensions.GetOppositeSide(singleSide);
                        IAudiologyInstrument oppositeInstrument = Instruments?.GetValue(oppositeSide)?.Instrument;
                        bool isTransmitterOpposite = oppositeInstrument != null
                            && oppositeInstrument.CrosBiCrosDeviceType == Hia.Audiology.Definition.CrosBiCrosDeviceType.Transmitter;
                        if (isTransmitterOpposite)
                        {
                            side = EnumExtensions.AddSide(side, oppositeSide);
                        }
                    }
                }
            }

            CurrentSide = side;
        }

        private void CreateInitialExperienceManagerOptions()
        {
            // Order matters: the first entry becomes the default selection of the
            // ExperienceWithOther option.
            _otherManufacturers = new List<OtherManufacturer>
            {
                CreateOtherManufacturer(ManufacturerOption.OtherManufacturer),
                CreateOtherManufacturer(ManufacturerOption.Oticon),
                CreateOtherManufacturer(ManufacturerOption.Elroto),
                CreateOtherManufacturer(ManufacturerOption.Resound),
                CreateOtherManufacturer(ManufacturerOption.Widex),
            };

            // Each option's ExperienceLevel is fixed here, while the secondary entries keep their
            // own levels. DataTrackingValue is the label sent to TrackData.
            _initialExperienceManagerOptions = new List<InitialExperienceManagerOption>
            {
                new InitialExperienceManagerOption
                {
                    ExperienceOption = InitialExperienceOption.Inexperienced,
                    Text = GetStringForExperienceOption(InitialExperienceOption.Inexperienced),
                    ExperienceLevel = GetExperienceLevelForExperienceOption(InitialExperienceOption.Inexperienced),
                    HasSecondaryOptions = false,
                    SecondaryOptions = new List<OtherManufacturer>(),
                    DataTrackingValue = "Minimal",
                },
                new InitialExperienceManagerOption
                {
                    ExperienceOption = InitialExperienceOption.ExperienceWithUs,
                    Text = GetStringForExperienceOption(InitialExperienceOption.ExperienceWithUs),
                    ExperienceLevel = GetExperienceLevelForExperienceOption(InitialExperienceOption.ExperienceWithUs),
                    HasSecondaryOptions = false,
                    SecondaryOptions = new List<OtherManufacturer>(),
                    DataTrackingValue = "Zenrovio",
                },
                new InitialExperienceManagerOption
                {
                    ExperienceOption = InitialExperienceOption.ExperienceWithOther,
                    Text = GetStringForExperienceOption(InitialExperienceOption.ExperienceWithOther),
                    ExperienceLevel = GetExperienceLevelForExperienceOption(InitialExperienceOption.ExperienceWithOther),
                    HasSecondaryOptions = true,
                    SecondaryOptions = _otherManufacturers,
                    SelectedSecondaryOption = _otherManufacturers[0],
                    DataTrackingValue = "Other",
                },
                new InitialExperienceManagerOption
                {
                    ExperienceOption = InitialExperienceOption.PowerFitting,
                    Text = GetStringForExperienceOption(InitialExperienceOption.PowerFitting),
                    ExperienceLevel = GetExperienceLevelForExperienceOption(InitialExperienceOption.PowerFitting),
                    HasSecondaryOptions = false,
                    SecondaryOptions = new List<OtherManufacturer>(),
                    DataTrackingValue = "Power",
                },
            };

            // Subscribed once per option and never removed here; the options live as long as this
            // view model.
            foreach (InitialExperienceManagerOption option in _initialExperienceManagerOptions)
            {
                option.PropertyChanged += Option_PropertyChanged;
            }
        }

        /// <summary>
        /// Its ExperienceLevel depends on CurrentSide at call time, which is why the constructor
        /// recomputes it later.
        /// </summary>
        private OtherManufacturer CreateOtherManufacturer(ManufacturerOption option)
        {
            return new OtherManufacturer
            {
                Manufacturer = option,
                ManufacturerName = GetStringForManufacturerOption(option),
                ExperienceLevel = GetExperienceLevelForManufacturerOption(option),
            };
        }

        /// <summary>
        /// Ignores which property changed and always re-raises IsAnyOptionSelected.
        /// </summary>
        private void Option_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsAnyOptionSelected));
        }

        /// <summary>
        /// Returns translated display text; any value outside the four options yields an empty
        /// string.
        /// </summary>
        private string GetStringForExperienceOption(InitialExperienceOption option)
        {
            switch (option)
            {
                case InitialExperienceOption.Inexperienced:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerInexperienced);
                case InitialExperienceOption.ExperienceWithUs:
                    string manufacturerName = ManufacturerInfos.Instance.InspireManufacturerInfo.ManufacturerName;
                    // The translated template receives the display name as its first format
                    // argument.
                    string displayName = manufacturerName == PartnerGroupManufacturerName
                        ? UITranslator.GetString(InspireStringKeys.ExperienceManagerPartnerGroupManufacturerName)
                        : manufacturerName;
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.ExperienceManagerExperienceWithManufacturer), displayName);
                case InitialExperienceOption.ExperienceWithOther:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerExperienceWithOther);
                case InitialExperienceOption.PowerFitting:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerPowerFitting);
                default:
                    return string.Empty;
            }
        }

        private string GetStringForManufacturerOption(ManufacturerOption option)
        {
            switch (option)
            {
                case ManufacturerOption.OtherManufacturer:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerOtherManufacturer);
                case ManufacturerOption.Oticon:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerOticon);
                case ManufacturerOption.Elroto:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerElroto);
                case ManufacturerOption.Resound:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerResound);
                case ManufacturerOption.Widex:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerWidex);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// ExperienceWithOther deliberately falls through to Off, because its level is taken from
        /// the selected manufacturer entry instead.
        /// </summary>
        private ExperienceLevelGeneration2 GetExperienceLevelForExperienceOption(InitialExperienceOption option)
        {
            switch (option)
            {
                case InitialExperienceOption.Inexperienced:
                    return ExperienceLevelGeneration2.Level1;
                case InitialExperienceOption.ExperienceWithUs:
                    return ExperienceLevelGeneration2.Level3;
                case InitialExperienceOption.PowerFitting:
                    return ExperienceLevelGeneration2.Power;
                default:
                    return ExperienceLevelGeneration2.Off;
            }
        }

        /// <summary>
        /// The loss check runs against CurrentSide as it stands at the moment of the call.
        /// </summary>
        private ExperienceLevelGeneration2 GetExperienceLevelForManufacturerOption(ManufacturerOption option)
        {
            bool hasSevereToProfoundLoss = CheckForSPHL();
            switch (option)
            {
                case ManufacturerOption.OtherManufacturer:
                case ManufacturerOption.Oticon:
                case ManufacturerOption.Elroto:
                case ManufacturerOption.Resound:
                    // Level3 when any included ear shows a severe-to-profound loss, otherwise
                    // Level1.
                    return hasSevereToProfoundLoss ? ExperienceLevelGeneration2.Level3 : ExperienceLevelGeneration2.Level1;
                case ManufacturerOption.Widex:
                    return ExperienceLevelGeneration2.Power;
                default:
                    return ExperienceLevelGeneration2.Off;
            }
        }

        /// <summary>
        /// Returns true as soon as any single ear in CurrentSide has an instrument whose audiogram
        /// and fitting formula indicate a severe-to-profound loss; ears without an instrument are
        /// skipped.
        /// </summary>
        private bool CheckForSPHL()
        {
            foreach (Side side in EnumExtensions.GetSingleSideIterator(CurrentSide))
            {
                FittingInstrument fittingInstrument = Instruments.GetValue(side);
                if (fittingInstrument == null)
                {
                    continue;
                }

                // The fitting formula is part of the loss check, so the same audiogram may be
                // judged differently under different formulas.
                FittingFormula fittingFormula = ((IFittingMdaV1)fittingInstrument.Instrument.FittingMDA).FittingFormula;
                Audiogram audiogram = fittingInstrument.Audiogram;
                if (CommonFittingDataFunctions.IsSevereToProfoundHearingLossPresent(side, audiogram, fittingFormula))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// One row of the dialog; only IsSelected raises a change notification, while every other
        /// property is set once at creation.
        /// </summary>
        public class InitialExperienceManagerOption : PropertyChangedViewModel
        {
            private bool _isSelected;

            public string Text { get; set; }

            public ExperienceLevelGeneration2 ExperienceLevel { get; set; }

            public InitialExperienceOption ExperienceOption { get; set; }

            public bool HasSecondaryOptions { get; set; }

            public List<OtherManufacturer> SecondaryOptions { get; set; }

            public OtherManufacturer SelectedSecondaryOption { get; set; }

            /// <summary>
            /// Built from the enum name rather than its number; for example, PowerFitting gives
            /// "InitialExperienceOption_PowerFitting".
            /// </summary>
            public string InitialExperienceManagerAutomationId
            {
                get { return string.Format(CultureInfo.CurrentCulture, "InitialExperienceOption_{0}", ExperienceOption); }
            }

            public string InitialExperienceManagerComboBoxAutomationId
            {
                get { return string.Format(CultureInfo.CurrentCulture, "ExperienceOptionComboBox_{0}", ExperienceOption); }
            }

            /// <summary>
            /// Setting it notifies listeners, which the parent uses to refresh IsAnyOptionSelected.
            /// </summary>
            public bool IsSelected
            {
                get { return _isSelected; }
                set { SetProperty(ref _isSelected, value, "IsSelected"); }
            }

            public string DataTrackingValue { get; set; }
        }

        /// <summary>
        /// Plain data holder with no change notification, so a later ExperienceLevel update reaches
        /// the view only if the view rereads it.
        /// </summary>
        public class OtherManufacturer
        {
            public string ManufacturerName { get; set; }

            public ManufacturerOption Manufacturer { get; set; }

            public ExperienceLevelGeneration2 ExperienceLevel { get; set; }
        }

        /// <summary>
        /// The member names appear in the automation ids, so renaming a member changes those ids.
        /// </summary>
        public enum InitialExperienceOption
        {
            Inexperienced = 0,
            ExperienceWithUs = 1,
            ExperienceWithOther = 2,
            PowerFitting = 3,
        }

        /// <summary>
        /// The enum name of the chosen entry is sent to data tracking, so renaming a member changes
        /// the tracked text.
        /// </summary>
        public enum ManufacturerOption
        {
            OtherManufacturer = 0,
            Oticon = 1,
            Elroto = 2,
            Resound = 3,
            Widex = 4,
        }
    }
}
