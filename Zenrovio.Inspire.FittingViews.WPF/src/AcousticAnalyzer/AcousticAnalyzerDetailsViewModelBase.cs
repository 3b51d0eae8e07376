/*
 * Abstract base for acoustic analyzer detail panels. It rebuilds its sound class list through
 * CreateSoundClassList on activation and on side changes, and derives a comfort list that excludes
 * Music classes. Turning go-live on resets activity values, stops every side, then subscribes to
 * the real-time manager and starts real time on each supported single side of CurrentSide.
 * Real-time data reaches the sound classes only while both the current memory and go-live are
 * enabled. Disabling the current memory forces go-live off, and deactivation stops real time but
 * keeps the go-live flag so that activation can resume it.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Shared.Controls.WPF;
using System;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	public abstract class AcousticAnalyzerDetailsViewModelBase : SupportedSideAdjustmentFittingViewModel, IAcousticAnalyzerDetailsViewModel, ISoundClassProvider
	{
		private readonly IWinningTranslatedSynonymProvider _wtsp;
		private readonly RealTimeManager _rtm;

		private bool _isGoLiveEnabled;
		private bool _isCurrentMemoryEnabled;
		private SoundClassList _soundClasses;
		public SoundClassList _comfortSoundClasses;

		public abstract string DetailTitle { get; }

		protected AcousticAnalyzerDetailsViewModelBase(IFittingViewModelContext context, RealTimeManager rtm, IWinningTranslatedSynonymProvider wtsp) : base(context)
		{
			_rtm = rtm;
			_wtsp = wtsp;
		}

		public virtual bool IsGoLiveVisible => false;

		public bool IsGoLiveEnabled
		{
			get => _isGoLiveEnabled;

			set
			{
				if (value == _isGoLiveEnabled)
				{
					return;
				}

				// Every change first clears activity and stops all sides, so switching on starts
				// from a clean state and switching off leaves zeroed activity bars.
				ResetActivityValues();
				StopRealTimeForAllSides();

				if (value)
				{
					StartRealTimeForCurrentSide();
				}

				_isGoLiveEnabled = value;
				OnPropertyChanged(nameof(IsGoLiveEnabled));
			}
		}

		public bool IsCurrentMemoryEnabled
		{
			get => _isCurrentMemoryEnabled;
			set
			{
				if (_isCurrentMemoryEnabled != value)
				{
					_isCurrentMemoryEnabled = value;
					if (!_isCurrentMemoryEnabled)
					{
						// Go-live cannot stay on without an enabled current memory. Going through
						// the property setter ensures real time is stopped as well.
						IsGoLiveEnabled = false;
					}
					OnPropertyChanged(nameof(IsCurrentMemoryEnabled));
					// Adjustment contexts are refreshed so they pick up the new enabled state.
					RefreshAdjustmentViewModels();
				}
			}
		}

		public SoundClassList SoundClasses
		{
			get => _soundClasses;
			set
			{
				if (_soundClasses == value)
				{
					return;
				}

				_soundClasses = value;
				OnPropertyChanged(nameof(SoundClasses));
				// Sub-lists are derived from SoundClasses, so they are rebuilt whenever the list
				// is replaced.
				RefreshSubSoundClasses();
			}
		}

		public SoundClassList ComfortSoundClasses
		{
			get => _comfortSoundClasses;
			set
			{
				if (_comfortSoundClasses == value)
				{
					return;
				}

				_comfortSoundClasses = value;
				OnPropertyChanged(nameof(ComfortSoundClasses));
			}
		}

		/// <summary>
		/// Derived panels may override this to rebuild further lists; by default it rebuilds only
		/// the comfort list.
		/// </summary>
		protected virtual void RefreshSubSoundClasses() => RefreshComfortSoundClasses();

		protected override void RefreshAdjustmentViewModels()
		{
			base.RefreshAdjustmentViewModels();
			foreach (var sc in SoundClasses)
			{
				// Each sound class refreshes its adjustment contexts with the current active
				// state.
				sc.RefreshAdjustmentContexts(IsActive);
			}
		}

		protected override void SetActive()
		{
			// The sound classes are rebuilt before base activation. Real time is restarted if
			// go-live was left on, because SetInactive stopped it without clearing the flag.
			this.CreateSoundClassList(_wtsp);

			base.SetActive();
			if (IsGoLiveEnabled)
			{
				StartRealTimeForCurrentSide();
			}
		}

		protected override void OnSideChanged(EventArgs e)
		{
			this.CreateSoundClassList(_wtsp);

			base.OnSideChanged(e);
			RefreshAdjustmentViewModels();
			if (!IsGoLiveEnabled)
			{
				return;
			}

			// A side change while live stops every side and then starts real time for the new
			// CurrentSide.
			StopRealTimeForAllSides();
			StartRealTimeForCurrentSide();
		}

		protected override void SetInactive()
		{
			base.SetInactive();
			StopRealTimeForAllSides();
		}

		private void ResetActivityValues()
		{
			foreach (var sc in SoundClasses)
			{
				sc.GoLiveSelected = false;
				sc.RightActivityPercent = 0.0;
				sc.LeftActivityPercent = 0.0;
			}
		}

		private void StartRealTimeForCurrentSide()
		{
			// This subscription pairs with the unsubscribe in StopRealTimeForAllSides. Sides
			// without real-time support are skipped, but every sound class is still marked as
			// GoLiveSelected.
			_rtm.RealTimeDataAvailable += HandleRealTimeDataAvailable;
			foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
			{
				if (_rtm.IsRealTimeSupported(side))
				{
					_rtm.StartRealTimeForDemoRoom(side);
				}
			}

			foreach (var channel in SoundClasses)
			{
				channel.GoLiveSelected = true;
			}
		}

		private void StopRealTimeForAllSides()
		{
			_rtm.RealTimeDataAvailable -= HandleRealTimeDataAvailable;

			// Stopping iterates SupportedSide rather than CurrentSide, so a side started under an
			// earlier CurrentSide is stopped as well.
			foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
			{
				_rtm.StopRealTimeForDemoRoom(side);
			}

			foreach (var channel in SoundClasses)
			{
				channel.GoLiveSelected = false;
			}
		}

		private void SetLatestRealTime(Side side, Zenrovio.Framework.IRealTimeData rtd)
		{
			// Only ITatraRealTimeData is used; any other data is dropped, as is all data while
			// go-live is off.
			if (!(rtd is Zenrovio.Framework.ITatraRealTimeData rtdTatra)) return;
			{
				if (!IsGoLiveEnabled)
				{
					return;
				}

				foreach (var channel in SoundClasses)
				{
					channel.UpdateRealTimeData(side, rtdTatra);
				}
			}
		}

		#region IAcousticAnalyzerDetailsViewModel implementation
		/// <summary>
		/// The explicit interface property maps directly onto the base IsActive.
		/// </summary>
		bool IAcousticAnalyzerDetailsViewModel.IsActive
		{
			get => IsActive;
			set => IsActive = value;
		}
		#endregion

		private void HandleRealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
		{
			// Data that arrives while the current memory is disabled is discarded.
			if (IsCurrentMemoryEnabled)
			{
				SetLatestRealTime(e.Side, e.Data);
			}
		}

		protected virtual void RefreshComfortSoundClasses()
		{
			// Clearing empties only the previous list object, not the sound class instances it
			// shared with SoundClasses.
			_comfortSoundClasses?.Clear();
			var comfortClasses = new SoundClassList();
			if (SoundClasses != null)
			{
				foreach (var soundClass in SoundClasses)
				{
					// Every class except those of Music type goes into the comfort list, in the
					// same order as in SoundClasses.
					if (soundClass.ClassType != AdjustmentClassType.Music)
					{
						comfortClasses.Add(soundClass);
					}
				}
			}

			// The new list is assigned through the property, so ComfortSoundClasses always raises
			// a change notification.
			ComfortSoundClasses = comfortClasses;
		}
	}
}
