using System;
using System.Reflection;
using System.Collections.Generic;

namespace Zenrovio.DataTracking.WPFHelper
{	
	/// <summary>
	/// A WeakReference to a multicast delegate.
	/// </summary>
	/// <typeparam name="T">The multicast delegate type.</typeparam>
	public sealed class WeakMulticastDelegate<T> : IWeakDelegate
		where T : class
	{
		#region Contructor
		
		private WeakMulticastDelegate()
		{}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Gets a list of delegates in this current multicast.
		/// </summary>
		public List<WeakDelegate<T>> Delegates
		{
			get{return this._delegates;}
		}
		#endregion

		#region Methods
		
		/// <summary>
		/// Gets the delegate type.
		/// </summary>
		/// <returns></returns>
		public System.Type GetDelegateType()
		{
			return typeof (T);
		}
		
		/// <summary>
		/// Returns an array of the parameters that the delegate uses.
		/// </summary>
		/// <returns></returns>
		public ParameterInfo[] GetParameters()
		{
			return DynamicInvokerFactory<T>.GetParameters ();
		}
		
		/// <summary>
		/// Gets a delegate capable of invoking the weak delegate.
		/// </summary>
		/// <value>An delegate capable of invoking this weak delegate.</value>
		public T Invoke
		{
			get
			{
				//create the invoker
				if(this._invoker == (T) null)
					this._invoker = DynamicInvokerFactory<T>.CreateDelegate (this.DynamicInvoke);
				
				return this._invoker;
			}
		}
		
		/// <summary>
		/// Adds a handler to a multicast delegate, creating the multicast delegate when needed.
		/// </summary>
		/// <param name="multicastDelegate">A WeakMulticast delegate instance if one exists, or null.</param>
		/// <param name="handler">
		/// A delegate (example = "phase.Start + SomeMethod").
		/// </param>
		public static void Add(ref WeakMulticastDelegate<T> multicastDelegate, T handler)
		{
			//if the handler is null there's nothing to subscribe to.
			if(handler == (T) null)
				return;
			
			//if an existing multicast delegate doesn't exist, create one.
			if(multicastDelegate == null)
				multicastDelegate = new WeakMulticastDelegate<T>();
			
			// Create returns the registered instance for the same handler, so adding one handler
			// twice leaves one entry.
			multicastDelegate.Add (WeakDelegate<T>.Create (handler));
		}
		
		/// <summary>
		/// Removes a handler from a multicast delegate.
		/// </summary>
		/// <param name="multicastDelegate">
		/// The multicast delegate reference, who's value may be null coming into the
		/// method and could also be null when the method is complete.
		/// </param>
		/// <param name="handler">
		/// A delegate (example = "phase.Start + SomeMethod").
		/// </param>
		public static void Remove(ref WeakMulticastDelegate<T> multicastDelegate, T handler)
		{
			//if the handler is null or the existing weak delegate is, there's nothing to do.
			if(multicastDelegate == null || handler == (T) null)
				return;
			
			//if the multicast delegate doesn't have any delegates, then remove it.
			multicastDelegate.Remove (WeakDelegate<T>.Create (handler));
			// The caller's reference is set to null once no delegates remain, so an empty
			// multicast is not kept alive.
			if(multicastDelegate.Delegates == null || multicastDelegate.Delegates.Count == 0)
				multicastDelegate = null;
		}
		
		#endregion
		
		#region Internal
		
		internal void Add(WeakDelegate<T> weakDelegate)
		{
			//make sure the values are valid.
			if (weakDelegate == null)
				return;

			//make sure the weak delegate is still alive
			if (!weakDelegate.IsAlive)
				return;
				
			if (_delegates == null)
				_delegates = new List<WeakDelegate<T>>();
				
			//add the value, but don't add any duplicates
			if(!_delegates.Contains (weakDelegate))
				_delegates.Add (weakDelegate);
			
			// The back-link lets a disposed WeakDelegate remove itself from every multicast it
			// belongs to.
			weakDelegate.Add (this);
		}
		
		internal void Remove(WeakDelegate<T> weakDelegate)
		{
			if(weakDelegate == null || _delegates == null)
				return;
			
			_delegates.Remove (weakDelegate);
			weakDelegate.Remove (this);
			if(_delegates.Count == 0)
				_delegates = null;
		}
		
		public void DynamicInvoke(object[] args)
		{
			//if there aren't any delegates to invoke then we're done.
			if(this._delegates == null)
				return;
			
			//copy the delegates list so that we don't lock while performing the invocations
			WeakDelegate<T>[] copy = new WeakDelegate<T>[this._delegates.Count];
			// Invoking a copy lets handlers add or remove subscribers, or be disposed, without
			// changing the list being walked.
			this._delegates.CopyTo (copy, 0);
			for(int i = 0; i < copy.Length; i++)
			{
				WeakDelegate<T> weakDelegate = copy[i];
				if(weakDelegate != null)
					weakDelegate.DynamicInvoke (args);
			}
		}
		
		#endregion
		
		#region Fields
		//private
		private T _invoker;
		private List<WeakDelegate<T>> _delegates;
		#endregion
	}
}
