/*
 * Lazily created single instance holding two ordered lists of mediators, one for side switches and
 * one for memory switches. Each Create call wraps its arguments in a new memento, assigns it to
 * the mediators in list order and returns the first that reports IsMediationManaged, or null when
 * none does. Mediator instances are shared between calls, so each call overwrites the Memento of
 * every mediator it visits.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class SwitchMediatorBuilder
    {
        private static SwitchMediatorBuilder _Instance;

        /// <summary>
        /// List order is priority order: constructor entries are tried first and the Add methods
        /// append, so added mediators are consulted only after the built-in ones decline.
        /// </summary>
        private List<SideSwitchMediator> _SideSwitchMediators = new List<SideSwitchMediator>();
        private List<MemorySwitchMediator> _MemorySwitchMediators = new List<MemorySwitchMediator>();

        /// <summary>
        /// Private, so the only way to get an instance is the Instance property, which creates it
        /// on first access and returns the same object afterwards.
        /// </summary>
        private SwitchMediatorBuilder()
        {
            // Add Mediators to SideSwitch
            _SideSwitchMediators.Add(new OneSidePartiallyReadMediator());
            _SideSwitchMediators.Add(new BinauralSideSwitchMemoryCountDifferentMediator());
            _SideSwitchMediators.Add(new AutoNonDisabledMemorySwitchMediator());
            _SideSwitchMediators.Add(new AllowBothSidesToBeDisabledMediator());

            // Add Mediators to MemorySwitch
            _MemorySwitchMediators.Add(new AllowBothSidesToBeDisabledMemorySwitchMediator());
            _MemorySwitchMediators.Add(new UnavailableMemoryForcesMonauralSwitchMediator());
            _MemorySwitchMediators.Add(new DisabledEnvironmentForcesMonauralSwitchMediator());
        }

        public static SwitchMediatorBuilder Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SwitchMediatorBuilder();
                }
                return _Instance;
            }
        }


        public SideSwitchMediator CreateSideSwitchMediator(Side supportedSide, Side currentSide, Side clickedSide, SideContext rightContext, SideContext leftContext)
        {
            var switchMemento = new SideSwitchMemento(supportedSide, currentSide, clickedSide, rightContext, leftContext);
            foreach (var mediator in _SideSwitchMediators)
            {
                // The memento is set before IsMediationManaged is read, so the check sees this
                // call's arguments; mediators after the chosen one keep the memento from an
                // earlier call.
                mediator.Memento = switchMemento;
                if (mediator.IsMediationManaged)
                {
                    return mediator;
                }
            }
            return null;
        }

        public MemorySwitchMediator CreateMemorySwitchMediator(Side supportedSide, Side currentSide, Side clickedMemorySide, int clickedMemoryIndex, ISideFittingContext rightContext, ISideFittingContext leftContext)
        {
            var switchMemento = new MemorySwitchMemento(supportedSide, currentSide, clickedMemorySide, clickedMemoryIndex, rightContext, leftContext);
            foreach (var mediator in _MemorySwitchMediators)
            {
                mediator.Memento = switchMemento;
                if (mediator.IsMediationManaged)
                {
                    return mediator;
                }
            }
            return null;
        }

        public void AddSideSwitchMediator(SideSwitchMediator sideSwitchMediator)
        {
            // Only add if not already added
            if (!_SideSwitchMediators.Contains(sideSwitchMediator))
            {
                // A mediator already in the list is not added again, so it keeps its original
                // position.
                _SideSwitchMediators.Add(sideSwitchMediator);
            }
        }

        public void RemoveSideSwitchMediator(SideSwitchMediator sideSwitchMediator)
        {
            // Only remove if already added
            if (_SideSwitchMediators.Contains(sideSwitchMediator))
            {
                // Once removed, later Create calls no longer consider it.
                _SideSwitchMediators.Remove(sideSwitchMediator);
            }
        }

        public void AddMemorySwitchMediator(MemorySwitchMediator memorySwitchMediator)
        {
            // Only add if not already added
            if (!_MemorySwitchMediators.Contains(memorySwitchMediator))
            {
                _MemorySwitchMediators.Add(memorySwitchMediator);
            }
        }

        public void RemoveMemorySwitchMediator(MemorySwitchMediator memorySwitchMediator)
        {
            // Only remove if already added
            if (_MemorySwitchMediators.Contains(memorySwitchMediator))
            {
                _MemorySwitchMediators.Remove(memorySwitchMediator);
            }
        }


    }
}
