using System;
namespace Zenrovio.Framework.Serialization {
	/// <summary>
	/// Provides extension methods for working with Types.
	/// </summary>
	public static class TypeExtensions {
		/// <summary>
		/// Returns the key (int) value of the type.
		/// </summary>
		/// <param name="type">The type to return the key of.</param>
		/// <returns>An int that represents the type.</returns>
		public static int GetTypeKey( this Type type ) {
			// This is the hash of the full name, so it matches the key FastActivator computes from
			// a type name string in the same process.
			return type.FullName.GetHashCode();
		}
	}
}
