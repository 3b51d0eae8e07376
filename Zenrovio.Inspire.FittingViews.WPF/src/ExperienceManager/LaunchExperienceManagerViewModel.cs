/*
 * Drives the button that opens the experience manager. It decides whether the button is offered,
 * exposes the navigation command, and builds a two-ear tooltip showing each active ear's current
 * experience level. SetActive wraps each supported ear's "ExperienceManagerLevel" adjustment in a
 * proxy and SetInactive disposes those proxies. The tooltip reads the per-ear fields filled in by
 * SetActive; while they are still null, that ear's text stays empty and the ear is left out of the
 * tooltip.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using AdjustmentBinding;
    using Hia.Audiology;
    using Hia.Audiology.Definition;
    using Hia.Audiology.Instrument;
    using Inspire.Controls.General.WPF;
    using Inspire.Framework.FittingLogicCore;
    using Inspire.Framework.FittingLogicCore.FittingAdjustments;
    using Inspire.Framework.GlobalResources;
    using Inspire.Framework.MVC;
    using InspireStringEnums;
    using Side = Hia.Audiology.Side;

    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LaunchExperienceManagerViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Rebuilt on every read of PushButtonToolTip; the field only keeps the latest instance.
        /// </summary>
        private BinauralToolTip _PushButtonToolTip;
        private FittingAdjustmentProxy _rightAdjustment;
        private FittingAdjustmentProxy _leftAdjustment;
        /// <summary>
        /// Both entries start as null and are filled per supported ear in SetActive; the right and
        /// left fields below mirror the same proxies.
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _FittingAdjustmentProxy = new GenericPair<FittingAdjustmentProxy>(null, null);

        [ImportingConstructor]
        public LaunchExperienceManagerViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Offered only in full mode, when the birth-date rule allows it, and when the current
        /// side's instrument lacks automatic acclimatization, which takes over this role.
        /// </summary>
        public bool IsExperienceManagerSupported
        {
            get
            {
                return AppController.Instance.InspireIsInFullMode
                    && BirthDateManager.IsExperienceManagerSupported()
                    && !GetInstrument(CurrentSide).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization);
            }
        }

        public ICommand ShowExperienceManagerCommand
        {
            get { return GetNavigationCommand(commands => commands.NavigateToExperienceManager); }
        }

        /// <summary>
        /// Unlike the check above, this looks at every supported ear and tolerates a missing
        /// instrument; a single capable ear makes it true.
        /// </summary>
        public bool AnySideSupportsAutoAcclimatization
        {
            get
            {
                foreach (Side side in EnumExtensions.GetSingleSideIterator(SupportedSide))
                {
                    FittingInstrument fittingInstrument = GetInstrument(side);
                    if (fittingInstrument != null && fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// An ear joins the tooltip side only if it is active and yields non-empty text. For
        /// example, with both ears current but the left inactive, the tooltip side is Right and the
        /// left text stays empty.
        /// </summary>
        public BinauralToolTip PushButtonToolTip
        {
            get
            {
                Side toolTipSide = Side.None;
                var toolTips = new GenericPair<string>(string.Empty, string.Empty);
                foreach (Side side in EnumExtensions.GetSingleSideIterator(CurrentSide))
                {
                    if (side == Side.Right && IsInstrumentActive(GetInstrument(Side.Right)))
                    {
                        toolTips.SetValue(side, GetExperienceLevelStatus(side, _rightAdjustment));
                    }
                    else if (side == Side.Left && IsInstrumentActive(GetInstrument(Side.Left)))
                    {
                        toolTips.SetValue(side, GetExperienceLevelStatus(side, _leftAdjustment));
                    }

                    if (toolTips.GetValue(side) != string.Empty)
                    {
                        toolTipSide = EnumExtensions.AddSide(toolTipSide, side);
                    }
                }

                _PushButtonToolTip = new BinauralToolTip(
                    toolTipSide,
                    UITranslator.GetString(InspireStringKeys.ExperienceManagerToolTipTitle),
                    toolTips.GetValue(Side.Left),
                    toolTips.GetValue(Side.Right),
                    CrosTransmitterSide);
                return _PushButtonToolTip;
            }
        }

        protected override void SetActive()
        {
            base.SetActive();
            // One proxy per supported single ear; any ear that is not Right is stored as the left
            // adjustment.
            foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                _FittingAdjustmentProxy.SetValue(side, new FittingAdjustmentProxy(GetInstrument(side).Instrument.Adjustments["ExperienceManagerLevel"]));
                if (side == Side.Right)
                {
                    _rightAdjustment = _FittingAdjustmentProxy.GetValue(Side.Right);
                }
                else
                {
                    _leftAdjustment = _FittingAdjustmentProxy.GetValue(Side.Left);
                }
            }
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                // Disposes the proxies created in SetActive; the right and left fields still point
                // to them afterwards.
                _FittingAdjustmentProxy.GetValue(side).Dispose();
            }
        }

        /// <summary>
        /// Returns an empty string when the instrument or the adjustment is missing, which keeps
        /// that ear out of the tooltip side. Otherwise it maps the adjustment position to
        /// translated level text.
        /// </summary>
        private string GetExperienceLevelStatus(Side side, IAdjustment adjustment)
        {
            IAudiologyInstrument instrument = GetInstrument(side)?.Instrument;
            if (instrument == null || adjustment == null)
            {
                return string.Empty;
            }

            var position = adjustment.Position;
            // The same position is read as a generation-2 level on instruments that support it,
            // and as an ExperienceManagerLevel otherwise; only the generation-2 mapping has a
            // Power entry.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceLevelGeneration2))
            {
                switch ((ExperienceLevelGeneration2)position)
                {
                    case ExperienceLevelGeneration2.Level1:
                        return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevel1);
                    case ExperienceLevelGeneration2.Level2:
                        return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevel2);
                    case ExperienceLevelGeneration2.Level3:
                        return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevel3);
                    case ExperienceLevelGeneration2.Power:
                        return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevelPower);
                    case ExperienceLevelGeneration2.Level4:
                        return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevel4);
                    // Positions that match none of the listed levels show the "unknown" text
                    // instead of failing.
                    default:
                        return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevelUnknown);
                }
            }

            switch ((ExperienceManagerLevel)position)
            {
                case ExperienceManagerLevel.Level1:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevel1);
                case ExperienceManagerLevel.Level2:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevel2);
                case ExperienceManagerLevel.Level3:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevel3);
                case ExperienceManagerLevel.Level4:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevel4);
                default:
                    return UITranslator.GetString(InspireStringKeys.ExperienceManagerLevelUnknown);
            }
        }
    }
}
