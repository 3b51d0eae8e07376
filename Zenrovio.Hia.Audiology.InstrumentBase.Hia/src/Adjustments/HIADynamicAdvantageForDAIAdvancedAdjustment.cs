/*
 * Holds the Dynamic Advantage on/off choice for the advanced direct audio input mode. It has no
 * parameter of its own: its state is folded into the DAIMode parameter shared with the
 * DirectAudioInputAdvanced adjustment. Syncing reads DAIMode and maps raw 5 or 6 to Enabled and
 * any other value to Disabled. An external set stores the new position and then asks the
 * DirectAudioInputAdvanced adjustment to rewrite DAIMode, which combines its steering position
 * with this one. An internal set only updates position, enabled state and performance string,
 * without writing firmware parameters.
 */
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
  /// <summary>
  /// Adjustment to enable or disable Dynamic Advantage when using the Advanced DAI mode.
  /// </summary>
  public class HIADynamicAdvantageForDAIAdvancedAdjustment : HIAMemoryAdjustmentBase
  {
    //////////////////////////////////////////////////////////////////////////
    ////  Constructors, Destructors, Initialization, Cloning and Startup  ////
    //////////////////////////////////////////////////////////////////////////

    #region Constructors, Destructors, Initialization, Cloning and Startup

    /// <summary>
    /// 
    /// </summary>
    public HIADynamicAdvantageForDAIAdvancedAdjustment()
    {
      m_name = "DynamicAdvantage";
      m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DirectAudioInput);
      m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DirectAudioInputUndo);
    }
    #endregion

    ///////////////////////////////////////
    ////  Properties, Indexers, Events  ///
    ///////////////////////////////////////

    #region Properties, Indexers, Events
    #endregion
    /////////////////////////////////
    ////  Public Instance Methods  //
    /////////////////////////////////

    #region Public Instance Methods
    #endregion

    /////////////////////////
    ////  Event Handlers  ///
    /////////////////////////

    #region Event Handlers
    #endregion

    //////////////////////////
    //  Protected Methods  ///
    //////////////////////////

    #region Protected Methods
    /// <summary>
    /// 
    /// </summary>
    protected override void OnParentSet()
    {
      // The taper is looked up by this adjustment's name, "DynamicAdvantage", so it only becomes
      // available once the parent instrument has been set.
      m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      this.ChangeThingsThatAffectMyself(e);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      // Change and affect myself.
      ChangeThingsThatAffectMyself(e);
      // This must run after ChangeThingsThatAffectMyself, because the recalculation reads this
      // adjustment's Position to choose the combined DAIMode value.
      ChangeThingsThatAffectOtherAdjustments();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="trusted"></param>
    protected override void OnSyncPositionWithParameters(bool trusted)
    {

      HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
      MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

      double newValue = this.Value;
      double currentRawParameterValue = hiaInstrument.GetDAIModeParamValue(eCurrentMemory, ParamIdentifier.DAIMode);
      int currentPosition = this.Position;
      int newPosition = 0;

      // Only raw values 5 and 6 carry Dynamic Advantage. For example, a raw value of 3 (Narrow
      // Steering alone) takes the default branch and yields Disabled.
      switch ((int)currentRawParameterValue)
      {
        case 5: // Narrow Steering with Dynamic Advantage
        case 6: // Max Steering with Dynamic Advantage
          newPosition = (int)HIADynamicAdvantageForDAIAdvanced.Value.Enabled;
          break;
        default:
          newPosition = (int)HIADynamicAdvantageForDAIAdvanced.Value.Disabled;
          break;
      }

      SetMyEnabledState();

      if (currentPosition == newPosition)
      {
        // The position is unchanged here, but the adjustment's value may not match the raw
        // DAIMode. On an untrusted sync, that mismatch triggers the internal set path to refresh
        // the state.
        if (trusted == false && newValue != currentRawParameterValue)
        {
          // internal params changed, refresh UI and fire event.
          this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs
            (currentPosition, newPosition, newPosition));
        }
      }
      else
      {
        if (trusted == true)
        {
          // A trusted sync only moves the position and updates the text. It touches no parameters.
          SetPositionInternallyWithoutParameterChanges(newPosition);
          CalculateAndSetPerformanceString(newPosition);
        }
        else
        {
          // SetPosition will refresh UI and call OnSetPositionInternally.
          SetPositionInternally(newPosition);
        }
      }
    }

    /// <summary>
    /// 
    /// </summary>
    public override AdjustmentType AdjustmentType
    {
      get { return AdjustmentType.Discrete; }
    }

    /// <summary>
    /// 
    /// </summary>
    private void SetMyEnabledState()
    {
      IFittingMdaV1 fittingMda = (IFittingMdaV1)ParentMemory.ParentInstrument.FittingMDA;
      MemoryEnvironment memEnviroment = fittingMda.GetMemoryEnvironment(ParentMemory.MemoryIndex);

      // This method only ever disables the adjustment. Enabling comes from outside, through
      // SetEnabledToCallInternalMethod or from the DirectAudioInputAdvanced adjustment.
      if (CommonAdjustmentFunctions.IsTelephoneMemoryEnvironment(memEnviroment) || memEnviroment == MemoryEnvironment.DAIOnly)
      {
        SetEnabled(false);
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      // The position is stored first so that a following RecalculatePosition sees the new value.
      this.Position = e.NewPosition;
      this.SetMyEnabledState();
      CalculateAndSetPerformanceString(e.NewPosition);
    }

    /// <summary>
    /// 
    /// </summary>
    private void ChangeThingsThatAffectOtherAdjustments()
    {
      HIADirectAudioInputAdvanced directAudioInputAdvanced = this.ParentMemory.Adjustments["DirectAudioInputAdvanced"]
         as HIADirectAudioInputAdvanced;
      // RecalculatePosition reruns the DAI adjustment's write using its current position. With
      // Enabled, steering position 3 writes DAIMode 5 and position 4 writes 6. Positions 0 to 2
      // force this adjustment to Disabled and write the taper value.
      directAudioInputAdvanced.RecalculatePosition();
    }
    /// <summary>
    /// 
    /// </summary>
    protected void CalculateAndSetPerformanceString(int position)
    {
      // The performance string list is built once from the taper lookup, cached, and then indexed
      // by position, so the position must lie within that list.
      if (m_performanceListFilled == false)
      {
        m_performanceStringList = ((HIAInstrument)m_parentInstrument).
          TaperLookup.FillPerformanceStringList(Name, Taper);

        m_performanceListFilled = true;
      }
      SetPerformanceString(m_performanceStringList[position]);
    }
    #endregion


    #region Public Methods needed by the HIAMemory DoOnDataChanged method

    /// <summary>Allows the state of this adjustment to be changed from
    /// outside this class.</summary>
    public void SetEnabledToCallInternalMethod(bool enable)
    {
      this.SetEnabled(enable);
    }

    #endregion
  }
}
