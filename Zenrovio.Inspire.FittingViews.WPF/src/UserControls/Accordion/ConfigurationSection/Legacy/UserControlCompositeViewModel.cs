using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// This is a ViewModel useful for setting or updating common data for User Controls.
    /// All data in this ViewModel should have an impact on all UserControls and not any specific ones.
    /// </summary>
    public class UserControlCompositeViewModel : PropertyChangedViewModel
    {
        private readonly IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> _booleanAdjustments;
        private readonly BinauralOptionAdjustmentCompositeViewModel _optionAdjustment;
        private readonly BinauralBooleanAdjustmentCompositeViewModel _earToEarAdjustment;
        private readonly bool _isEarToEarConfigurationSupported;
        private readonly string _name;
        /// <summary>
        /// The name is misspelled, and it backs DefaultText.
        /// </summary>
        private readonly string _defualtText; // This is used when the user selects ear to ear, but the parent model does not support it.

        /// <summary>
        /// Returns the BooleanAdjustments.
        /// </summary>
        public IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> BooleanAdjustments
        {
            get { return _booleanAdjustments; }
        }

        /// <summary>
        /// Returns the OptionAdjustment.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel OptionAdjustment
        {
            get { return _optionAdjustment; }
        }

        /// <summary>
        /// Returns the EarToEar Adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarAdjustment
        {
            get { return _earToEarAdjustment; }
        }

        /// <summary>
        /// Returns the Instrument's Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Show the seperator below the Buttons.
        /// This is controlled by a rule in the Bindings and is a result of whether or not we were in ear to ear mode when shutting down this page.
        /// </summary>
        public bool ShowSeparator { get; set; }

        /// <summary>
        /// This checks each binuaral adjustment provided to it and if ANY binaural adjustment has an adjustment, it
        /// returns true
        /// </summary>
        public virtual bool HasAdjustments
        {
            // The ear-to-ear adjustment counts only when the configuration supports ear to ear.
            // BooleanAdjustments must not be null, but an empty list simply adds nothing.
            get { return this.BooleanAdjustments.Any(CompositeAdjustmentHasAdjustment) || CompositeAdjustmentHasAdjustment(this.OptionAdjustment) || (CompositeAdjustmentHasAdjustment(this.EarToEarAdjustment) && _isEarToEarConfigurationSupported); }
        }

        /// <summary>
        /// This determines wheter or not to show the "None" string for the left UserControl.
        /// </summary>
        public bool ShowLeftDefaultText { get { return this.BooleanAdjustments.All(adjustment => adjustment.LeftAdjustment == null) && this.EarToEarAdjustment != null && this.EarToEarAdjustment.ActiveAdjustment != null; } }

        /// <summary>
        /// This determines wheter or not to show the "None" string for the right UserControl.
        /// </summary>
        public bool ShowRightDefaultText { get { return this.BooleanAdjustments.All(adjustment => adjustment.RightAdjustment == null) && this.EarToEarAdjustment != null && this.EarToEarAdjustment.ActiveAdjustment != null; } }
        /// <summary>
        /// This is the Default String to use when an Adjustment does not exist and a custom string was not
        /// defined in the selector.
        /// </summary>
        public string DefaultText { get { return _defualtText; } }

        /// <summary>
        ///  This specifies whether or not to show the right portion of the separator between the binary adjustments
        /// </summary>
        public virtual bool ShowRightInternalSeparator { get { return false; } }

        /// <summary>
        /// This specifies whether or not to show the left portion of the seperator between the binary adjustments
        /// </summary>
        public virtual bool ShowLeftInternalSeparator { get { return false; } }

        /// <summary>
        /// Create a new UserControlCompositeViewModel from a list of sub-composite-viewmodels.
        /// </summary>
        /// <param name="booleanAdjustments"></param>
        /// <param name="optionAdjustment"></param>
        /// <param name="earToEarAdjustment"></param>
        /// <param name="isEarToEarConfigurationSupported"></param>
        /// <param name="name"></param>
        /// <param name="defaultText"></param>
        public UserControlCompositeViewModel(IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> booleanAdjustments, BinauralOptionAdjustmentCompositeViewModel optionAdjustment, BinauralBooleanAdjustmentCompositeViewModel earToEarAdjustment, bool isEarToEarConfigurationSupported, string name, string defaultText)
        {
            _booleanAdjustments = booleanAdjustments;
            _optionAdjustment = optionAdjustment;
            _earToEarAdjustment = earToEarAdjustment;
            _isEarToEarConfigurationSupported = isEarToEarConfigurationSupported;
            _name = name;
            _defualtText = defaultText;
        }

        /// <summary>
        /// A null composite and a composite with no active adjustment both count as having no
        /// adjustment.
        /// </summary>
        protected bool CompositeAdjustmentHasAdjustment([CanBeNull] BinauralBooleanAdjustmentCompositeViewModel compositeViewModel)
        {
            return compositeViewModel != null && compositeViewModel.ActiveAdjustment != null;
        }

        protected bool CompositeAdjustmentHasAdjustment([CanBeNull] BinauralOptionAdjustmentCompositeViewModel compositeViewModel)
        {
            return compositeViewModel != null && compositeViewModel.ActiveAdjustment != null;
        }
    }

    public class MemoryCompositeViewModel : UserControlCompositeViewModel
    {
        private readonly bool _doesEitherInstrumentHaveAutomaticTelephoneEnvironment;
        private readonly bool _isWirelessThroughPhoneSupported;

        public bool DoesEitherInstrumentHaveAutomaticTelephoneEnvironment => _doesEitherInstrumentHaveAutomaticTelephoneEnvironment;

        public bool IsWirelessThroughPhoneSupported => _isWirelessThroughPhoneSupported;

        /// <summary>
        /// First() throws when BooleanAdjustments is empty, so this view model needs at least one
        /// boolean adjustment.
        /// </summary>
        public bool HasRightAdjustment => this.BooleanAdjustments.First().RightAdjustment != null;

        public bool HasLeftAdjustment => this.BooleanAdjustments.First().LeftAdjustment != null;

        public MemoryCompositeViewModel(IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> booleanAdjustments,
            BinauralOptionAdjustmentCompositeViewModel optionAdjustment,
            BinauralBooleanAdjustmentCompositeViewModel earToEarAdjustment,
            bool isEarToEarConfigurationSupported,
            string name,
            string defaultText,
            bool doesEitherInstrumentHaveAutomaticTelephoneEnvironment,
            bool isWirelessThroughPhoneSupported) : base(booleanAdjustments, optionAdjustment, earToEarAdjustment, isEarToEarConfigurationSupported, name, defaultText)
        {
            _doesEitherInstrumentHaveAutomaticTelephoneEnvironment = doesEitherInstrumentHaveAutomaticTelephoneEnvironment;
            _isWirelessThroughPhoneSupported = isWirelessThroughPhoneSupported;
        }
    }

    public class VolumeControlCompositeViewModel : UserControlCompositeViewModel
    {
        private readonly BinauralBooleanAdjustmentCompositeViewModel _tinnitusLevelAdjustment;
        private readonly BinauralBooleanAdjustmentCompositeViewModel _earToEarTinnitusAdjustment;
        private bool _showRightInternalSeparator;
        private bool _showLeftInternalSeparator;

        /// <summary>
        /// Returns the TinnitusLevelAdjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel TinnitusLevelAdjustment
        {
            get { return _tinnitusLevelAdjustment; }
        }

        /// <summary>
        /// Returns the Ear To Ear Tinnitus Adjustment.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EarToEarTinnitusAdjustment
        {
            get { return _earToEarTinnitusAdjustment; }
        }

        /// <summary>
        /// Tinnitus adjustments count as well, and the ear-to-ear tinnitus one counts without the
        /// support check that the base applies to its ear-to-ear adjustment.
        /// </summary>
        public override bool HasAdjustments { get { return base.HasAdjustments || CompositeAdjustmentHasAdjustment(this.TinnitusLevelAdjustment) || CompositeAdjustmentHasAdjustment(this.EarToEarTinnitusAdjustment); } }

        public override bool ShowRightInternalSeparator { get { return _showRightInternalSeparator; } }
        public override bool ShowLeftInternalSeparator { get { return _showLeftInternalSeparator; } }

        public VolumeControlCompositeViewModel(IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> booleanAdjustments, BinauralOptionAdjustmentCompositeViewModel optionAdjustment, BinauralBooleanAdjustmentCompositeViewModel earToEarAdjustment, BinauralBooleanAdjustmentCompositeViewModel tinnitusLevelAdjustment, BinauralBooleanAdjustmentCompositeViewModel earToEarTinnitusAdjustment, bool isEarToEarConfigurationSupported, string name, string defaultText, bool showRightInternalSeparator, bool showleftInternalSeparator)
            : base(booleanAdjustments, optionAdjustment, earToEarAdjustment, isEarToEarConfigurationSupported, name, defaultText)
        {
            _tinnitusLevelAdjustment = tinnitusLevelAdjustment;
            _earToEarTinnitusAdjustment = earToEarTinnitusAdjustment;
            _showRightInternalSeparator = showRightInternalSeparator;
            // The parameter name uses a lowercase "left", and it sets the left separator flag.
            _showLeftInternalSeparator = showleftInternalSeparator;
        }
    }

    public class SelfCheckCompositeViewModel : UserControlCompositeViewModel
    {
        public SelfCheckCompositeViewModel(IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> booleanAdjustments, BinauralOptionAdjustmentCompositeViewModel optionAdjustment, BinauralBooleanAdjustmentCompositeViewModel earToEarAdjustment, bool isEarToEarConfigurationSupported, string name, string defaultText)
            : base(booleanAdjustments, optionAdjustment, earToEarAdjustment, isEarToEarConfigurationSupported, name, defaultText)
        {
        }
    }
}
