using System;
using System.Collections.Generic;
using System.Reflection;
namespace Zenrovio.Framework {
	/// <summary>
	/// Provides a typed implementation of the generic WeakMulticastDelegate class.
	/// </summary>
	/// <typeparam name="T">An instance of the delegate type.</typeparam>
	public sealed class WeakMulticastDelegate<T> : IWeakDelegate where T : class {
		private List<WeakDelegate<T>> _delegates;
		#region Constructors
		/// <summary>
		/// Instances are created only through the static Add, which allocates one when the caller's
		/// field is null.
		/// </summary>
		private WeakMulticastDelegate() { }
		#endregion
		#region Properties
		/// <summary>
		/// The collection of delegates in this weak multicast.
		/// </summary>
		public List<WeakDelegate<T>> Delegates {
			get {
				return _delegates;
			}
		}
		#endregion
		#region Weak Delegate Implementation
		/// <summary>
		/// Returns the type of the delegate allocated.
		/// </summary>
		/// <returns>A type instance.</returns>
		public Type GetDelegateType() {
			return typeof( T );
		}
		/// <summary>
		/// Returns an array of parameters this delegate takes.
		/// </summary>
		/// <returns>An array of parameters.</returns>
		public ParameterInfo[] GetParameters() {
			return DynamicInvokerFactory<T>.GetParameters();
		}
		/// <summary>
		/// A direct accessor to the invokable delegate instance.
		/// </summary>
		public T Invoke {
			get {
				if( _invoker == null ) _invoker = DynamicInvokerFactory<T>.CreateDelegate( DynamicInvoke );
				return _invoker;
			}
		}
		private T _invoker;
		#endregion
		#region Static Helpers
		/// <summary>
		/// Adds a delegate to a multicast list.
		/// </summary>
		/// <param name="multicastDelegate">A reference to the multicast delegate (can be null).</param>
		/// <param name="handler">The delegate to attempt to add.</param>
		public static void Add( ref WeakMulticastDelegate<T> multicastDelegate, T handler ) {
			if( handler == null ) return;
			//create the list, if necessary
			if( multicastDelegate == null ) multicastDelegate = new WeakMulticastDelegate<T>();
			multicastDelegate.Add( WeakDelegate<T>.Create( handler ) );
		}
		/// <summary>
		/// Removes a delegate to a multicast list.
		/// </summary>
		/// <param name="multicastDelegate">A reference to the multicast delegate (can be null).</param>
		/// <param name="handler">The delegate to attempt to remove.</param>
		public static void Remove( ref WeakMulticastDelegate<T> multicastDelegate, T handler ) {
			if( multicastDelegate == null || handler == null ) return;
			// Create returns the shared instance that Add stored, so the lookup finds the same
			// object.
			multicastDelegate.Remove( WeakDelegate<T>.Create( handler ) );
			// Resets the caller's field to null once nothing is left, so a null field always means
			// no subscribers.
			if( multicastDelegate.Delegates == null || multicastDelegate.Delegates.Count == 0 ) multicastDelegate = null;
		}
		#endregion
		#region Delegate Management
		internal void Add( WeakDelegate<T> weakDelegate ) {
			if( weakDelegate == null ) return;//do not allow invalid delegates
			// Delegates whose target is already gone are refused.
			if( !weakDelegate.IsAlive ) return;//do not allow invalid targets
			if( _delegates == null ) _delegates = new List<WeakDelegate<T>>();
			if( !_delegates.Contains( weakDelegate ) ) _delegates.Add( weakDelegate );
			// The back-link lets the weak delegate detach itself from this multicast when it is
			// disposed.
			weakDelegate.Add( this );
		}
		internal void Remove( WeakDelegate<T> weakDelegate ) {
			if( weakDelegate == null || _delegates == null ) return;
			_delegates.Remove( weakDelegate );
			weakDelegate.Remove( this );
			// An empty list becomes null, which is what the static Remove checks when deciding
			// whether to clear the caller's field.
			if( _delegates.Count == 0 ) _delegates = null;
		}
		#endregion
		/// <summary>
		/// Attempts to execute the multicast delegate with an array of arguments.
		/// </summary>
		/// <param name="args">The arguments to pass.</param>
		public void DynamicInvoke( object[] args ) {
			if( _delegates == null ) return;//nothing registered
			//invoke the delegates in the multicast, remove any that are gone
			WeakDelegate<T>[] delegateArray = new WeakDelegate<T>[_delegates.Count];
			// Iterates over a copy because invoking a dead delegate disposes it, and disposal
			// removes it from _delegates during the loop.
			_delegates.CopyTo( delegateArray, 0 );
			for( int i = 0; i < delegateArray.Length; i++ ) {
				WeakDelegate<T> weakDelegate = delegateArray[i];
				if( weakDelegate != null ) weakDelegate.DynamicInvoke( args );
			}
		}
	}

}
