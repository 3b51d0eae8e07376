/*
 * Groups child environments under a heading that cannot be chosen itself. It counts as selected
 * whenever any child is currently selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public class NonSelectableParentEnvironment : SelectableEnvironment
    {
        /// <summary>
        /// The constructor replaces this initial list with its argument.
        /// </summary>
        private List<ISelectableEnvironment> _subSelectableEnvironments = new List<ISelectableEnvironment>();
        public NonSelectableParentEnvironment(IMemoryEnvironmentControl provider, EnvironmentItem item, SelectableEnvironmentMediator mediator, List<ISelectableEnvironment> subEnvironments = null)
            : base(provider, item, mediator)
        {
            // A null argument is kept as null, and SubSelectableEnvironments
            // replaces it with an empty list on first use.
            _subSelectableEnvironments = subEnvironments;
        }

        public override bool GetIsSelected()
        {
            // Goes through the property rather than the field, so a null child list counts as
            // empty and gives false.
            return SubSelectableEnvironments.Any(env => _service.IsCurrenctlySelected(env.BaseEnvironment));
        }

        public override Action Select
        {
            //  Do Nothing--will be selected through SubSelectableEnvironments
            get { return () => { }; }
        }

        /// <summary>
        /// Shows the item's own name, the same on both sides.
        /// </summary>
        public override string GetDisplayName(Side side)
        {
            return _item.Name;
        }

        public override List<ISelectableEnvironment> SubSelectableEnvironments
        {
            get
            {
                return (_subSelectableEnvironments ?? (_subSelectableEnvironments = new List<ISelectableEnvironment>()));
            }
        }
    }
}
