/*
 * Wraps offset child environments with one required default child. It is selected and selectable
 * only while one of its children is selected. It shows the active child's name, or the default
 * child's name when none is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public class OffsetContainerEnvironment : SelectableEnvironment
    {
        private List<ISelectableEnvironment> _subSelectableEnvironments = new List<ISelectableEnvironment>();
        private readonly ISelectableEnvironment _default;
        public OffsetContainerEnvironment(IMemoryEnvironmentControl provider, EnvironmentItem item, SelectableEnvironmentMediator mediator, List<ISelectableEnvironment> subEnvironments, MemoryEnvironment defaultEnvironment)
            : base(provider, item, mediator)
        {
            _subSelectableEnvironments = subEnvironments;
            // Single needs exactly one child whose base environment equals defaultEnvironment and
            // throws for zero or several matches. The child list must be non-null here.
            _default = _subSelectableEnvironments.Single(env => env.BaseEnvironment == defaultEnvironment);
        }

        public override bool GetIsSelected()
        {
            return _subSelectableEnvironments.Any(env => _service.IsCurrenctlySelected(env.BaseEnvironment));

        }
        public override bool GetIsSelectable()
        {
            return GetIsSelected(); // If we are selected (our children are selected), we are selectable
        }

        public override bool GetIsPreviewed()
        {
            // Asks the mediator, passing itself and a predicate that matches controller-type
            // environments.
            return _mediator.DetermineIfOtherSideOnlyPreviewed(selectedEnvironment => selectedEnvironment.BaseEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.eController, this);
        }

        public override Action Select
        {
            get
            {
                return () =>
                    {
                        // no-op
                    };
            }
        }

        public override string GetDisplayName(Side side)
        {
            // The first currently selected child supplies the name; when no child is selected, the
            // default child picked in the constructor supplies it.
            var activeOffset = _subSelectableEnvironments.Where(env => _service.IsCurrenctlySelected(env.BaseEnvironment));
            if(activeOffset.Any())
            {
                return activeOffset.First().GetDisplayName(side);
            }
            return _default.GetDisplayName(side);
        }

        public override List<ISelectableEnvironment> SubSelectableEnvironments
        {
            get
            {
                return _subSelectableEnvironments ?? (_subSelectableEnvironments = new List<ISelectableEnvironment>());
            }
        }
    }
}
