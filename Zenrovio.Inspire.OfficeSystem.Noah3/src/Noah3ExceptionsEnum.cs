namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	/// <summary>
	/// The NOAH 3 failures this module logs and carries on from.
	/// </summary>
	internal enum Noah3ExceptionsEnum
	{
		UnableToCastPrefsFromServer,
		UnrecognizedNOAHVersion
	}
}
