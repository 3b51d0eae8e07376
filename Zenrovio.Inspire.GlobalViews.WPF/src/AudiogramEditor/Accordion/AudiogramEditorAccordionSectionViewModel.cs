/*
 * Holds one accordion section of the audiogram editor: a label, the shared editor view model and a
 * fixed view type, which the three Is flags expose so bindings can pick the section's content.
 * Collapsing and the automation ID are handed to the base class.
 */
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor.Accordion
{
    /// <summary>
    /// This is the type of view shown in the AudiogramEditor.
    /// </summary>
    public enum AudiogramEditorViewType
    {
        Numeric,
        Speech,
        Notes
    }

    public class AudiogramEditorAccordionSectionViewModel : AccordionSectionViewModel
    {
        /// <summary>
        /// Set only in the constructor, so exactly one of the three flags is true for the section's
        /// whole life.
        /// </summary>
        private AudiogramEditorViewType _viewType;

        public AudiogramEditorAccordionSectionViewModel(AudiogramEditorViewModel editorVM, string label, AudiogramEditorViewType viewType, bool allowUserCollapsing, string automationID) : base(allowUserCollapsing, automationID)
        {
            AudiogramEditorViewModel = editorVM;
            Label = label;
            _viewType = viewType;
        }

        public string Label { get; private set; }

        public bool IsNumericView
        {
            get
            {
                return (_viewType == AudiogramEditorViewType.Numeric);
            }
        }

        public bool IsSpeechTesting
        {
            get
            {
                return (_viewType == AudiogramEditorViewType.Speech);
            }
        }

        public bool IsNotes
        {
            get
            {
                return (_viewType == AudiogramEditorViewType.Notes);
            }
        }


        public AudiogramEditorViewModel AudiogramEditorViewModel { get; private set; }
    }
}
