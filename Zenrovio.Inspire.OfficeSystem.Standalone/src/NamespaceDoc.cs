namespace Zenrovio.Inspire.OfficeSystem.Standalone
{
	/// <summary>
	///     The <see cref="Zenrovio.Inspire.OfficeSystem.Standalone" /> namespace contains classes that integrate Inspire into
	///     the
	///     stand-alone office system.
	/// </summary>
	public class NamespaceDoc { }
}
