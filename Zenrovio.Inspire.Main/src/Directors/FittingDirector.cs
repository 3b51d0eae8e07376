using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;


namespace Zenrovio.Inspire.Main.Directors
{
    # region FittingDirector Class
    public abstract class FittingDirector : Director, IDisposable
    {
		#region Protected data members
        //Whether the director used to dispose view has forced to listen to the instrument side change event.
        //This flag is used to force the director used to dispose view to direct the view for updating when the visible instrument is changed. 
        //Mostly the audiometer and real-time director use this flag.
        private bool _IsForcedToListenToInstrumentChanged = false;
		/// <summary>
		/// The tooltip used by this director
		/// </summary>
		private PFSToolTip _PFSToolTip = PFSToolTip.CreateToolTip();

		/// <summary>
		/// The parent director of this director
		/// </summary>
		protected FittingDirector _Parent = null;

		/// <summary>
		/// The Inspire controller
		/// </summary>
		protected readonly InspireFittingController _Controller = null;

		/// <summary>
		/// The state information that this Director might need
		/// </summary>
		protected readonly Inspire.Framework.MVC.FittingModel _State = null;

        /// <summary>
		/// If we've initialized this view or not.  You know what
		/// that means, don't reinitialize.  It's bad =(
		/// </summary>
		protected bool _Initialized = false;

        
		#endregion

        #region Private data members
        /// <summary>
		/// Keep track of the controls that were created to service this
		/// director.  Especially important if we have multiple instruments
		/// </summary>
		private Hashtable _DirectedControls = null;
        
		/// <summary>
		/// Indicates whether or not the director is being shown.
		/// </summary>
		private Boolean _isShowing = false;

		/// <summary>
		/// Event that we need to fire.
		/// </summary>
		private WeakMulticastDelegate<EventHandler> _IsShowingChanged;

		/// <summary>
		/// Static, so the data-logging flag is shared by every director rather than held per
		/// instance.
		/// </summary>
		static bool m_isInDataLogging = false;

        #endregion

		/// <summary>
		/// Used for the sides of this director
		/// </summary>
		protected Hia.Audiology.Side _Side = Hia.Audiology.Side.None;
        #region Constructors

        /// <summary>
		/// Hide the contructor because we always need a FF Controller and a IFittingDialog
		/// </summary>
		private FittingDirector()
		{
		}

		/// <summary>
		/// Constructor that sets the reference to the IFittingDialog passed in
		/// as a parameter
		/// </summary>
		/// <param name="dialog">IFittingDialog instance</param>
		public FittingDirector(IFittingDialog dialog)
			: this(dialog.Controller)
		{
			this.Dialog = dialog;
		}

        /// <summary>
        /// Constructor that stores the references to the controller and model
        /// passed in as a parameter
        /// </summary>
        /// <param name="controller"></param>
        public FittingDirector(InspireFittingController controller) 
            : this()
        {
            this._Controller = controller;
            this._State = this._Controller.Model;
        }

		public FittingDirector(FittingDirector parent)
			: this(parent.Controller)
		{
			this._Parent = parent;
		}
		#endregion

		#region Properties

		#region IsFeatureAvailable
		public virtual bool IsFeatureAvailable(FittingFeatures feature)
		{
			// Availability defaults to what the model supports; overrides can narrow it further.
			if (!this.State.SupportsFeature(feature))
				return false;
			return true;
		}
		#endregion

		#region ToolTip

		/// <summary>
		/// Gets the PFSToolTip instance
		/// </summary>
		public PFSToolTip ToolTip
		{
			get
			{
				return _PFSToolTip;
			}
		}

		#endregion

        #region Side

