using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace Zenrovio.Framework.Serialization {
	/// <summary>
	/// Provides an alternative to the Activator class by using custom ActivatorFactories.
	/// </summary>
	public class FastActivator {
      private static readonly object _lock = new object();
		/// <summary>
		/// Creates the instance.
		/// </summary>
		static FastActivator() {
			// The static constructor runs before any member is used, so the TypeResolve handler is
			// in place before the Type.GetType fallback.
			Activators = new Dictionary<int, IActivatorFactory>();
			DynamicTypeResolver.Initialize();//make sure in-memory dynamic types are supported
		}
		/// <summary>
		/// True if this instance has been initialized, otherwise false.
		/// </summary>
		public static bool Initialized { get; private set; }
		private static Dictionary<int,IActivatorFactory> Activators { get; set; }

		/// <summary>
		/// Initializes the class and automatically registers the activator factories of loaded assemblies.
		/// </summary>
		public static void Initialize() {
			// The lock ensures the assembly scan and the AssemblyLoad subscription happen only
			// once, even when the first calls run concurrently.
			lock( _lock ) {
				if( Initialized ) return;//initializing again is pointless
				//start monitoring the assemblies and register any that are found to be ready
				StartAutoRegister();
				//we're ready to roll
				Initialized = true;
			}
		}
		/// <summary>
		/// Manually adds an activator factory for instantiating objects.
		/// </summary>
		/// <param name="targetType">The target type the factory creates instances for, should be the same as IActivatorFactory.TargetType.</param>
		/// <param name="activator">The activator factory to add.</param>
		/// <exception cref="InvalidOperationException">A matching ActivatorFactory has already been registered with the FastActivator class.</exception>
		public static void AddFactory( Type targetType, IActivatorFactory activator ) {
			if( activator == null ) return;
			// Registering a second factory for the same type throws. This also applies when the
			// automatic scan finds two factories for one target type.
			if( Activators.ContainsKey( targetType.GetTypeKey() ) ) throw new InvalidOperationException( "A matching ActivatorFactory has already been registered with the FastActivator class." );
			Activators.Add( targetType.GetTypeKey(), activator );
		}
		/// <summary>
		/// Manually removes an activator factory.
		/// </summary>
		/// <param name="classType">The class type to remove an activator factory for.</param>
		/// <returns>True if removed, otherwise false.</returns>
		public static bool RemoveFactory( Type classType ) {
			if( classType == null ) return false;
			// Same key as GetTypeKey, so this removes what AddFactory stored.
			return Activators.Remove( classType.FullName.GetHashCode() );
		}

		/// <summary>
		/// Creates an instance of the given type using the provided arguments.
		/// </summary>
		/// <param name="classType">The type name of the object to instantiate.</param>
		/// <returns>A reference to an instance of the type.</returns>
		public static object CreateInstance( Type classType ) {
			// The full name is passed so the lookup key equals GetTypeKey of the type.
			return CreateInstance( classType, classType.FullName, null );
		}
		/// <summary>
		/// Creates an instance of the given type using the provided arguments.
		/// </summary>
		/// <param name="classType">The type name of the object to instantiate.</param>
		/// <param name="args">An array of arguments that match the parameters of the constructor to invoke.</param>
		/// <returns>A reference to an instance of the type.</returns>
		public static object CreateInstance( Type classType, params object[] args ) {
			return CreateInstance( classType, classType.FullName, args );
		}
		/// <summary>
		/// Creates an instance of a referenced type by name.
		/// </summary>
		/// <param name="className">The fully qualified type name of the object to instantiate.</param>
		/// <returns>A reference to an instance of the type.</returns>
		public static object CreateInstance( string className ) {
			return CreateInstance( null, className, null );
		}
		/// <summary>
		/// Creates an instance of a referenced type by name with arguments.
		/// </summary>
		/// <param name="className">The fully qualified type name of the object to instantiate.</param>
		/// <param name="args">An array of arguments that match the parameters of the constructor to invoke.</param>
		/// <returns>A reference to an instance of the type.</returns>
		public static object CreateInstance( string className, params object[] args ) {
			return CreateInstance( null, className, args );
		}
		private static object CreateInstance( Type classType, string className, object[] args ) {
			Initialize();//make sure the class has been initialized properly
			int hashCode;
			IActivatorFactory activator = null;
			string name;
			//if the classType is empty, then attempt to get the type from the className
			if( classType == null ) {
				// For a name string, everything after the first comma is dropped before hashing.
				// "Ns.Foo, MyAsm" is looked up as "Ns.Foo", while Type.GetType later still
				// receives the full string.
				int splitter = className.IndexOf( ',' );
				if( splitter == -1 ) name = className;
				else name = className.Substring( 0, splitter );//split out the class name from the assembly name (cleaner)
				name = name.Trim();
			} else name = className;
			hashCode = name.GetHashCode();
			if( Activators.ContainsKey( hashCode ) ) activator = Activators[hashCode];
			//use an activator, if possible
			if( activator == null ) new TraceSource( "Zenrovio.Framework" ).TraceEvent( TraceEventType.Information, 0, "An ActivatorFactory for type {0} was not found found, using Activator class instead.", name );
			else {
				try {
					object instance = activator.CreateInstance( args );
					// A factory that returns null falls through to Activator. A factory that
					// throws is not retried; the exception is rethrown.
					if( instance != null ) return instance;
				} catch( Exception ) {
					new TraceSource( "Zenrovio.Framework" ).TraceEvent( TraceEventType.Error, 0, "An error has occurred instantiating class {0} via the FastActivator class.", name );
					throw;
				}
			}
			//either an activator wasn't ready or it didn't work
			//use the regular activator class
			try {
				//get the class type if it wasn't provided
				if( classType == null ) classType = Type.GetType( className, true );
				object instance;
				// With null args, a non-public parameterless constructor is allowed. With an args
				// array, only public constructors are matched.
				if( args == null ) instance = Activator.CreateInstance( classType, true );
				else instance = Activator.CreateInstance( classType, args );
				return instance;
			} catch( Exception ) {
				new TraceSource( "Zenrovio.Framework" ).TraceEvent( TraceEventType.Error, 0, "An error has occurred instantiating class {0} via the Activator class.", className );
				throw;
			}
		}
		private static void CurrentDomain_AssemblyLoad( object sender, AssemblyLoadEventArgs args ) {
			try {
				AutoRegisterAssembly( args.LoadedAssembly );
			} catch( Exception ) {
				new TraceSource( "Zenrovio.Framework" ).TraceEvent( TraceEventType.Error, 0, "An error has occurred registering the activator factories of assembly {0}.", args.LoadedAssembly.FullName );
			}
		}
		/// <summary>
		/// Assemblies already loaded are scanned now, and later ones are scanned from the
		/// AssemblyLoad event.
		/// </summary>
		private static void StartAutoRegister() {
			//catch assemblies that are loaded already
			System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach( System.Reflection.Assembly assembly in assemblies ) {
				AutoRegisterAssembly( assembly );
			}
			//listen for future assemblies to be loaded
			AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
		}
		private static void AutoRegisterAssembly( System.Reflection.Assembly assembly ) {
			string name = assembly.GetName().Name;
			// Any assembly whose name starts with "System" or "Microsoft" is skipped, including
			// application assemblies named that way.
			if( name == "mscorlib" || name.StartsWith( "System" ) || name.StartsWith( "Microsoft" ) ) return;//skip the system assemblies
			//there can be multiple activators per assembly
			Type[] assemblyTypes;
			try {
				assemblyTypes = assembly.GetTypes();
			} catch( System.Reflection.ReflectionTypeLoadException ex ) {
				assemblyTypes = ex.Types;//use the types that could be loaded
			}
			foreach( Type type in assemblyTypes ) {
				if( type == null ) continue;
				object[] should = type.GetCustomAttributes( typeof( ActivatorFactoryAttribute ), false );
				if( should == null || should.Length == 0 ) continue;
				ActivatorFactoryAttribute instance = should[0] as ActivatorFactoryAttribute;
				if( instance != null && instance.AutoRegister ) {//register this type as an activator
					//create the activator and register it
					IActivatorFactory address = Activator.CreateInstance( type ) as IActivatorFactory;
					if( address != null ) AddFactory( address.TargetType, address );
				}
			}
		}
	}
}
