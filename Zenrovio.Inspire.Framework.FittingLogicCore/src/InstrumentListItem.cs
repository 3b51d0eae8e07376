/*
 * Abstract base for a list row that carries, for the right and left instruments, a selected side,
 * a supported side and display text. Every value is settable after construction. The empty-string
 * field initializers are always overwritten by the constructor arguments, so the texts are null
 * when null is passed in.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>  
    ///   This class handles generic list item for instruments in MemoryManager, EditPrograms, etc...
    /// </summary>
    public abstract class InstrumentListItem
    {
        #region Member Variables

        private string _RightText = "";
        private string _LeftText = "";
        private Side _SelectedSide;
        private Side _SupportedSide;

        #endregion // Member Variables


        #region Constructors
        public InstrumentListItem(Side selectedSide, Side supportedSide, string rightText, string leftText)
        {
            _SelectedSide = selectedSide;
            _SupportedSide = supportedSide;
            _RightText = rightText;
            _LeftText = leftText;
        }

        #endregion // Constructors
        #region Properties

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


        public string RightText
        {
            get { return _RightText; }
            set { _RightText = value; }
        }


        public string LeftText
        {
            get { return _LeftText; }
            set { _LeftText = value; }
        }

        #endregion // Properties

    }
}
