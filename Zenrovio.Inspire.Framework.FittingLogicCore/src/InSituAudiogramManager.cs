using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Undo;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// This class manages: 
    /// The InSitu audiogram used in fitting, can set this with PrimaryInSituAudiometer.SetAudiogram or copy list of curve with PrimaryInSituAudiometer.SetResponsesFromAudiogram
    /// Audiogram saved to instrument and sub instrument
    /// Audiogram state to fit with (hearingloss, best fit)
    /// </summary>
    public class InSituAudiogramManager : IDisposable
    {
        private FittingAudiogram _primaryInSituFittingAudiogram;
        private FittingDataManager _fittingDataManager;
        /// <summary>
        /// Event that CanBestFit has changed
        /// </summary>
        public event EventHandler CanBestFitChanged;

        /// <summary>
        /// Event that CanChangeTargets has changed
        /// </summary>
        public event EventHandler CanChangeTargetsChanged;

        private bool _processingExternalAudiogramChange = false;
        /// <summary>
        /// Event that an external call has requested the _primaryInSituFittingAudiogram and PrimaryInSituAudiometers to refresh
        /// </summary>
        public event EventHandler ExternalAudiogramChange;

        private Dictionary<Side, InSituActionState> _insituActionStates = new Dictionary<Side, InSituActionState>();
        
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="primaryInSituAudiogram"></param>
        /// <param name="fittingDataManager"></param>
        public InSituAudiogramManager(Audiogram primaryInSituAudiogram, FittingDataManager fittingDataManager)
        {
            _primaryInSituFittingAudiogram = new FittingAudiogram(primaryInSituAudiogram?.CopyAudiogram());
            _primaryInSituFittingAudiogram.PointChanged += _primaryInSituFittingAudiogram_PointChanged;

            _insituActionStates.Add(Side.Left, new InSituActionState(InSituChangeTargetState.Unknown, InSituBestFitState.Unknown, false, false));
            _insituActionStates.Add(Side.Right, new InSituActionState(InSituChangeTargetState.Unknown, InSituBestFitState.Unknown, false, false));

            _fittingDataManager = fittingDataManager;
            _fittingDataManager.LeftInstrumentChanged += _fittingDataManager_LeftInstrumentChanged;
            _fittingDataManager.RightInstrumentChanged += _fittingDataManager_RightInstrumentChanged;

            _fittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            _fittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
        }

        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            ForceInSituRefreshBecauseOfInstrumentChange(((FittingInstrument)sender).Side);
        }

        private void _fittingDataManager_RightInstrumentChanged(object sender, EventArgs e)
        {
            ForceInSituRefreshBecauseOfInstrumentChange(Side.Right);
        }

        private void _fittingDataManager_LeftInstrumentChanged(object sender, EventArgs e)
        {
            ForceInSituRefreshBecauseOfInstrumentChange(Side.Left);
        }

        /// <summary>
        /// Forces an inSitu refresh due to an instrument change
        /// </summary>
        private void ForceInSituRefreshBecauseOfInstrumentChange(Side side)
        {
            OnCanBestFitChanged(side);
            OnCanChangeTargetsChanged(side);
        }

        /// <summary>
        /// Refreshes the in situ audiogram from an outside source
        /// </summary>
        public void RefreshAudiogram(Audiogram primaryInSituAudiogram)
        {
            if (_primaryInSituFittingAudiogram == null)
            {
                _primaryInSituFittingAudiogram = new FittingAudiogram(primaryInSituAudiogram?.CopyAudiogram());
                return;
            }

            _primaryInSituFittingAudiogram.RefreshAudiogram(primaryInSituAudiogram);
        }

        private void _primaryInSituFittingAudiogram_PointChanged(object sender, EventArgs e)
        {
            // Raised while HandleAudiogramChange copies curves in; point changes then skip the
            // dirty and state updates here, so the copied curves do not flip the per-side states
            // before HandleAudiogramChange sets them itself.
            if (_processingExternalAudiogramChange) // this event is fired prior to the KD gLobal suite being able to refresh, this will allow the refresh and the event to refire
            {
                return;
            }

            FittingAudiogramCurveChangedEventArgs fittingAudiogramCurveChangedEventArgs = e as FittingAudiogramCurveChangedEventArgs;

            Side side = fittingAudiogramCurveChangedEventArgs.Side;
            // PP devices are skipped, so their best fit and change target states are never reset
            // by point edits.
            if (_fittingDataManager.GetInstrument(side).Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.PP)
            {
                // Dirty means the in-situ audiogram for this side now differs from the fitting
                // audiogram; an edit that makes them equal again clears the dirty flag.
                bool audiogramIsDirty = !CommonFittingDataFunctions.IsEntireTranslatedAudiogramSideEqual(_fittingDataManager.Audiogram, _primaryInSituFittingAudiogram.Audiogram, side, side);

                // Best fit is updated first because it also overwrites the change target state and
                // dirty flags; the change target call after it then sets the final change target
                // values and raises its event again.
                UpdateInSituBestFitState(side, InSituBestFitState.NotUsingInSituBestFit, audiogramIsDirty);
                UpdateInSituChangeTargetState(side, InSituChangeTargetState.NotUsingInSituChangeTargets, audiogramIsDirty);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fittingDataManager">
        /// </param>
        public InSituAudiogramManager(FittingDataManager fittingDataManager) : this(new Audiogram(), fittingDataManager)
        {
        }

        /// <summary>
        /// Audiogram that will be used for the INSITU CD 
        /// </summary>
        public FittingAudiogram PrimaryInSituAudiogram
        {
            get { return _primaryInSituFittingAudiogram; }
        }
        #endregion

        #region Change Targets
        /// <summary>
        /// Gets a value indicating whether gets a value indicating whether change targets should be allowed
        /// </summary>
        public bool GetCanChangeTargets(Side side)
        {
            FittingInstrument fittingInstrument = _fittingDataManager.GetInstrument(side);

            if (fittingInstrument != null)
            {
                // The && binds tighter than ||, so a live instrument that can communicate
                // qualifies even without the InSitu feature, and a synchronous remote fitting
                // qualifies only with the feature.
                if (((fittingInstrument.Instrument?.Has(AudiologyFeature.InSitu)).GetValueOrDefault() && (fittingInstrument.CloudInformation?.IsSynchronousRemoteFitting == true) || (fittingInstrument.Source == FittingInstrumentSource.Live && fittingInstrument.CanCommunicateWithLiveInstrument)))
                {
                    if (this.GetAudiogramIsDirtyForChangeTargets(side)) 
                    {
                        Audiogram copyPrimaryInsituAudiogram = this.PrimaryInSituAudiogram.Audiogram;

                        if (this.IsInSituAudiogramValid(side))
                        {
                            if (!CommonFittingDataFunctions.IsEntireTranslatedAudiogramSideEqual(_fittingDataManager.Audiogram, copyPrimaryInsituAudiogram, side, side)) // if it is not equal is the insitu audiogram valid?  
                            {
                                // Once in-situ targets are applied, the button stays off until an
                                // edit resets the state to NotUsingInSituChangeTargets.
                                if (this.GetInSituChangeTargetState(side) != InSituChangeTargetState.CurrentlyUsingInSituTargets)
                                {
                                    return true;
                                }

                                BasicLogManager.GetLogger(this.GetType()).Info("GetCanChangeTargets - returning false because the InSitu audiogram is being used for the fitting");
                            }
                            else
                            {
                                BasicLogManager.GetLogger(this.GetType()).Info("GetCanChangeTargets - returning false because the InSitu audiogram is equal to the fitting audiogram");
                            }
                        }
                        else
                        {
                            BasicLogManager.GetLogger(this.GetType()).Info("GetCanChangeTargets - returning false because of an invalid audiogram");
                        }
                    }
                    else
                    {
                        BasicLogManager.GetLogger(this.GetType()).Info("GetCanChangeTargets - returning false because InSitu audiogram is not dirty");
                    }
                }
            }
            else
            {
                // Reached only when the manager returns no instrument for the side; a non-null
                // instrument that fails the capability check returns false without logging.
                BasicLogManager.GetLogger(this.GetType()).Info("GetCanChangeTargets - returning false because of a simulation");
            }

            return false;
        }
        #endregion

        #region InSitu state information for change targets and best fit

        protected bool GetAudiogramIsDirtyForChangeTargets(Side side)
        {
            return _insituActionStates[side].AudiogramIsDirtyForChangeTargets;
        }

        protected bool GetAudiogramIsDirtyForBestFit(Side side)
        {
            return _insituActionStates[side].AudiogramIsDirtyForBestFit;
        }

        /// <summary>
        /// Gets the state of the InSituChangeTargets
        /// </summary>
        /// <returns></returns>
        protected InSituChangeTargetState GetInSituChangeTargetState(Side side)
        {
            return _insituActionStates[side].InSituChangeTargetState;
        }

        /// <summary>
        /// Gets the state of the InSituBestFit
        /// </summary>
        /// <returns></returns>
        protected InSituBestFitState GetInSituBestFitState(Side side)
        {
            return _insituActionStates[side].InSituBestFitState;
        }

        /// <summary>
        /// Gets a value indicating whether the PrimaryInSituAudiogram should be set prior to making a best fit call, as it can be done multiple times without a re-put of the PrimaryInSituAudiogram
        /// </summary>
        public bool GetCanBestFit(Side side)
        {
            FittingInstrument fittingInstrument = _fittingDataManager.GetInstrument(side);
            // Same capability rule as GetCanChangeTargets, with the same && before || grouping.
            if (fittingInstrument != null && ((fittingInstrument.Instrument?.Has(AudiologyFeature.InSitu)).GetValueOrDefault() && (fittingInstrument.CloudInformation?.IsSynchronousRemoteFitting == true) || (fittingInstrument.Source == FittingInstrumentSource.Live && fittingInstrument.CanCommunicateWithLiveInstrument)))
            {
                // All three must hold: the side is dirty for best fit, the audiogram is valid for
                // the side's fitting formula, and the latest best fit did not already use this
                // audiogram.
                if (this.GetAudiogramIsDirtyForBestFit(side) && IsInSituAudiogramValid(side) && GetInSituBestFitState(side) != InSituBestFitState.CurrentlyUsingBestFit)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// returns true if audiogram is valid given the current fitting formula
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        private bool IsInSituAudiogramValid(Side side)
        {
            return _primaryInSituFittingAudiogram.Audiogram.Valid(side, _fittingDataManager.GetInstrument(side).ModelAndTargetParameters.FittingFormula);
        }

        #region inSitu Event Helpers
        /// <summary>
        /// This function will execute the event CanBestFitChanged
        /// </summary>
        private void OnCanBestFitChanged(Side side)
        {
            // The sender is null, so handlers must read the side from SideEventArgs.
            this.CanBestFitChanged?.Invoke(null, new SideEventArgs(side));
        }

        /// <summary>
        /// This function will execute the event CanChangeTargetsChanged
        /// </summary>
        private void OnCanChangeTargetsChanged(Side side)
        {
            this.CanChangeTargetsChanged?.Invoke(null, new SideEventArgs(side));
        }
        #endregion

        #endregion

        #region InSitu best fit and change targets

        /// <summary>
        /// This function sets the inSitu audiogram and then changes the audiogram state to UseInSituAudiogram, and sets UsingInSitu to the appropriate side
        /// </summary>
        public void UsePrimaryInSituAudiogramInFitting(Side side, AudiogramMode audiogramMode)
        {
            _fittingDataManager.SetMainAudiogram(PrimaryInSituAudiogram.Audiogram, side, audiogramMode, false);

            var insituAudiogram = PrimaryInSituAudiogram.Audiogram;

            // Writes the device copy directly instead of calling PutAudiogramIntoMDA, so there is
            // no null instrument check here.
            IFittingMdaV1 mda = (IFittingMdaV1)_fittingDataManager.GetInstrument(side).Instrument.FittingMDA;
            
            mda.PutAudiogramIntoMDA(insituAudiogram, side);

            // Set the AudiogramThresholdSource
            // This will indicate to the instrument what audiogram has been used during the fitting - InSitu or HL
            mda.AudiogramThresholdSource = audiogramMode == AudiogramMode.InSitu ? AudiogramSource.InSitu : AudiogramSource.Unknown;

            // Passing false clears the change target dirty flag, and GetCanChangeTargets stays
            // false until the audiogram is edited again.
            this.UpdateInSituChangeTargetState(side, InSituChangeTargetState.CurrentlyUsingInSituTargets, false);
        }

        /// <summary>
        /// This function sets the inSitu audiogram and then changes the audiogram state to UseInSituAudiogram, and sets UsingInSitu to the appropriate side
        /// </summary>
        public void UsePrimaryInSituAudiogramInFittingAndBestFit(Side side, AudiogramMode audiogramMode, AudiogramMode otherSideAudiogramMode)
        {
            if (side == Side.Left || side == Side.Right)
            {
                var insituAudiogram = PrimaryInSituAudiogram.Audiogram;

                _fittingDataManager.SetMainAudiogram(insituAudiogram, side, audiogramMode, false);

                // The main audiogram and the device copy must both hold the in-situ audiogram
                // before BestFitSingle runs from them.
                this.PutAudiogramIntoMDA(insituAudiogram, side, audiogramMode);

                this.InSituBestFit(side);

                // Marking the side as using best fit also sets its change target state to
                // CurrentlyUsingInSituTargets in UpdateInSituBestFitState.
                this.UpdateInSituBestFitState(side, InSituBestFitState.CurrentlyUsingBestFit, false);
            }
            else if (side == Side.Binaural)
            {
                var insituAudiogram = PrimaryInSituAudiogram.Audiogram;
                _fittingDataManager.SetMainAudiogram(insituAudiogram, Side.Left, audiogramMode, false);
                _fittingDataManager.SetMainAudiogram(insituAudiogram, Side.Right, audiogramMode, false);

                this.PutAudiogramIntoMDA(insituAudiogram, Side.Left, audiogramMode);
                // Only the right ear gets otherSideAudiogramMode; the left ear and both main
                // audiograms use audiogramMode.
                this.PutAudiogramIntoMDA(insituAudiogram, Side.Right, otherSideAudiogramMode);

                this.InSituBestFit(Side.Binaural);

                this.UpdateInSituBestFitState(Side.Left, InSituBestFitState.CurrentlyUsingBestFit, false);
                this.UpdateInSituBestFitState(Side.Right, InSituBestFitState.CurrentlyUsingBestFit, false);
            }
            else
            {
                // Only Left, Right and Binaural are accepted; Undefined and None throw.
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Invalid side used in UsePrimaryInSituAudiogramInFittingAndBestFit: {0}", side));
            }
        }

        private void InSituBestFit(Side side)
        {
            // One undo transaction covers the best fit for one or both ears; the outer finally
            // always ends it, even when an exception is thrown.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(BestFitter.BestFitUndoText, side);

            try
            {
                Dictionary<Side, int> starNormalPerSide = new Dictionary<Side, int>();
                Dictionary<Side, List<IMemory>> foundMemories = new Dictionary<Side, List<IMemory>>();

                foreach (Side singleSide in new SideHelper(side).SingleSideIterator)
                {
                    FittingInstrument currentFittingInstrument = _fittingDataManager.GetInstrument(singleSide);
                    // Linked memories are detached only when one of them sits at the star normal
                    // index; otherwise foundMemories has no entry for that side and nothing is
                    // restored.
                    starNormalPerSide[singleSide] = currentFittingInstrument.Instrument.FindStarNormalMemoryIndex();

                    bool hasStarNormal = currentFittingInstrument.Instrument.Memories.LinkedMemories.Any(m => m.MemoryIndex == starNormalPerSide[singleSide]);
                    if (hasStarNormal)
                    {
                        foundMemories[singleSide] = new List<IMemory>(currentFittingInstrument.Instrument.Memories.LinkedMemories);
                        // Linked memories are unlinked while BestFitSingle runs and are reattached
                        // afterwards.
                        currentFittingInstrument.Instrument.Memories.LinkedMemories.Clear();
                    }
                }

                try
                {
                    // make sure to wrap this only around the line where the action by the in situ calc takes place, throwing a second event will break the gain adapt curve
                    using (this._fittingDataManager.CreateBinauralEventTransaction(string.Empty))
                    {
                        foreach (Side singleSide in new SideHelper(side).SingleSideIterator)
                        {
                            _fittingDataManager.GetInstrument(singleSide).BestFitter.BestFitSingle();
                        }
                    }

                    foreach (KeyValuePair<Side, List<IMemory>> memories in foundMemories)
                    {
                        foreach (IMemory memory in memories.Value)
                        {
                            // Each saved memory gets its own environment again, tied to the star
                            // normal index found for its side before the fit.
                            memory.SetEnvironment(memory.MemoryEnvironment, starNormalPerSide[memories.Key]);
                        }
                    }
                }
                finally
                {
                    // memory linking is needed to let the Instrument know the memories exist and need to be written
                    foreach (KeyValuePair<Side, List<IMemory>> memories in foundMemories)
                    {
                        FittingInstrument currentFittingInstrument = _fittingDataManager.GetInstrument(memories.Key);
                        currentFittingInstrument.Instrument.Memories.LinkedMemories.AddRange(memories.Value);
                    }
                }
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        #endregion

        #region MDA Aggregate Functions

        /// <summary>
        /// The function should be used if the intent is to put an audiogram into the MDA and set the ADG and AD objects, without modifying either the Main Audiogram or the FittingAudiometer Audiogram.
        /// </summary>
        /// <param name="audiogram"></param>
        /// <param name="side">Left, Right, Binaural</param>
        public void PutAudiogramIntoMDA(Audiogram audiogram, Side side, AudiogramMode audiogramMode)
        {
            // Checked before casting to IFittingMdaV1; if FittingMDA does not implement it, the
            // cast throws InvalidCastException.
            if (_fittingDataManager.GetInstrument(side) == null)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Instrument is null in PutAudiogramIntoMDA. Invalid side: {0}", side));
            }

            IFittingMdaV1 mda = (IFittingMdaV1)_fittingDataManager.GetInstrument(side).Instrument.FittingMDA;

            mda.PutAudiogramIntoMDA(audiogram, side);

            // Set the AudiogramThresholdSource
            // This will indicate to the instrument what audiogram has been used during the fitting - InSitu or HL
            mda.AudiogramThresholdSource = audiogramMode == AudiogramMode.InSitu ? AudiogramSource.InSitu : AudiogramSource.Unknown;
        }

        #endregion

        /// <summary>
        /// Changes the inSitu state information for best fit which allows the manager to manage enabling / disabling ui elements
        /// </summary>
        private void UpdateInSituBestFitState(Side side, InSituBestFitState inSituBestFitState, bool audiogramIsDirty)
        {
            if (_insituActionStates.TryGetValue(side, out InSituActionState insituAction))
            {
                // If these properties have changed, call the CanChangeTargetsChanged and CanBestFitChanged to recalc if the inSitu buttons are allowed
                if (inSituBestFitState != this.GetInSituBestFitState(side) || audiogramIsDirty != _insituActionStates[side].AudiogramIsDirtyForBestFit)
                {
                    insituAction.InSituBestFitState = inSituBestFitState;
                    insituAction.AudiogramIsDirtyForBestFit = audiogramIsDirty;
                    // The change target dirty flag follows the best fit flag, so both buttons use
                    // the same dirty state.
                    insituAction.AudiogramIsDirtyForChangeTargets = audiogramIsDirty;

                    // Do not need to call CanChangeTargetsChanged if using BestFit
                    //      If you are using BestFit you should not need your TargetCurves elsewhere
                    if (inSituBestFitState == InSituBestFitState.CurrentlyUsingBestFit)
                    {
                        insituAction.InSituChangeTargetState = InSituChangeTargetState.CurrentlyUsingInSituTargets;
                    }
                    else // reset to default behavior after manually changing the audiogram
                    {
                        insituAction.InSituChangeTargetState = InSituChangeTargetState.NotUsingInSituChangeTargets;
                    }

                    // The value read by TryGetValue is stored back after the changes.
                    _insituActionStates[side] = insituAction;
                    this.OnCanChangeTargetsChanged(side);
                    this.OnCanBestFitChanged(side);
                }
            }
        }

        /// <summary>
        /// Changes the inSitu state information for change targets which allows the manager to manage enabling / disabling ui elements
        /// </summary>
        private void UpdateInSituChangeTargetState(Side side, InSituChangeTargetState inSituChangeTargetState, bool audiogramIsDirty)
        {
            // Unlike the best fit update, this always stores the state and raises
            // CanChangeTargetsChanged, even when nothing changed.
            if (_insituActionStates.TryGetValue(side, out InSituActionState insituAction))
            {
                insituAction.InSituChangeTargetState = inSituChangeTargetState;
                insituAction.AudiogramIsDirtyForChangeTargets = audiogramIsDirty;
                _insituActionStates[side] = insituAction;
                this.OnCanChangeTargetsChanged(side);
            }
        }

        #region HandleAudiogramChange

        /// <summary>
        /// Called by the presentation layer to notify the manager of changes
        /// </summary>
        public void HandleAudiogramChange(Side side, Audiogram audiogram, bool isExternalChange)
        {
            // The flag must be set before the curve setters fire PointChanged, and it is cleared
            // only at the end. An exception in between leaves it set, and later point edits are
            // then ignored.
            _processingExternalAudiogramChange = true;
            PrimaryInSituAudiogram.SetATLCurve(side, audiogram.GetATLCurve(side));
            PrimaryInSituAudiogram.SetBoneThresholdCurve(side, audiogram.GetBoneThresholdCurve(side));
            PrimaryInSituAudiogram.SetUCLCurve(side, audiogram.GetUCLCurve(side));

            if (_fittingDataManager.GetInstrument(side).Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.PP) // pYou parts always have an audiogram
            {
                // notify manager of state change
                UpdateInSituBestFitState(side, InSituBestFitState.NotUsingInSituBestFit, false);
                UpdateInSituChangeTargetState(side, InSituChangeTargetState.NotUsingInSituChangeTargets, false);
            }

            OnAudiogramChange(side, isExternalChange);
            _processingExternalAudiogramChange = false;
        }

        /// <summary>
        /// This function will execute the event ExternalAudiogramChange
        /// </summary>
        protected void OnAudiogramChange(Side side, bool isExternalChange)
        {
            this.ExternalAudiogramChange?.Invoke(this, new InSituAudiometerManager.SideSpecificAudiogramRefreshEventArgs(side, isExternalChange));
        }

        /// <summary>
        /// Called by the presentation layer to notify the manager of the ATL clear
        /// </summary>
        /// <param name="side">The side</param>
        /// <param name="ATLCurveForReplacement">The ATL curve.</param>
        public void HandleATLClear(Side side, AudiogramCurve ATLCurveForReplacement)
        {
            this.PrimaryInSituAudiogram.SetATLCurve(side, ATLCurveForReplacement);
        }

        /// <summary>
        /// Called by the presentation layer to notify the manager of the UCL clear
        /// </summary>
        /// <param name="side">The side</param>
        /// <param name="UCLCurveForReplacement">The UCL curve.</param>
        public void HandleUCLClear(Side side, AudiogramCurve UCLCurveForReplacement)
        {
            this.PrimaryInSituAudiogram.SetUCLCurve(side, UCLCurveForReplacement);
        }

        /// <summary>
        /// Called by the presentation layer to notify the manager of the BCL clear
        /// </summary>
        /// <param name="side">The side</param>
        /// <param name="BCLCurveForReplacement">The BCL curve.</param>
        public void HandleBCLClear(Side side, AudiogramCurve BCLCurveForReplacement)
        {
            this.PrimaryInSituAudiogram.SetBoneThresholdCurve(side, BCLCurveForReplacement);
        }

        #endregion

        #region Utilities
        /// <summary>
        /// Helper function to determine if user can use InSituAudiogram or not
        /// </summary>
        /// <returns>
        /// True if valid
        /// </returns>
        public bool CanUserUseInSituAudiogramInFitting(Side side)
        {
            if (side == Side.Undefined || side == Side.None)
            {
                return false;
            }

            if (side == Side.Binaural) 
            {
                // Binaural needs both ears to be able to best fit; one ear alone is not enough.
                if (GetCanBestFit(Side.Right) && GetCanBestFit(Side.Left)) // only both sides if both can best fit
                {
                    return true;
                }
            }
            else 
            {
                return GetCanBestFit(side);
            }

            return false;
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Removes the same four handlers added in the constructor. The PointChanged handler on
            // the in-situ audiogram is not removed.
            _fittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= this.FittingInstrument_SameInstrumentConnectedChanged;
            _fittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= this.FittingInstrument_SameInstrumentConnectedChanged;
            _fittingDataManager.LeftInstrumentChanged -= _fittingDataManager_LeftInstrumentChanged;
            _fittingDataManager.RightInstrumentChanged -= _fittingDataManager_RightInstrumentChanged;
        }

        #endregion
    }
}
