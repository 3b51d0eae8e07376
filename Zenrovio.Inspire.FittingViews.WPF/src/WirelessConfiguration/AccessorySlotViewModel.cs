using System.Collections.Generic;
using System.Linq;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
	//slot only header with complete pairing, will show a single accessory paired on both supported sides
	//slot only header with mixed pairing, will show two unique accessories paired to each side
	//slot header with unpaired accessory, will show a single unpaired icon
    public class AccessorySlotViewModel<T> : PropertyChangedViewModel
    {
        private readonly T _noneValue;

        public AccessorySlotViewModel()
        {
            // Both sides start at the default of T, which is also the none value used by the
            // pairing checks.
            PairedAccessories = new Dictionary<Side, T> { {Side.Right, _noneValue}, {Side.Left, _noneValue} };
            
        }

        public int SlotIndex { get; set; }

        public Side Side { get; set; }

        public Dictionary<Side, T> PairedAccessories { get; set; }

        //last paired accessories on supported sides to avoid cloning the accessory view model
        //  if this is a single side slot and it is unpaired ExBoth side is none accessory
        private IEnumerable<T> AccessoriesPairedOnSupportedSides
        {
            // Reads only the sides the slot supports; a side missing from the dictionary throws
            // KeyNotFoundException.
            get { return Side.GetSingleSideIterator().Select(side => PairedAccessories[side]); }
        }

        //determine if the slot is displayed in the grid as a header
        public bool IsMixedSlot { get { return !IsUnpairedSlot && !IsSlotCompletelyPaired; } }

        /// <summary>
        /// Equals is called on each entry, so a null entry for a reference-type T throws.
        /// </summary>
        public bool IsUnpairedSlot { get { return AccessoriesPairedOnSupportedSides.All(accessory => accessory.Equals(_noneValue)); } }
        
        /// <summary>
        /// Completely paired means every supported side holds the same accessory, e.g. two sides
        /// with one accessory give Distinct count 1.
        /// </summary>
        public bool IsSlotCompletelyPaired { get { return !IsUnpairedSlot && AccessoriesPairedOnSupportedSides.Distinct().Count() == 1; } }
        
        //right slot paired accessory does not exist on either selector
        public T RightPairedAccessory { get { return PairedAccessories[Side.Right]; } }

        //left slot paired accessory does not exist on either selector
        public T LeftPairedAccessory { get { return PairedAccessories[Side.Left]; } }

        //single slot paired accessory does not exist on either selector
        //  if this is a single side slot, show side paired accessory
        public T PairedAccessory
        {
            // For a Both slot the right side stands for the slot; otherwise the slot's own side is
            // used.
            get { return Side == Side.Both ? RightPairedAccessory : PairedAccessories[Side]; }
        }
        public bool IsNuanceTableMic
        {
            get { return AccessoriesPairedOnSupportedSides.Any(x => x.Equals(StreamingAccessory.NuanceTableMic)); }
        }

        /// <summary>
        /// One-based number for display, e.g. SlotIndex 0 shows as 1.
        /// </summary>
        public int DisplaySlotIndex { get { return SlotIndex + 1; } }
    }
}
