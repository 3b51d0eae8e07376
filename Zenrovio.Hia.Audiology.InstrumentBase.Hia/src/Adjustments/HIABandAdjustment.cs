using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
  /// <summary>
  /// Used to represent the GUI bands.
  /// V7:This is called by the Data Writer when copying a Band to a band, e.g. ToBand.SyncFromFrom(fromBand)
  /// In V7, it is not used for Band adjustments.
  /// V8: For firmware bands, see firmwareBand adjustment 
  /// </summary>
  public class HIABandAdjustment : HIAMemoryAdjustmentBase
  {
    //////////////////////////////////////////////////////////////////////////
    ////  Constructors, Destructors, Initialization, Cloning and Startup  ////
    //////////////////////////////////////////////////////////////////////////
    #region Constructors, Destructors, Initialization, Cloning and Startup

    /// <summary>
    /// Constructor for a band.
    /// </summary>
    /// <param name="bandIndex"></param>
    public HIABandAdjustment(int bandIndex)
      : base()
    {
      // band name should be in the format: "Band0", "Band1", etc.
      m_name = "Band" + bandIndex.ToString(CultureInfo.CurrentCulture);
      // Each instance is one GUI band. The index fixes both the name "Band<n>" and which firmware
      // bands map to it.
      m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.Gain);
      m_bandIndex = bandIndex;

      m_validForOneWayMemoryLinking = true;
    }
    #endregion
    ///////////////////////////////////////
    ////  Properties, Indexers, Events  ///
    ///////////////////////////////////////
    #region Properties, Indexers, Events

    /// <summary>
    /// 
    /// </summary>
    public int Frequency
    {
      get { return m_frequency; }
    }

    /// <summary>
    /// The index of the band.
    /// </summary>
    public int BandIndex
    {
      get { return m_bandIndex; }
    }

    /// <summary>
    /// Returns the id(s) /bandIndex(es) of the instrument bands that aggregate to the represented GUI Band.
    /// </summary>
    public List<int> FirmwareBands
    {
      // Returns every firmware band index whose mapping entry equals this GUI band. For BandCount
      // 8 and GUI band 6 the result is 8, 9, 10, 11.
      get
      {
        int[] arrayToGuiBandMapping = HIABandAdjustment.GetBandToGuiBandMappingArray(this.ParentMemory.ParentInstrument.Definition.BandCount);
        List<int> bandsReturned = new List<int>();
        for (int x = 0; x < arrayToGuiBandMapping.Length; x++)
        {
          if (arrayToGuiBandMapping[x] == this.BandIndex)
          {
            bandsReturned.Add(x);
          }
        }
        return bandsReturned;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="frequency"></param>
    internal void SetFrequency(int frequency)
    {
      m_frequency = frequency;
    }

    /// <summary>
    /// 
    /// </summary>
    internal void SyncGSoftAndGLoudAfterCrossOverChange()
    {
      // Re-runs the GSoft/GLoud tracking with an unchanged position, so the channel sliders follow
      // new crossover limits.
      this.ChangeThingsThatAffectOtherAdjustments(
        new AdjustmentPositionChangeAttemptedEventArgs(m_position, m_position, m_position));
    }

    /// <summary>
    /// 
    /// </summary>
    public override AdjustmentType AdjustmentType
    {
      get { return AdjustmentType.Continuous; }
    }

    /// <summary>
    /// The acoustic gain at the frequency of this band.
    /// </summary>
    public double PerformanceValue
    {
      // The getter recomputes the value from the model every time. The stored field is written by
      // the setter and never read here.
      get { return GetPerformanceValue(); }
      protected set
      {
        if (performanceValue != value)
        {
          performanceValue = value;
        }
      }
    }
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
    protected override void OnSyncPositionWithParameters(bool trusted)
    {
      //Misc. Initialization
      int currentPosition = this.Position;
      // The GUI value is firmware band gain plus the containing channel's GSoft. Firmware stores
      // only the part above GSoft, so GSoft is added back before finding the nearest taper
      // position.
      double oldValue = Value;
      MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
      HIAInstrument hiaInstrument = (HIAInstrument)(this.ParentMemory.ParentInstrument);

      // Code inspection indicates this will never return null
      double containingChannelsGSoftzValue = ((IAdjustment)this.GetChannelWhichContainsMe().Adjustments["GSoft"]).Value;
      // The idea here is to ignore the "GSoft" part and synch the "Gloud" based on the received parameters
      double newValue = GetBandFirmwareValue(eCurrentMemory, hiaInstrument) + containingChannelsGSoftzValue;
      int newPosition = m_taper.FindNearestPositionForValue(newValue);

      //Compare to see if there is a change
      if (currentPosition == newPosition)
      {
        // The position may be unchanged while the underlying value moved. On an untrusted sync the
        // firmware parameters are still rewritten, so they match the snapped position.
        if (trusted == false && oldValue != newValue)
        {
          // HIABand DB parameters are being, refresh UI and SetGSoftValue
          this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs
            (currentPosition, newPosition, newPosition));
        }
      }
      else
      {
        if (trusted == true)
        {
          SetPositionInternallyWithoutParameterChanges(newPosition);
        }
        else
        {
          //SetPosition will refresh UI and call OnSetPositionInternally:
          //sets internal and firmware DB parameters and SetGSoftValue
          SetPositionInternally(newPosition);
        }
      }
    }

    /// <summary>
    /// 
    /// </summary>
    protected override void OnParentSet()
    {
      this.InitializeTaper();
      this.m_ToolTipTextBase = this.BuildToolTipBase();
    }

    /// <summary>
    /// 
    /// </summary>
    private void InitializeTaper()
    {
      HIAInstrument hiaInstrument = (HIAInstrument)m_parentInstrument;

      // We need to build the name to search the taper lookup based on the GainSlider defined in the way the definition files define it. This means that band names
      // must be defined EXACTLY the same as this with uppercase and lowercase letters
      string guiBandIndexAsStringLikeNaiceToSee = hiaInstrument.GainSliderRange;
      string retrieveTaperString = "Band" + guiBandIndexAsStringLikeNaiceToSee;
      // The taper key is "Band" followed by the instrument's GainSliderRange string. The
      // definition files must use exactly that spelling and letter case.
      m_taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(retrieveTaperString);
    }

    /// <summary>
    /// 
    /// </summary>
    public override void MatrixChangeRefresh()
    {
      base.MatrixChangeRefresh();
      // After a matrix change the new taper can be shorter than the old one, so the position is
      // clamped to the last valid index.
      InitializeTaper();

      //Some bug with Doppler channels - need to ensure this band's position is not out of range.
      if (m_position >= m_taper.Count)
        m_position = m_taper.Count - 1;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    internal string BuildToolTipBase()
    {
      string suffix;
      string toolTip = string.Empty;
      string bandName = string.Empty;
      // Below 1000 Hz the label shows whole hertz. From 1000 up it shows kHz, with no decimals
      // when the value is exact and one decimal otherwise. For example, 2000 gives "2" and 1500
      // gives "1.5".
      if (m_frequency < 1000)
      {
        suffix = m_frequency.ToString(CultureInfo.CurrentCulture);
        bandName = AudiologyTranslator.GetString(AudiologyStringKeys.HzGain);
      }
      else
      {
        suffix = ((decimal.Remainder(m_frequency, 1000) == 0) ?
          string.Format(CultureInfo.CurrentCulture, "{0}", m_frequency / 1000) :
          string.Format(CultureInfo.CurrentCulture, "{0:N1}", (decimal)m_frequency / 1000));

        bandName = AudiologyTranslator.GetString(AudiologyStringKeys.KHzGain).Trim();
      }

      toolTip = suffix + " " + bandName;

      return toolTip;
    }

    /// <summary>
    /// Called by OnSetPositionInternally
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      // this is an internal call to SetGLoudPositionByGUIBandIndex which gets called a lot
      this.ChangeThingsThatAffectMyself(e, true);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      // sets internal and firmware DB parameters and SetGSoftValue
      // needed for our GUI
      this.ChangeThingsThatAffectMyself(e, false);

      // remove the other band if necessary and such
      this.ChangeThingsThatAffectOtherAdjustments(e);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="memoryIndexAffected"></param>
    protected override void OnModelChanged(int memoryIndexAffected)
    {

      if (memoryIndexAffected == m_parentMemory.MemoryIndex)
      {
        this.SetPerformanceString(string.Format(CultureInfo.CurrentCulture,
          AudiologyTranslator.GetString(AudiologyStringKeys.KBandPerformanceString),
          this.PerformanceValue));
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    protected virtual double GetPerformanceValue()
    {
      if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AidedOutputScreenStaticLevels))
      {
        double returnValue = this.m_parentMemory.ParentInstrument.Model.GetAcousticGain(this.m_parentMemory.MemoryIndex,
            ModelConsumerType.GeneratedTargets, InputLevel.I65, this.m_frequency);
        // The gain is rounded to a whole number. Convert.ToInt64 uses banker's rounding, so 2.5
        // becomes 2.
        return Convert.ToInt64(returnValue);
      }
      else
        return 0;
    }

    /// <summary>
    /// 
    /// </summary>
    protected override void OnInputLevelsChanged()
    {
    }

    /// <summary>
    /// By indexes
    /// </summary>
    /// <param name="band"></param>
    /// <param name="newFirmwareValue"></param>
    protected virtual void SetAllFirmwareParametersPerGUIBand(HIABandAdjustment band, double newFirmwareValue)
    {
      // if the newFirmwareValue value is set to exactly 0, this causes a calculation error that leads to inaudibility
      // so we should really set very quiet sounds to inaudibility instead.
      if (newFirmwareValue == 0.0)
      {
        // An exact 0 is replaced by a tiny negative value so the firmware never receives exactly
        // zero.
        newFirmwareValue = -0.00026500000967644155;
      }
      MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(band.ParentMemory.MemoryIndex);
      HIAInstrument hiaInstrument = (HIAInstrument)(this.ParentMemory.ParentInstrument);
      int guiBandIndex = band.BandIndex;
      // Get a map of firmware band indexes to board band indexes and put it in an array, for example:
      // BandCount == Four:  allfirmwareToGUI bandMappings  0,0,1,1,2,2,2,2,3,3,3,3,3,3,3,3
      // BandCount == Eight: allfirmwareToGUI bandMappings  0,1,2,3,4,4,5,5,6,6,6,6,7,7,7,7 
      // We can then use the arrayIndex of this map to set the appropriate firmware parameters (e.g. arrayIndex == FirmwareBandIndex)
      int[] allFirmwareBandsAsAMappedArray = GetBandToGuiBandMappingArray(hiaInstrument.Definition.BandCount);
      // Writes the same gain to every firmware band mapped to this GUI band. For BandCount 4 and
      // GUI band 2, that is firmware bands 4 to 7.
      for (int indexFirmwareBand = 0; indexFirmwareBand < allFirmwareBandsAsAMappedArray.Length; indexFirmwareBand++)
      {
        // the value:indexFirmwareBand will equal guiBandIndex for those instrument bands that opitomize to the associated GUI band
        if (allFirmwareBandsAsAMappedArray[indexFirmwareBand] == guiBandIndex)
        {
          hiaInstrument.SetParamValue(eCurrentMemory, ParamIdentifier.MemoryBandGain, indexFirmwareBand, newFirmwareValue, false);
        }
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="eCurrentMemory"></param>
    /// <param name="hiaInstrument"></param>
    /// <returns></returns>
    protected virtual double GetBandFirmwareValue(MemoryTypeID eCurrentMemory, HIAInstrument hiaInstrument)
    {

      double newFirmwareValue = 0;
      int guiBandIndex = this.BandIndex;
      // Get a map of firmware band indexes to board band indexes and put it in an array, for example:
      // BandCount == Four:  allfirmwareToGUI bandMappings  0,0,1,1,2,2,2,2,3,3,3,3,3,3,3,3
      // BandCount == Eight: allfirmwareToGUI bandMappings  0,1,2,3,4,4,5,5,6,6,6,6,7,7,7,7 
      // In both examples above, there may be more than one firmware mapping for each GUI band index (So, in the BandCount == Eight example
      // Gui band 4 is mapped to the firmware band 4, and band 5 combined
      int[] allFirmwareBandsAsAMappedArray = GetBandToGuiBandMappingArray(hiaInstrument.Definition.BandCount);
      // When several firmware bands map to one GUI band, the loop keeps overwriting, so the
      // highest-indexed firmware band's gain is the one returned.
      for (int indexFirmwareBand = 0; indexFirmwareBand < allFirmwareBandsAsAMappedArray.Length; indexFirmwareBand++)
      {
        // Take the value of the firmware band mapped to this GUI band
        if (allFirmwareBandsAsAMappedArray[indexFirmwareBand] == guiBandIndex)
        {
          newFirmwareValue = hiaInstrument.GetParamValue(eCurrentMemory, ParamIdentifier.MemoryBandGain, indexFirmwareBand);
        }
      }

      return newFirmwareValue;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="containingChannelsGSoftValue"></param>
    internal void RefreshFirmwareParamters(double containingChannelsGSoftValue)
    {
      // Now when we add the GLoud, our instrument layer calculation for ProgramGainString will be correct. 
      double newGUIGainValue = this.Value - containingChannelsGSoftValue;
      // Firmware band gain is stored relative to GSoft. For example, a GUI value of 20 with GSoft
      // 5 writes 15.
      this.SetAllFirmwareParametersPerGUIBand(this, newGUIGainValue);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    /// <param name="thisIsAnInternalChange">Boolean parameter included to allow for future refactoring.</param>
    protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e,
        bool thisIsAnInternalChange)
    {
      // sets internal and firmware DB parameters and SetGSoftValue
      // needed for our GUI
      if (thisIsAnInternalChange)
      {
        HIAChannel channel = this.GetChannelWhichContainsMe();

        // Code inspection indicates this will never return null.
        double containingChannelsGSoftValue = ((IAdjustment)channel.Adjustments["GSoft"]).Value;
        this.RefreshFirmwareParamters(containingChannelsGSoftValue);
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="e"></param>
    protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
    {
      HIAChannel channel = this.GetChannelWhichContainsMe();
      HIABandAdjustment[] containedBands = channel.GetContainedBands();

      //for tracking adjacent adjustments (GLoud/gSoft)
      int minBandPosition = Int32.MaxValue;

      //After setting a Band adjustment, we need to adjust the gSoud and GLoud of the affected channels.
      foreach (HIABandAdjustment Band in containedBands)
      {
        // GSoft tracks the lowest band position in the channel, and GLoud moves by the same delta.
        // For example, with band minimum 3, GSoft 5 and GLoud 10, the delta is -2, so GLoud
        // becomes 8, clamped to the taper range.
        if (Band.Position < minBandPosition)
          minBandPosition = Band.Position;
      }
      // Code inspection indicates these will never be null.
      HIAGLoudAdjustment adjGLoud = channel.Adjustments["GLoud"] as HIAGLoudAdjustment;
      HIAGSoftAdjustment adjGSoft = channel.Adjustments["GSoft"] as HIAGSoftAdjustment;

      if (minBandPosition != adjGSoft.Position)
      {
        int delta = minBandPosition - adjGSoft.Position;
        int newLoudValue = adjGLoud.Position + delta;
        if (newLoudValue > m_taper.Count - 1)
          newLoudValue = m_taper.Count - 1;
        if (newLoudValue < 0)
          newLoudValue = 0;
        // When lowering, GSoft is set before GLoud; when raising, GLoud is set first. GSoft and
        // GLoud constrain each other, so each loop re-applies both until the moving one reaches
        // its target.
        if (delta < 0)
        {
          int gSoftStart = adjGSoft.Position;
          // Set GSoft first then set GLoud.
          adjGSoft.SetPositionInternally(minBandPosition);
          adjGLoud.SetPositionInternally(newLoudValue);
          //gSoft position could have been altered due to interaction with gLoud
          while (gSoftStart > minBandPosition)
          {
            adjGSoft.SetPositionInternally(minBandPosition);
            adjGLoud.SetPositionInternally(newLoudValue);
            gSoftStart = adjGSoft.Position;
            //The position already equals us.
            if (adjGSoft.Position == minBandPosition)
              break;
          }
        }
        else
        {
          // Set GLoud first then set GSoft.
          adjGLoud.SetPositionInternally(newLoudValue);
          adjGSoft.SetPositionInternally(minBandPosition);
          while (adjGLoud.Position < newLoudValue)
          {
            adjGLoud.SetPositionInternally(newLoudValue);
            adjGSoft.SetPositionInternally(minBandPosition);
            //The position already equals us.
            if (adjGLoud.Position == newLoudValue)
              break;
          }
        }
      }

      //Set the bands
      foreach (HIABandAdjustment Band in containedBands)
      {
        // GSoft may have just changed, so every band in the channel is rewritten relative to the
        // new GSoft, not only this one.
        this.SetAllFirmwareParametersPerGUIBand(Band, Band.Value - (double)((IAdjustment)channel.Adjustments["GSoft"]).Value);
      }
    }


    /// <summary>
    ///   A band exists between 2 channels. This methods returns the left channel starting at the crossover.
    /// </summary>
    /// <returns></returns>
    protected HIAChannel GetChannelWhichContainsMe()
    {
      // The first channel whose range includes this band's frequency wins, with both ends
      // inclusive. At a crossover that is the lower (left) channel. It throws if no channel
      // matches.
      foreach (HIAChannel channel in ParentMemory.Channels)
      {
        if (channel.LowFrequency <= m_frequency && channel.HighFrequency >= m_frequency)
          return channel;
      }
      throw new AudiologyException("Cannot find Channel which contains this Band.");
    }


    /// <summary>
    /// Returns a map of firmware band indexes to board band indexes
    /// </summary>
    /// <param name="bandCount"></param>
    /// <returns></returns>
    public static int[] GetBandToGuiBandMappingArray(int bandCount)
    {
      // Always returns 16 firmware bands mapped to GUI indexes. Lower GUI bands map one to one,
      // and higher ones group several firmware bands. A band count not listed throws.
      switch (bandCount)
      {
        case 4:
          return new int[16] { 0, 0, 1, 1,
                 2, 2, 2, 2,
                 3, 3, 3, 3,
                 3, 3, 3, 3 };
        case 6:
          return new int[16] { 0, 1, 2, 2,
                 3, 3, 4, 4,
                 4, 4, 5, 5,
                 5, 5, 5, 5 };
        case 8:
          return new int[16] { 0, 1, 2, 3,
                 4, 4, 5, 5,
                 6, 6, 6, 6,
                 7, 7, 7, 7 };
        case 10:
          return new int[16] { 0, 1, 2, 3,
                 4, 5, 6, 6,
                 7, 7, 8, 8,
                 9, 9, 9, 9 };
        case 12:
          return new int[16] { 0, 1, 2, 3,
                 4, 5, 6, 7,
                 8, 9, 10, 10,
                 11, 11, 11, 11 };

        case 16:
          return new int[16] { 0, 1, 2, 3,
                 4, 5, 6, 7,
                 8, 9, 10, 11,
                 12, 13, 14, 15};
        default:
          throw new AudiologyException("Unknown band count when getting band mapping.");
      }
    }
    #endregion

    ///////////////////
    ////  Privates  ///
    ///////////////////
    #region Privates

    private readonly int m_bandIndex;

    /// <summary>
    /// This is not to be used to calc the PerformanceValue since it is based on the Normal state
    /// and probabally should be hard coded
    /// </summary>
    private int m_frequency;

    /// <summary>
    /// 
    /// </summary>
    private double performanceValue = double.NaN;
    #endregion
  }
}
