/*
 * Exposes an instrument side's acoustic plumbing categories as a positional adjustment whose
 * positions are the category names in list order. The side manager holds the selection. Position
 * changes from the user are written to it, and its category-changed event pulls Position back, so
 * the two stay in step in both directions. Dispose must be called to drop the event subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class AcousticPlumbingCategoryAdjustment : FittingAdjustment
    {
        private AcousticPlumbingSideManager _SideManager;
        private AcousticPlumbingCategories _Categories;

        /// <summary>
        /// Selected Category from the list of Categories.
        /// </summary>
        public AcousticPlumbingCategory SelectedCategory
        {
            get
            {
                // Reads by the base Position, so it follows this adjustment rather than the side
                // manager whenever the two disagree.
                return _Categories[Position];
            }
        }

        public AcousticPlumbingCategoryAdjustment(string Name, FittingInstrument Fi)
        {
            _SideManager = Fi.AcousticPlumbingSideManager;
            _SideManager.AcousticPlumbingCategoryChanged += new EventHandler<SideEventArgs>(_SideManager_AcousticPlumbingCategoryChanged);
            // _Categories is the list that Position indexes into, so its order sets the position
            // numbers.
            _Categories = _SideManager.AcousticPlumbingCategories;

            List<string> Categories = new List<string>();

            // With no category list, the adjustment is initialized with zero positions.
            if (_SideManager.AcousticPlumbingCategories != null)
            {
                foreach (AcousticPlumbingCategory cat in _Categories)
                {
                    Categories.Add(cat.Name);
                }
            }

            Initialize(Name, Categories.ToArray());
            // This runs after Initialize so Position is set against a filled position list. If the
            // side manager has nothing selected, Position keeps whatever Initialize gave it.
            RefreshPositionFromSideManager();
        }

        void _SideManager_AcousticPlumbingCategoryChanged(object sender, SideEventArgs e)
        {
            RefreshPositionFromSideManager();
        }

        private void RefreshPositionFromSideManager()
        {
            if (_SideManager.SelectedAcousticPlumbingCategory != null)
            {
                base.Position = GetPositionFromSideManager();
            }
        }

        private int GetPositionFromSideManager()
        {
            // Returns -1 when the selected category is not in the list.
            return _SideManager.AcousticPlumbingCategories.IndexOf(_SideManager.SelectedAcousticPlumbingCategory);
        }

        public AcousticPlumbingIconType GetIconType(int index)
        {
            var selectedCategory = _SideManager.AcousticPlumbingCategories[index];
            // Uses the category's default item icon. The index must be a valid category index and
            // does not depend on the current Position.
            return selectedCategory.DefaultItem.Icon;
        }

        protected override void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            // Writes to the side manager only when the requested category differs, so picking the
            // current one again does not set it a second time.
            if (_SideManager.SelectedAcousticPlumbingCategory != _Categories[positionChangeAttemptedArgs.NewPosition])
            {
                _SideManager.SelectedAcousticPlumbingCategory = _Categories[positionChangeAttemptedArgs.NewPosition];
            }

            // The requested position is replaced by the index of the side manager's actual
            // selection before the base sees it. For example, a request for 2 is passed on as 1 if
            // the side manager still holds category 1. If the setter raised
            // AcousticPlumbingCategoryChanged, the handler has already refreshed Position too.
            positionChangeAttemptedArgs.NewPosition = GetPositionFromSideManager();
            base.OnPositionChangeAttempted(positionChangeAttemptedArgs);
        }

        public override void Dispose()
        {
            if (_SideManager != null)
            {
                _SideManager.AcousticPlumbingCategoryChanged -= new EventHandler<SideEventArgs>(_SideManager_AcousticPlumbingCategoryChanged);
            }
        }
    }
}
