using System.Reflection;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    /// <summary>
    /// Indicates which mode it should operate under.
    /// </summary>
    [Obfuscation(Exclude = true)]
	public enum ExpertAssistantMode
	{
        /// <summary>
        /// The numeric values are explicit so stored or passed values keep their meaning if members
        /// are reordered.
        /// </summary>
        Standard = 0,
        Advanced = 1
	}
}
