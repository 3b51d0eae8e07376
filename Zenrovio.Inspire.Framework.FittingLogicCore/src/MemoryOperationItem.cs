/*
 * Holds one memory slot's state for a link, copy or move choice: its zero-based index, the side or
 * sides that have the slot, and the side currently selected, with one-based display text.
 */
using System;
using System.Windows;
using Zenrovio.Inspire.Framework.GlobalResources;
using log4net;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class MemoryOperationItem
    {
        #region Private Fields

        Side _SelectedSide;
        Side _SupportedSide;
        /// <summary>
        /// The -1 start value is never seen, since the only constructor always sets it.
        /// </summary>
        Int32 _MemoryIndex = -1;

        #endregion Private Fields

        #region Constructors

        public MemoryOperationItem(Side selectedSide, Side supportedSide, Int32 memoryIndex)
        {
            _SelectedSide = selectedSide;
            _SupportedSide = supportedSide;
            _MemoryIndex = memoryIndex;
        }
        #endregion Constructors

        #region Public Properties

        public Side SelectedSide
        {
            get { return _SelectedSide; }
            set { _SelectedSide = value; }
        }

        public Side SupportedSide
        {
            get { return _SupportedSide; }
            set { _SupportedSide = value; }
        }

        /// <summary>
        /// Has no setter, so an item stays tied to one slot while its sides change.
        /// </summary>
        public Int32 MemoryIndex
        {
            get { return _MemoryIndex; }
        }

        public String Text
        {
            // Shows the zero-based index as a one-based label: index 0 shows "1", index 3 shows
            // "4".
            get { return (MemoryIndex + 1).ToString(CultureInfo.CurrentCulture); }
        }

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Used to get the string representation of the memory operation item.
        /// </summary>
        /// <returns>string representation of the item.</returns>
        public override String ToString()
        {
            return Text;
        }

        #endregion Public Methods
    }
}
