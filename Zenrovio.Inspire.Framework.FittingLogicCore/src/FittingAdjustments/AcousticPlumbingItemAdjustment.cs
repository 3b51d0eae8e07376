/*
 * Presents the items of the currently chosen acoustic plumbing category as a positional adjustment
 * tied to a companion category adjustment. Item names come from Category.SelectedCategory. A
 * category change therefore clears the list and rebuilds it from the category adjustment's current
 * position. Item selection is pushed to the side manager on a position change and pulled back from
 * it on its item-changed event. Both subscriptions are removed only by Dispose.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class AcousticPlumbingItemAdjustment : FittingAdjustment, IDisposable
    {
        private List<AcousticPlumbingItem> _Items;
        private AcousticPlumbingSideManager _SideManager;
        /// <summary>
        /// The adjustment for the category, if any.  If not, it should be null.
        /// </summary>
        public AcousticPlumbingCategoryAdjustment Category { get; private set; }
        /// <summary>
        /// Selected Item from the list of Items.  If SelectedCategory.Items.Count is solely one, it will return null.
        /// </summary>
        public AcousticPlumbingItem SelectedItem
        {
            get
            {
                // A category with one item counts as no choice. With one or zero items this
                // returns null, and SelectedIcon below returns Unspecified.
                if (_Items.Count > 1)
                    return _Items[Position];
                else
                    return null;
            }
        }
        /// <summary>
        /// Icon Type of the Selected Item
        /// It will return None if no item selected
        /// </summary>
        public AcousticPlumbingIconType SelectedIcon
        {
            get
            {
                if (_Items.Count > 1)
                    return _Items[Position].Icon;
                else
                    return AcousticPlumbingIconType.Unspecified;
            }
        }

        public AcousticPlumbingItemAdjustment(string name, FittingInstrument fi, AcousticPlumbingCategoryAdjustment category)
        {
            _SideManager = fi.AcousticPlumbingSideManager;
            // The category adjustment passed in subscribed to this event earlier, in its own
            // constructor. Handlers run in the order they were added, so it refreshes its Position
            // before this instance's handler rebuilds the item list from it.
            _SideManager.AcousticPlumbingCategoryChanged += new EventHandler<SideEventArgs>(_SideManager_AcousticPlumbingCategoryChanged);
            _SideManager.AcousticPlumbingItemChanged += new EventHandler<SideEventArgs>(_SideManager_AcousticPlumbingItemChanged);

            Category = category;

            // Gives the base a name and an empty position list before any items are known.
            Initialize(name, new string[0]);

            GetItems();

            RefreshPositionFromSideManager();
        }

        private void GetItems()
        {
            // Position indexes into _Items, so this list's order sets the position numbers.
            _Items = Category.SelectedCategory.AcousticPlumbingItems;

            List<string> Names = new List<string>();

            foreach (AcousticPlumbingItem item in _Items)
            {
                Names.Add(item.Name);
            }

            // This reuses the existing Name. In the constructor Name is set from the name
            // parameter before this call.
            Initialize(Name, Names.ToArray());
        }

        void _SideManager_AcousticPlumbingItemChanged(object sender, SideEventArgs e)
        {
            RefreshPositionFromSideManager();
        }

        private void RefreshPositionFromSideManager()
        {
            if (_SideManager.SelectedAcousticPlumbingItem != null)
            {
                // The index comes from the side manager's selected category. It matches _Items
                // only while the category adjustment's Position agrees with the side manager.
                base.Position = _SideManager.SelectedAcousticPlumbingCategory.AcousticPlumbingItems.IndexOf(_SideManager.SelectedAcousticPlumbingItem);
            }
        }

        void _SideManager_AcousticPlumbingCategoryChanged(object sender, SideEventArgs e)
        {
            // Clearing first empties the positions before the new category's item names are
            // loaded.
            ClearPerformanceStringList();
            GetItems();
        }

        protected override void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            if (_SideManager.SelectedAcousticPlumbingItem != _Items[positionChangeAttemptedArgs.NewPosition])
            {
                _SideManager.SelectedAcousticPlumbingItem = _Items[positionChangeAttemptedArgs.NewPosition];
            }
            
            // Unlike the category adjustment, the requested position is passed on unchanged.
            base.OnPositionChangeAttempted(positionChangeAttemptedArgs);
        }

        public override void ClearPerformanceStringList()
        {
            // After clearing, SelectedItem is null and SelectedIcon is Unspecified until GetItems
            // runs again.
            _Items = new List<AcousticPlumbingItem>();
            Initialize(Name, new string[0]);
        }

        public override void Dispose()
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method.
            _SideManager.AcousticPlumbingCategoryChanged -= new EventHandler<SideEventArgs>(_SideManager_AcousticPlumbingCategoryChanged);
            _SideManager.AcousticPlumbingItemChanged -= new EventHandler<SideEventArgs>(_SideManager_AcousticPlumbingItemChanged);
        }
    }
}
