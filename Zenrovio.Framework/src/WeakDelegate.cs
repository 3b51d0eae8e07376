using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
namespace Zenrovio.Framework {
	/// <summary>
	/// Provides a typed implementation of the generic WeakDelegate class.
	/// </summary>
	/// <typeparam name="T">An instance of the delegate type.</typeparam>
	public sealed class WeakDelegate<T> : WeakDelegate where T : class {
		private T _invoker;
		private object _bypass;
		#region Constructors
		/// <summary>
		/// Runs once per closed delegate type, so each T gets its own invoker registration and its
		/// own disposer over its own static _handlers table.
		/// </summary>
		static WeakDelegate() {
			//check to see if an invoker exists for this signature and get one ready if it has not been
			DynamicInvokerFactory<T>.RegisterDelegateType();
			//add the allocator's disposer, if it isn't already there
			AddDisposer(new DisposerDelegate(Disposer));
		}
		private WeakDelegate( object target, MethodInfo method ) : base( target, method ) { }
		#endregion
		#region Creation
		/// <summary>
		/// Creates a new weak delegate instance of the given delegate type.
		/// </summary>
		/// <param name="handler">Any delegate instance.</param>
		/// <returns>An allocated delegate instance.</returns>
		public static WeakDelegate<T> Create( T handler ) {
			//make sure a valid delegate was passed in
			if ( handler == null ) {
				throw new ArgumentNullException( "handler is null" );
			}
			//cast it as a simple delegate
			Delegate simple = handler as Delegate;
			//get a reference to the target and method
			Object target = simple.Target;
			MethodInfo method = simple.Method;
			//the method should only be null if T was undefined, but this class requires it
			if ( method == null ) {
				throw new NullReferenceException( "handler.Method is null" );
			}
			//if the method is not static, target cannot be null
			if ( !method.IsStatic && target == null ) {
				throw new NullReferenceException( "handler.Target cannot be null unless handler.Method is static." );
			}
			//create the new instance
			WeakDelegate<T> weakDelegate = new WeakDelegate<T>( target, method );
			// The fresh instance serves as the lookup key. When the table holds a live equal
			// entry, that earlier instance is returned, so its multicast and subscription lists
			// are the ones later Remove calls find.
			lock ( _handlers ) {
				//re-use the old instance if it is available
				if ( _handlers.ContainsKey( weakDelegate ) ) {
					WeakDelegate<T> oldDelegate = _handlers[weakDelegate] as WeakDelegate<T>;
					if ( oldDelegate != null && oldDelegate.IsAlive ) {
						return oldDelegate;
					} else {
						// A dead earlier entry is dropped so the new instance can take its slot.
						_handlers.Remove( oldDelegate );
					}
				}
				//add it to the list if it wasn't already there
				_handlers.Add( weakDelegate, weakDelegate );
			}
			//whether it was found or not, we can now bypass if we need to
			if( IsBypassed ) weakDelegate._bypass = target;
			return weakDelegate;
		}
		#endregion
		#region Delegate Overrides
		/// <summary>
		/// Returns the type of the delegate allocated.
		/// </summary>
		/// <returns>A type instance.</returns>
		public override Type GetDelegateType() {
			return typeof( T );
		}
		/// <summary>
		/// Returns an array of parameters this delegate takes.
		/// </summary>
		/// <returns>An array of parameters.</returns>
		public override ParameterInfo[] GetParameters() {
			return DynamicInvokerFactory<T>.GetParameters();
		}
		#endregion
		#region Properties
		/// <summary>
		/// A typed accessor to the invokable delegate instance.
		/// </summary>
		public T Invoke {
			// Built on first use. Calls through it go to DynamicInvoke, so every invocation passes
			// the liveness check first.
			get {
				if( _invoker == null ) _invoker = DynamicInvokerFactory<T>.CreateDelegate( DynamicInvoke );
				return _invoker;
			}
		}
		#endregion
		#region Multicast Management
		internal void Add( WeakMulticastDelegate<T> multicastDelegate ) {
			if( multicastDelegate == null ) return;
			// Back-links to the multicasts that hold this delegate, so disposal can detach from
			// each one.
			if( _multicastDelegates == null ) _multicastDelegates = new List<WeakMulticastDelegate<T>>();
			if( !_multicastDelegates.Contains( multicastDelegate ) ) _multicastDelegates.Add( multicastDelegate );
		}
		internal void Remove( WeakMulticastDelegate<T> multicastDelegate ) {
			if( multicastDelegate == null || _multicastDelegates == null ) return;
			_multicastDelegates.Remove( multicastDelegate );
			// Nulling the list when it empties is what ends the removal loop in AttemptDispose.
			if( _multicastDelegates.Count == 0 ) _multicastDelegates = null;
		}
		#endregion
		#region Event Subscription Management
		/// <summary>
		/// Subscribes a weak delegate by name to an instance event.
		/// </summary>
		/// <param name="target">The target object instance.</param>
		/// <param name="eventName">The event name on the object.</param>
		/// <param name="handler">The event handler delegate instance.</param>
		public static void Add( Object target, string eventName, T handler ) {
			Create( handler ).DoSubscription( target, eventName, true );
		}
		/// <summary>
		/// Subscribes a weak delegate by instance of an event info to an instance event.
		/// </summary>
		/// <param name="target">The target object instance.</param>
		/// <param name="eventInfo">The event info instance.</param>
		/// <param name="handler">The event handler delegate instance.</param>
		public static void Add( Object target, EventInfo eventInfo, T handler ) {
			Create( handler ).DoSubscription( target, eventInfo, true );
		}
		/// <summary>
		/// Unsubscribes a weak delegate by name to an instance event.
		/// </summary>
		/// <param name="target">The target object instance.</param>
		/// <param name="eventName">The event name on the object.</param>
		/// <param name="handler">The event handler delegate instance.</param>
		public static void Remove( Object target, string eventName, T handler ) {
			Create( handler ).DoSubscription( target, eventName, false );
		}
		/// <summary>
		/// Unsubscribes a weak delegate by instance of an event info to an instance event.
		/// </summary>
		/// <param name="target">The target object instance.</param>
		/// <param name="eventInfo">The event info instance.</param>
		/// <param name="handler">The event handler delegate instance.</param>
		public static void Remove( Object target, EventInfo eventInfo, T handler ) {
			Create( handler ).DoSubscription( target, eventInfo, false );
		}
		private void DoSubscription( Object target, string eventName, bool subscribe ) {
			if( target == null ) throw new ArgumentNullException( "target" );
			if( eventName == null ) throw new ArgumentNullException( "eventName" );
			//get a reference to the target
			Type targetType;
			// Passing a Type selects a static event on that type, and the null target is what
			// AddEventHandler expects for a static event.
			if( target is Type ) {
				targetType = target as Type;
				target = null;
			} else {
				targetType = target.GetType();
			}
			//find the method we're trying to bind to
			EventInfo eventInfo = targetType.GetEvent( eventName );
			//make sure it actually exists
			if( eventInfo == null ) {
				throw new ArgumentException( String.Format( CultureInfo.InvariantCulture, "The '{0}' event was not found on the '{1}.{2}' class.", new Object[] { eventName, targetType.Namespace, targetType.Name } ) );
			}
			//do the rest on an event info
			DoSubscription( target, eventInfo, subscribe );
		}
		private void DoSubscription(Object target, EventInfo eventInfo, bool subscribe) {
			//make sure all the information necessary is provided
			if (eventInfo == null) throw new ArgumentNullException("eventInfo");
		//make sure the delegates are proper
		if (eventInfo.EventHandlerType != typeof(T)) {
			// The event's handler type must be exactly T. A different delegate type with a
			// matching signature is rejected as well.
			throw new System.InvalidCastException(string.Format(CultureInfo.InvariantCulture, "The '{0}' event is not a type of {0}.{1}.", new object[]
				{
					typeof(T).Namespace,
					typeof(T).Name
				}));
		}
		//hold some data in a struct
		EventSubscription subscription;
		subscription.Target = target;
		subscription.Event = eventInfo;
		if (subscribe)
		{//attempt to subscribe
			// The event source receives the invoker rather than the handler itself, so raising the
			// event goes through the liveness check.
			eventInfo.AddEventHandler(target, Invoke as Delegate);
			//add it for future unsubscription
			if (_eventSubscriptions == null) _eventSubscriptions = new List<WeakDelegate.EventSubscription>();
			if( !_eventSubscriptions.Contains(subscription)) _eventSubscriptions.Add(subscription);
		}
		else
		{//attempt to unsubscribe
			eventInfo.RemoveEventHandler(target, Invoke as Delegate);
			if (subscription.Event == null || _eventSubscriptions == null) return;
			_eventSubscriptions.Remove(subscription);
			// As with the multicast list, an empty list becomes null so the unsubscribe loop in
			// AttemptDispose terminates.
			if (_eventSubscriptions.Count == 0) _eventSubscriptions = null;
		}
	}
	#endregion
	#region Execution
	/// <summary>
	/// Attempts to execute the delegate with an array of arguments.
	/// </summary>
	/// <param name="args">The arguments to pass.</param>
	public override void DynamicInvoke( object[] args ) {
			// Target is read into a local before the IsAlive check so the object stays reachable
			// for the duration of the call.
			Object target = Target;
			if( IsAlive ) {
				Method.Invoke( target, args );
			} else {
				// A dead target disposes itself on its next invocation, which also unhooks it from
				// its events and multicasts.
				AttemptDispose();
			}
		}
		#endregion
		#region Disposal
		private static void Disposer() {//clean up the weak references
			lock( _handlers ) {
				// The keys are copied first because AttemptDispose removes entries from _handlers
				// during the loop. The nested lock inside it is reentrant on the same thread.
				WeakDelegate<T>[] keys = new WeakDelegate<T>[_handlers.Keys.Count];
				_handlers.Keys.CopyTo( keys, 0 );
				foreach( WeakDelegate<T> weakHandler in keys ) {
					weakHandler.AttemptDispose();
				}
			}
		}
		/// <summary>
		/// Attempts to dispose of the instance.
		/// </summary>
		/// <returns>True if it can be and was disposed of, otherwise false.</returns>
		protected override bool AttemptDispose() {
			// Cleanup only proceeds when the base class reports that disposal took place.
			if( !base.AttemptDispose() ) return false;
			//reset the strong references
			_bypass = null;
			//remove itself from the allocator
			lock( _handlers ) {
				_handlers.Remove( this );
			}
			//remove itself from any multicasts
			while( _multicastDelegates != null ) {
				// Each call removes the first entry through the multicast, which calls back into
				// Remove and nulls the list at zero. Without that callback the loop would not end.
				_multicastDelegates[0].Remove( this );
			}
			//remove itself from any event subscriptions
			while( _eventSubscriptions != null ) {
				DoSubscription( _eventSubscriptions[0].Target, _eventSubscriptions[0].Event, false );
			}
			// Cleared only now, as unsubscribing has to pass the invoker that was subscribed.
			_invoker = null;
			return true;
		}
		#endregion
		#region Private Fields
		private List<WeakDelegate.EventSubscription> _eventSubscriptions;
		private List<WeakMulticastDelegate<T>> _multicastDelegates;
		/// <summary>
		/// Static inside a generic class, so there is one table per delegate type T.
		/// </summary>
		private static Hashtable _handlers = new Hashtable();
		#endregion
	}

}
