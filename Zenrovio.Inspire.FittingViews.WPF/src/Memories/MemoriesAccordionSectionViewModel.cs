using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
  /// <summary>
  /// This class handles the single section on the memories page.
  /// It holds all the information unique to each memories section.
  /// </summary>
  public class MemoriesAccordionSectionViewModel : AccordionSectionViewModel
  {
    /// <summary>
    /// The base is always passed true; only IsSelected and IsExpanded vary per section.
    /// </summary>
    public MemoriesAccordionSectionViewModel(string label, string automationId,
      MemoriesAccordionSectionType sectionType, MemoriesViewModel viewModel, bool isSelected)
      : base(true, automationId)
    {
      Label = label;
      SectionType = sectionType;
      ViewModel = viewModel;

      // The selected section also starts expanded, so the standard section opens on the first
      // showing.
      IsSelected = isSelected;
      IsExpanded = isSelected;
    }

    public string Label { get; private set; }
    public MemoriesAccordionSectionType SectionType { get; private set; }

    /// <summary>
    /// IsStandard and IsAdvanced are computed from SectionType, which is set once here, so neither
    /// ever changes after construction.
    /// </summary>
    public bool IsStandard { get { return SectionType == MemoriesAccordionSectionType.Standard; } }
    public bool IsAdvanced { get { return SectionType == MemoriesAccordionSectionType.Advanced; } }

    public MemoriesViewModel ViewModel { get; private set; }
  }
}
