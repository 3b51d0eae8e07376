namespace Zenrovio.Hia.Fitting.Reports.Schemas {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    [System.Xml.Serialization.XmlRootAttribute("dataLog", Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas", IsNullable=false)]
    public partial class DataLogReportElement {
        
        private DataLogHeaderDataElement headerDataField;
        
        private HAInstrumentsSet haInstrumentsField;
        
        private HAIRecommendationsSet recommendationsField;
        
        private RemoteProgrammingElement[] remoteProgrammingSetField;
        
        /// <remarks/>
        public DataLogHeaderDataElement headerData {
            get {
                return this.headerDataField;
            }
            set {
                this.headerDataField = value;
            }
        }
        
        /// <remarks/>
        public HAInstrumentsSet haInstruments {
            get {
                return this.haInstrumentsField;
            }
            set {
                this.haInstrumentsField = value;
            }
        }
        
        /// <remarks/>
        public HAIRecommendationsSet recommendations {
            get {
                return this.recommendationsField;
            }
            set {
                this.recommendationsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("remoteProgrammingData", IsNullable=false)]
        public RemoteProgrammingElement[] remoteProgrammingSet {
            get {
                return this.remoteProgrammingSetField;
            }
            set {
                this.remoteProgrammingSetField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class DataLogHeaderDataElement {
        
        private string inspireOSversionField;
        
        private DataLogPatientDataElement patientDataField;

        private string printDateField;
        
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
        public DataLogPatientDataElement patientData {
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class DataLogPatientDataElement {
        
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
    public partial class RemoteProgrammingElement {
        
        private string haInstrumentIDField;
        
        private string haInstrumentModelField;
        
        private string haInstrumentSerialNumberField;
        
        private string haInstrumentFirmwareVersionField;
        
        private string datesField;
        
        private bool enableRemoteProgrammingField;
        
        private double programmingField;
        
        private double startProgrammingField;
        
        private double saveProgrammingField;
        
        private double endDataField;
        
        private double discardChangesField;
        
        private double featuresField;
        
        private double selfCheckField;
        
        private double outputField;
        
        private double increaseOutputField;
        
        private double decreaseOutputField;
        
        private double gainField;
        
        private double gainIncreaseField;
        
        private double gainDecreaseField;
        
        private double lowFrequencyField;
        
        private double lowFrequencyIncreaseField;
        
        private double lowFrequencyDecreaseField;
        
        private double highField;
        
        private double highFrequencyIncreaseField;
        
        private double highFrequencyDecreaseField;
        
        private double occlusionField;
        
        private double occlusionIncreaseField;
        
        private double occlusionDecreaseField;
        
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enableRemoteProgramming {
            get {
                return this.enableRemoteProgrammingField;
            }
            set {
                this.enableRemoteProgrammingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double programming {
            get {
                return this.programmingField;
            }
            set {
                this.programmingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double startProgramming {
            get {
                return this.startProgrammingField;
            }
            set {
                this.startProgrammingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double saveProgramming {
            get {
                return this.saveProgrammingField;
            }
            set {
                this.saveProgrammingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double endData {
            get {
                return this.endDataField;
            }
            set {
                this.endDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double discardChanges {
            get {
                return this.discardChangesField;
            }
            set {
                this.discardChangesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double feature {
            get {
                return this.featuresField;
            }
            set {
                this.featuresField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double selfCheck {
            get {
                return this.selfCheckField;
            }
            set {
                this.selfCheckField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double output {
            get {
                return this.outputField;
            }
            set {
                this.outputField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double increaseOutput {
            get {
                return this.increaseOutputField;
            }
            set {
                this.increaseOutputField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double decreaseOutput {
            get {
                return this.decreaseOutputField;
            }
            set {
                this.decreaseOutputField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double gain {
            get {
                return this.gainField;
            }
            set {
                this.gainField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double gainIncrease {
            get {
                return this.gainIncreaseField;
            }
            set {
                this.gainIncreaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double gainDecrease {
            get {
                return this.gainDecreaseField;
            }
            set {
                this.gainDecreaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double lowFrequency {
            get {
                return this.lowFrequencyField;
            }
            set {
                this.lowFrequencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double lowFrequencyIncrease {
            get {
                return this.lowFrequencyIncreaseField;
            }
            set {
                this.lowFrequencyIncreaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double lowFrequencyDecrease {
            get {
                return this.lowFrequencyDecreaseField;
            }
            set {
                this.lowFrequencyDecreaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double high {
            get {
                return this.highField;
            }
            set {
                this.highField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double highFrequencyIncrease {
            get {
                return this.highFrequencyIncreaseField;
            }
            set {
                this.highFrequencyIncreaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double highFrequencyDecrease {
            get {
                return this.highFrequencyDecreaseField;
            }
            set {
                this.highFrequencyDecreaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double occlusion {
            get {
                return this.occlusionField;
            }
            set {
                this.occlusionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double occlusionIncrease {
            get {
                return this.occlusionIncreaseField;
            }
            set {
                this.occlusionIncreaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double occlusionDecrease {
            get {
                return this.occlusionDecreaseField;
            }
            set {
                this.occlusionDecreaseField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class MemoryRecommendationsElement {
        
        private string[] memoryRecommendationItemField;
        
        private byte memoryIDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("memoryRecommendationItem")]
        public string[] memoryRecommendationItem {
            get {
                return this.memoryRecommendationItemField;
            }
            set {
                this.memoryRecommendationItemField = value;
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
    public partial class HAIRecommendationsElement {
        
        private HAIRecommendationsElementDataLogDates dataLogDatesField;
        
        private MemoryRecommendationsElement[] memoriesRecommendationsField;
        
        private string haInstrumentIDField;
        
        private string haInstrumentModelField;
        
        private string haInstrumentSerialNumberField;
        
        private string haInstrumentFirmwareVersionField;
        
        /// <remarks/>
        public HAIRecommendationsElementDataLogDates dataLogDates {
            get {
                return this.dataLogDatesField;
            }
            set {
                this.dataLogDatesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("memoryRecomendations", IsNullable=false)]
        public MemoryRecommendationsElement[] memoriesRecommendations {
            get {
                return this.memoriesRecommendationsField;
            }
            set {
                this.memoriesRecommendationsField = value;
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
    public partial class HAIRecommendationsElementDataLogDates {
        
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
    public partial class HAIRecommendationsSet {
        
        private HAIRecommendationsElement[] haiRecommendationsField;
        
        private bool recommendationsSetField;

        private bool recommendationsSetFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("haiRecommendations")]
        public HAIRecommendationsElement[] haiRecommendations {
            get {
                return this.haiRecommendationsField;
            }
            set {
                this.haiRecommendationsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool recommendationsSet {
            get {
                return this.recommendationsSetField;
            }
            set {
                this.recommendationsSetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool recommendationsSetSpecified {
            get {
                return this.recommendationsSetFieldSpecified;
            }
            set {
                this.recommendationsSetFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class FeatureElement {
        
        private double[] channelsDataField;
        
        private string featureNameField;
        
        private int featureTypeField;
        
        private string activeValueField;
        
        private string settingField;
        
        private string volumeControlChangeField;
        
        private string speechPurifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("channelsData")]
        public double[] channelsData {
            get {
                return this.channelsDataField;
            }
            set {
                this.channelsDataField = value;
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
        public string activeValue {
            get {
                return this.activeValueField;
            }
            set {
                this.activeValueField = value;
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
        public string volumeControlChange {
            get {
                return this.volumeControlChangeField;
            }
            set {
                this.volumeControlChangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string speechPurified {
            get {
                return this.speechPurifiedField;
            }
            set {
                this.speechPurifiedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class MemoryElement {
        
        private FeatureElement[] featuresDataField;
        
        private byte memoryIDField;
        
        private string memoryNameField;
        
        private string averageVolumeChangeField;
        
        private string timeSpendInMemoryField;
        
        private string averageTinnitusStimulusChangeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("featuresData")]
        public FeatureElement[] featuresData {
            get {
                return this.featuresDataField;
            }
            set {
                this.featuresDataField = value;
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
        public string averageVolumeChange {
            get {
                return this.averageVolumeChangeField;
            }
            set {
                this.averageVolumeChangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string timeSpendInMemory {
            get {
                return this.timeSpendInMemoryField;
            }
            set {
                this.timeSpendInMemoryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string averageTinnitusStimulusChange {
            get {
                return this.averageTinnitusStimulusChangeField;
            }
            set {
                this.averageTinnitusStimulusChangeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class MemorySet {
        
        private MemoryElement[] memoryDataField;
        
        private bool memoryDataSetField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("memoryData")]
        public MemoryElement[] memoryData {
            get {
                return this.memoryDataField;
            }
            set {
                this.memoryDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool memoryDataSet {
            get {
                return this.memoryDataSetField;
            }
            set {
                this.memoryDataSetField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
    public partial class ChannelsSet {
        
        private double[] channelDataField;
        
        private bool channelsSetField;

        private bool channelsSetFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("channelData")]
        public double[] channelData {
            get {
                return this.channelDataField;
            }
            set {
                this.channelDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool channelsSet {
            get {
                return this.channelsSetField;
            }
            set {
                this.channelsSetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool channelsSetSpecified {
            get {
                return this.channelsSetFieldSpecified;
            }
            set {
                this.channelsSetFieldSpecified = value;
            }
        }
    }
}
