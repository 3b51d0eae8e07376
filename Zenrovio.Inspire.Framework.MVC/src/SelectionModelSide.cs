/*
 * Models one side of a hearing-aid product selection and keeps the office-system hearing aid in
 * step with the selected instrument configuration. The monaural hook copies names, family, stock
 * status and warranty into the hearing aid and removes its existing fitting.
 * CreateFittingCondition then produces either a simulated instrument or a condition loaded from
 * the stored fitting. Without a hearing aid, name, style and configuration fall back to empty
 * values. The matrix snapshot methods report whether the selected configuration's matrix changed
 * since it was last remembered.
 */
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;

using static Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBuilder;


namespace Zenrovio.Inspire.Framework.MVC
{
    public class SelectionModelSide : SelectionModelSideBase

    {
        /// <summary>
        /// Snapshot of the selected configuration's matrix, taken by RememberRicAPMatrix and
        /// compared in DidRicAPMatrixChange.
        /// </summary>
        private Matrix productSelectionMatrix;
        public SelectionModelSide(Side side, ProductSelectionSideBase selectionModel, CreateSelectionObject createHearingAid) : base(side, selectionModel, createHearingAid)
        {
        }
        #region Properties
        internal IOfficeSystemHearingAid HearingAid
        {
            get { return (IOfficeSystemHearingAid) Selection; }
        }

        private ProductSelectionSideBase ProductSelectionSide
        {
            get { return (ProductSelectionSideBase)_SelectionSide; }
        }
        #endregion

        protected override void SetMonauralProperties()
        {
            HearingAid.ProductName = InstrumentName + " " + StyleName;
            HearingAid.ProductFamily = (int)AudiologyInstrumentConfig.ProductFamily;
            HearingAid.StockItem = AudiologyInstrumentConfig.ProductType == ProductType.Standard;
            HearingAid.ProductName = InstrumentName + " " + StyleName;
            // The warranty is reset to the default first, so the check below tests the default's
            // duration.
            HearingAid.Warranty = WarrantyUtil.GetDefaultWarranty();
            // An unsupported duration becomes the maximum when the default exceeds it, and the
            // standard duration in every other case. That includes sides with no selected
            // instrument.
            if (!SupportsWarrantyDuration(WarrantyDuration))
            {
                if (WarrantyUtil.GetDefaultWarranty().Duration < ProductSelectionSide.StandardWarrantyDuration)
                {
                    WarrantyDuration = ProductSelectionSide.StandardWarrantyDuration;
                }
                else if (WarrantyUtil.GetDefaultWarranty().Duration > ProductSelectionSide.MaximumWarrantyDuration)
                {
                    WarrantyDuration = ProductSelectionSide.MaximumWarrantyDuration;
                }
                else
                {
                    WarrantyDuration = ProductSelectionSide.StandardWarrantyDuration;
                }
                //Default it to the same as the standard warranty. Not sure if we ever did anything else.
            }
            // Any stored fitting is deleted and detached, so the next CreateFittingCondition
            // builds a new simulation.
            if (HearingAid.Fitting != null)
            {
                HearingAid.Fitting.Delete();
                HearingAid.Fitting.Parent = null;
                HearingAid.Fitting = null;
            }
        }

        protected override void ClearBinauralProperties()
        {
            HearingAid.Selection = null;
            HearingAid.OptionManager = null;
        }

        internal WarrantyDuration WarrantyDuration
        {
            // Without a hearing aid, this returns the default duration instead of reading a
            // warranty.
            get { 
                if(HearingAid!= null)
                {
                    return (HearingAid.Warranty as Warranty).Duration;
                }
                else
                {
                    return WarrantyUtil.GetDefaultWarrantyDuration();
                }
            }
            set { 
                (HearingAid.Warranty as Warranty).Duration = value;
                // Marks the hearing aid dirty so the change counts as unsaved edits.
                HearingAid.SetDirty();
                //We could save it if we want, seems unnecessary as we are already making changes when this happens.
            }
        }

        internal bool SupportsWarrantyDuration(WarrantyDuration duration)
        {
            // The range is inclusive at both ends and needs a selected instrument, so any duration
            // is rejected when nothing is selected.
            return ProductSelectionSide.HasSelectedInstrument
                && (duration >= ProductSelectionSide.StandardWarrantyDuration 
                && duration <= ProductSelectionSide.MaximumWarrantyDuration);
        }

