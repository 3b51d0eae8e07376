using System;

namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	/// <summary>
	/// Carries the documentation text of a namespace on its NamespaceDoc marker type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	internal sealed class NamespaceDocAttribute : Attribute
	{
		public NamespaceDocAttribute(string text)
		{
			Text = text;
		}

		public string Text { get; }
	}
}
