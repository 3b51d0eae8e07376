using System;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;


namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Presents a screen as a left, right or binaural director that follows State.CurrentSide.
    /// Child directors are created lazily, and when the binaural circuits are compatible one
    /// instance can serve several sides.
    /// </summary>
    public class CompositeDirector : FittingDirector
    {
        private readonly string _Title;
        private readonly Func<InspireFittingController, Side, FittingDirector> _CreateSingleSideDirector;
        private readonly Func<bool> _AreBinauralCircuitsCompatible;
        private readonly Func<InspireFittingController, string, FittingDirector> _CreateCircuitsIncompatibleDirector;

        private bool showingCompletely = false;
        private bool hidingCompletely = false;
        private FittingDirector _LeftDirector;
        private FittingDirector _RightDirector;
        private FittingDirector _BinauralDirector;
        private FittingDirector _ActiveDirector;

        public CompositeDirector(InspireFittingController fittingController,
            string title,
            Func<InspireFittingController, Side, FittingDirector> createSingleSideDirector,
            Func<bool> areBinauralCircuitsCompatible,
            Func<InspireFittingController, string, FittingDirector> createCircuitsIncompatibleDirector) : base(fittingController)
		{
			_Title = title;
			_CreateSingleSideDirector = createSingleSideDirector;
            _AreBinauralCircuitsCompatible = areBinauralCircuitsCompatible;
            _CreateCircuitsIncompatibleDirector = createCircuitsIncompatibleDirector;
		}

		#region create directors

		/// <summary>
		/// When the circuits are compatible, binaural reuses the right director, which may itself
		/// be the left one. When they are not, a placeholder director is made that is given only
		/// the title.
		/// </summary>
		private FittingDirector BinauralDirector
		{
			get
			{
                if (_BinauralDirector == null)
				{
                    if (_AreBinauralCircuitsCompatible())
                    {
						_BinauralDirector = RightDirector;
					}
                    else
                    {
                        _BinauralDirector = _CreateCircuitsIncompatibleDirector(Controller, _Title);
                    }
				}
				return _BinauralDirector;
			}
		}

		private FittingDirector RightDirector
		{
			get
			{
				// If there is no right director but there is a left director,
				// the left director may be able to do double-duty as the right director.
				if (_RightDirector == null) _RightDirector = CreateSingleSideDirector(Side.Right, _LeftDirector);
				return _RightDirector;
			}
		}

		private FittingDirector LeftDirector
		{
			get
			{
				// If there is no left director but there is a right director,
				// the right director may be able to do double-duty as the left director.
				if (_LeftDirector == null) _LeftDirector = CreateSingleSideDirector(Side.Left, _RightDirector);
				return _LeftDirector;
			}
		}

        /// <summary>
        /// Creates a director for the specified side
		/// or - if the binaural circuits are compatible and the other side has already created it -
		/// the <paramref name="otherSideDirector"/> is reused.
        /// </summary>
        /// <param name="side">Side for which to create the director</param>
        /// <param name="otherSideDirector">The director reused if the binaural circuits are compatible.</param>
		private FittingDirector CreateSingleSideDirector(Side side, FittingDirector otherSideDirector)
		{
            // Reuse happens only if the other side already exists, so whichever side is requested
            // first decides which instance gets created.
            if (otherSideDirector != null && _AreBinauralCircuitsCompatible())
			{
				return otherSideDirector;
			}
            else
			{
                return _CreateSingleSideDirector(Controller, side);
			}
        }

		/// <summary>
		/// Maps a requested side to one that can be shown. Binaural stays binaural if its director,
		/// or both single-side directors, support the screen; otherwise it falls back to right when
		/// left is unsupported, else to left.
		/// </summary>
		private Side GetSupportedScreenSide(Side side)
		{
			switch (side)
			{
				case Side.Left:
					return LeftDirector.IsScreenSupported ? Side.Left : Side.Right;
				case Side.Right:
					return RightDirector.IsScreenSupported ? Side.Right : Side.Left;
				case Side.Binaural:
				{
					if (BinauralDirector.IsScreenSupported || (LeftDirector.IsScreenSupported && RightDirector.IsScreenSupported))
					{
						return Side.Binaural;
					}
					if (!LeftDirector.IsScreenSupported)
					{
						return Side.Right;
					}
				}
				return Side.Left;
				default:
					throw new InvalidOperationException("State.CurrentSide can only be Binaural, Right, or Left");
			}
		}

		private FittingDirector GetDirector(Side side)
		{
			switch (side)
			{
				case Side.Left:
					return LeftDirector;
				case Side.Right:
					return RightDirector;
				case Side.Binaural:
					return BinauralDirector;
				default:
					throw new InvalidOperationException("State.CurrentSide can only be Binaural, Right, or Left");
			}
		}
		#endregion


        public override void Dispose()
        {
            // Shared instances are disposed only once: right is skipped if it is the same object
            // as left, and binaural is skipped if it equals either one.
            base.Dispose();

            if (_LeftDirector != null)
                _LeftDirector.Dispose();
            if (_RightDirector != null && _RightDirector != _LeftDirector)
                _RightDirector.Dispose();
            if (_BinauralDirector != null && _BinauralDirector != _RightDirector && _BinauralDirector != _LeftDirector)
                _BinauralDirector.Dispose();
        }

        public override void Show()
		{
			base.Show();

			// When their directors indicate no support for a particular side, use the scene change mechanism
			// to initiate an immediate change into an alternate side
			State.CurrentSide = GetSupportedScreenSide(State.CurrentSide);
			// Setting CurrentSide can raise side events, but the handlers are not yet attached, so
			// the active director is chosen here directly.
			_ActiveDirector = GetDirector(State.CurrentSide);

            // showingCompletely is true only while ShowCompletely is on the call stack, so the
            // child is shown the same way the composite was.
            if (showingCompletely) ShowCompletelyActiveDirector();
            else ShowActiveDirector();

            // Must do this after initializing the active director since
            // show does event wiring for looking for side changes, which, when fired,
            // acts on the _ActiveDirector
			State.SideChanging += State_SideChanging;
			State.SideChanged += State_SideChanged;
		}

        public override void ShowCompletely()
        {
            showingCompletely = true;
            try { base.ShowCompletely(); }
            finally { showingCompletely = false; }
        }

		public override void Hide()
		{
			// The handlers are detached before hiding, so a side change during hide does not touch
			// the active director.
			State.SideChanging -= State_SideChanging;
			State.SideChanged -= State_SideChanged;
            if (hidingCompletely) HideCompletelyActiveDirector();
            else HideActiveDirector();
			base.Hide();
		}

        public override void HideCompletely()
        {
            hidingCompletely = true;
            try { base.HideCompletely(); }
            finally { hidingCompletely = false; }
        }

        /// <summary>
        /// The type comes from the left director when it exists, otherwise from the right one, and
        /// is Other when neither exists. twoSided is computed but not used.
        /// </summary>
        public override FittingDirectorType FittingDirectorType
        {
            get
            {
                bool twoSided = _LeftDirector != null && _RightDirector != null && _LeftDirector.FittingDirectorType != _RightDirector.FittingDirectorType;
                FittingDirectorType type = FittingDirectorType.Other;
                if (_LeftDirector != null) type = _LeftDirector.FittingDirectorType;
 				else {
                    if (_RightDirector != null) type = _RightDirector.FittingDirectorType;
                }
                return type;
            }
        }

        /// <summary>
        /// Types count as compatible only when both sides exist, have the same type, and that type
        /// is not Other. That is when a plain hide and show between sides is enough.
        /// </summary>
        private bool AreDirectorTypesCompatible()
        {
            return _LeftDirector != null && _RightDirector != null && _LeftDirector.FittingDirectorType == _RightDirector.FittingDirectorType
                    && _LeftDirector.FittingDirectorType != FittingDirectorType.Other;
        }

		#region handle side change

		void State_SideChanging(object sender, SideEventArgs e)
		{
			// Cache any changes to the underlying model whenever the operator switches sides
			// (This is a rather broad application of this mechanism.  At a minimum, the left/right
			// gain needs to be linked to the binaural gain appropriately when leaving the shared screen (i.e. VC or Global Views))

			FittingDirector otherSideDirector = GetDirector(e.Side);
			// When one instance is shared across sides, nothing is hidden and the active director
			// stays the same.
			if (otherSideDirector != _ActiveDirector)
			{
                if (this.AreDirectorTypesCompatible()) HideActiveDirector();
                else HideCompletelyActiveDirector();
				_ActiveDirector = otherSideDirector;
			}
		}

		void State_SideChanged(object sender, EventArgs e)
		{
            // Compatible director types only need a plain show; otherwise the active director is shown completely.
            if (AreDirectorTypesCompatible()) ShowActiveDirector();
            else ShowCompletelyActiveDirector();
		}
		#endregion

        private void ShowActiveDirector()
        {
            if (_ActiveDirector != null && !_ActiveDirector.IsShowing) _ActiveDirector.Show();
        }
        private void ShowCompletelyActiveDirector()
        {
            if (_ActiveDirector != null && !_ActiveDirector.IsShowing) _ActiveDirector.ShowCompletely();
        }
        private void HideActiveDirector()
        {
            if (_ActiveDirector != null && _ActiveDirector.IsShowing) _ActiveDirector.Hide();
        }
        private void HideCompletelyActiveDirector()
        {
            if (_ActiveDirector != null && _ActiveDirector.IsShowing) _ActiveDirector.HideCompletely();
        }

        /// <summary>
        /// This can run before Show, so the active director is resolved lazily from the current
        /// side. There is no supported-side fallback here.
        /// </summary>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            if (_ActiveDirector == null)
            {
                _ActiveDirector = GetDirector(State.CurrentSide);
            }
            return _ActiveDirector.IsFeatureAvailable(feature);
        }
    }
}
