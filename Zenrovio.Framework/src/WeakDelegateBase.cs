// Non-generic base of WeakDelegate<T>: the same class as Zenrovio.DataTracking's (Zenrovio.DataTracking.WPFHelper), here in the namespace its users name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Framework
{
	/// <summary>
	/// Represents a weak reference to a delegate.
	/// </summary>
	public abstract class WeakDelegate : IWeakDelegate
	{
		#region Constructor
		
		/// <summary>
		/// Turns auto-collect on before the disposer list exists; the AutoCollector it creates only
		/// calls Collect from its finalizer, by which time the list is set.
		/// </summary>
		static WeakDelegate()
		{
			WeakDelegate.SetAutoCollect (true);
			WeakDelegate._disposers = new List<DisposerDelegate> ();
		}
		
		/// <summary>
		/// Initializes a new instance of the WeakDelegate class.
		/// </summary>
		/// <param name="target">The object that provides the method.</param>
		/// <param name="method">The method to be executed on the obj.</param>
		protected WeakDelegate(object target, MethodInfo method)
		{
			_method = method;
			//if the target isn't null, create a weak reference to the object
			if(target != null)
				_weakReference = new WeakReference(target);

			// The hash is fixed at construction so it stays stable as a Hashtable key after the
			// target is collected and Target starts returning null.
			_hashcode = Target == null
				? Method.GetHashCode()
				: Target.GetHashCode() ^ Method.GetHashCode();
		}
		
		#endregion

		#region Static

		/// <summary>
		/// Gets a value determining whether all weak delegate event and property handlers
		/// are being bypassed.
		/// </summary>
		public static bool IsBypassed
		{
			get{ return WeakDelegate._bypassed;}
		}
		
		/// <summary>
		/// Sets whether all weak delegate handlers are bypassed.
		/// </summary>
		/// <param name="bypass">true to bypass all weak delegate handlers.</param>
		public static void BypassAll(bool bypass)
		{
			WeakDelegate._bypassed = bypass;
		}
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets the MethodInfo object reprenting the delegate method.
		/// </summary>
		public MethodInfo Method
		{
			get{return _method;}
		}
		
		/// <summary>
		/// Gets a value indicating whether the delegate is static or not.
		/// </summary>
		public bool IsStatic
		{
			get
			{
				if(Method == null)
					return false;
				
				return Method.IsStatic;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the object this delegate refers to is alive or not.
		/// <seealso cref="Target"/>
		/// <seealso cref="IsStatic"/>
		/// </summary>
		public bool IsAlive
		{
			get
			{
				// Static methods need no target, so a static delegate is always treated as alive.
				if(IsStatic)
					return true;
				
				if(_weakReference == null)
					return false;
				
				// IsAlive can be true and Target still null if collection happens between the two
				// reads, so both are checked.
				return _weakReference.IsAlive
					&& _weakReference.Target != null;
			}
		}
		
		/// <summary>
		/// Gets the object that this delegate refers to.
		/// </summary>
		public object Target
		{
			get
			{
				if(_weakReference == null)
					return null;
				
				if(!_weakReference.IsAlive)
					return null;
				
				return _weakReference.Target;
			}
		}
		#endregion

		#region Methods
		
		/// <summary>
		/// Gets the hashcode of the class.
		/// </summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			return _hashcode;
		}
		
		/// <summary>
		/// Determines whether the speciifed Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object.</param>
		/// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			//if the obj can't be cast to WeakDelegate, then they can't be equals
			WeakDelegate weakDelegate = obj as WeakDelegate;
			if(weakDelegate == null)
				return false;
			
			//compare the targets and the methods.
			return (this.Target == weakDelegate.Target) && ((object)this.Method == (object)weakDelegate.Method);
		}
		
		#endregion
		
		#region Dispose
		
		/// <summary>
		/// A delegate that represents a disposer.
		/// </summary>
		protected delegate void DisposerDelegate();
		
		/// <summary>
		/// Attempts to dispose the current instance of the WeakDelegate.
		/// </summary>
		/// <returns>A value indicating whether the WeakReference was disposed or not.</returns>
		protected virtual bool AttemptDispose()
		{
			//if obj is alive then we can't dispose it.
			if(IsAlive)
				return false;
			
			//perform the cleanup.
			if(_weakReference != null)
				_weakReference = null;
			
			// After this, Method is null, so IsStatic returns false and IsAlive stays false for
			// good.
			if(_method != null)
				_method = null;
			
			return true;
		}
		
		/// <summary>
		/// Calls all disposers.
		/// </summary>
		public static void Collect()
		{
			//copy the disposers list so that we don't lock while performing the collect
			DisposerDelegate[] disposers;
			// Disposers are copied under the lock and run outside it, so a disposer that takes
			// another lock cannot deadlock against AddDisposer.
			lock(_disposers)
			{
				disposers = new DisposerDelegate[_disposers.Count];
				_disposers.CopyTo (disposers, 0);
			}
			
			//invoke all disposers
			foreach(DisposerDelegate disposerDelegate in disposers)
				disposerDelegate.Invoke ();
		}
		
		protected static void AddDisposer(DisposerDelegate disposer)
		{
			lock (_disposers)
			{
				// Each closed generic type adds its own disposer once from its static constructor;
				// the check keeps a repeat from running twice per Collect.
				if(!_disposers.Contains (disposer))
					_disposers.Add (disposer);
			}
		}
		
		public static void SetAutoCollect(bool autoCollect)
		{
			// A new collector is created only on a false-to-true change, so repeated calls do not
			// stack up finalizer-driven collectors.
			bool changed = autoCollect != WeakDelegate._autoCollect;
			WeakDelegate._autoCollect = autoCollect;
			
			if(WeakDelegate._autoCollect && changed)
				new AutoCollector ();
		}
		
		public static bool IsAutoCollectSet
		{
			get{ return WeakDelegate._autoCollect;}
		}
		
		/// <summary>
		/// Never referenced after creation, so each garbage collection finalizes it; the finalizer
		/// runs Collect and re-registers itself, giving one collect per GC cycle.
		/// </summary>
		private class AutoCollector
		{
			//finalizer
			[SuppressMessage("Microsoft.Performance", "CA1812")]
			~AutoCollector()
			{
				//make sure autocollect is on and that we're not unloading.
				if (WeakDelegate.IsAutoCollectSet && !AppDomain.CurrentDomain.IsFinalizingForUnload())
				{
					WeakDelegate.Collect();
					System.GC.ReRegisterForFinalize(this);
				}
			}
		}
		
		#endregion
		
		#region Abstract
		
		/// <summary>
		/// Each WeakDelegate implementation must be able to provide an appropriate instance
		/// of an invocation method.
		/// </summary>
		public abstract System.Type GetDelegateType();

		/// <summary>
		/// Each WeakDelegate implementation must be able to provide an appropriate enumeration
		/// of the parameters that the delegate uses.
		/// </summary>
		public abstract ParameterInfo[] GetParameters();
		
		/// <summary>
		/// Dynamically invokes the delegate.
		/// </summary>
		/// <param name="args">The parameters to invoke the delegate with.</param>
		public abstract void DynamicInvoke(object[] args);
		
		#endregion
		
		#region Fields
		
		//fields
		private int _hashcode;
		private MethodInfo _method;
		private WeakReference _weakReference;
		private static List<DisposerDelegate> _disposers;
		private static bool _bypassed;
		private static bool _autoCollect;
		
		/// <summary>
		/// Represents a pair of events subscriptions.
		/// </summary>
		protected struct EventSubscription
		{	
			/// <summary>
			/// The target class.  Not needed for static subscriptions.
			/// </summary>
			public object Target;
			
			public EventInfo Event;
		}
		
		#endregion


	}
}
