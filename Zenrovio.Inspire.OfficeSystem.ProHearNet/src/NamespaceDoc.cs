// ProHearNet Office System

using System.Reflection;

[assembly: Obfuscation(Feature = "+rename(case)")]
[assembly: Obfuscation(Feature = "+rename(flow)")]
[assembly: Obfuscation(Feature = "+rename(numeric tostring)")]
[assembly: Obfuscation(Feature = "+rename(type overload)")]
[assembly: Obfuscation(Feature = "+rename(ascii style)")]
[assembly: Obfuscation(Feature = "-strcast")]
[assembly: Obfuscation(Feature = "+trigger", Exclude = false, ApplyToMembers = true)]
[assembly: Obfuscation(Feature = "+resources")]
[assembly: Obfuscation(Feature = "encrypt symbols")]
namespace Zenrovio.Inspire.OfficeSystem.ProHearNet
{
	/// <summary>
	/// Summary description for NamespaceDoc.
	/// </summary>
	public class NamespaceDoc
	{
		/// <summary>
		/// Has an empty body. The class holds no state.
		/// </summary>
		public NamespaceDoc()
		{
		}
	}
}
