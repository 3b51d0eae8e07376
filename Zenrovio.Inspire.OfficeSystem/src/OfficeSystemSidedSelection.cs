using System;
using System.ComponentModel;
using System.Text;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// This class is used as a base for all product selections that have a side associated with them.
    /// </summary>
    public abstract class OfficeSystemSidedSelection : OfficeSystemSelection, IOfficeSystemSidedSelection
    {
        #region Constants
        private const string VALUE = "Value";
        private const string SAME_SIDE_ERROR = "The sibling specified cannot have the same side defined as this sided selection.";
        private const string SIBLING_WRONG_TYPE = "The sibling specified must be of the same type as this sided selection.";
        #endregion

        /// <summary>
        /// Sets an internal variable of the concrete implementer to its sibling.  This is implemented
        /// by concrete behaviors.
        /// </summary>
        /// <param name="value">The sibling object.</param>
        protected abstract void SetSibling( IOfficeSystemSidedSelection value );

        /// <summary>
        /// Initializes the object with an informational packet.
        /// </summary>
        /// <param name="info">The information packet passed in.</param>
        public OfficeSystemSidedSelection( OfficeSystemInfo info ) : base( info )
        {
        }

        #region Operations
        /// <summary>
        /// Gets and sets the Ear Side for the Sided Action.
        /// </summary>
        /// <value>The Ear Side for the Sided Action.</value>
        /// <remarks>
        /// The setter only sets the current object.  This is done so that you can avoid a loop when setting
        /// sibling objects.
        /// </remarks>
        [ReadOnly( true ), Category( "Data" ), Description( "The side that this selection is for." )]
        public virtual OfficeSystemSide Side
        {
            get { return Info.Side; }
            set
            {
                // Returning early on an unchanged side avoids a redundant dirty flag. Only this
                // object is updated, never its sibling.
                bool dirtyCheck = OfficeSystemItem.DirtyCheck( Info.Side, value );
                if( dirtyCheck == false )
                {
                    // The value is not new
                    return;
                }

                Info.Side = value;
                SetDirty( true );
            }
        }
        
        /// <summary>
        /// Gets and Sets the sibling of this sided action for the binaural
        /// types of products.
        /// </summary>
        /// <value>The sibling object.</value>
        /// <exception cref="ArgumentException">You may not set the sibling to a sided item with 
        /// the same side definition, and the new sibling must be the same type as the currently
        /// set item.</exception>
        [ReadOnly( true ), Category( "Relationships" ), Description( "The selection representing the opposite side of this one in a binaural product selection." )]
        public IOfficeSystemSidedSelection Sibling
        {
            get { return (OfficeSystemSidedSelection)Info.Sibling; }
            set
            {
                if ( value != null )
                {
                    // A sibling must have the same specific type and the opposite side; a null
                    // sibling skips both checks and clears the link through SetSibling.
                    if ( SpecificType != value.SpecificType )
                    {
                        throw new ArgumentException( SIBLING_WRONG_TYPE, VALUE );
                    }

                    if ( Side == value.Side )
                    {
                        throw new ArgumentException( SAME_SIDE_ERROR, VALUE );
                    }
                }

                SetSibling( value );
            }
        }

        /// <summary>
        /// This accessor should be used only when you are absolutely sure that you
        /// will not create an infinite loop by setting the value of a sibling on one
        /// to another.
        /// </summary>
        [Browsable(false)]
        internal OfficeSystemSidedSelection InnerSibling
        {
            get { return (OfficeSystemSidedSelection)Info.Sibling; }
        }

        /// <summary>
        /// Gets a descriptive string that contains the type of sided arrangement this selection represents.
        /// </summary>
        /// <value>A descriptive string that contains the type of sided arrangement this selection represents.</value>
        public override string Description
        {
            get
            {
                StringBuilder sb = new StringBuilder( base.Description );
                sb.Append( " " );
                sb.Append( OfficeSystemSideDescription.GetSelectionSideDescription( this ) );
                return sb.ToString();
            }
        }

        /// <summary>
        /// Requests any configuring information be entered prior to the completion
        /// of the action.  Any configuring that needs to be completed by the user 
        /// prior to completing the catalog selection process should be performed here.
        /// </summary>
        public override void PreSave()
        {
            BeginEventTransaction();
            try
            {
                if ( Sibling != null )
                {
                    // Before saving, the back-link is set so that the sibling points to this
                    // object; the transaction groups the resulting change events.
                    Sibling.Sibling = this;
                }
                base.PreSave();
            }
            finally
            {
                EndEventTransaction( true );
            }
        }
        #endregion
    }
}
