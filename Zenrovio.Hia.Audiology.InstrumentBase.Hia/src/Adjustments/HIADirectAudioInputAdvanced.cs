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
  /// Adjustment to select the Advanced Direct Audio Input mode.
  /// </summary>
  public class HIADirectAudioInputAdvanced : HIAMemoryAdjustmentBase
  {
    //////////////////////////////////////////////////////////////////////////
    ////  Constructors, Destructors, Initialization, Cloning and Startup  ////
    //////////////////////////////////////////////////////////////////////////

    #region Constructors, Destructors, Initialization, Cloning and Startup

    /// <summary>
    /// 
    /// </summary>
    public HIADirectAudioInputAdvanced()
    {
      // DAI mode selector. Positions 0 to 4 map to raw DAIMode 0 to 4. Raw 5 and 6 are modes 3 and
      // 4 combined with Dynamic Advantage, which keeps its state in the DynamicAdvantage
      // adjustment.
      m_name = "DirectAudioInputAdvanced";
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
      m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      this.ChangeThingsThatAffectMyself(e);
      this.ChangeThingsThatAffectOtherAdjustments(e);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      this.ChangeThingsThatAffectMyself(e);
      this.ChangeThingsThatAffectOtherAdjustments(e);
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
      // If the raw value matches no case, newPosition stays -1.
      int newPosition = -1;

      // ensure dynamic profile is enabled if it is needed for this mode.
      HIAAdjustmentBase adjDynamicAdvantage = this.ParentMemory.Adjustments["DynamicAdvantage"] as HIAAdjustmentBase;

      // DynamicAdvantage is usable only for positions 3 and up. Raw values 5 and 6 also fall into
      // that default branch.
      UpdateDynamicAdvantageEnabled((int)currentRawParameterValue);
      switch ((int)currentRawParameterValue)
      {
        case 0: // SuperOff
        case 1: // On
        case 2: // Mild Steering
          // Modes 0 to 2 cannot use Dynamic Advantage, so it is forced to Disabled. Raw 5 and 6
          // fold back to positions 3 and 4 and force it Enabled.
          adjDynamicAdvantage.SetPositionInternally((int)HIADynamicAdvantageForDAIAdvanced.Value.Disabled);
          newPosition = Taper.FindNearestPositionForValue(currentRawParameterValue);
          break;
        case 3: // Narrow Steering
        case 4: // Max Steering
          //no dependents
          newPosition = Taper.FindNearestPositionForValue(currentRawParameterValue);
          break;
        case 5: // Narrow Steering with Dynamic Advantage
          adjDynamicAdvantage.SetPositionInternally(1);  // enabled
          newPosition = 3; // index to Narrow Steering
          break;
        case 6: // Max Steering with Dynamic Advantage
          adjDynamicAdvantage.SetPositionInternally(1);  // enabled
          newPosition = 4; // index to Max Steering
          break;
      }

      SetMyEnabledState();

      // The position may be unchanged while this.Value differs from the raw DAIMode. For example,
      // raw 5 gives position 3, whose value is 3. An untrusted sync then rewrites the firmware
      // from the position and the DynamicAdvantage state.
      if (currentPosition == newPosition)
      {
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
    private void SetMyEnabledState()
    {
      // telephone memories do not support direct audio input
      MemoryEnvironment e = ParentMemory.ParentInstrument.GetMemory(ParentMemory.MemoryIndex).TargetMemoryEnvironment;

      // Disabled in telephone environments and in DAIOnly. Otherwise enabled.
      bool enable = !CommonAdjustmentFunctions.IsAnyTypeOfTelephone(e)
        && e != MemoryEnvironment.DAIOnly;

      SetEnabled(enable);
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
    /// <param name="e"></param>
    private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      var hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
      MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
      HIAAdjustmentBase adjDynamicAdvantage = ParentMemory.Adjustments["DynamicAdvantage"] as HIAAdjustmentBase;

      double newRawValue = -1;
      UpdateDynamicAdvantageEnabled(e.NewPosition);
      // The raw mode is built from this position combined with the current DynamicAdvantage
      // position. Position 3 with Dynamic Advantage on writes 5, and position 4 with it on writes
      // 6.
      switch (e.NewPosition)
      {
        case 0: // SuperOff
        case 1: // On
        case 2: // Mild Steering
          // This assigns Position directly, unlike the sync path's SetPositionInternally.
          adjDynamicAdvantage.Position = (int)HIADynamicAdvantageForDAIAdvanced.Value.Disabled;
          newRawValue = Taper.FindNearestPositionForValue(e.NewPosition);
          break;

        case 3: // Narrow Steering
          if (adjDynamicAdvantage.Position == (int)HIADynamicAdvantageForDAIAdvanced.Value.Enabled)
          {
            newRawValue = 5; // Narrow Steering with Dynamic Advantage
          }
          else
          {
            newRawValue = Taper.FindNearestPositionForValue(e.NewPosition);
          }
          break;

        case 4: // Max Steering
          if (adjDynamicAdvantage.Position == (int)HIADynamicAdvantageForDAIAdvanced.Value.Enabled)
          {
            newRawValue = 6; // Max Steering with Dynamic Advantage
          }
          else
          {
            newRawValue = Taper.FindNearestPositionForValue(e.NewPosition);
          }
          break;
      }

      // If the position matches no case, -1 is written here.
      hiaInstrument.SetDAIModeParamValue(eCurrentMemory, ParamIdentifier.DAIMode, newRawValue);

      SetMyEnabledState();

      this.CalculateAndSetPerformanceString(e.NewPosition);
    }

    private void UpdateDynamicAdvantageEnabled(int position)
    {
      var adjDynamicAdvantage = this.ParentMemory.Adjustments["DynamicAdvantage"] as HIAAdjustmentBase;
      if (adjDynamicAdvantage != null)
      {
        //ensure dynamic profile is enabled only for the modes that support it.
        switch (position)
        {
          case 0: // SuperOff
          case 1: // On
          case 2: // Mild Steering
            //Dynamic Advantage is disabled
            adjDynamicAdvantage.SetEnabledInternal(false);
            break;
          default:
            adjDynamicAdvantage.SetEnabledInternal(true);
            break;
        }
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      //no dependents.
    }

    /// <summary>
    /// 
    /// </summary>
    protected void CalculateAndSetPerformanceString(int position)
    {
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
      UpdateDynamicAdvantageEnabled(Position);
    }

    /// <summary>
    /// Allows the HIADirectAudioInputAdvanced of this adjustment to be recalculated
    /// based on the enability of other adjustments and the instrument configuration.
    /// </summary>
    public void RecalculatePosition()
    {
      // Rewrites DAIMode from the unchanged position, so a change in DynamicAdvantage reaches the
      // raw value.
      this.ChangeThingsThatAffectMyself(
        new AdjustmentPositionChangeAttemptedEventArgs(this.Position, this.Position, this.Position));
    }

    #endregion

    ///////////////////
    ////  Privates  ///
    ///////////////////
    #region Privates

    private Taper m_localTaper = new Taper(new double[] { 0, 1, 2, 3, 4, 5, 6 });

    #endregion
  }
}