        /// <summary>
		/// Gets the side that this director handles.
		/// 
		/// This is interesting because the FittingModel might have an instrument for
		/// a side, but controls might only be showing for one instrument.  For example
		/// if the side is set to left.  In the case of some binaural directors the left and
		/// and right may be handled independently.
		/// </summary>
		public Hia.Audiology.Side Side
		{
			get
			{
				return _Side;
			}

			set
			{
				// Subscribing only when the value changes avoids redundant unsubscribe and
				// resubscribe work; an earlier side's subscriptions are never removed here.
				if (_Side != value)
				{
					_Side = value;
					SafeSubscribeToInstrumentChangeEvents(_Side);
				}
			}
		}

		public virtual FittingDirectorType FittingDirectorType
		{
			get
			{
				return FittingDirectorType.Other;
			}
		}
        #endregion

        #region FeatureSupportedSide
        /// <summary>
        /// Gets the side that this feature supports.
        /// 
        /// This is interesting because the FittingModel might have an instrument for
        /// a side, but controls might only be showing for one instrument.  For example
        /// if the side is set to left.  In the case of some binaural directors the left and
        /// and right may be handled independently.
        /// </summary>
        public virtual Hia.Audiology.Side FeatureSupportedSide
        {
            get { return _State.SupportedSide; }
        }
        #endregion

		#region BinauralSupport
		public virtual bool BinauralSupported
		{
			get
			{
				return true; 
			}
		}


		#endregion

        #region Methods
	
        #region SubscribeToInstrumentChangeEvents
        /// <summary>
        /// Removing before adding means calling this repeatedly for the same side leaves exactly
        /// one subscription per event instead of a duplicate handler each time.
        /// </summary>
        private void SafeSubscribeToInstrumentChangeEvents(Hia.Audiology.Side side)
        {
            SideHelper helper = new SideHelper(side);

            // Side.Both yields Left and Right, so both ears are subscribed; any other value
            // subscribes nothing.
            foreach (Hia.Audiology.Side singleSide in helper.SingleSideIterator)
            {
                if (singleSide == Hia.Audiology.Side.Left)
                {
                    try
                    {
                        this._State.FittingDataManager.LeftInstrumentChanged -=
                            InstrumentChanged;
						this._State.FittingDataManager.LeftInstrumentChanging -=
							InstrumentChanging;
                    }
                    finally
                    {
                        this._State.FittingDataManager.LeftInstrumentChanged +=
                                InstrumentChanged;
						this._State.FittingDataManager.LeftInstrumentChanging +=
							InstrumentChanging;
                    }
                }
                else if (singleSide == Hia.Audiology.Side.Right)
                {
                    try
                    {
                        this._State.FittingDataManager.RightInstrumentChanged -=
                            InstrumentChanged;
						this._State.FittingDataManager.RightInstrumentChanging -=
							InstrumentChanging;
                    }
                    finally
                    {
                        this._State.FittingDataManager.RightInstrumentChanged +=
                                InstrumentChanged;
						this._State.FittingDataManager.RightInstrumentChanging +=
							InstrumentChanging;
                    }
                }


            }
        }

		//Force this director to subscribe to the instrument change event
		protected void ForceDirectorToListenToInstrumentChanged()
		{
			// The flag makes forcing a one-time action; later Side changes still subscribe through
			// the setter.
			if (!this._IsForcedToListenToInstrumentChanged)
			{
				this.SafeSubscribeToInstrumentChangeEvents(Hia.Audiology.Side.Both);
                this._IsForcedToListenToInstrumentChanged = true;
			}
		}

		#endregion

		#region InstrumentChanged
		/// <summary>
        /// When the instrument changes, that means that the current director controls 
        /// are supposed to be refreshed, which is an access to the database and should
        /// get those from the database.  First, that way you get the proper information,
        /// the dispose all the controls (if you don't do this, you could have multiple 
        /// copies of the same view for the same side, overlapping each other).  
        /// 
        /// Lastly, you need to re-intialize the director.
        /// </summary>
        protected virtual void InstrumentChanged(Object sender, System.EventArgs e)
        {
			ForceReinitialization();
        }

