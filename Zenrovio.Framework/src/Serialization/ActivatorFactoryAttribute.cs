using System;
namespace Zenrovio.Framework.Serialization {
	/// <summary>
	/// Zenrovio.Framework.Serialization.ActivatorFactoryAttribute - provides metadata about an ActivatorFactory.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = false, AllowMultiple = false )]
	public class ActivatorFactoryAttribute : Attribute {
		/// <summary>
		/// Creates the new instance.
		/// </summary>
		public ActivatorFactoryAttribute() {
			// The parameterless form opts the factory into automatic registration.
			AutoRegister = true;
		}
		/// <summary>
		/// Creates the new instance.
		/// </summary>
		/// <param name="autoRegister">True to automatically register the activator factory when the containing assembly is loaded, otherwise false.</param>
		public ActivatorFactoryAttribute( bool autoRegister ) {
			// With false, the factory is left out of the assembly scan and must be added through
			// FastActivator.AddFactory. Because Inherited is false, a derived factory class needs
			// its own attribute.
			AutoRegister = autoRegister;
		}

		/// <summary>
		/// True to automatically register the activator factory when the containing assembly is loaded, otherwise false.
		/// </summary>
		public bool AutoRegister { get; private set; }
	}
}
