/*
 * Holds the left and right hearing aid product selections and keeps them in step with a
 * ProductSelectionManager. When a selection is loaded, its stored state is deserialized into the
 * manager; on synchronization, the manager's state is serialized back onto each hearing aid. Each
 * side is a SelectionModelSide built over the manager's side, and it creates hearing aids on
 * demand, linking them to each other as siblings. CrosTransmitterSide sets each side's CROS,
 * BiCROS or hearing-aid-only role. That role feeds both synchronization and
 * CreateFittingCondition, which combines the two sides' fitting conditions and, for a new
 * simulation, picks acoustic plumbing and vent options before pairing the instruments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.MVC
{
  public sealed class SelectionModel :
    SelectionModelBase<ProductSelectionManager, SelectionModelSide, IOfficeSystemHearingAid>
  {
    /// <summary>
    /// C# runs field initializers before the base constructor, so this provider already exists when
    /// the base constructor calls CreateSelectionManager. Dispose releases it.
    /// </summary>
    private readonly SelectionTargetProvider _SelectionTargetProvider = new SelectionTargetProvider();
    /// <summary>
    /// Undefined matches neither side, so GetCrosBiCrosDeviceTypeForSide returns HearingAidOnly for
    /// both sides until a transmitter side is set.
    /// </summary>
    private Side _crosTransmitterSide = Side.Undefined;

    /// <summary>
    /// The base constructor has already created both sides, so GetSide returns them here. Dispose
    /// removes these handlers in the same order.
    /// </summary>
    private SelectionModel()
    {
      GetSide(Side.Left).RicAPMatrixChanged += SelectionModel_RicAPMatrixChanged;
      GetSide(Side.Right).RicAPMatrixChanged += SelectionModel_RicAPMatrixChanged;
    }

    /// <summary>
    /// Unsubscribes from the sides and disposes the manager before base.Dispose, because the base
    /// disposes the sides and then clears them. After base.Dispose, GetSide would return null.
    /// </summary>
    public override void Dispose()
    {
      _SelectionTargetProvider.Dispose();
      GetSide(Side.Left).RicAPMatrixChanged -= SelectionModel_RicAPMatrixChanged;
      GetSide(Side.Right).RicAPMatrixChanged -= SelectionModel_RicAPMatrixChanged;
      SelectionManager.Dispose();

      base.Dispose();
    }

    /// <summary>
    /// True when either side has a hearing aid whose Fitting is set. Each hearing aid is cast to
    /// IOfficeSystemSelectionWithFitting to read that Fitting.
    /// </summary>
    public bool EitherSideIsInFitting
    {
      get
      {
        return (((GetSide(Side.Left) != null) && (GetSide(Side.Left).HearingAid != null)) &&
                (((IOfficeSystemSelectionWithFitting)GetSide(Side.Left).HearingAid).Fitting != null)) ||
               ((((GetSide(Side.Right) != null) && (GetSide(Side.Right).HearingAid != null)) &&
                 (((IOfficeSystemSelectionWithFitting)GetSide(Side.Right).HearingAid).Fitting != null)));
      }
    }

    public Side CrosTransmitterSide
    {
      get { return _crosTransmitterSide; }
      // Unlike CurrentSide, this raises PropertyChanged even when the value does not change.
      set
      {
        _crosTransmitterSide = value;
        NotifyPropertyChanged("CrosTransmitterSide");
      }
    }

    protected override ProductSelectionManager CreateSelectionManager()
    {
      return ProductSelectionManagerFactory.CreateProductSelectionManager(_SelectionTargetProvider);
    }

    public override ISelectionSide GetSelectionManagerSide(Side side)
    {
      return SelectionManager.GetSide(side);
    }

    protected override SelectionModelSide CreateSelectionModelSide(Side side)
    {
      // CreateHearingAid is handed to the side as a factory, so each side can create its
      // office-system hearing aid when it needs one.
      return new SelectionModelSide(side, SelectionManager.GetSide(side),
                                           CreateHearingAid);
    }

    /// <summary>
    /// Builds a one-unit hearing aid for the given side with the default warranty. If the opposite
    /// side already has a hearing aid, the two are linked to each other in both directions.
    /// </summary>
    private IOfficeSystemHearingAid CreateHearingAid(Side side)
    {
      IOfficeSystemHearingAid hearingAid = OfficeSystemRoot.Instance.CreateHearingAid();
      hearingAid.Side = SideUtil.GetOfficeSystemSide(side);
      hearingAid.Quantity = 1;
      hearingAid.Warranty = WarrantyUtil.GetDefaultWarranty();
      SelectionModelSide oppositeSide = GetSide(SideUtil.GetOppositeSide(side));
      if (oppositeSide.HearingAid != null)
      {
        hearingAid.Sibling = oppositeSide.HearingAid;
        oppositeSide.HearingAid.Sibling = hearingAid;
      }

      return hearingAid;
    }

    protected override void PopulateSelectionManager(IOfficeSystemHearingAid aid)
    {
      // Only a ProductSelectionManagerState is loaded; any other Selection, or null, leaves the
      // manager untouched.
      ProductSelectionManagerState productSelectionManagerState = aid.Selection as ProductSelectionManagerState;

      if (productSelectionManagerState != null)
      {
        // The state is given this manager's catalog ID before it is deserialized into the manager.
        productSelectionManagerState.CatalogID = SelectionManager.CatalogID;
        SelectionManager.DeserializeInto((ProductSelectionManagerState)aid.Selection);
      }
    }

    public override void SetCurrentSelection(IOfficeSystemHearingAid aid, out bool leftValid, out bool rightValid)
    {
      base.SetCurrentSelection(aid, out leftValid, out rightValid);
      // The base has just assigned both sides, so the current side becomes whichever sides now
      // hold selections. This may raise SideChanged.
      CurrentSide = SupportedSide;
      var sibling = aid.Sibling;
    }

    /// <summary>
    /// Serializes each side that has a non-empty instrument config into one shared state instance
    /// and assigns that instance to the side's hearing aid Selection, so both serialized sides
    /// receive the same object.
    /// </summary>
    public override void SynchronizeWithSelectionManager()
    {
      var productSelectionManagerState = new ProductSelectionManagerState();
      foreach (var side in Zenrovio.Hia.Audiology.EnumExtensions.GetSingleSideIterator(Side.Both))
      {
        if (GetSide(side).AudiologyInstrumentConfig != AudiologyInstrumentConfig.Empty)
        {
          // A side acting as the CROS transmitter is skipped when its product family is 2.4 GHz
          // wireless, so its Selection keeps whatever it held before.
          if (GetCrosBiCrosDeviceTypeForSide(side) == CrosBiCrosDeviceType.Cros)
          {
            if (GetSide(side).AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
              continue;
          }

          SelectionManager.Serialize(side, productSelectionManagerState);
          GetSide(side).HearingAid.Selection = productSelectionManagerState;
        }
      }
    }

    public override void DisassociateFromSelectionManager()
    {
      base.DisassociateFromSelectionManager();
    }

    public override bool PromptToChangeSelectionRequired(Side side)
    {
      // Asks first whether any hearing aid on the given side(s) already has a Selection, and only
      // then applies the base rule about parented selections.
      return OptionsOrFittingsExist(side) || base.PromptToChangeSelectionRequired(side);
    }

    private bool OptionsOrFittingsExist(Side side)
    {
      foreach (Side sideToCheck in new SideHelper(side).SingleSideIterator)
      {
        IOfficeSystemHearingAid aid = GetSide(sideToCheck).HearingAid;
        if (aid != null && aid.Selection != null)
          return true;
      }
      return false;
    }

    internal IOfficeSystemFitting GetAssociatedFitting(Side side)
    {
      // Reading and writing the fitting only happen for sides that currently hold a selection.
      // Other sides give null or are ignored.
      if (new SideHelper(SupportedSide).IsSideIncluded(side))
      {
        return ((IOfficeSystemSelectionWithFitting)GetSide(side).HearingAid).Fitting;
      }
      return null;
    }

    internal void SetAssociatedFitting(Side side, IOfficeSystemFitting fitting)
    {
      if (new SideHelper(SupportedSide).IsSideIncluded(side))
      {
        ((IOfficeSystemSelectionWithFitting)GetSide(side).HearingAid).Fitting = fitting;
      }
    }

    /// <summary>
    /// Builds one fitting condition per side from a shared audiogram composer and each side's CROS
    /// role, then combines them into a binaural condition. If either side created a new simulation,
    /// each existing instrument gets its acoustic plumbing and vent options chosen from the
    /// pediatric group, style, receiver type and audiogram. The instruments are then paired, WiCROS
    /// is synchronized when it applies, and the start is recorded for benchmarking.
    /// </summary>
    internal BinauralFittingCondition CreateFittingCondition(bool forceCreateNewSimulation)
    {

      FittingAudiogramComposer audiogramComposer = new FittingAudiogramComposer();
      CrosBiCrosDeviceType rightCrosStatus = GetCrosBiCrosDeviceTypeForSide(Side.Right);
      CrosBiCrosDeviceType leftCrosStatus = GetCrosBiCrosDeviceTypeForSide(Side.Left);
      bool rightSimulationCreated, leftSimulationCreated;
      var rightMFC = GetSide(Side.Right).CreateFittingCondition(audiogramComposer, forceCreateNewSimulation,
                                                                SupportedSide, rightCrosStatus,
                                                                out rightSimulationCreated);
      var leftMFC = GetSide(Side.Left).CreateFittingCondition(audiogramComposer, forceCreateNewSimulation,
                                                              SupportedSide, leftCrosStatus,
                                                              out leftSimulationCreated);

      var newMFC = new BinauralFittingCondition(rightMFC, leftMFC);
      var rightInstrument = newMFC.GetAudiologyInstrument(Side.Right);
      var leftInstrument = newMFC.GetAudiologyInstrument(Side.Left);

      // A retrieved fitting keeps its stored acoustic settings. Only a newly created simulation on
      // either side gets the defaults chosen below.
      if (leftSimulationCreated || rightSimulationCreated)
      {
        BasicLogManager.GetLogger(GetType()).Info("Start New Fitting. Fitting Type: Simulation");

        foreach (IAudiologyInstrument ai in new[] { rightInstrument, leftInstrument })
        {
          if (ai != null)
          {
            IFittingMdaV1 formula = (IFittingMdaV1)ai.FittingMDA;
#pragma warning disable 0612
            PediatricGroup pediatricModal = formula.PediatricGroup;
#pragma warning restore 0612
            var prodDefinition = GetSide(ai.Side).AudiologyInstrumentConfig;

            // Plumbing is only reselected when the model already has a plumbing item, which
            // SynchronizeAcousticPlumbingItemWithRicReceiverType relies on.
            if (ai.Model.AcousticPlumbingItem != null)
            {
              // AP - Pediatric
              Dictionary<PediatricGroup, Predicate<AcousticPlumbingItem>> acousticPlumbingChooser =
                                                                            new Dictionary
                                                                              <PediatricGroup,
                                                                              Predicate<AcousticPlumbingItem>>()
                                                                            {
                                                                              {
                                                                                PediatricGroup.Group1,
                                                                                item =>
                                                                                item.IsPediatricFittingDefaultGroup1
                                                                                },
                                                                              {
                                                                                PediatricGroup.Group2,
                                                                                item =>
                                                                                item.IsPediatricFittingDefaultGroup2
                                                                                },
                                                                              {
                                                                                PediatricGroup.Group3,
                                                                                item =>
                                                                                item.IsPediatricFittingDefaultGroup3
                                                                                }
                                                                            };
              // For pediatric groups 1 to 3, the first available item flagged as that group's
              // default is chosen. List.Find yields null if none is flagged. Any other group falls
              // back to matching the RIC receiver type.
              if (acousticPlumbingChooser.ContainsKey(pediatricModal))
              {
                ai.Model.AcousticPlumbingItem = ((List<AcousticPlumbingItem>)ai.Model.AvailableAcousticPlumbingItems).Find(item =>
                                                                                             acousticPlumbingChooser[
                                                                                               pediatricModal].Invoke(
                                                                                                 item));
              }
              else
              {
                int styleID = prodDefinition.StyleID;
                // Only styles that IsRicStyle accepts have their plumbing matched to the
                // receiver's open or occluded type.
                if (IsRicStyle(styleID))
                  SynchronizeAcousticPlumbingItemWithRicReceiverType(ai);
              }
            }


            // assign vent model based on audiogram and receiver type
            var audiogram = audiogramComposer.MainAudiogram;

            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AcousticPlumbing_Modeling_Vent))
            {
                // we need to do this only when modeling vent exists

              var acousticOptions = ai.Model.AvailableAcousticOptionsWithVent;

              // A single available option is taken as is. Otherwise the audiogram picks a default
              // vent, and the matching option is chosen.
              if (acousticOptions.Count == 1)
              {
                ai.Model.AcousticOptionWithVent = acousticOptions.First();
              }
              else
              {
                var matrix = prodDefinition.Matrix;
                int styleID = prodDefinition.StyleID;
                RICReceiverTypeEnum ricReceiverType = prodDefinition.RICReceiverType;
                // An occluded receiver flagged as a custom heart rate receiver is matched against
                // CHRO options instead of Occluded.
                if ((prodDefinition.RICReceiverType == RICReceiverTypeEnum.Occluded) && prodDefinition.IsCustomHeartRateReceiver)
                {
                    ricReceiverType = RICReceiverTypeEnum.CHRO;
                }
                var productFamily = (ProductFamily)ai.Definition.AudiologyInstrumentConfig.ProductFamilyID;
                var vent = CommonFunctions.GetDefaultModelingVent(audiogram, matrix, styleID, ricReceiverType, ai.Side,
                                                                  SupportedSide, productFamily);
                // The current connector and tube size are kept, so only the receiver type and vent
                // change. With ModelingVent.None, any vent qualifies, and the first option
                // matching the other fields wins. If no option matches, First throws
                // InvalidOperationException.
                var previousConnector = ai.Model.AcousticOptionWithVent.ConnectorType;
                var previousTubeSize = ai.Model.AcousticOptionWithVent.TubeSizeString;
                var acousticOption = ai.Model.AvailableAcousticOptionsWithVent.First(item =>
                                                                                     item.RICReceiverTypeEnum ==
                                                                                     ricReceiverType
                                                                                     && ((item.Vent == vent) ||
                                                                                         (vent == ModelingVent.None))
                                                                                     &&
                                                                                     item.ConnectorType ==
                                                                                     previousConnector
                                                                                     &&
                                                                                     item.TubeSizeString == previousTubeSize);
                ai.Model.AcousticOptionWithVent = acousticOption;
              }

              // Only Tatra firmware formulas are marked as having had their vent set here.
              if (
                  ai.Definition.AudiologyInstrumentConfig.Firmware.Equals(Firmware.Tatra)
                 )
              {
                formula.VentSetByInspire = true;
              }
            }

            // adjust modeling vent if needed
            
            var otherSide = ai.Side == Side.Left ? Side.Right : Side.Left;
            // The ATL curve comes from the opposite side of the audiogram. If the audiogram is
            // null, null is passed on.
            var atlCurve = audiogram?.GetATLCurve(otherSide);

            ai.Model.InitializeModelingVentDueToAudiogramResolution(atlCurve);
          }
        }
      }
      else
      {
        BasicLogManager.GetLogger(GetType()).Info("Start New Fitting. Fitting Type: Retrieved (Simulation)");
      }

      // Pair simulated instruments if applicable
      if (rightInstrument != null)
        rightInstrument.PairSimulatedInstrument(leftInstrument);
      // Pairing runs both ways, so each instrument learns of the other; when one side is missing,
      // the other is paired with null.
      if (leftInstrument != null)
        leftInstrument.PairSimulatedInstrument(rightInstrument);

      // check for WiCROS synchronization
      if (leftInstrument != null && rightInstrument != null && 
        !leftInstrument.SupportsNFMIWiCros() && !rightInstrument.SupportsNFMIWiCros())
      {
          bool didSynchronizeSimulation;
          // The right side is checked first: if it is the set transmitter or reports Cros,
          // synchronization runs as (left, right). Otherwise the left is checked and the call runs
          // as (right, left). If neither side is a transmitter, nothing is synchronized.
          if (CrosTransmitterSide == Side.Right || rightInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
          { CommonFittingDataFunctions.DoWiCrosSynchronization(leftInstrument, rightInstrument, out didSynchronizeSimulation); }
          else if (CrosTransmitterSide == Side.Left || leftInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
          { CommonFittingDataFunctions.DoWiCrosSynchronization(rightInstrument, leftInstrument, out didSynchronizeSimulation); }
      }

      // log benchmark
      BenchmarkController.OnSimulationStarted(newMFC.GetAudiologyInstrument(Side.Left),
                                              newMFC.GetAudiologyInstrument(Side.Right));

      return newMFC;
    }

    /// <summary>
    /// Only style IDs 34, 35 and 36 count as RIC here.
    /// </summary>
    private bool IsRicStyle(int styleID)
    {
      switch (styleID)
      {
        case 34:
        case 35:
        case 36:
          return true;
      }

      return false;
    }

    /// <summary>
    /// When the receiver type is set and the current item's open state differs from whether the
    /// receiver is Open, the single available item with the matching open state is chosen. It
    /// returns true only if the item was replaced.
    /// </summary>
    private bool SynchronizeAcousticPlumbingItemWithRicReceiverType(IAudiologyInstrument ai)
    {
      bool changedAcousticPlumbing = false;
      RICReceiverTypeEnum ricReceiverType = ai.Definition.AudiologyInstrumentConfig.RICReceiverType;
      if (ricReceiverType != RICReceiverTypeEnum.None)
      {
        bool ricReceiverIsOpen = (ricReceiverType == RICReceiverTypeEnum.Open);
        if (ai.Model.AcousticPlumbingItem.IsOpen != ricReceiverIsOpen)
        {
          var possibleAcousticPlumbingItems = from api in ai.Model.AvailableAcousticPlumbingItems
                                              where api.IsOpen == ricReceiverIsOpen
                                              select api;
          // More than one candidate breaks the one-item-per-open-state rule and throws. With no
          // candidate, the item is left as it was.
          if (possibleAcousticPlumbingItems.Count<AcousticPlumbingItem>() > 1)
          {
            throw new AudiologyException(string.Format(CultureInfo.InvariantCulture,
                                                        "The RIC should have at most one Acoustic Plumbing Item that is {0}",
                                                        ricReceiverIsOpen ? "Open" : "Occluded"));
          }
          if (possibleAcousticPlumbingItems.Count<AcousticPlumbingItem>() > 0)
          {
            var acousticPlumbingItem = possibleAcousticPlumbingItems.First<AcousticPlumbingItem>();
            ai.Model.AcousticPlumbingItem = acousticPlumbingItem;
            changedAcousticPlumbing = true;
          }
        }
      }
      return changedAcousticPlumbing;
    }

    /// <summary>
    /// With CrosTransmitterSide set to Left, Left gives Cros and Right gives BiCros. If it is
    /// neither side, the result is HearingAidOnly.
    /// </summary>
    private CrosBiCrosDeviceType GetCrosBiCrosDeviceTypeForSide(Side side)
    {
      if (CrosTransmitterSide == side)
        return CrosBiCrosDeviceType.Cros;
      var oppSide = (side == Side.Right) ? Side.Left : Side.Right;
      if (CrosTransmitterSide == oppSide)
        return CrosBiCrosDeviceType.BiCros;
      return CrosBiCrosDeviceType.HearingAidOnly;
    }

    /// <summary>
    /// Fixed answers for this model: the binaural toggle is always shown and the device is never
    /// treated as NFMI CROS.
    /// </summary>
    public bool DisplayBinauralToggleButton
    {
      get { return true; }
    }

    public bool IsNFMICrosDevice
    {
      get { return false; }
    }

    public string RightInstrumentName
    {
      get { return GetSide(Side.Right).InstrumentName; }
    }

    public string LeftInstrumentName
    {
      get { return GetSide(Side.Left).InstrumentName; }
    }

    /// <summary>
    /// Warranty reads and writes go straight to the chosen side. GetSide throws for anything other
    /// than Left or Right.
    /// </summary>
    public WarrantyDuration GetWarrantyDuration(Side side)
    {
      return GetSide(side).WarrantyDuration;
    }

    public void SetWarrantyDuration(Side side, WarrantyDuration duration)
    {
      GetSide(side).WarrantyDuration = duration;
    }

    public bool SupportsWarrantyDuration(Side side, WarrantyDuration duration)
    {
      return GetSide(side).SupportsWarrantyDuration(duration);
    }

    public event EventHandler RicAPMatrixChanged;

    /// <summary>
    /// Re-raises a side's matrix change with that side as the sender. The sender is null if the
    /// source was not a SelectionModelSide.
    /// </summary>
    private void OnRicAPMatrixChanged(SelectionModelSide sender)
    {
      if (RicAPMatrixChanged != null)
        RicAPMatrixChanged(sender, EventArgs.Empty);
    }

    void SelectionModel_RicAPMatrixChanged(object sender, EventArgs e)
    {
      OnRicAPMatrixChanged(sender as SelectionModelSide);
    }
  } // class
}

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Builds default warranties from the shipping preferences.
    /// </summary>
    internal static class WarrantyUtil {
        internal static Warranty GetDefaultWarranty() {
            return new Warranty() { Duration = GetDefaultWarrantyDuration() };
        }

        internal static WarrantyDuration GetDefaultWarrantyDuration() {
            ShippingAccessUserPreferencesFacade settings = new ShippingTabUserPreferencesFacade();
            // The stored preference is shifted by one before the cast, so an OrderWarranty of 0
            // yields the WarrantyDuration whose value is 1.
            return (WarrantyDuration)(short)(settings.OrderWarranty + 1);
        }
    }
}
