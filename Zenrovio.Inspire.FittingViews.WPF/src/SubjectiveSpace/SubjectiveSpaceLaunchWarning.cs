/*
 * Holds a warning's title and content, both freely settable after construction.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
  public class SubjectiveSpaceLaunchWarning
  {
    public string Title { get; set;  }
	public string Content { get; set; }
	public SubjectiveSpaceLaunchWarning()
	{

	}
  }
}
