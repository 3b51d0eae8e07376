using System.Text;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This class represents the HIA specific NaturalEar enabled Adjustment that drives parameters. 
    /// </summary>
    public class HIANaturalEarEnabledAdjustment : HIAMemoryAdjustmentBase, IMemorySyncronizeAdjustment
    {
        #region Member variables
        /// <summary>
        /// Guards against subscribing to MemoryEnvironmentChanged more than once across repeated
        /// synchronizations.
        /// </summary>
        private bool _memoryChangeEventHandlerInitialized = false;

        #endregion

        #region constructors
        /// <summary>
        /// Constructor for the HIA implementation of the NaturalEarEnabled adjustment.
        /// </summary>
        public HIANaturalEarEnabledAdjustment()
            : base()
        {
            m_name = "NaturalEarEnabled";

            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ToolTip_NaturalEarEnabled);

            m_undoTextType = UndoTextType.OffOn;
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ToolTip_NaturalEarEnabled);
        }

        #endregion

        #region properties

        /// <summary>
        /// Adjustment type specifies if this is an assistance or controller adjustment
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Assistance; }
        }

        /// <summary>
        /// Called after this adjustment has been added to an instrument
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Called as a result of a controller setting the position internally
        /// calls change things that affect myself
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// This is called as a result of the UI or external source setting the position 
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Virtual function to be overridden by classes deriving from HIAAdjustmentBase.
        /// </summary>
        /// <param name="trusted">if the parameters are trusted.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // Parameters are not read back here; only the text is refreshed for the current
            // position.
            CalculateAndSetPerformanceString(m_position);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// All effects that have been split off into another function to be called when the position is set
        /// externally.
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = ((HIAInstrument)ParentMemory.ParentInstrument);
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // Without NaturalEar support the position is forced to 0 both in the field and in the
            // event args, so the base class stores off.
            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.NaturalEar))
            {
                // force off if not supported
                m_position = 0;
                e.NewPosition = 0;
            }

            // The enabled state is not written as its own parameter; the directionality manager
            // derives the parameters from all current positions.
            ParentMemory.DirectionalityManager.SetParametersForCurrentAdjustmentPositions();
            CommonAdjustmentFunctions.UpdateAHLThresholdOffsets(ParentMemory);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes to other adjustments that this adjustment needs to perform are handled using this 
        /// function.
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        private void ChangeThingsThatAffectOtherAdjustments(
            AdjustmentPositionChangeAttemptedEventArgs e)
        { }

        /// <summary>
        /// This method calculates a string to display in the performance
        /// box when the adjustment is set to a given position.
        /// </summary>
        /// <param name="position">Position of adjustment.</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.
                    FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Refresh the NaturalEarEnabled state based on Directionality and MemoryEnvironment
        /// </summary>
        public void RefreshEnabledState()
        {
            // A missing Directionality adjustment counts as position 0.
            int directionalityPosition = ((IPositionAdjustment)ParentMemory.Adjustments["Directionality"])?.Position ?? 0;
            bool directionalityEnabled = IsEnabledForDirectionalityMode((DirectionalityMode)directionalityPosition);
            bool memoryEnvEnabled = IsEnabledForMemoryEnvironment(ParentMemory.MemoryEnvironment);

            // Enabled only when both the directionality mode and the memory environment allow it.
            bool shouldBeEnabled = directionalityEnabled && memoryEnvEnabled;

            SetEnabled(shouldBeEnabled);
        }

        /// <summary>
        /// Determine if the NaturalEar adjustment is enabled for the current MemoryEnvironment
        /// </summary>
        /// <param name="memoryEnvironment">The MemoryEnvironment of the parent memory (if applicable)</param>
        /// <returns>True, if NaturalEar is enabled for the current parameters and environment; otherwise, false</returns>
        private bool IsEnabledForMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            // Any telephone environment disables NaturalEar.
            return !memoryEnvironment.IsAnyTypeOfTelephone();
        }

        /// <summary>
        /// Determine if NaturalEar adjustment is enabled for the given Directionality Mode
        /// </summary>
        /// <param name="dirMode">The Directionality Mode to check</param>
        /// <returns>True, if NaturalEar is enabled for the given Directionality Mode; otherwise, false</returns>
        public bool IsEnabledForDirectionalityMode(DirectionalityMode dirMode)
        {
            // BTE products allow NaturalEar only in omnidirectional mode; other tiers allow every
            // mode except Locked.
            if (ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.BTE)
            {
                return dirMode == DirectionalityMode.Omni;
            }
            else
            {
                return dirMode != DirectionalityMode.Locked;
            }
        }
        #endregion

        #region IMemorySyncronizeAdjustment

        /// <summary>
        /// Handle synchronizing memories
        /// </summary>
        public void ProcessMemoriesSynchronized()
        {
            if (!_memoryChangeEventHandlerInitialized)
            {
                ParentMemory.MemoryEnvironmentChanged += MemoryEnvironmentChangedEventHandler;
                _memoryChangeEventHandlerInitialized = true;
            }

            RefreshEnabledState();
        }

        /// <summary>
        /// Handle desynchronizing memories
        /// </summary>
        public void DesynchronizeMemories()
        {
            // Unsubscribes only if subscribed, so repeated calls are harmless and a later
            // synchronize subscribes again.
            if (_memoryChangeEventHandlerInitialized)
            {
                ParentMemory.MemoryEnvironmentChanged -= MemoryEnvironmentChangedEventHandler;
                _memoryChangeEventHandlerInitialized = false;
            }
        }

        private void MemoryEnvironmentChangedEventHandler(IMemory memory, MemoryEnvironment newenvironment, MemoryEnvironment oldenvironment)
        {
            RefreshEnabledState();
        }

        #endregion
    }
}
