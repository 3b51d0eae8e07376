/*
 * Standard and advanced accordion sections, numbered zero and one.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    public enum MemoriesAccordionSectionType
    {
        Standard = 0,
        Advanced = 1
    }
}