        public override AudiologyInstrumentConfig AudiologyInstrumentConfig
	    {
		    get {
			    return HearingAid != null
				    ? ProductSelectionSide.SelectedInstrumentConfig
				    : AudiologyInstrumentConfig.Empty;
		    }
	    }

        internal string InstrumentName
        {
            get
            {
                return HearingAid == null
                    ? string.Empty
                    : Naming.GetMasterProductLineName_FromProductLineIncludeID(AudiologyInstrumentConfig.ProductLineIncludeID, AudiologyInstrumentConfig.Style);
            }
        }

        internal string StyleName
	    {
		    get {
			    return HearingAid == null
				    ? string.Empty
				    : Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(AudiologyInstrumentConfig.StyleID, AudiologyInstrumentConfig.ProductLineIncludeID, AudiologyInstrumentConfig.CircuitFeaturePackageID);
		    }
	    }

        /// <summary>
        /// Returns null when there is no hearing aid, for a base station in a wireless family
        /// flagged by Is2_4GhzWirelessProductFamily, or when the builder cannot create the
        /// configuration. isNewSimulation is true only when a simulated instrument is returned.
        /// </summary>
        internal MonauralFittingCondition CreateFittingCondition(FittingAudiogramComposer audiogramComposer, bool forceCreateNewSimulation, Side supportedSide,
            CrosBiCrosDeviceType crosBiCrosDeviceType, out bool isNewSimulation)
        {
            isNewSimulation = false;

            // we don't support the CrosBiCros basestation devices yet
            bool is2_4ghzCrosBiCrosBaseStation = AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily() &&
                                                 crosBiCrosDeviceType == CrosBiCrosDeviceType.BaseStation;
            if (HearingAid == null)
            {
                return null;
            }
            if (is2_4ghzCrosBiCrosBaseStation)
            {
                return null;
            }

            // A stored fitting is reused unless forceCreateNewSimulation is set.
            if (HearingAid.Fitting == null || forceCreateNewSimulation)
            {
                if (BuilderSupportsConfigForInstrumentCreation(AudiologyInstrumentConfig))
                {
                    var firmwareDefinitionType = FirmwareDefinitionResolver.FirmwareDefinitionType;
                    IAudiologyInstrument instrument = CreateInstrument(AudiologyInstrumentConfig, firmwareDefinitionType);
                    IFittingMdaV1 mda = (IFittingMdaV1)instrument.FittingMDA;
                    PediatricGroup pediatricGroup = BirthDateManager.OfficeSystemPediatricGroup;
                    
                    instrument.Side = _Side;
                    // A new simulation takes its pediatric group from the office system, matching
                    // what PediatricGroupMediator writes.
                    mda.PediatricGroup = pediatricGroup;
                    if (instrument.CrosBiCrosDeviceType != crosBiCrosDeviceType)
                    {
                        instrument.CrosBiCrosDeviceType = crosBiCrosDeviceType;
                        // After the device type changes, the instrument is rebuilt by serializing
                        // and deserializing it, so the new type takes effect on a fresh instance.
                        instrument = Deserialize(instrument.Serialize());
                    }
                    isNewSimulation = true;
                    return new SimulatedInstrumentFittingCondition(instrument, _Side, audiogramComposer);
                }
            }
            else
            {
                return new LoadedFromOfficeSystemFittingCondition(HearingAid.Fitting, audiogramComposer);
            }

            return null;
        }

        public override bool IsRicAP
        {
            get
            {
                // True only for this shell code with a matrix present and the receiver type
                // HidingAtProcessor.
                if (AudiologyInstrumentConfig.ShellCode == ShellCode.MinuetLShell &&
                    AudiologyInstrumentConfig.Matrix != null)
                {
                    return AudiologyInstrumentConfig.RICReceiverType == RICReceiverTypeEnum.HidingAtProcessor;
                }
                return false;
            }
        }

       

        protected override void RememberRicAPMatrix()
        {
            productSelectionMatrix = ProductSelectionSide.SelectedInstrumentConfig.Matrix;
        }

        protected override bool DidRicAPMatrixChange()
        {
            var currentMatrix = ProductSelectionSide.SelectedInstrumentConfig.Matrix;

            // Only Output and Gain are compared. A detected change refreshes the snapshot, so a
            // second call reports false until the matrix changes again.
            var matrixHasChange = productSelectionMatrix.Output != currentMatrix.Output ||
                                  !(currentMatrix.Gain == productSelectionMatrix.Gain);
            if (matrixHasChange)
            {
                RememberRicAPMatrix();
            }
            return matrixHasChange;
        }
    }
}
