/*
 * Documents the namespace holding the NOAH 3 implementations of the OfficeSystem types.
 */
namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	[NamespaceDoc("Contains concrete implementations of the OfficeSystem classes and interfaces for NOAH 3.")]
	public class NamespaceDoc
	{
	}
}
