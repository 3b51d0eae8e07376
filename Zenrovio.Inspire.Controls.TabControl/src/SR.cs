namespace Zenrovio.Inspire.Controls.TabControl
{
	/// <summary>
	/// Design-time strings of the tab control's designer: verb names, the empty-control hint,
	/// the default page text and the undo transaction names.
	/// </summary>
	internal static class SR
	{
		public const string AddTabPage = "Add Tab";
		public const string RemoveTabPage = "Remove Tab";
		public const string NoTabPages = "Right-click and choose \"Add Tab\" to add a tab page.";
		public const string DefaultTabText = "Tab";
		public const string CreateTabPageTransactionName = "Add Tab Page";
		public const string RemoveTabPageTransactionName = "Remove Tab Page";
	}
}
