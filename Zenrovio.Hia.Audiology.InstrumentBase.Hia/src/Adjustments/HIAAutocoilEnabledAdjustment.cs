using System.Globalization;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware.Data;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
  /// <summary>
  /// Disable and enable the Autocoil
  /// </summary>
  public class HIAAutocoilEnabledAdjustment : HIAMemoryAdjustmentBase
  {
    //////////////////////////////////////////////////////////////////////////
    ////  Constructors, Destructors, Initialization, Cloning and Startup  ////
    //////////////////////////////////////////////////////////////////////////
    #region Constructors, Destructors, Initialization, Cloning and Startup

    /// <summary>
    /// 
    /// </summary>
    public HIAAutocoilEnabledAdjustment()
    {
      // Autocoil on/off adjustment for one memory. It refuses to turn on in memory index 0, and it
      // refuses to turn on while another memory already holds the global AutoTelecoilActiveMemory
      // slot.
      m_name = "AutocoilEnabled";
      m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.TeleCoilEnabled);
      m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.TeleCoilEnabled);
    }
    #endregion
    ///////////////////////////////////////
    ////  Properties, Indexers, Events  ///
    ///////////////////////////////////////
    #region Properties, Indexers, Events

    /// <summary>
    /// 
    /// </summary>
    public override AdjustmentType AdjustmentType
    {
      get { return AdjustmentType.Discrete; }
    }
    #endregion
    ////////////////////////
    ////  Public Methods  //
    ////////////////////////
    #region Public Methods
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
      // The taper is looked up by this adjustment's own name, so the lookup must define an
      // "AutocoilEnabled" entry.
      m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="trusted"></param>
    protected override void OnSyncPositionWithParameters(bool trusted)
    {
      CalculateAndSetPerformanceString(m_position);

      // A trusted sync only refreshes the text. An untrusted one also pushes the current state to
      // the dependent adjustments and rewrites the telecoil parameters, because the values read
      // back may differ from what the UI last wrote.
      if (!trusted)
      {
        // tell everybody who want it that we just changed.
        ChangeThingsThatAffectOtherAdjustments(
          new AdjustmentPositionChangeAttemptedEventArgs(m_position, m_position, m_position));

        // the hia instrument layer is missing a couple named parameters in this memory
        CommonAdjustmentFunctions.SetTelecoilParametersForMemory(this.ParentMemory as HIAMemory);
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      ChangeThingsThatAffectMyself(e);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      // ChangeThingsThatAffectMyself can reset e.NewPosition to e.OldPosition before it throws. It
      // therefore has to run before m_position is copied and before other adjustments are
      // notified.
      ChangeThingsThatAffectMyself(e);
      // set m_position to new value - the value could have been changed in ChangeThingsThatAffectMyself
      m_position = e.NewPosition;
      ChangeThingsThatAffectOtherAdjustments(e);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      var hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
      MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
      if (e.NewPosition == (int)OnOff.On)
      {
        // Check that this memory is not 4am - return old position and throw exception
        int currentparentmemoryIndex = ParentMemory.MemoryIndex;
        // Memory index 0 can never take Autocoil. The position is reverted on e first, so a caller
        // that catches the exception still sees the old value.
        if (currentparentmemoryIndex == 0)
        {
          e.NewPosition = e.OldPosition;
          throw new AudiologyException("Cannot enable Autocoil for the first memory.");
        }

        // If the value of AutoTelecoilActiveMemory is not equal to the current user memory index, then it is already
        // on and we can't turn it on again.
        double autocoilMemoryIndex = hiaInstrument.GetParamValue(MemoryTypeID.Global, ParamIdentifier.AutoTelecoilActiveMemory);
        // A global value of 0 means no memory holds Autocoil, since memory 0 can never hold it.
        // Any other value that is not this memory's index means the single slot is taken, so
        // enabling is refused.
        if (autocoilMemoryIndex != 0 && autocoilMemoryIndex != currentparentmemoryIndex)
        {
          e.NewPosition = e.OldPosition;
          throw new AudiologyException(string.Format(CultureInfo.InvariantCulture,
            "You cannot enable Autocoil for memory index {0} because memory index {1} currently has Autocoil enabled and there can only be one at a time.",
            currentparentmemoryIndex.ToString(CultureInfo.InvariantCulture),
            autocoilMemoryIndex.ToString("0", CultureInfo.InvariantCulture)));
        }

        //Turn On telecoil switch
        (this.ParentMemory as HIAMemory).TurnTelephoneSwitchParametersOnOrOff(true);
      }
      else
      {
        // On disable, the telephone switch stays on while ATR is still enabled. It is turned off
        // only when ATR is disabled or no ATREnabled adjustment exists.
        HIAATREnabledAdjustment adj = (HIAATREnabledAdjustment)ParentMemory.Adjustments["ATREnabled"];
        if (adj == null || adj.Position == (int)OnOff.Off)        
        { 
          // Turn Off telecoil switch
          (this.ParentMemory as HIAMemory).TurnTelephoneSwitchParametersOnOrOff(false);
        }
      }

      // the hia instrument layer is missing a couple named parameters in this memory
      CommonAdjustmentFunctions.SetTelecoilParametersForMemory(this.ParentMemory as HIAMemory);

      (this.ParentMemory as HIAMemory).TurnTelephoneBeepToneParametersOnOrOff(e.NewPosition == 1);

      //Enable the EnableMT Adjustment only while Autocoil is On.
      HIAAdjustmentBase adjMT = ParentMemory.Adjustments["EnableMT"] as HIAAdjustmentBase;
      if (adjMT != null)
      {
        // EnableMT can be used only while Autocoil is on. Turning Autocoil off also resets
        // EnableMT to 0 without writing its parameters.
        adjMT.SetEnabledInternal(e.NewPosition == (int)OnOff.On);
        // Turn off EnableMT when Autocoil is off.
        if (e.NewPosition == 0)
        {
          adjMT.SetPositionInternallyWithoutParameterChanges(0);
        }
      }

      CalculateAndSetPerformanceString(e.NewPosition);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      // Dependents are driven by the combined state. Autocoil, Telecoil or a non-acoustic stream
      // environment each counts as telecoil-like.
      bool isTelecoilOrAutocoilEnabled = e.NewPosition == (int)OnOff.On;

      // if this is being called before TelecoilEnabledAdjustment gets set up, then just use the Autocoil for now
      IAdjustment adjTelecoil = this.ParentMemory.Adjustments["TelecoilEnabled"];
      if (adjTelecoil != null)
      {
        isTelecoilOrAutocoilEnabled = isTelecoilOrAutocoilEnabled ||
          ((IPositionAdjustment)adjTelecoil).Position == (int)OnOff.On;
      }

      isTelecoilOrAutocoilEnabled |=
        this.ParentMemory.TargetMemoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();

      CommonAdjustmentFunctions.SetDependentAdjustmentsForAutocoilTelecoil(ParentMemory, isTelecoilOrAutocoilEnabled);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="position"></param>
    private void CalculateAndSetPerformanceString(int position)
    {
      // The performance strings are built once, on first use, and cached. The position must index
      // inside that list.
      if (m_performanceListFilled == false)
      {
        m_performanceStringList = ((HIAInstrument)m_parentInstrument).
          TaperLookup.FillPerformanceStringList(Name, Taper);

        m_performanceListFilled = true;
      }
      SetPerformanceString(m_performanceStringList[position]);
    }
    #endregion
    #region Private Methods
    #endregion
    ///////////////////
    ////  Privates  ///
    ///////////////////
    #region Privates


    #endregion
  }//end class HIAAutocoilEnabledAdjustment
}
