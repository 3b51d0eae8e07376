/*
 * Modes and data kinds for a two-selection combo box, plus an interpreter. The interpreter decides
 * whether two selections or two tapers differ, formats an item for display, and picks the selected
 * item from a list given the previous selection.
 */
using System.Collections.Generic;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public enum BinauralComboBoxMode
    {
        Standard,
        Mixed
    }

    public enum BinauralComboBoxDataType
    {
        IOptionAdjustmentChoice,
        String
    }

    public interface IBinauralComboBoxDataInterpreter
    {
        bool SelectionsAreDifferent(object selection1, object selection2);
        bool TapersAreDifferent(object taper1, object taper2);
        string GetDisplayString(object item1);
        object GetSelectedItem(IEnumerable<object> items, object previouslySelectedItem);
    }
}
