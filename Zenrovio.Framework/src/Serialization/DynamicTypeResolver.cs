using System;
using System.Reflection;
namespace Zenrovio.Framework.Serialization {

	/// <summary>
	/// Resolves dynamic in-memory types.
	/// </summary>
	public static class DynamicTypeResolver {
		
		/// <summary>
		/// True if this class has been initialized, otherwise false.
		/// </summary>
		public static bool Initialized { get; private set; }

		/// <summary>
		/// Initializes the class. This method is only effective once.
		/// </summary>
		public static void Initialize() {
			// The handler is attached only once, so it does not run several times per resolve
			// request.
			if( Initialized ) return;//initialization should only take place once
			//listen for type resolve events
			AppDomain.CurrentDomain.TypeResolve += CurrentDomain_TypeResolve;
			Initialized = true;
		}
		/// <summary>
		/// Raised when the runtime cannot find a type in its expected assembly. Every loaded
		/// assembly, including in-memory ones, is searched, and the first one containing the type
		/// wins.
		/// </summary>
		private static Assembly CurrentDomain_TypeResolve( object sender, ResolveEventArgs args ) {
			//search for any in-memory type in any assemblies
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach( Assembly a in assemblies ) {
				// Assembly.GetType returns null rather than throwing when the name is absent.
				if( a.GetType( args.Name ) != null ) //that was it!
					return a;
			}
			//terminate search - not found
			return null;
		}
	}
}
