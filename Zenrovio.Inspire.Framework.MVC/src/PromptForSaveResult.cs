/*
 * Carries the user's answers from a save prompt: an optional description and patient message, and
 * whether to save to the database and/or the cloud.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
  public class PromptForSaveResult
  {
    public string CustomDescription { get; set; }
    public string CustomMessageToPatient { get; set; }
    public bool SaveToDatabase { get; set; }
    public bool SaveToCloud { get; set; }
  }
}
