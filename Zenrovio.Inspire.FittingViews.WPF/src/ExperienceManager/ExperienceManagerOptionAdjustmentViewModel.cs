/*
 * Adds an experience-level restriction on top of the base option view model's choice refresh.
 * After the base rebuilds AvailableChoices, RefreshAvailableChoices passes this view model's side
 * to the mediator's GetAutoAccEnabledSideFilter. When the filter returns a different side, every
 * choice is disabled except the one at ExperienceLevelThree, and the view model itself is
 * disabled. The Gen2 subclass changes only which index counts as that exception.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.ExperienceManager;

namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    public class ExperienceManagerOptionAdjustmentViewModel : OptionAdjustmentViewModel
    {
        public ExperienceManagerOptionAdjustmentViewModel(IMemory memory, OptionAdjustmentMediator mediator, Side side, IAdjustment adjustment, string adjustmentName, AdjustmentBinding.ToolTipSource toolTipSource, Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices)
            : base(memory, mediator, side, adjustment, adjustmentName, toolTipSource, sortChoices)
        {
        }

        public override void RefreshAvailableChoices(bool forceChoiceRecreation)
        {
            // The base refresh runs first so that the enable flags set below act on the choices it
            // just produced.
            base.RefreshAvailableChoices(forceChoiceRecreation);
            ExperienceManagerOptionAdjustmentMediator emMediator = _Mediator as ExperienceManagerOptionAdjustmentMediator;

            // A null filter means no restriction. Example: if the filter maps Left to Right, the
            // Left view model is locked down while the Right one keeps the base result.
            if (emMediator.GetAutoAccEnabledSideFilter != null && emMediator.GetAutoAccEnabledSideFilter(this.Side) != Side)
            {
                foreach (OptionAdjustmentChoice choice in AvailableChoices)
                {
                    if (choice.Index == ExperienceLevelThree)
                    {
                        // This one choice follows the mediator's EnableThreeEvenIfAutoAccIsOn flag
                        // instead of being forced off.
                        choice.IsEnabled = emMediator.EnableThreeEvenIfAutoAccIsOn;
                    }
                    else
                    {
                        choice.IsEnabled = false;

                    }
                }

                IsEnabled = false;
            }
        }

        /// <summary>
        /// Index of the choice exempted in the refresh above; 2 for the base enumeration,
        /// overridden for Gen2.
        /// </summary>
        public virtual int ExperienceLevelThree{
            get
            {
                return 2;
            }
        }
    }

    public class ExperienceManagerGen2OptionAdjustmentViewModel : ExperienceManagerOptionAdjustmentViewModel
    {
        public ExperienceManagerGen2OptionAdjustmentViewModel(IMemory memory, OptionAdjustmentMediator mediator, Side side, IAdjustment adjustment, string adjustmentName, AdjustmentBinding.ToolTipSource toolTipSource, Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices)
            : base(memory, mediator, side, adjustment, adjustmentName, toolTipSource, sortChoices)
        {
        }

        /// <summary>
        /// Uses the integer value of Balanced so that the exemption follows the Gen2 enumeration.
        /// </summary>
        public override int ExperienceLevelThree
        {
            get
            {
                return (int)ExperienceLevelGeneration2.Balanced;
            }
        }
    }
}
