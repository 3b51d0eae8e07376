namespace Zenrovio.Updater2.Common
{
	/// <summary>
	/// This interface shall expose the Updater client API for access to an Inspire application's
	/// properties and registration.
	/// </summary>
	public interface IApplicationProperty
	{
		/// <summary>
		/// Name, type name and value are all strings; the type name describes how the value is
		/// read.
		/// </summary>
		string Name
		{
			get;
		}

		string TypeName
		{
			get;
		}

		string Value
		{
			get;
		}
	}
}
