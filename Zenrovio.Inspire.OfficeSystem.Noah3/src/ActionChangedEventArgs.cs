using System;

using ModuleServer;

using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	/// <summary>
	/// Describes an added, modified or deleted action, or a deleted session, by its indexes.
	/// </summary>
	public class ActionChangedEventArgs : EventArgs
	{
		#region Member Variables

        public readonly int SessionIndex;
        public readonly int ActionIndex;

        public readonly ActionChangedType Type;
  		#endregion

		#region Constructors
		public ActionChangedEventArgs(int sessionIndex, int actionIndex, ActionChangedType type)
		{
			this.SessionIndex = sessionIndex;
			this.ActionIndex = actionIndex;
			this.Type = type;
		}
		
		/// <summary>
		/// The action index becomes -20 (Undefined) when a whole session is affected.
		/// </summary>
		public ActionChangedEventArgs(int sessionIndex, ActionChangedType type) : this(sessionIndex, (int)ActionIndexDefinition.Undefined, type)
		{
		}
        
		#endregion

		#region Methods

		public override int GetHashCode()
		{
			// This keeps the reference-based hash, so two equal instances can have different
			// hashes.
			return base.GetHashCode() ;
		}
        
		public override bool Equals(object obj)
		{
			// The cast gives null for a different type, and the operator then returns false.
			return (this == (obj as ActionChangedEventArgs));
		}
        #endregion

		#region Operators
		/// <summary>
		/// Two null operands are equal; a null operand never equals an instance.
		/// </summary>
		public static bool operator ==(ActionChangedEventArgs val1, ActionChangedEventArgs val2)
		{
			// a null val1 equals only a null val2
			if ((object)val1 == null) return (object)val2 == null;

			// return false if val2 is null
			//since we are here val1 cannot be null
			if ((object)val2 == null)return false;

			//compare session index   
			if (val1.SessionIndex != val2.SessionIndex)return false;
            
			//compare action index   
			if (val1.ActionIndex != val2.ActionIndex) return false;
            
			//compare action changed type   
			if (val1.Type != val2.Type)return false;
            
			return true;
		}

		public static bool operator !=(ActionChangedEventArgs val1, ActionChangedEventArgs val2)
		{
			return ! (val1 == val2);
		}
		#endregion
    #region Private Members
        protected enum ActionIndexDefinition 
		{
			Undefined = -20
        }
		#endregion
    
	}
}
