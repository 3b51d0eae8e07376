/*
 * Builds the sorted list of selectable environments for one instrument and tracks which of them
 * are being previewed. The factory wraps each non-offset item in a selectable object, makes one
 * offset container each for the EnvironmentReceive and EnvironmentStreamBoost items, then removes
 * nulls and sorts. The mediator keeps one shared list of previewed environments, raises
 * PreviewChanged on every add and remove, and uses the per-side lists from RegisterMemoryBank to
 * find the side a sub-choice belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public class SelectableEnvironmentFactory
    {
        public static MemoryEnvironmentList MakeSelectableEnvironmentList(IEnumerable<EnvironmentItem> items, IMemoryEnvironmentControl service,
            SelectableEnvironmentMediator mediator)
        {
            // Three groups are taken from the same items: every item whose type is not an offset
            // environment, the EnvironmentReceive items, and the EnvironmentStreamBoost items.
            IEnumerable<EnvironmentItem> selectableEnv = items
                .Where(item => 
                    !item.MemoryEnvironmentType.IsOffsetEnvironment());
            IEnumerable<EnvironmentItem> receiveEnv = items.Where(item => item.MemoryEnvironmentType == MemoryEnvironmentType.EnvironmentReceive);
            IEnumerable<EnvironmentItem> streamEnv = items.Where(item => item.MemoryEnvironmentType == MemoryEnvironmentType.EnvironmentStreamBoost);



            MemoryEnvironmentList environments = new MemoryEnvironmentList();
            environments.AddRangeSafe(BuildSelectableEnvironmentList(selectableEnv, service, mediator));
            // BuildPromotionEnvironment returns null when nothing in its group matches the chosen
            // top environment, and that null goes to AddRangeSafe.
            environments.AddRangeSafe(BuildPromotionEnvironment(receiveEnv, service, mediator));
            environments.AddRangeSafe(BuildPromotionEnvironment(streamEnv, service, mediator));


            // Null entries are removed before the EnvironmentComparer sort.
            environments.RemoveAll(item => item == null);
            environments.Sort(new EnvironmentComparer());

            return environments;
        }

        private static MemoryEnvironmentList BuildSelectableEnvironmentList(IEnumerable<EnvironmentItem> items, IMemoryEnvironmentControl control, SelectableEnvironmentMediator mediator)
        {
            MemoryEnvironmentList environments = new MemoryEnvironmentList();
            environments.AddRange(items.Select(item => MakeSelectableEnvironment(item, control, mediator)));
            return environments;
        }


        /// <summary>
        /// Makes at most one container for the group. Its head is the currently selected item, or
        /// else the one matching a default offset environment. Its sub-list holds every item in the
        /// group. Returns null when nothing matches, which includes an empty group.
        /// </summary>
        private static MemoryEnvironmentList BuildPromotionEnvironment(IEnumerable<EnvironmentItem> items, IMemoryEnvironmentControl service, SelectableEnvironmentMediator mediator)
        {
            MemoryEnvironmentList environments = new MemoryEnvironmentList();


            // If any item has type EnvironmentReceive, the default is DefaultNormalOffsetEnv.
            // Otherwise it is DefaultReceiverOffsetEnv(false), as for the stream-boost group,
            // which filters out receive items.
            MemoryEnvironment defaultEnv = items.Any(item => item.MemoryEnvironmentType == MemoryEnvironmentType.EnvironmentReceive)
                ? E2ESynchronizer.DefaultNormalOffsetEnv()
                : E2ESynchronizer.DefaultReceiverOffsetEnv(false);
             
        
            IEnumerable<EnvironmentItem> currentItems = items.Where(item => service.IsCurrenctlySelected(item.MemoryEnvironment));
            // The group may have at most one currently selected item; with two, Single throws
            // InvalidOperationException.
            MemoryEnvironment topEnviroment = currentItems.Any() ? currentItems.Single().MemoryEnvironment : defaultEnv;
            IEnumerable<EnvironmentItem> filteredItems = items.Where(item => item.MemoryEnvironment == topEnviroment);
            if (filteredItems.Any())
            {
                // Single throws here too if two items carry the same top environment. The sub-list
                // is built through MakeSelectableEnvironment, so every item type in the group must
                // be one it accepts.
                environments.Add(MakePromotableSelectableEnvironment(items.Where(item => item.MemoryEnvironment == topEnviroment).Single(), service, mediator, defaultEnv, BuildSelectableEnvironmentList(items, service, mediator)));
            }
            else
            {
                return null;
            }
            return environments;
        }

        private static ISelectableEnvironment MakeSelectableEnvironment(EnvironmentItem item, IMemoryEnvironmentControl service, SelectableEnvironmentMediator mediator)
        {
            // Any type not listed throws a plain Exception, which aborts building the whole list.
            switch (item.MemoryEnvironmentType)
            {
                //non-receiver environments
                case MemoryEnvironmentType.Music:
                case MemoryEnvironmentType.EnvironmentReceive:
                case MemoryEnvironmentType.Telecoil:
                case MemoryEnvironmentType.EnvironmentStreamCompensation:
                case MemoryEnvironmentType.EnvironmentStreamBoost:
                    return new SimpleSelectableEnvironment(service, item, mediator);
                //receiver environments
                case MemoryEnvironmentType.EnvironmentReceiver:
                    // EnvironmentReceiver items get a parent with three sub-choices, in display
                    // order: this side only, both sides, the other side only.
                    return new NonSelectableParentEnvironment(service, item, mediator, MakeOneSideOrTheOtherList(item, service, mediator).ToList());
                default:
                    throw new Exception();
            }
        }

        public static ISelectableEnvironment MakePromotableSelectableEnvironment(EnvironmentItem item, IMemoryEnvironmentControl service, SelectableEnvironmentMediator mediator, MemoryEnvironment defaultEnvironment, List<ISelectableEnvironment> subList = null)
        {
            return new OffsetContainerEnvironment(service, item, mediator, subList, defaultEnvironment);
            
        }

        /// <summary>
        /// The iterator is lazy; new instances are created on each enumeration, and ToList above
        /// runs it once.
        /// </summary>
        private static IEnumerable<ISelectableEnvironment> MakeOneSideOrTheOtherList(EnvironmentItem baseItem, IMemoryEnvironmentControl service, SelectableEnvironmentMediator mediator)
        {
            yield return new ThisSideOnlySelectableEnvironment(service, baseItem, mediator);
            yield return new SelectBothSidesSelectableEnvironment(service, baseItem, mediator);
            yield return new TheOtherSideOnlySelectableEnvironment(service, baseItem, mediator);
        }
    }

    public class SelectableEnvironmentMediator
    {
        //this is actionable on only the left and right sides
        private GenericPair<MemoryEnvironmentList> _selectableEnvironments =
            new GenericPair<MemoryEnvironmentList>(null, null);

        /// <summary>
        /// Duplicates are allowed: SetPreviewed adds without checking, and RemovePreviewed removes
        /// only the first matching entry.
        /// </summary>
        private readonly List<ISelectableEnvironment> _previewedEnvironments = new List<ISelectableEnvironment>();


        public event EventHandler<EnvironmentPreviewEventArgs> PreviewChanged;

        public void SetPreviewed(ISelectableEnvironment environment, Func<ISelectableEnvironment, bool> precedent)
        {
            _previewedEnvironments.Add(environment);


            if (PreviewChanged != null)
            {
                PreviewChanged(this, new EnvironmentPreviewEventArgs(environment));
            }
        }

        public void RemovePreviewed(ISelectableEnvironment environment)
        {
            _previewedEnvironments.Remove(environment);

            if (PreviewChanged != null)
            {
                PreviewChanged(this, new EnvironmentPreviewEventArgs(environment));
            }
        }

        public bool GetPreviewed(ISelectableEnvironment environment)
        {
            // Matching is by BaseEnvironment, so previewing any sub-choice makes every wrapper of
            // the same base environment report as previewed.
            return _previewedEnvironments != null && _previewedEnvironments.Any(a => a.BaseEnvironment == environment.BaseEnvironment);
        }

        public bool DetermineIfPreviewed(Func<ISelectableEnvironment, bool> precedent)
        {
            return _previewedEnvironments.Any(precedent);
        }

        public bool DetermineIfOtherSideOnlyPreviewed(Func<ISelectableEnvironment, bool> precedent, ISelectableEnvironment source)
        {
            // The side comes from GetTrueSide, tested on whether a side's registered list contains
            // source. A list must be registered for that side, because thisSide is used without a
            // null check.
            Side side = _selectableEnvironments.GetTrueSide((environment, p2) => environment.Contains(source));

            MemoryEnvironmentList thisSide = _selectableEnvironments.GetValue(side);
            MemoryEnvironmentList theOtherSide = _selectableEnvironments.GetValue(side.OtherSide());

            // Both kinds of entry kept here mean the environment is enabled only on the side
            // opposite source: a this-side-only entry from the other side's list, or an
            // other-side-only entry from this side's list.
            return _previewedEnvironments.Where(env => (env is ThisSideOnlySelectableEnvironment && theOtherSide != null && theOtherSide.Contains(env))
                                                    || (env is TheOtherSideOnlySelectableEnvironment && thisSide.Contains(env)))
                                                    .Any(precedent);
        }

        public void RegisterMemoryBank(Side side, MemoryEnvironmentList memoryBank)
        {
            // Registering a side again replaces its earlier list.
            _selectableEnvironments.SetValue(side, memoryBank);
        }
    }

    public class EnvironmentPreviewEventArgs : EventArgs
    {
        /// <summary>
        /// The environment
        /// </summary>
        public ISelectableEnvironment Environment { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public EnvironmentPreviewEventArgs(ISelectableEnvironment environment)
        {
            Environment = environment;
        }
    }   
}
