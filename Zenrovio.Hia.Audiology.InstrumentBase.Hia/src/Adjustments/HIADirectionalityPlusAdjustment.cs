using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering;
using InspireStringEnums;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
  /// <summary>
  /// Used to represent the various 'Recommended Starting Directionality' options. Updated per Inspire ID 50714: DirectionalityMode revisions (6909)
  /// </summary>
  public class HIADirectionalityPlusAdjustment : HIAMemoryAdjustmentBase, ISetEnablePropertyExternally
  {
    //////////////////////////////////////////////////////////////////////////
    ////  Constructors, Destructors, Initialization, Cloning and Startup  ////
    //////////////////////////////////////////////////////////////////////////
    #region Constructors, Destructors, Initialization, Cloning and Startup

    /// <summary>
    /// 
    /// </summary>
    public HIADirectionalityPlusAdjustment()
    {
      // Off/Auto mode for implicit directionality. Only Off is allowed, and the adjustment is
      // disabled, while the Directionality adjustment is in a fixed mode.
      m_name = "DirectionalityPlus";
      m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.MemoryOptimalDirectionality);
      m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.Directionality);
      m_undoTextType = UndoTextType.Feature;
    }
    #endregion

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    protected virtual ParamIdentifier ParamID()
    {
      // Subclasses override this to drive a different firmware parameter with the same logic.
      return ParamIdentifier.ImplicitDirectionalPlus;
    }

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
      m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(this.Name);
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
      ChangeThingsThatAffectMyself(e);
      ChangeThingsThatAffectOtherAdjustments();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="trusted"></param>
    protected override void OnSyncPositionWithParameters(bool trusted)
    {
      //Misc. Initializations
      double newValue = 0;
      double currentRawParameterValue = ((HIAInstrument)this.m_parentInstrument).GetParamValue(
        CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex), this.ParamID(), 0);
      int newPosition = 0;
      int currentPosition = this.Position;
      HIAInstrument hiaInstrument = (HIAInstrument)this.m_parentInstrument;

      //Check if previous position was a fixed-type
      IAdjustment dirAdj = this.ParentMemory.Adjustments["Directionality"];
      // This assumes a "Directionality" adjustment exists. Unlike ChangeThingsThatAffectMyself,
      // there is no null check here.
      if (!((DirectionalityMode)((IPositionAdjustment)dirAdj).Position).IsFixed())
      {
        MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);

        //Non-firmware-memory dependent params.
        double dbValue = hiaInstrument.GetParamValue(eCurrentMemory, this.ParamID(), 0);
        // Only a stored value of exactly 1 reads as Auto. Any other value reads as Off.
        newPosition = dbValue == 1 ? 1 : 0;  //Auto or Off

        //Enable this adjustment. If it is not possible the ChangeThingsTatAffectMe() will
        //take care of it.
        Enable(true);
      }
      else
      {
        newPosition = 0;

        //Disable this adjustment.
        Enable(false);
      }

      // The expected raw value for the chosen position is compared with the value read from firmware. A
      // mismatch forces a rewrite even when the position is unchanged.
      newValue = Taper[newPosition];

      //Compare to see if there is a change
      if (currentPosition == newPosition)
      {
        if (trusted == false && currentRawParameterValue != newValue)
        {
          OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs
            (currentPosition, newPosition, newPosition));
        }
      }
      else
      {
        if (trusted == true)
        {
          this.SetPositionInternallyWithoutParameterChanges(newPosition);
          CalculateAndSetPerformanceString(newPosition);
        }
        else
        {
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
    /// <param name="e"></param>
    private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      var hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
      MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
      double rawValue = Taper[e.NewPosition];
      if (e.NewPosition == (int)HIADirectionalityPlus.Value.Off)
      {
        hiaInstrument.SetParamValue(eCurrentMemory,ParamID(), rawValue);
      }
      else
      {
        //Auto or Dynamic.

        //Based on an existing adjustment, we may revert to the previous position.
        IAdjustment dirAdj = this.m_parentMemory.Adjustments["Directionality"];
        // Auto cannot be selected under a fixed directionality mode. The position reverts to the
        // old value and nothing is written.
        if (dirAdj != null && ((DirectionalityMode)((IPositionAdjustment)dirAdj).Position).IsFixed())
        {
          e.NewPosition = e.OldPosition;
        }
        else
        {
          hiaInstrument.SetParamValue(eCurrentMemory,ParamID(),rawValue);
        }
      }
      CalculateAndSetPerformanceString(e.NewPosition);
    }


    /// <summary>
    /// 
    /// </summary>
    private static void ChangeThingsThatAffectOtherAdjustments()
    {
      //Nothing to do.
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

    #region ISetEnablePropertyExternally Members

    /// <summary>
    /// Allows this.SetEnabled() to be called from outside the class.
    /// </summary>
    /// <param name="enable"></param>
    public void SetEnabledToCallInternalMethod(bool enable)
    {
      this.SetEnabled(enable);
    }

    /// <summary>
    /// Allows this.SetEnabled() to be called from outside the class.
    /// </summary>
    /// <param name="enable">True to enable, false to disable</param>
    public void Enable(bool enable)
    {
      this.SetEnabled(enable);
    }
    #endregion
  }
}
