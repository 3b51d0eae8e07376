/*
 * Binaural fitting context over the fitting model: adjustment lookups go to the binaural
 * instrument held by the model's data manager, and memory-level lookups resolve their memory
 * through CurrentMemoryIndex, which follows the model's current side. Memory and memory-mode
 * changes are pushed to both the right and left side contexts so they stay in step. Best fit
 * either runs both sides inside one binaural undo transaction after a single experience-level
 * check, or, for tinnitus target fits with one stimulus disabled, runs on the other side alone;
 * undo stacks are cleared afterwards when a side started in max gain.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class BinauralContext : IFittingContext
    {
        private readonly FittingModel _State;
        /// <summary>
        /// Set once by the constructor and never recomputed, so it reflects the side contexts'
        /// validity at construction time only.
        /// </summary>
        private readonly bool          _IsValidContext;

        private FittingDataManager FittingDataManager
        {
            get
            {
                return _State.FittingDataManager;
            }
        }

        public BinauralAdjustment GetInstrumentAdjustment(string name)
        {
            // Only this lookup returns null for a missing binaural instrument; the other lookups
            // dereference it directly and throw NullReferenceException instead.
            if (FittingDataManager.BinauralInstrument == null)
            {
                return null;
            }
            else
            {
                return FittingDataManager.BinauralInstrument.BinauralAdjustments[name];
            }
        }

        public BinauralAdjustment GetMemoryAdjustment(string name)
        {
            // Resolves the memory through CurrentMemoryIndex; an index outside the binaural
            // memories makes GetBinauralMemory throw ArgumentOutOfRangeException.
            return (FittingDataManager.BinauralInstrument.BinauralMemories.GetBinauralMemory(CurrentMemoryIndex)).BinauralAdjustments[name];
        }

        public BinauralMultiAdjustment GetMultiAdjustmentForCurrentMemory(string name)
        {
            return (FittingDataManager.BinauralInstrument.BinauralMemories.GetBinauralMemory(CurrentMemoryIndex)).BinauralMultiAdjustments[name];
        }

        public BinauralAdjustment GetChannelAdjustment(string name, int channelIndex)
        {
            return (FittingDataManager.BinauralInstrument.BinauralMemories.GetBinauralMemory(CurrentMemoryIndex).BinauralChannels)[channelIndex].BinauralAdjustments[name];
        }

        public BinauralMultiAdjustment GetChannelMultiAdjustment(string name, int channelIndex)
        {
            return (FittingDataManager.BinauralInstrument.BinauralMemories.GetBinauralMemory(CurrentMemoryIndex).BinauralChannels)[channelIndex].BinauralMultiAdjustments[name];
        }

        public BinauralAdjustment GetMemoryAdjustment(string name, int memoryIndex)
        {
            return FittingDataManager.BinauralInstrument.BinauralMemories.GetBinauralMemory(memoryIndex).BinauralAdjustments[name];
        }

        public BinauralAdjustment GetChannelAdjustment(string name, int channelIndex, int memoryIndex)
        {
            return FittingDataManager.BinauralInstrument.BinauralMemories.GetBinauralMemory(memoryIndex).BinauralChannels[channelIndex].BinauralAdjustments[name];
        }

        public BinauralAdjustment GetVolumeControlAdjustment()
        {
            return FittingDataManager.BinauralInstrument.BinauralVolumeControlAdjustment;
        }

        public bool IsValidContext
        {
            get
            {
                return _IsValidContext;
            }
        }

        public BinauralContext(FittingModel state)
        {
            _State = state;

            // Make sure the Right and Left Contexts built -- and hence are valid...
            if (state.RightContext.IsValidContext && state.LeftContext.IsValidContext)
            {
                // Stays false unless both side contexts were already valid when this context was
                // built.
                _IsValidContext = true;
            }
        }

        public int ChannelCount
        {
            get
            {
                // Always reads memory 0, so the count does not follow the current memory.
                return (FittingDataManager.BinauralInstrument.BinauralMemories.GetBinauralMemory(0).BinauralChannels).Count;
            }
        }

        public int BandCount
        {
            get
            {
                int count = 0;
                // Counts adjustment names starting with "Band" in the current memory; names Band1,
                // Band2 and Gain give 2.
                foreach (string name in (FittingDataManager.BinauralInstrument.BinauralMemories.GetBinauralMemory(CurrentMemoryIndex).BinauralAdjustments).Keys)
                {
                    if (name.StartsWith("Band"))
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public void SetCurrentMemory(int memoryIndex)
        {
            //Ensure that the MemoryIndex is valid for both sides
            if (!_State.FittingDataManager.CheckReadCompleteState(Side.Right, memoryIndex) ||
               !_State.FittingDataManager.CheckReadCompleteState(Side.Left, memoryIndex))
            {
                // If either side has not finished reading this memory, nothing changes and no
                // event fires.
                return;
            }

            // Sides switch without their own events, then one Binaural event fires after both hold
            // the new index.
            _State.RightContext.SetCurrentMemoryWithoutEvents(memoryIndex);
            _State.LeftContext.SetCurrentMemoryWithoutEvents(memoryIndex);
            _State.FireMemoryChanged(memoryIndex, Side.Binaural);
        }

        public bool IsCurrentMemoryEnabled
        {
            get
            {
                return (_State.RightContext.IsCurrentMemoryEnabled && _State.LeftContext.IsCurrentMemoryEnabled);
            }
        }

        public bool IsMemoryAtIndexEnabled(int memoryIndex)
        {
            // This is for binaural. Right now, no binaural memories are disabled.
            return true;
        }

        // Set / Get to help keep both sides in sync
        private MemoryMode _CurrentBinauralMemoryMode = MemoryMode.Individual;
        /// <summary>
        /// The getter returns the mode cached here, Individual until first set, not the side
        /// contexts' own modes.
        /// </summary>
        public MemoryMode CurrentMemoryMode
        {
            get
            {
                return _CurrentBinauralMemoryMode;
            }
            set
            {
                // Update both sides -- otherwise, may not update if switching between EQ & video
                _State.RightContext.CurrentMemoryMode = value;
                _State.LeftContext.CurrentMemoryMode = value;
                _CurrentBinauralMemoryMode = value;
            }
        }

        public int CurrentMemoryIndex
        {
            get
            {
                // Binaural and Right both use the right context's index; any other Side value
                // throws.
                switch (_State.CurrentSide)
                {
                    case Side.Binaural:
                        return _State.RightContext.CurrentMemoryIndex;
                    case Side.Right:
                        return _State.RightContext.CurrentMemoryIndex;
                    case Side.Left:
                        return _State.LeftContext.CurrentMemoryIndex;
                    default:
                        throw new System.Exception("CurrentMemoryIndex -- BinauralContext -- Invalid side fed in");
                }
            }
        }

        public void DoBestFit(BestFitMode bestFitMode, bool skipExperienceLevelCheck = false, bool isBinaural = true)
        {
            // Support binaural Tinnitus target match -- use the non-disabled side
            Side bestFitSide = Side.Binaural;
            // A side whose tinnitus stimulus is disabled is left out: right disabled gives Left
            // (checked first, so also when both are disabled), left disabled gives Right, and both
            // enabled keeps Binaural. Other modes always stay Binaural.
            if (bestFitMode == BestFitMode.TargetFitTinnitus)
            {
                if (!_State.RightContext.Instrument.GetFeature<ITinnitusFeature>().GetMemoryController(_State.RightContext.CurrentMemoryIndex).StimulusEnabled)
                {
                    bestFitSide = Side.Left;
                }
                else if (!_State.LeftContext.Instrument.GetFeature<ITinnitusFeature>().GetMemoryController(_State.RightContext.CurrentMemoryIndex).StimulusEnabled)
                {
                    bestFitSide = Side.Right;
                }
            }

            bool isSingleMemory = bestFitMode == BestFitMode.BestFitSingle || bestFitMode == BestFitMode.TargetMatch || bestFitMode == BestFitMode.TargetFitTinnitus;

            // Evaluated before fitting: true when any fitted side has its current memory
            // (single-memory modes) or any of its memories (other modes) in max gain.
            bool shouldClearUndoStacks = (from insInst in new SideHelper(bestFitSide).SingleSideIterator.Select(side => FittingDataManager.GetInstrument(side))
                                          where isSingleMemory ? insInst.Instrument.CurrentlyInMaxGain(insInst.CurrentMemoryIndex) : insInst.Instrument.Memories.Any(mem => insInst.Instrument.CurrentlyInMaxGain(mem.MemoryIndex))
                                          select insInst).Any();

            try
            {
                if (bestFitSide == Side.Binaural)
                {
                    // The prompt runs once for both sides; if it returns false nothing is fitted,
                    // but the finally block still runs.
                    if (skipExperienceLevelCheck || _State.CheckForExperienceLevelModificationWithUserPrompt(bestFitSide, bestFitMode))
                    {
                        // One binaural transaction groups both sides' changes under the mode's
                        // undo text; an unknown mode throws ArgumentException here before either
                        // side is fitted.
                        using (FittingDataManager.CreateBinauralEventTransaction(GetUndoTextForBestFitMode(bestFitMode)))
                        {
                            //typically experience level check is done when monauralContext.DoBestFit() gets called.
                            _State.RightContext.DoBestFit(bestFitMode, skipExperienceLevelCheck: true, isBinaural: true);
                            // Right is fitted before left.
                            _State.LeftContext.DoBestFit(bestFitMode, skipExperienceLevelCheck: true, isBinaural: true);
                        }
                    }
                }
                else if (bestFitSide == Side.Left)
                {
                    // A single side passes on the caller's skip flag with isBinaural false, so it
                    // runs its own experience-level check unless skipped.
                    _State.LeftContext.DoBestFit(bestFitMode, skipExperienceLevelCheck, isBinaural: false);
                }
                else if (bestFitSide == Side.Right)
                {
                    _State.RightContext.DoBestFit(bestFitMode, skipExperienceLevelCheck, isBinaural: false);
                }
            }
            finally
            {
                // Runs even when fitting throws or the prompt declines.
                if (shouldClearUndoStacks)
                {
                    GlobalFittingData.Instance.UndoMgr.ClearStacks();
                }
            }
        }

        /// <summary>
        /// BestFitAll and BestFitSingle share one text; TargetMatch and Synchronize share another.
        /// </summary>
        private string GetUndoTextForBestFitMode(BestFitMode bestFitMode)
        {
            switch (bestFitMode)
            {
                case BestFitMode.BestFitAll:
                case BestFitMode.BestFitSingle:
                    return BestFitter.BestFitUndoText;
                case BestFitMode.TargetMatch:
                case BestFitMode.Synchronize:
                    return BestFitter.TargetMatchUndoText;
                case BestFitMode.TargetFitTinnitus:
                    return BestFitter.TargetMatchTinnitusUndoText;
                default:
                    throw new ArgumentException("Unknown BestFitMode: " + bestFitMode);
            }
        }
    }
}
