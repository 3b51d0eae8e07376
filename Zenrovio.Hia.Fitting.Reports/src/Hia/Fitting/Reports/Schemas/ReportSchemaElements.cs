// Schema classes of the fitting and data log report documents, in the style of
// FittingOutputReport.Generated.cs: element and attribute names are those the reports'
// XPath patterns and data fields read.
namespace Zenrovio.Hia.Fitting.Reports.Schemas {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    [System.Xml.Serialization.XmlRootAttribute("fittingInfo", Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas", IsNullable=false)]
    public partial class FittingInfoElement {
        
        private FittingHeaderDataElement headerDataField;
        
        private InstrumentInfoElement[] haInstrumentsField;
        
        /// <remarks/>
        public FittingHeaderDataElement headerData {
            get {
                return this.headerDataField;
            }
            set {
                this.headerDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("haInstrument", IsNullable=false)]
        public InstrumentInfoElement[] haInstruments {
            get {
                return this.haInstrumentsField;
            }
            set {
                this.haInstrumentsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FittingHeaderDataElement {
        
        private string inspireOSversionField;
        
        private FittingPatientDataElement patientDataField;
        
        private string printDateField;
        
        private string sessionDateField;
        
        /// <remarks/>
        public string InspireOSversion {
            get {
                return this.inspireOSversionField;
            }
            set {
                this.inspireOSversionField = value;
            }
        }
        
        /// <remarks/>
        public FittingPatientDataElement patientData {
            get {
                return this.patientDataField;
            }
            set {
                this.patientDataField = value;
            }
        }
        
        /// <remarks/>
        public string printDate {
            get {
                return this.printDateField;
            }
            set {
                this.printDateField = value;
            }
        }
        
        /// <remarks/>
        public string sessionDate {
            get {
                return this.sessionDateField;
            }
            set {
                this.sessionDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FittingPatientDataElement {
        
        private string patientNameField;
        
        private string patientBirthDateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string patientName {
            get {
                return this.patientNameField;
            }
            set {
                this.patientNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string patientBirthDate {
            get {
                return this.patientBirthDateField;
            }
            set {
                this.patientBirthDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class IndicatorTonesInfoElement {
        
        private string typeField;
        
        private string levelField;
        
        private string presentationField;
        
        private string stateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string presentation {
            get {
                return this.presentationField;
            }
            set {
                this.presentationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class MediumInfoCell {
        
        private string typeField;
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FeatureInfoElement {
        
        private FeatureMemoryInfoElement[] featureMemoryInfoField;
        
        private string featureNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("featureMemoryInfo")]
        public FeatureMemoryInfoElement[] featureMemoryInfo {
            get {
                return this.featureMemoryInfoField;
            }
            set {
                this.featureMemoryInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string featureName {
            get {
                return this.featureNameField;
            }
            set {
                this.featureNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FeatureMemoryInfoElement {
        
        private int memoryIDField;
        
        private string memoryNameField;
        
        private string valueField;
        
        private bool showCheckMarkField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string memoryName {
            get {
                return this.memoryNameField;
            }
            set {
                this.memoryNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool showCheckMark {
            get {
                return this.showCheckMarkField;
            }
            set {
                this.showCheckMarkField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class MemoryInfoElement {
        
        private MediumInfoCell[] memoryInfoSetsField;
        
        private ChannelsAdjustmentElement[] channelsInfoField;
        
        private int memoryIDField;
        
        private string memoryNameField;
        
        private string currentSettingsField;
        
        private bool isEnabledField;
        
        private int bandsCountField;
        
        private int channelsCountField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("memoryInfoSet", IsNullable=false)]
        public MediumInfoCell[] memoryInfoSets {
            get {
                return this.memoryInfoSetsField;
            }
            set {
                this.memoryInfoSetsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("channelsSpecificInfo", IsNullable=false)]
        public ChannelsAdjustmentElement[] channelsInfo {
            get {
                return this.channelsInfoField;
            }
            set {
                this.channelsInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string memoryName {
            get {
                return this.memoryNameField;
            }
            set {
                this.memoryNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string currentSettings {
            get {
                return this.currentSettingsField;
            }
            set {
                this.currentSettingsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool isEnabled {
            get {
                return this.isEnabledField;
            }
            set {
                this.isEnabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int bandsCount {
            get {
                return this.bandsCountField;
            }
            set {
                this.bandsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int channelsCount {
            get {
                return this.channelsCountField;
            }
            set {
                this.channelsCountField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class ChannelsAdjustmentElement {
        
        private SimpleInfoCell[] channelAdjustmentField;
        
        private string idField;
        
        private string nameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("channelAdjustment")]
        public SimpleInfoCell[] channelAdjustment {
            get {
                return this.channelAdjustmentField;
            }
            set {
                this.channelAdjustmentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class SimpleInfoCell {
        
        private string iDField;
        
        private string frequencyField;
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class AudiogramInfoSet {
        
        private FrequencyElement[] frequencyField;
        
        private string valuesRepresentationNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("frequency")]
        public FrequencyElement[] frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string valuesRepresentationName {
            get {
                return this.valuesRepresentationNameField;
            }
            set {
                this.valuesRepresentationNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class RECDInfoSet {
        
        private FrequencyElement[] frequencyField;
        
        private string infoSetTitleField;
        
        private string valuesRepresentationNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("frequency")]
        public FrequencyElement[] frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string infoSetTitle {
            get {
                return this.infoSetTitleField;
            }
            set {
                this.infoSetTitleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string valuesRepresentationName {
            get {
                return this.valuesRepresentationNameField;
            }
            set {
                this.valuesRepresentationNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FrequencyElement {
        
        private string valueField;
        
        private int idField;
        
        /// <remarks/>
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class TargetInfoSet {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class CaptureInfoSet {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class HAInstrumentsSet {
        
        private HAInstrumentElement[] haInstrumentField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("haInstrument")]
        public HAInstrumentElement[] haInstrument {
            get {
                return this.haInstrumentField;
            }
            set {
                this.haInstrumentField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class HAInstrumentElement {
        
        private HAInstrumentElementDataLogDates dataLogDatesField;
        
        private FeaturesSet featuresDataField;
        
        private HAInstrumentCommonDataSet haInstrumentCommonDataField;
        
        private MemorySet memoriesDataField;
        
        private string haInstrumentIDField;
        
        private string haInstrumentModelField;
        
        private string haInstrumentSerialNumberField;
        
        private string haInstrumentFirmwareVersionField;
        
        /// <remarks/>
        public HAInstrumentElementDataLogDates dataLogDates {
            get {
                return this.dataLogDatesField;
            }
            set {
                this.dataLogDatesField = value;
            }
        }
        
        /// <remarks/>
        public FeaturesSet featuresData {
            get {
                return this.featuresDataField;
            }
            set {
                this.featuresDataField = value;
            }
        }
        
        /// <remarks/>
        public HAInstrumentCommonDataSet haInstrumentCommonData {
            get {
                return this.haInstrumentCommonDataField;
            }
            set {
                this.haInstrumentCommonDataField = value;
            }
        }
        
        /// <remarks/>
        public MemorySet memoriesData {
            get {
                return this.memoriesDataField;
            }
            set {
                this.memoriesDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string haInstrumentID {
            get {
                return this.haInstrumentIDField;
            }
            set {
                this.haInstrumentIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string haInstrumentModel {
            get {
                return this.haInstrumentModelField;
            }
            set {
                this.haInstrumentModelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string haInstrumentSerialNumber {
            get {
                return this.haInstrumentSerialNumberField;
            }
            set {
                this.haInstrumentSerialNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string haInstrumentFirmwareVersion {
            get {
                return this.haInstrumentFirmwareVersionField;
            }
            set {
                this.haInstrumentFirmwareVersionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class HAInstrumentElementDataLogDates {
        
        private string datesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dates {
            get {
                return this.datesField;
            }
            set {
                this.datesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FeaturesSet {
        
        private InactiveFeaturesSet inactiveFeaturesDataField;
        
        private AdaptiveFeaturesSet adaptiveFeaturesDataField;
        
        /// <remarks/>
        public InactiveFeaturesSet inactiveFeaturesData {
            get {
                return this.inactiveFeaturesDataField;
            }
            set {
                this.inactiveFeaturesDataField = value;
            }
        }
        
        /// <remarks/>
        public AdaptiveFeaturesSet adaptiveFeaturesData {
            get {
                return this.adaptiveFeaturesDataField;
            }
            set {
                this.adaptiveFeaturesDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class InactiveFeaturesSet {
        
        private InactiveFeatureElement[] inactiveFeatureDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("inactiveFeatureData")]
        public InactiveFeatureElement[] inactiveFeatureData {
            get {
                return this.inactiveFeatureDataField;
            }
            set {
                this.inactiveFeatureDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class InactiveFeatureElement {
        
        private InactiveFeatureMemoriesSet inactiveFeatureMemoriesDataField;
        
        private string featureNameField;
        
        private int featureTypeField;
        
        private byte featureValueField;
        
        /// <remarks/>
        public InactiveFeatureMemoriesSet inactiveFeatureMemoriesData {
            get {
                return this.inactiveFeatureMemoriesDataField;
            }
            set {
                this.inactiveFeatureMemoriesDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string featureName {
            get {
                return this.featureNameField;
            }
            set {
                this.featureNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int featureType {
            get {
                return this.featureTypeField;
            }
            set {
                this.featureTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte featureValue {
            get {
                return this.featureValueField;
            }
            set {
                this.featureValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class InactiveFeatureMemoriesSet {
        
        private InactiveFeatureMemoryElement[] inactiveFeatureMemoryDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("inactiveFeatureMemoryData")]
        public InactiveFeatureMemoryElement[] inactiveFeatureMemoryData {
            get {
                return this.inactiveFeatureMemoryDataField;
            }
            set {
                this.inactiveFeatureMemoryDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class InactiveFeatureMemoryElement {
        
        private byte memoryIDField;
        
        private byte activeValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte activeValue {
            get {
                return this.activeValueField;
            }
            set {
                this.activeValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class AdaptiveFeaturesSet {
        
        private AdaptiveFeatureElement[] adaptiveFeatureDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("adaptiveFeatureData")]
        public AdaptiveFeatureElement[] adaptiveFeatureData {
            get {
                return this.adaptiveFeatureDataField;
            }
            set {
                this.adaptiveFeatureDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class AdaptiveFeatureElement {
        
        private AdaptiveFeatureMemoriesSet adaptiveFeatureMemoriesDataField;
        
        private string featureNameField;
        
        private int featureTypeField;
        
        private byte featureValueField;
        
        /// <remarks/>
        public AdaptiveFeatureMemoriesSet adaptiveFeatureMemoriesData {
            get {
                return this.adaptiveFeatureMemoriesDataField;
            }
            set {
                this.adaptiveFeatureMemoriesDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string featureName {
            get {
                return this.featureNameField;
            }
            set {
                this.featureNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int featureType {
            get {
                return this.featureTypeField;
            }
            set {
                this.featureTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte featureValue {
            get {
                return this.featureValueField;
            }
            set {
                this.featureValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class AdaptiveFeatureMemoriesSet {
        
        private AdaptiveFeatureMemoryElement[] adaptiveFeatureMemoryDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("adaptiveFeatureMemoryData")]
        public AdaptiveFeatureMemoryElement[] adaptiveFeatureMemoryData {
            get {
                return this.adaptiveFeatureMemoryDataField;
            }
            set {
                this.adaptiveFeatureMemoryDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class AdaptiveFeatureMemoryElement {
        
        private ChannelsSet channelsDataField;
        
        private byte memoryIDField;
        
        private string settingField;
        
        private double maxField;
        
        private bool maxSpecifiedField;
        
        private byte activeValueField;
        
        /// <remarks/>
        public ChannelsSet channelsData {
            get {
                return this.channelsDataField;
            }
            set {
                this.channelsDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string setting {
            get {
                return this.settingField;
            }
            set {
                this.settingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double max {
            get {
                return this.maxField;
            }
            set {
                this.maxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxSpecified {
            get {
                return this.maxSpecifiedField;
            }
            set {
                this.maxSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte activeValue {
            get {
                return this.activeValueField;
            }
            set {
                this.activeValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class HAInstrumentCommonDataSet {
        
        private BatteryLifeElement batteryLifeDataField;
        
        private AverageStreamingElement averageStreamingDataField;
        
        private AverageUsageElement averageUsageDataField;
        
        private AverageInputSet averageInputDataField;
        
        private TimeInMemorySet timeInMemoriesDataField;
        
        private VolumeControlSettingsSet volumeControlSettingsDataField;
        
        private FeaturesCommonDataSet featuresCommonDataField;
        
        private DirectionalUsageSet directionalUsageDataField;
        
        private SelfDiagSet selfDiagDataField;
        
        private T2Element t2DataField;
        
        private SweepTechnologyElement sweepTechnologyDataField;
        
        /// <remarks/>
        public BatteryLifeElement batteryLifeData {
            get {
                return this.batteryLifeDataField;
            }
            set {
                this.batteryLifeDataField = value;
            }
        }
        
        /// <remarks/>
        public AverageStreamingElement averageStreamingData {
            get {
                return this.averageStreamingDataField;
            }
            set {
                this.averageStreamingDataField = value;
            }
        }
        
        /// <remarks/>
        public AverageUsageElement averageUsageData {
            get {
                return this.averageUsageDataField;
            }
            set {
                this.averageUsageDataField = value;
            }
        }
        
        /// <remarks/>
        public AverageInputSet averageInputData {
            get {
                return this.averageInputDataField;
            }
            set {
                this.averageInputDataField = value;
            }
        }
        
        /// <remarks/>
        public TimeInMemorySet timeInMemoriesData {
            get {
                return this.timeInMemoriesDataField;
            }
            set {
                this.timeInMemoriesDataField = value;
            }
        }
        
        /// <remarks/>
        public VolumeControlSettingsSet volumeControlSettingsData {
            get {
                return this.volumeControlSettingsDataField;
            }
            set {
                this.volumeControlSettingsDataField = value;
            }
        }
        
        /// <remarks/>
        public FeaturesCommonDataSet featuresCommonData {
            get {
                return this.featuresCommonDataField;
            }
            set {
                this.featuresCommonDataField = value;
            }
        }
        
        /// <remarks/>
        public DirectionalUsageSet directionalUsageData {
            get {
                return this.directionalUsageDataField;
            }
            set {
                this.directionalUsageDataField = value;
            }
        }
        
        /// <remarks/>
        public SelfDiagSet selfDiagData {
            get {
                return this.selfDiagDataField;
            }
            set {
                this.selfDiagDataField = value;
            }
        }
        
        /// <remarks/>
        public T2Element t2Data {
            get {
                return this.t2DataField;
            }
            set {
                this.t2DataField = value;
            }
        }
        
        /// <remarks/>
        public SweepTechnologyElement sweepTechnologyData {
            get {
                return this.sweepTechnologyDataField;
            }
            set {
                this.sweepTechnologyDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class BatteryLifeElement {
        
        private string fullDataLogValueField;
        
        private string last4batteriesValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fullDataLogValue {
            get {
                return this.fullDataLogValueField;
            }
            set {
                this.fullDataLogValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string last4batteriesValue {
            get {
                return this.last4batteriesValueField;
            }
            set {
                this.last4batteriesValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class AverageStreamingElement {
        
        private string perStreamingDayValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string perStreamingDayValue {
            get {
                return this.perStreamingDayValueField;
            }
            set {
                this.perStreamingDayValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class AverageUsageElement {
        
        private string perDayValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string perDayValue {
            get {
                return this.perDayValueField;
            }
            set {
                this.perDayValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class AverageInputSet {
        
        private MemoryAverageInputElement[] memoryAverageInputDataField;
        
        private TopazOneMemoryAverageInputElement[] topazOneMemoryAverageInputDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("memoryAverageInputData")]
        public MemoryAverageInputElement[] memoryAverageInputData {
            get {
                return this.memoryAverageInputDataField;
            }
            set {
                this.memoryAverageInputDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("topazOneMemoryAverageInputData")]
        public TopazOneMemoryAverageInputElement[] topazOneMemoryAverageInputData {
            get {
                return this.topazOneMemoryAverageInputDataField;
            }
            set {
                this.topazOneMemoryAverageInputDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class MemoryAverageInputElement {
        
        private InpuLevel inputLevelField;
        
        private string memoryIDField;
        
        /// <remarks/>
        public InpuLevel inputLevel {
            get {
                return this.inputLevelField;
            }
            set {
                this.inputLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class InpuLevel {
        
        private int lvl50Field;
        
        private int lvl5080Field;
        
        private int lvl80Field;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl50 {
            get {
                return this.lvl50Field;
            }
            set {
                this.lvl50Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl5080 {
            get {
                return this.lvl5080Field;
            }
            set {
                this.lvl5080Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl80 {
            get {
                return this.lvl80Field;
            }
            set {
                this.lvl80Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class TopazOneMemoryAverageInputElement {
        
        private TopazOneInpuLevel inputLevelField;
        
        private string memoryIDField;
        
        /// <remarks/>
        public TopazOneInpuLevel inputLevel {
            get {
                return this.inputLevelField;
            }
            set {
                this.inputLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class TopazOneInpuLevel {
        
        private int lvl40Field;
        
        private int lvl4049Field;
        
        private int lvl5059Field;
        
        private int lvl6069Field;
        
        private int lvl7079Field;
        
        private int lvl8089Field;
        
        private int lvl90Field;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl40 {
            get {
                return this.lvl40Field;
            }
            set {
                this.lvl40Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl4049 {
            get {
                return this.lvl4049Field;
            }
            set {
                this.lvl4049Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl5059 {
            get {
                return this.lvl5059Field;
            }
            set {
                this.lvl5059Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl6069 {
            get {
                return this.lvl6069Field;
            }
            set {
                this.lvl6069Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl7079 {
            get {
                return this.lvl7079Field;
            }
            set {
                this.lvl7079Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl8089 {
            get {
                return this.lvl8089Field;
            }
            set {
                this.lvl8089Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int lvl90 {
            get {
                return this.lvl90Field;
            }
            set {
                this.lvl90Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class TimeInMemorySet {
        
        private TimeInMemoryElement[] timeInMemoryField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("timeInMemory")]
        public TimeInMemoryElement[] timeInMemory {
            get {
                return this.timeInMemoryField;
            }
            set {
                this.timeInMemoryField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class TimeInMemoryElement {
        
        private byte memoryIDField;
        
        private byte valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class VolumeControlSettingsSet {
        
        private VolumeControlSettingsElement[] volumeControlSettingsElementField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("volumeControlSettingsElement")]
        public VolumeControlSettingsElement[] volumeControlSettingsElement {
            get {
                return this.volumeControlSettingsElementField;
            }
            set {
                this.volumeControlSettingsElementField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class VolumeControlSettingsElement {
        
        private byte memoryIDField;
        
        private uint valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FeaturesCommonDataSet {
        
        private FeatureCommonDataElement[] featureCommonDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("featureCommonData")]
        public FeatureCommonDataElement[] featureCommonData {
            get {
                return this.featureCommonDataField;
            }
            set {
                this.featureCommonDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FeatureCommonDataElement {
        
        private string featureNameField;
        
        private byte featureValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string featureName {
            get {
                return this.featureNameField;
            }
            set {
                this.featureNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte featureValue {
            get {
                return this.featureValueField;
            }
            set {
                this.featureValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class DirectionalUsageSet {
        
        private DirectionalUsageMemoryElement[] directionalUsageMemoryDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("directionalUsageMemoryData")]
        public DirectionalUsageMemoryElement[] directionalUsageMemoryData {
            get {
                return this.directionalUsageMemoryDataField;
            }
            set {
                this.directionalUsageMemoryDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class DirectionalUsageMemoryElement {
        
        private byte directionalValueField;
        
        private byte omniValueField;
        
        private string settingsField;
        
        private byte memoryIDField;
        
        /// <remarks/>
        public byte directionalValue {
            get {
                return this.directionalValueField;
            }
            set {
                this.directionalValueField = value;
            }
        }
        
        /// <remarks/>
        public byte omniValue {
            get {
                return this.omniValueField;
            }
            set {
                this.omniValueField = value;
            }
        }
        
        /// <remarks/>
        public string settings {
            get {
                return this.settingsField;
            }
            set {
                this.settingsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte memoryID {
            get {
                return this.memoryIDField;
            }
            set {
                this.memoryIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class SelfDiagSet {
        
        private SelfDiagElement[] selfDiagDataElementField;
        
        private int diagnosticsAttemptedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("selfDiagDataElement")]
        public SelfDiagElement[] selfDiagDataElement {
            get {
                return this.selfDiagDataElementField;
            }
            set {
                this.selfDiagDataElementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int diagnosticsAttempted {
            get {
                return this.diagnosticsAttemptedField;
            }
            set {
                this.diagnosticsAttemptedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class SelfDiagElement {
        
        private string descriptionField;
        
        private int valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class T2Element {
        
        private string memoryDownField;
        
        private string memoryUpField;
        
        private string muteField;
        
        private string volumeDownField;
        
        private string volumeUpField;
        
        private string wakeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string memoryDown {
            get {
                return this.memoryDownField;
            }
            set {
                this.memoryDownField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string memoryUp {
            get {
                return this.memoryUpField;
            }
            set {
                this.memoryUpField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mute {
            get {
                return this.muteField;
            }
            set {
                this.muteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string volumeDown {
            get {
                return this.volumeDownField;
            }
            set {
                this.volumeDownField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string volumeUp {
            get {
                return this.volumeUpField;
            }
            set {
                this.volumeUpField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string wake {
            get {
                return this.wakeField;
            }
            set {
                this.wakeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class SweepTechnologyElement {
        
        private string settingField;
        
        private string sweepDownField;
        
        private string sweepUpField;
        
        private string tapField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string setting {
            get {
                return this.settingField;
            }
            set {
                this.settingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sweepDown {
            get {
                return this.sweepDownField;
            }
            set {
                this.sweepDownField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sweepUp {
            get {
                return this.sweepUpField;
            }
            set {
                this.sweepUpField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string tap {
            get {
                return this.tapField;
            }
            set {
                this.tapField = value;
            }
        }
    }
}
