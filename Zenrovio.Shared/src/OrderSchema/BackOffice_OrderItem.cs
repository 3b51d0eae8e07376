namespace Zenrovio.Shared.OrderSchema {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://Zenrovio.Shared.OrderSchema", IsNullable=false)]
    public class OrderItem {
        
        private int eTonaOrderItemIDField;
        
        private bool eTonaOrderItemIDFieldSpecified;
        
        private bool transmittedElectronicallyField;
        
        private bool transmittedElectronicallyFieldSpecified;
        
        private HASelection hASelectionField;
        
        public int eTonaOrderItemID {
            get {
                return this.eTonaOrderItemIDField;
            }
            set {
                this.eTonaOrderItemIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eTonaOrderItemIDSpecified {
            get {
                return this.eTonaOrderItemIDFieldSpecified;
            }
            set {
                this.eTonaOrderItemIDFieldSpecified = value;
            }
        }
        
        public bool TransmittedElectronically {
            get {
                return this.transmittedElectronicallyField;
            }
            set {
                this.transmittedElectronicallyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransmittedElectronicallySpecified {
            get {
                return this.transmittedElectronicallyFieldSpecified;
            }
            set {
                this.transmittedElectronicallyFieldSpecified = value;
            }
        }
        
        public HASelection HASelection {
            get {
                return this.hASelectionField;
            }
            set {
                this.hASelectionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://Zenrovio.Shared.OrderSchema", IsNullable=false)]
    public class HASelection {
        
        private int relatedeTonaOrderItemIDField;
        
        private bool relatedeTonaOrderItemIDFieldSpecified;
        
        private HASelectionSide sideField;
        
        private string summaryDescriptionField;
        
        private string serialNumberField;
        
        private int fittingFormulaIDField;
        
        private bool fittingFormulaIDFieldSpecified;
        
        private HASelectionWarranty warrantyField;
        
        private string fittingDataField;
        
        private HASelectionProductLine productLineField;
        
        private HASelectionProductFamily productFamilyField;
        
        private HASelectionStyle styleField;
        
        private HASelectionMatrix matrixField;
        
        private HASelectionDesignGroup designGroupField;
        
        private HASelectionCircuitFeaturePackage circuitFeaturePackageField;
        
        private HASelectionRange[] deviceRangeField;
        
        private OptionSummaryOptions[] optionSummaryField;
        
        private ushort quantityField;
        
        private string partNumberField;
        
        private HASelectionHAType hATypeField;
        
        private string backOfficeBarcodeField;
        
        private string eBOSOrderItemIDField;
        
        public HASelection() {
            this.hATypeField = HASelectionHAType.Unknown;
        }
        
        public int RelatedeTonaOrderItemID {
            get {
                return this.relatedeTonaOrderItemIDField;
            }
            set {
                this.relatedeTonaOrderItemIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RelatedeTonaOrderItemIDSpecified {
            get {
                return this.relatedeTonaOrderItemIDFieldSpecified;
            }
            set {
                this.relatedeTonaOrderItemIDFieldSpecified = value;
            }
        }
        
        public HASelectionSide Side {
            get {
                return this.sideField;
            }
            set {
                this.sideField = value;
            }
        }
        
        public string SummaryDescription {
            get {
                return this.summaryDescriptionField;
            }
            set {
                this.summaryDescriptionField = value;
            }
        }
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public int FittingFormulaID {
            get {
                return this.fittingFormulaIDField;
            }
            set {
                this.fittingFormulaIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FittingFormulaIDSpecified {
            get {
                return this.fittingFormulaIDFieldSpecified;
            }
            set {
                this.fittingFormulaIDFieldSpecified = value;
            }
        }
        
        public HASelectionWarranty Warranty {
            get {
                return this.warrantyField;
            }
            set {
                this.warrantyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString")]
        public string FittingData {
            get {
                return this.fittingDataField;
            }
            set {
                this.fittingDataField = value;
            }
        }
        
        public HASelectionProductLine ProductLine {
            get {
                return this.productLineField;
            }
            set {
                this.productLineField = value;
            }
        }
        
        public HASelectionProductFamily ProductFamily {
            get {
                return this.productFamilyField;
            }
            set {
                this.productFamilyField = value;
            }
        }
        
        public HASelectionStyle Style {
            get {
                return this.styleField;
            }
            set {
                this.styleField = value;
            }
        }
        
        public HASelectionMatrix Matrix {
            get {
                return this.matrixField;
            }
            set {
                this.matrixField = value;
            }
        }
        
        public HASelectionDesignGroup DesignGroup {
            get {
                return this.designGroupField;
            }
            set {
                this.designGroupField = value;
            }
        }
        
        public HASelectionCircuitFeaturePackage CircuitFeaturePackage {
            get {
                return this.circuitFeaturePackageField;
            }
            set {
                this.circuitFeaturePackageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Range", IsNullable=false)]
        public HASelectionRange[] DeviceRange {
            get {
                return this.deviceRangeField;
            }
            set {
                this.deviceRangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Options", IsNullable=false)]
        public OptionSummaryOptions[] OptionSummary {
            get {
                return this.optionSummaryField;
            }
            set {
                this.optionSummaryField = value;
            }
        }
        
        public ushort Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public string PartNumber {
            get {
                return this.partNumberField;
            }
            set {
                this.partNumberField = value;
            }
        }
        
        public HASelectionHAType HAType {
            get {
                return this.hATypeField;
            }
            set {
                this.hATypeField = value;
            }
        }
        
        public string BackOfficeBarcode {
            get {
                return this.backOfficeBarcodeField;
            }
            set {
                this.backOfficeBarcodeField = value;
            }
        }
        
        public string eBOSOrderItemID {
            get {
                return this.eBOSOrderItemIDField;
            }
            set {
                this.eBOSOrderItemIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class HASelectionMatrix {
        
        private string descriptionField;
        
        private string outputField;
        
        private string gainField;
        
        private string slopeField;
        
        private string powerRatingField;
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string Output {
            get {
                return this.outputField;
            }
            set {
                this.outputField = value;
            }
        }
        
        public string Gain {
            get {
                return this.gainField;
            }
            set {
                this.gainField = value;
            }
        }
        
        public string Slope {
            get {
                return this.slopeField;
            }
            set {
                this.slopeField = value;
            }
        }
        
        public string PowerRating {
            get {
                return this.powerRatingField;
            }
            set {
                this.powerRatingField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class HASelectionRange {
        
        private int frequencyField;
        
        private float highField;
        
        private float lowField;
        
        public int Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
        
        public float High {
            get {
                return this.highField;
            }
            set {
                this.highField = value;
            }
        }
        
        public float Low {
            get {
                return this.lowField;
            }
            set {
                this.lowField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class OptionSummaryOptions {
        
        private OptionSummaryOptionsGroup groupField;
        
        private OptionSummaryOptionsOption optionField;
        
        public OptionSummaryOptionsGroup Group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
        
        public OptionSummaryOptionsOption Option {
            get {
                return this.optionField;
            }
            set {
                this.optionField = value;
            }
        }
    }
}
