/*
 * Common base for environment entries, holding the selection service, the environment item and an
 * optional preview mediator that entries can share. Subclasses define selection, display name and
 * children. This class re-raises the mediator's preview notices as its own PreviewChanged event
 * and routes preview toggles to the mediator.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public abstract class SelectableEnvironment : ISelectableEnvironment
    {
        protected readonly IMemoryEnvironmentControl _service; //Provides access to Selection logic and Data
        protected readonly EnvironmentItem _item;
        protected readonly SelectableEnvironmentMediator _mediator;

        public abstract Action Select { get; }
        public abstract string GetDisplayName(Side side);
        public abstract List<ISelectableEnvironment> SubSelectableEnvironments { get; }
        public abstract bool GetIsSelected();

        //General Constructor
        protected SelectableEnvironment(IMemoryEnvironmentControl control, EnvironmentItem item, SelectableEnvironmentMediator mediator)
        {
            _item = item;
            _service = control;
            _mediator = mediator;
            // Each instance built with the same mediator subscribes to it, so one preview change
            // there is re-raised by all of them.
            if (_mediator != null)
            {
                _mediator.PreviewChanged += _mediator_PreviewChanged; // Will propagate preview events
            }
        }

        private void _mediator_PreviewChanged(object sender, EnvironmentPreviewEventArgs e)
        {
            FirePreviewChanged();
        }

        private void FirePreviewChanged()
        {
            if (PreviewChanged != null)
            {
                PreviewChanged(this, new EnvironmentPreviewEventArgs(null)); //Reset this side
            }
        }

        public virtual Action<bool> PreviewSelect
        {
            get
            {
                // A value of true registers this entry with the mediator as previewed and false
                // removes it; without a mediator the action does nothing.
                return (bool selected) =>
                {
                    if (_mediator != null)
                    {
                        if (selected)
                        {
                            _mediator.SetPreviewed(this, null);
                        }
                        else
                        {
                            _mediator.RemovePreviewed(this);
                        }
                    }
                };
            }
        }

        public MemoryEnvironment BaseEnvironment
        {
            get { return _item.MemoryEnvironment; }
        }

        public event EventHandler<EnvironmentPreviewEventArgs> PreviewChanged;

        /// <summary>
        /// Entries are selectable unless a subclass overrides this.
        /// </summary>
        public virtual bool GetIsSelectable()
        {
            return true;
        }

        public virtual bool GetIsPreviewed()
        {
            // False without a mediator; otherwise the mediator decides.
            return (_mediator != null && _mediator.GetPreviewed(this));
        }
    }
}
