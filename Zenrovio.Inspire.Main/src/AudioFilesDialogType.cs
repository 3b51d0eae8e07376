namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// This enum contains values for the dialogs of the audio file management.
	/// </summary>
	public enum AudioFilesDialogType
	{
		/// <summary>
		/// The add category dialog.
		/// </summary>
		AddCategoryDialog,
		/// <summary>
		/// The edit category dialog.
		/// </summary>
		EditCategoryDialog,
		/// <summary>
		/// The add audio file dialog.
		/// </summary>
		AddAudioFileDialog,
		/// <summary>
		/// The edit audio file dialog.
		/// </summary>
		EditAudioFileDialog
	}
}
