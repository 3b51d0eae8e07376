/*
 * An empty class with only a parameterless constructor and no behaviour.
 */
namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	public class NamespaceDoc
	{
		public NamespaceDoc()
		{
		}
	}
}
