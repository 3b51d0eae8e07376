using System;
namespace Zenrovio.Framework {

	/// <summary>
	/// Specifies details for a weak event.
	/// </summary>
	[AttributeUsage( AttributeTargets.Event, Inherited = false, AllowMultiple = false )]
	public class WeakEventAttribute : Attribute {
		/// <summary>
		/// Creates the weak event attribute.
		/// </summary>
		/// <param name="weakEventTarget">A public event in this type that will trigger weak event target.</param>
		public WeakEventAttribute( string weakEventTarget ) {
			// Only null is rejected. An empty or nonexistent event name is not checked here.
			if( weakEventTarget == null ) throw new ArgumentNullException( "weakEventTarget" );
			_weakEventTarget = weakEventTarget;
		}
		/// <summary>
		/// The public event in this type that will trigger weak event target.
		/// </summary>
		public string WeakEventTarget { get { return _weakEventTarget; } }
		private string _weakEventTarget;
	}

}
