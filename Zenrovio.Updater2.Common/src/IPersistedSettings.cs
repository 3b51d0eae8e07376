/*
 * Settings object that carries a storage file name and can save itself.
 */
namespace Zenrovio.Updater2.Common
{
	public interface IPersistedSettings
	{
		string FileName
		{
			get;
			set;
		}

		void Save();
	}

}
