/*
 * Defines the warning types shown in the nav bar's warnings summary. WarningBase stores optional
 * per-side messages and the navigation commands. Each subclass supplies a translated header and
 * content, a severity, and lazily yielded navigation tuples. Each tuple pairs a command from
 * INavigationCommands with a translated label and a Boolean. That Boolean is
 * AppController.Instance.InspireIsInFullMode, a constant true, or a value taken from a constructor
 * flag. Text is fetched through UITranslator on every property read, and some subclasses pick
 * their content text from flags passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    /// <summary>
    /// Abstract class to define warning providing conveience properties for retrieving side specific elements
    /// </summary>
    public abstract class WarningBase : IWarning
    {
        /// <summary>
        /// Subclasses compute Header, Content and Severity on each read. Nothing is cached.
        /// </summary>
        public abstract string Header { get; }

        public abstract string Content { get; }

        public abstract WarningSeverity Severity { get; }

        /// <summary>
        /// Every subclass builds its navigation tuples from this field without a null check, so it
        /// must be non-null whenever Navigations is enumerated.
        /// </summary>
        protected readonly INavigationCommands _Commands;
        /// <summary>
        /// May be null. IndicatorSchemeStyleWarning and DeviceReadRuleNotEqualWarning pass null
        /// here.
        /// </summary>
        protected IEnumerable<Tuple<Side, String>> _SideSpecificWarnings;

        protected WarningBase(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands)
        {
            this._SideSpecificWarnings = warnings;
            this._Commands = commands;
        }

        /// <summary>
        /// Returns the stored sequence as it is, including null, without copying it.
        /// </summary>
        public virtual IEnumerable<Tuple<Side, String>> SideSpecificWarnings => this._SideSpecificWarnings;

        /// <summary>
        /// Each tuple holds the command to run, its translated label, and a Boolean flag.
        /// </summary>
        public abstract IEnumerable<Tuple<ICommand, String, Boolean>> Navigations { get; }
    }

    public class MemoryIntentWarning : WarningBase
    {
        public MemoryIntentWarning(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands) : base(warnings, commands)
        {

        }

        public override string Header => UITranslator.GetString(InspireStringKeys.MemoryIntentWarning_Header);

        public override string Content => UITranslator.GetString(InspireStringKeys.MemoryToneBetterMatch);

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                // Navigations is an iterator, so InspireIsInFullMode is read each time the
                // sequence is enumerated, not when the warning is built. The same holds for every
                // subclass below.
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToMemories, UITranslator.GetString(InspireStringKeys.GotoMemories), AppController.Instance.InspireIsInFullMode);
            }
        }
    }

    public class DuplicateIndicatorWarning : WarningBase
    {
        public DuplicateIndicatorWarning(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands) : base(warnings, commands)
        {

        }

        public override string Header => UITranslator.GetString(InspireStringKeys.DuplicateIndicatorWarning_Header);

        public override string Content => UITranslator.GetString(InspireStringKeys.DuplicateIndicatorWarning_Content);

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToIndicators, UITranslator.GetString(InspireStringKeys.DuplicateIndicatorWarning_Navigate), AppController.Instance.InspireIsInFullMode);
            }
        }
    }

    public class IndicatorSchemeStyleWarning : WarningBase
    {
        /// <summary>
        /// Text supplied by the caller. Content returns it unchanged instead of translating it.
        /// </summary>
        private String _content = null;

        /// <summary>
        /// No side-specific list is passed, so SideSpecificWarnings is null for this type.
        /// </summary>
        public IndicatorSchemeStyleWarning(String content, INavigationCommands commands) : base(null, commands)
        {
            this._content = content;
        }

        public override string Header => UITranslator.GetString(InspireStringKeys.IndicatorWarning_SchemeStyleNumAvail);

        public override string Content => this._content;

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                // Uses the same target and label as DuplicateIndicatorWarning's navigation.
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToIndicators, UITranslator.GetString(InspireStringKeys.DuplicateIndicatorWarning_Navigate), AppController.Instance.InspireIsInFullMode);
            }
        }
    }

    public class FirmwareUpdateAvailableWarning : WarningBase
    {
        /// <summary>
        /// Selects both the content text and the navigation flag.
        /// </summary>
        private readonly bool _isZenvaTecProgrammer;

        public FirmwareUpdateAvailableWarning(IEnumerable<Tuple<Side, String>> sideSpecificWarnings, INavigationCommands commands, bool isZenvaTecProgrammer) : base(sideSpecificWarnings, commands)
        {
            _isZenvaTecProgrammer = isZenvaTecProgrammer;
        }

        public override string Header => UITranslator.GetString(InspireStringKeys.AFUAvailable_Header);

        public override string Content
        {
            get
            {
                // A true flag selects the alternative firmware text. A false flag selects the
                // standard AFU content.
                if (_isZenvaTecProgrammer)
                {
                    return UITranslator.GetString(InspireStringKeys.NewFirmwareVersionTelriria);
                }
                else
                {
                    return UITranslator.GetString(InspireStringKeys.AFUAvailable_Content);
                }
            }
        }

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                // The flag is the inverse of the programmer flag: a true programmer flag yields
                // false here, otherwise true. It does not depend on full mode.
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToFirmwareUpgrade, UITranslator.GetString(InspireStringKeys.AFUAvailable_Navigate), !_isZenvaTecProgrammer);
            }
        }
    }

    public class DeviceReadRuleNotEqualWarning : WarningBase
    {
        private Side _side;

        /// <summary>
        /// The side is held separately and folded into Content, so the side-specific list is null.
        /// </summary>
        public DeviceReadRuleNotEqualWarning(Side side, INavigationCommands commands) : base(null, commands)
        {
            this._side = side;
        }

        public override string Header => UITranslator.GetString(InspireStringKeys.DRRNotEquaLNavWarning_Header);

        /// <summary>
        /// Fills the translated template with a side name. Side.Left gives the left-side string,
        /// and any other value gives the right-side string.
        /// </summary>
        public override string Content => String.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DRRNotEquaLNavWarning_Content), this._side == Side.Left ? UITranslator.GetString(InspireStringKeys.LeftSide) : UITranslator.GetString(InspireStringKeys.RightSide));

        /// <summary>
        /// This type and FeedbackPotentialWarning use RecommendToChange. All other warnings here
        /// are InformationOnly.
        /// </summary>
        public override WarningSeverity Severity => WarningSeverity.RecommendToChange;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToDeviceAccessSettings, UITranslator.GetString(InspireStringKeys.ChangeDeviceAccessSettings), true);
            }
        }
    }

    public class FeedbackPotentialWarning : WarningBase
    {
        public FeedbackPotentialWarning(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands) : base(warnings, commands)
        {

        }

        public override string Header => UITranslator.GetString(InspireStringKeys.ShowFeedbackTestRecommendationWarning);

        public override string Content => UITranslator.GetString(InspireStringKeys.ShowFeedbackTestRecommendationContent);

        public override WarningSeverity Severity => WarningSeverity.RecommendToChange;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                // CreateNavigateToAFICommand is called on each enumeration, so each enumeration
                // gets the command that call returns rather than a stored property.
                yield return new Tuple<ICommand, string, bool>(this._Commands.CreateNavigateToAFICommand(), UITranslator.GetString(InspireStringKeys.ShowFeedbackTestRecommendationDetail), true);
            }
        }
    }

    public class TinnitusStimulusWarning : WarningBase
    {
        public TinnitusStimulusWarning(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands) : base(warnings, commands)
        {

        }

        public override string Header => UITranslator.GetString(InspireStringKeys.OSandWBNavBar_TinnitusStimGood_Header);

        public override string Content => UITranslator.GetString(InspireStringKeys.OSandWBNavBar_TinnitusStimGood_Content);

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToTinnitus, UITranslator.GetString(InspireStringKeys.OSandWBNavBar_TinnitusStimGood_Navigation), AppController.Instance.InspireIsInFullMode);
            }
        }
    }

    public class BalanceControlWarning : WarningBase
    {
        public BalanceControlWarning(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands) : base(warnings, commands)
        {

        }

        public override string Header => UITranslator.GetString(InspireStringKeys.ReallocateVolumeControlOff);

        public override string Content => UITranslator.GetString(InspireStringKeys.ReallocateVolumeControlOffText);

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToCros, UITranslator.GetString(InspireStringKeys.GoToCros), AppController.Instance.InspireIsInFullMode);
            }
        }
    }

    public class SelfLearningWarning : WarningBase
    {
        public SelfLearningWarning(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands) : base(warnings, commands)
        {

        }

        public override string Header => UITranslator.GetString(InspireStringKeys.ShowSelfLearningWarningHeader);

        public override string Content => UITranslator.GetString(InspireStringKeys.ShowSelfLearningWarningOccurrenceContent);

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToSelfLearning, UITranslator.GetString(InspireStringKeys.ShowSelfLearningWarningOccurrenceDetail), AppController.Instance.InspireIsInFullMode);
            }
        }
    }

    public class TinnitusUserControlWarning : WarningBase
    {
        /// <summary>
        /// The two flags select one of three content texts.
        /// </summary>
        bool _truLinkControlsAvailable = false;
        bool _useThrive = false;
        public TinnitusUserControlWarning(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands, bool truLinkControlsAvailable, bool useThrive) : base(warnings, commands)
        {
            _truLinkControlsAvailable = truLinkControlsAvailable;
            _useThrive = useThrive;
        }

        public override string Header => UITranslator.GetString(InspireStringKeys.UserControls);

        public override string Content
        {
            get
            {
                // Trace: truLinkControlsAvailable false gives the first text whatever useThrive
                // is. Available but useThrive false gives the second text. Both true gives the
                // Thrive text.
                if (!_truLinkControlsAvailable)
                {
                    return UITranslator.GetString(InspireStringKeys.TinnitusSoundUserControlDisabled);
                }
                else if (!_useThrive)
                {
                    return UITranslator.GetString(InspireStringKeys.TinnitusSoundControlAndStimCfgDisabled);
                }
                return UITranslator.GetString(InspireStringKeys.Thrive_TinnitusStimControlAndStimCfgDisabled);
            }
        }

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                // The flag is always true here, regardless of full mode.
                yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToUserControls, UITranslator.GetString(InspireStringKeys.GoToControls), true);
            }
        }
    }

    public class MicrophoneOffT2Warning : WarningBase
    {
        /// <summary>
        /// Four flags: two control routes (remote control and on demand) crossed with two sources
        /// (tinnitus and coil).
        /// </summary>
        private readonly bool _t2RemoteControlTinnitusMicOff;
        private readonly bool _t2OnDemandTinnitusMicOff;
        private readonly bool _t2RemoteControlCoilMicOff;
        private readonly bool _t2OnDemandCoilMicOff;

        public MicrophoneOffT2Warning(IEnumerable<Tuple<Side, String>> warnings, INavigationCommands commands, 
            bool t2RemoteControlTinnitusMicOff, bool t2OnDemandTinnitusMicOff, bool t2RemoteControlCoilMicOff, bool t2OnDemandCoilMicOff) 
            : base(warnings, commands)
        {
            _t2RemoteControlTinnitusMicOff = t2RemoteControlTinnitusMicOff;
            _t2OnDemandTinnitusMicOff = t2OnDemandTinnitusMicOff;
            _t2RemoteControlCoilMicOff = t2RemoteControlCoilMicOff;
            _t2OnDemandCoilMicOff = t2OnDemandCoilMicOff;
        }

        public override string Header => UITranslator.GetString(InspireStringKeys.T2MicrophoneOff_Header);

        public override string Content
        {
            get
            {
                // Trace: a remote-control flag and an on-demand flag both set gives the combined
                // text. Only a remote-control flag gives the remote text. Any other case gives the
                // on-demand text, including when all four flags are false.
                if ((_t2RemoteControlTinnitusMicOff || _t2RemoteControlCoilMicOff) && (_t2OnDemandTinnitusMicOff || _t2OnDemandCoilMicOff))
                {
                    return UITranslator.GetString(InspireStringKeys.T2MicrophoneOff_RemoteControl_OnDemand_Content);
                }
                else if (_t2RemoteControlTinnitusMicOff || _t2RemoteControlCoilMicOff)
                {
                    return UITranslator.GetString(InspireStringKeys.T2MicrophoneOff_RemoteControl_Content);
                }
                else
                {
                    return UITranslator.GetString(InspireStringKeys.T2MicrophoneOff_OnDemand_Content);
                }
            }
        }

        public override WarningSeverity Severity => WarningSeverity.InformationOnly;

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            get
            {
                // Yields zero to four entries in a fixed order: tinnitus, memories, controls, then
                // summary. For example, only the remote-control tinnitus flag yields the tinnitus
                // and controls entries, and all four flags false yields none.
                if (_t2RemoteControlTinnitusMicOff || _t2OnDemandTinnitusMicOff)
                {
                    yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToTinnitus, UITranslator.GetString(InspireStringKeys.T2MicrophoneOff_Navigation_Tinnitus), true);
                }
                if (_t2RemoteControlCoilMicOff || _t2OnDemandCoilMicOff)
                {
                    yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToMemories, UITranslator.GetString(InspireStringKeys.GotoMemories), true);
                }
                if (_t2RemoteControlTinnitusMicOff || _t2RemoteControlCoilMicOff)
                {
                    yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToUserControls, UITranslator.GetString(InspireStringKeys.GoToControls), true);
                }
                if (_t2OnDemandTinnitusMicOff || _t2OnDemandCoilMicOff)
                {
                    // The on-demand flags add a link to the fitting summary with the review label.
                    yield return new Tuple<ICommand, string, bool>(this._Commands.NavigateToFittingSummary, UITranslator.GetString(InspireStringKeys.ReviewMyChanges), true);
                }
            }
        }
    }
}
