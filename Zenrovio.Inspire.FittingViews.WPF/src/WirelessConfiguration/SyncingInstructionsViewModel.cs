/*
 * Holds a heading and instruction text for syncing instructions. It rebuilds a
 * DualStyleTextBlockViewModel each time TextToBold is assigned so that phrase can be shown in a
 * second style. IsControlSelected is an independent bindable flag that the instruction content
 * does not use.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    public class SyncingInstructionsViewModel : PropertyChangedViewModel
    {
        private string _instructionText;
        private string _textToBold;
        private DualStyleTextBlockViewModel _instructions;
        private bool _isControlSelected;

        public SyncingInstructionsViewModel(string heading, string instructions)
        {
            Heading = heading;
            _instructionText = instructions;
            Instructions = BuildText();
        }

        public string TextToBold
        {
            get { return _textToBold; }
            set
            {
                SetProperty(ref _textToBold, value, () => TextToBold);
                // Instructions is rebuilt after the new bold text is stored, so BuildText sees the
                // updated value, even when the value did not change.
                Instructions = BuildText();
            }
        }

        /// <summary>
        /// Returns null for null or blank instruction text. A blank TextToBold gives an empty bold
        /// list, so the text is built with no bold phrase.
        /// </summary>
        private DualStyleTextBlockViewModel BuildText()
        {
            if (string.IsNullOrWhiteSpace(_instructionText))
            {
                return null;
            }
            List<string> boldParts = new List<string>();
            if (!string.IsNullOrWhiteSpace(_textToBold))
            {
                boldParts.Add(_textToBold);
            }
            return new DualStyleTextBlockViewModel(_instructionText, boldParts);
        }

        public string Heading { get; }
        public DualStyleTextBlockViewModel Instructions
        {
            get { return _instructions; }
            set { SetProperty(ref _instructions, value, () => Instructions); }
        }
        public bool IsControlSelected
        {
            get { return _isControlSelected; }
            set { SetProperty(ref _isControlSelected, value, () => IsControlSelected); }
        }
    }
}
