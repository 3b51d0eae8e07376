namespace Zenrovio.Framework.Data
{
	/// <summary>
	/// This interface is used to build a universal name for any class on the 
	/// system that will be resolved from compile time to runtime so that the 
	/// glue for finding the right library will be consistent across multiple 
	/// projects that have to handle multiple types.
	/// </summary>
	public interface IClassNameResolver
	{
		/// <summary>
		/// Maps an interface name to a class name; the format of both is left to the
		/// implementation.
		/// </summary>
		string Resolve(string interfaceName);
	}
}
