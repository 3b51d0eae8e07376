using System;
using System.Globalization;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.DataTracking.WPFHelper
{
#pragma warning disable CA1062
	/// <summary>
	/// Represents a weak reference to a delegate.
	/// </summary>
	/// <typeparam name="T">The delegate type.</typeparam>
	public sealed class WeakDelegate<T> : WeakDelegate
		where T : class
	{
		#region Constructor

		/// <summary>
		/// Runs once per delegate type T: sets up that type's handler table and hooks its Disposer
		/// into the shared Collect.
		/// </summary>
		static WeakDelegate()
		{
			//setup the hashtable
			WeakDelegate<T>._handlers = new Hashtable ();
			
			//register the delegate type.
			DynamicInvokerFactory<T>.RegisterDelegateType ();
			WeakDelegate.AddDisposer (new DisposerDelegate (WeakDelegate<T>.Disposer));
		}
		
		/// <summary>
		/// Initializes a new instance of the WeakDelegate class.
		/// </summary>
		/// <param name="target">The object that provides the method.</param>
		/// <param name="method">The method to be executed on the obj.</param>
		private WeakDelegate(object target, MethodInfo method) : base(target, method)
		{}
		
		#endregion
		
		#region Static


		
		/// <summary>
		/// Creates a WeakDelegate for a delegate, reusing a registered one for the same
		/// target and method while it is still alive.
		/// </summary>
		/// <param name="handler">A delegate (example = "phase.Start + SomeMethod").</param>
		/// <returns>A WeakDelegate.</returns>
		public static WeakDelegate<T> Create(T handler)
		{
			//make sure the parameters are valid.
			if(handler == (T) null)
				throw new ArgumentNullException ("handler is null");
			
			//get the handler information
#pragma warning disable CA1502
			Delegate @delegate = (Delegate) (object) handler;
#pragma warning restore CA1502

			object target = @delegate.Target;
			MethodInfo method = @delegate.Method;
			
			if(method == null)
				throw new NullReferenceException ("handler.Method is null");
			if (!method.IsStatic && target == null)
				throw new NullReferenceException ("handler.Target cannot be null unless handler.Method is static.");
			

			// Built first only to serve as a lookup key; Equals and GetHashCode match on target
			// and method.
			WeakDelegate<T> newWeakDelegate = new WeakDelegate<T>(target, method);
			lock(WeakDelegate<T>._handlers)
			{
				//if we already have a handler setup
				if(WeakDelegate<T>._handlers.ContainsKey(newWeakDelegate))
				{
					WeakDelegate<T> existingWeakDelegate = (WeakDelegate<T>) WeakDelegate<T>._handlers[newWeakDelegate];
					// A live registered delegate is reused so every Add and Remove for the same
					// handler acts on one instance and one invoker.
					if(existingWeakDelegate != null && existingWeakDelegate.IsAlive)
						return existingWeakDelegate;

					//we need to dispose of the second delegate
					WeakDelegate<T>._handlers.Remove (existingWeakDelegate);
				}
				
				//store the new weak delegate.
				WeakDelegate<T>._handlers.Add (newWeakDelegate, newWeakDelegate);
			}
			
			// While bypassed, the target is held strongly in _bypass so it cannot be collected.
			if(WeakDelegate.IsBypassed)
				newWeakDelegate._bypass = target;

			return newWeakDelegate;
		}
		
		#endregion
		
		#region WeakDelegate Overrides
		
		/// <summary>
		/// Gets the delegate type.
		/// </summary>
		/// <returns></returns>
		public override System.Type GetDelegateType()
		{
			return typeof (T);
		}
		
		/// <summary>
		/// Returns an array of the parameters that the delegate uses.
		/// </summary>
		/// <returns></returns>
		public override ParameterInfo[] GetParameters()
		{
			return DynamicInvokerFactory<T>.GetParameters ();
		}
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Gets a delegate capable of invoking the weak delegate.
		/// </summary>
		/// <value>An delegate capable of invoking this weak delegate.</value>
		public T Invoke
		{
			// The invoker is made once and cached; RemoveEventHandler only matches if it gets the
			// same delegate that AddEventHandler got.
			get
			{
				//create the invoker
				if(this._invoker == (T) null)
					this._invoker = DynamicInvokerFactory<T>.CreateDelegate (this.DynamicInvoke);

				return this._invoker;
			}
		}
		
		internal void Add(WeakMulticastDelegate<T> multicastDelegate)
		{	
			if (multicastDelegate == null)
				return;
			
			if(_multicastDelegates == null)
				_multicastDelegates = new List<WeakMulticastDelegate<T>> ();
			
			if(!_multicastDelegates.Contains (multicastDelegate))
				_multicastDelegates.Add (multicastDelegate);
		}
		
		internal void Remove(WeakMulticastDelegate<T> multicastDelegate)
		{
			if (multicastDelegate == null || _multicastDelegates == null)
				return;
			 
			_multicastDelegates.Remove (multicastDelegate);
			if(_multicastDelegates.Count == 0)
				_multicastDelegates = null;
		}
		
		public static void Add(object target, string eventName, T handler)
		{
			//add the delegate as a subscription.
			WeakDelegate<T>.Create (handler).DoSubscription (target, eventName, true);
		}
		
		public static void Add(object target, EventInfo eventInfo, T handler)
		{
			WeakDelegate<T>.Create (handler).DoSubscription (target, eventInfo, true);
		}
		
		public static void Remove(object target, string eventName, T handler)
		{
			//get the weakDelegate and remove the event handler
			WeakDelegate<T>.Create (handler).DoSubscription (target, eventName, false);
		}
		
		public static void Remove(object target, EventInfo eventInfo, T handler)
		{
			//get the weakDelegate and remove the event handler
			WeakDelegate<T>.Create (handler).DoSubscription (target, eventInfo, false);
		}
		
		/// <summary>
		/// A Type passed as target selects a static event: the type is used for lookup and the
		/// target becomes null.
		/// </summary>
		private void DoSubscription(object target, string eventName, bool subscribe)
		{
			if (target == null)
				throw new ArgumentNullException ("target");
			if (eventName == null)
				throw new ArgumentNullException ("eventName");
			Type targetType;
			
			if (target is Type)
			{
				targetType = (Type) target;
				target = null;
			} else
				targetType = target.GetType ();

			EventInfo eventInfo = targetType.GetEvent (eventName);
			if (eventInfo == null)
				throw new ArgumentException (string.Format (
					CultureInfo.InvariantCulture,
					"The '{0}' event was not found on the " +
					"'{1}.{2}' class.",
					eventName,
					targetType.Namespace,
					targetType.Name));
			
			DoSubscription (target, eventInfo, subscribe);
		}
		
		private void DoSubscription(object target, EventInfo eventInfo, bool subscribe)
		{
			if (eventInfo == null)
				throw new ArgumentNullException ("eventInfo");
			
			// Only exact type equality is accepted; an event of a compatible but different
			// delegate type is refused.
			if (eventInfo.EventHandlerType != typeof (T))
				throw new InvalidCastException (string.Format (
					CultureInfo.InvariantCulture,
					"The '{0}' event is not a type of {0}.{1}.",
					typeof (T).Namespace,
					typeof (T).Name));

			//setup the eventSubscription so we can cleanup later.
			EventSubscription eventSubscription;
			eventSubscription.Target = target;
			eventSubscription.Event = eventInfo;
			
			if (subscribe)
			{
				eventInfo.AddEventHandler (target, (Delegate) (object) this.Invoke);
				
				if (_eventSubscriptions == null)
					_eventSubscriptions = new List<EventSubscription> ();
				
				//make sure we don't add a duplicate subscription
				if(!_eventSubscriptions.Contains (eventSubscription))
					_eventSubscriptions.Add (eventSubscription);
			} else
			{	
				eventInfo.RemoveEventHandler (target, (Delegate) (object) this.Invoke);
				
				//if the event is still null then we're done
				if(eventSubscription.Event == null || _eventSubscriptions == null)
					return;
				
				//remove the event subscription
				_eventSubscriptions.Remove (eventSubscription);
				
				//if there aren't any event subscriptions left
				//then we need to kill the handler
				if(_eventSubscriptions.Count == 0)
					_eventSubscriptions = null;
			}
		}
		
		/// <summary>
		/// Target is read into a local first so the object stays reachable for the duration of the
		/// call once IsAlive has said yes.
		/// </summary>
		public override void DynamicInvoke(object[] args)
		{	
			//grab the target
			object target = this.Target;
			
			//if the target is still current
			if(this.IsAlive)
				this.Method.Invoke (target, args);
			else
				this.AttemptDispose ();
		}
		
		private static void Disposer()
		{
			lock(_handlers)
			{
#pragma warning disable CS1690
				// Keys are copied because AttemptDispose removes entries from _handlers while the
				// loop runs.
				WeakDelegate<T>[] copyOfHandlers = new WeakDelegate<T>[WeakDelegate<T>._handlers.Keys.Count];
				WeakDelegate<T>._handlers.Keys.CopyTo (copyOfHandlers, 0);
#pragma warning restore CS1690
				foreach(WeakDelegate<T> handler in copyOfHandlers)
				{	
					//try to dispose of the handler, if we can't that means it's still alive, so keep it
					handler.AttemptDispose ();
				}
			}
		}
		
		/// <summary>
		/// The base clears the method and reference only if dead; everything after assumes the
		/// target is gone.
		/// </summary>
		protected override bool AttemptDispose()
		{
			//make sure we are dead.
			if(!base.AttemptDispose ())
				return false;
			
			_bypass = null;
			
			//remove from the handlers hashtable.
			lock(_handlers)
				_handlers.Remove (this);
			
			//remove from the multicast delegates
			while(_multicastDelegates != null)
				_multicastDelegates[0].Remove (this);
			
			//remove event subscriptions
			while(_eventSubscriptions != null)
				this.DoSubscription (
					_eventSubscriptions[0].Target,
					_eventSubscriptions[0].Event,
					false);
			
			//cleanup local references; unsubscribing above needs the invoker that was subscribed.
			_invoker = null;
			
			//return the results.
			return true;
		}
		#endregion
		
		#region Fields
		
		//fields
		private T _invoker;
		private object _bypass;
		private List<EventSubscription> _eventSubscriptions;
		private List<WeakMulticastDelegate<T>> _multicastDelegates;
		
		private static Hashtable _handlers;
		

		
		#endregion
#pragma warning restore CA1062


	}
}