		protected virtual void InstrumentChanging(Object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Same rebuild as a binaural change, except that a showing director is only reinitialized
		/// and Show is not called again, so the new controls get no Visible = true from the base
		/// Show.
		/// </summary>
		private void ForceReinitialization()
		{
			foreach (Control control in this.DirectedControls.Values)
			{
				if (control != null && !control.IsDisposed)
				{
					control.Visible = false;
					// Removing the control from its parent prevents two copies of a view for the
					// same side overlapping.
					control.Parent.Controls.Remove(control);
					control.Dispose();
				}
			}

			this.DirectedControls.Clear();
			this._Initialized = false;
			// A hidden director only loses its controls here; it rebuilds on the next Show because
			// _Initialized is false.
			if (this.IsShowing)
			{
				this.InitializeDirector();
			}
			
		}
		#endregion
		#endregion
        #region AssociatedContext

        /// <summary>
        /// Returns the valid context for this director based on the current side
        /// being managed.
        /// </summary>
        public IFittingContext AssociatedContext
        {
            get
            {
                // Null is returned when the side is None or its context is not valid; Both needs
                // both ear contexts valid before the binaural context is returned.
                switch (_Side)
                {
                    case Hia.Audiology.Side.Left:
                        if (this.State.LeftContext.IsValidContext)
                        {
                            return this.State.LeftContext;
                        }
                        break;

                    case Hia.Audiology.Side.Right:
                        if (this.State.RightContext.IsValidContext)
                        {
                            return this.State.RightContext;
                        }
                        break;

                    case Hia.Audiology.Side.Both:
                        if (this.State.RightContext.IsValidContext && this.State.LeftContext.IsValidContext)
                        {
                            return this.State.BinauralContext;
                        }
                        break;
                }

                return null;
            }
        }

		#endregion
        #region InspireView

        protected InspireView InspireView
        {
            get
            {
                return InspireController.Instance.View;
            }
        }
        #endregion
        
		#region Dialog

		/// <summary>
		/// Gets the dialog that this Director was instantiated within
		/// </summary>
		public IFittingDialog Dialog
		{
			get;
			private set;
		}

		#endregion
		#region Controller

		/// <summary>
		/// Get the Inspire FF Controller
		/// </summary>
		public InspireFittingController Controller
		{
			get
			{
				return this._Controller;
			}
		}

		#endregion

		#region State
		public Framework.MVC.FittingModel State
		{
			get
			{
				return _State;
			}
		}
		#endregion
		#region Parent
		/// <summary>
		/// Returns the parent FittingDirector of this director.
		/// </summary>
		public FittingDirector Parent
		{
			get
			{
				return _Parent;
			}
		}
		#endregion

		#region InitializeDirector

		protected virtual void InitializeDirector()
		{
		}

		#endregion

		#region Initialized

		/// <summary>
		/// Tells whether or not this director has been initialized.
		/// </summary>
		public Boolean Initialized
		{
			get
			{
				return _Initialized;
			}

			protected set
			{
				_Initialized = value;
			}
		}
		#endregion

		#region DirectedControls

		/// <summary>
		/// Returns the controls created to service this director.
		/// </summary>
		public Hashtable DirectedControls
		{
			get
			{
				// Created lazily with an initial capacity of 10, so this getter never returns null
				// and the null checks in Show and Hide always pass.
				if (_DirectedControls == null)
				{
					_DirectedControls = new Hashtable(10);
				}
				return _DirectedControls;
			}
		}
		#endregion

		#region IsShowing

		/// <summary>
		/// Returns whether or not this directors controls are being shown.
		/// </summary>
		public Boolean IsShowing
		{
			get
			{
				return _isShowing;
			}

			set
			{
				// IsShowingChanged fires only on a real transition, so repeated Show or Hide calls
				// raise it once.
				Boolean wasShowing = _isShowing;
				_isShowing = value;

				if (_isShowing != wasShowing)
				{
					this.OnIsShowingChanged();
				}
			}
		}

		protected void OnIsShowingChanged()
		{
			if (_IsShowingChanged != null)
			{
				_IsShowingChanged.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Subscribers are held weakly, so a listener that is collected is not kept alive by this
		/// director.
		/// </summary>
		[WeakEvent("_IsShowingChanged")]
		public event EventHandler IsShowingChanged
		{
			add
			{
				WeakMulticastDelegate<EventHandler>.Add(ref this._IsShowingChanged, value);
			}

			remove
			{
				WeakMulticastDelegate<EventHandler>.Remove(ref this._IsShowingChanged, value);
			}
		}

		#endregion

        #region Show

        public override void Show()
        {
            if (this.DirectedControls != null)
            {
                foreach (Control control in this.DirectedControls.Values)
                {
                    control.Visible = true;
                }
            }

			this.IsShowing = true;
        }

        #endregion

        #region Hide

        public override void Hide()
        {
            if (this.DirectedControls != null)
            {
                foreach (Control control in this.DirectedControls.Values)
                {
                    control.Visible = false;
                }
            }

			this.IsShowing = false;
        }
        #endregion

        #region SHowLeftSideGraph
        /// <summary>
		/// Specifies if the left side graph should be visible in this director.
		/// </summary>
		public virtual bool ShowLeftSideGraph
		{
			get
			{
				return true;
			}
		}
        #endregion

        #region ShowRightSideGraph
        /// <summary>
		/// Specifies if the right side graph should be visible in this director.
		/// </summary>
		public virtual bool ShowRightSideGraph
		{
			get
			{
				return true;
			}
		}

        #endregion

        #region IsScreenSupported
        /// <summary>
        /// Returns whether the current screen is supported for the given state
        /// of the software.
        /// </summary>
        public virtual bool IsScreenSupported
        {
            get
            {
                return true;
            }
        }
        #endregion

		#region UpdateRealTimeCaptureSide
		/// <summary>
		/// To make sure we capture the same side we use when we cross fit with side both as opposed to capturing
		/// overtop with the last side set (which usually means we capture the right side only)
		/// </summary>
		protected void UpdateRealTimeCaptureSide()
		{
			// The capture side starts as the current side and each ear that cannot give, or does
			// not support, real-time data is removed; for example Both with an unsupported left
			// ear captures Right only.
			SideHelper realTimeSide = new SideHelper(this.State.CurrentSide); 

			foreach (Side side in realTimeSide.SingleSideIterator)
			{
				if (!this.State.FittingDataManager.RealTimeManager.CanGetRealTimeDataFromInstrument(side) || 
					!this.State.FittingDataManager.RealTimeManager.IsRealTimeSupported(side))
				{
					realTimeSide.Remove(side);
				}
				else
					this.State.FittingDataManager.RealTimeManager.IsRealTimeSupported(side,Inspire.Framework.FittingLogicCore.RealTime.RealTimeSupport.SupportedNotRequested,false);
					 
			}
			// Assigned after the loop so the capture manager receives a single combined side
			// rather than the last ear iterated.
			this.State.FittingDataManager.RealTimeCaptureManager.CaptureSide = realTimeSide.Side;
		}

		#endregion
		
		/// <summary>
        /// Disposes the FittingDirector and releases the
        /// memory
        /// </summary>
        public virtual void Dispose()
        {
            // Both the Changed and Changing handlers added by
            // SafeSubscribeToInstrumentChangeEvents are removed here.
            this._State.FittingDataManager.LeftInstrumentChanged -= InstrumentChanged;
            this._State.FittingDataManager.RightInstrumentChanged -= InstrumentChanged;
            this._State.FittingDataManager.LeftInstrumentChanging -= InstrumentChanging;
            this._State.FittingDataManager.RightInstrumentChanging -= InstrumentChanging;
			if (this._PFSToolTip != null)
			{
				this._PFSToolTip.Dispose();
				this._PFSToolTip = null;
			}
		}
        #endregion 

		[Browsable(false)]
		public static bool IsInDataLogging
		{
			get
			{
				return m_isInDataLogging;
			}
			protected set
			{
				m_isInDataLogging = value;
			}
		}

	}
	#endregion
}
