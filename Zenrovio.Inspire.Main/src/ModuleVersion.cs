// A module's version as the updater settings file keeps it (PersistedSettings, UpdaterSettings, which store the program's
// version read from its assembly).
namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// A version number kept as its text (for example "4.2.0.123"), serialized with the updater settings.
	/// </summary>
	public class ModuleVersion
	{
		public ModuleVersion()
		{
		}

		public ModuleVersion(string version)
		{
			Version = version;
		}

		public string Version { get; set; }

		public override string ToString()
		{
			return Version;
		}
	}
}
