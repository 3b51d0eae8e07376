/*
 * Marks an event with the name of its weak event target. The constructor rejects null, so
 * WeakEventTarget is never null.
 */
using System;

namespace Zenrovio.DataTracking.WPFHelper
{
	[AttributeUsage(AttributeTargets.Event, Inherited = false, AllowMultiple = false)]
	public class WeakEventAttribute : Attribute
	{
		public WeakEventAttribute(string weakEventTarget)
		{
			if(weakEventTarget == null)
				throw new ArgumentNullException ("weakEventTarget");
			
			this._weakEventTarget = weakEventTarget;
		}
		
		public string WeakEventTarget
		{
			get{return this._weakEventTarget;}
		}
		
		private string _weakEventTarget;
	}
}
