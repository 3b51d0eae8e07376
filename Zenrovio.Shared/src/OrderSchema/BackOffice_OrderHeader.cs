namespace Zenrovio.Shared.OrderSchema {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://Zenrovio.Shared.OrderSchema", IsNullable=false)]
    public class OrderHeader {
        
        private System.DateTime createDateField;
        
        private string softwareVersionField;
        
        private string marketingVersionField;
        
        private string facilityField;
        
        private string billingAccountNumberField;
        
        private string shippingAccountNumberField;
        
        private string shippingAddressField;
        
        private string contactField;
        
        private OrderHeaderAudiogram audiogramField;
        
        private string patientLastNameField;
        
        private string patientFirstNameField;
        
        private System.DateTime patientBirthDateField;
        
        private bool patientBirthDateFieldSpecified;
        
        private OrderHeaderManufacturer manufacturerField;
        
        private int customerCatalogIDField;
        
        private string targetAudienceField;
        
        private string shippingField;
        
        private string serviceField;
        
        private string pONumberField;
        
        private string specialInstructionsField;
        
        private string languageBookletField;
        
        private OrderHeaderLanguageBookletID languageBookletIDField;
        
        private string eTonaDatabaseIDField;
        
        private int eTonaOrderIDField;
        
        private bool eTonaOrderIDFieldSpecified;
        
        private string eBOSOrderIDField;
        
        private string barcodeFormatField;
        
        private int fittingSystemIDField;
        
        private bool fittingSystemIDFieldSpecified;
        
        private OrderHeaderShippingToType shippingToTypeField;
        
        private bool shippingToTypeFieldSpecified;
        
        private OrderHeaderFileInformation[] relatedFileInformationField;
        
        public System.DateTime CreateDate {
            get {
                return this.createDateField;
            }
            set {
                this.createDateField = value;
            }
        }
        
        public string SoftwareVersion {
            get {
                return this.softwareVersionField;
            }
            set {
                this.softwareVersionField = value;
            }
        }
        
        public string MarketingVersion {
            get {
                return this.marketingVersionField;
            }
            set {
                this.marketingVersionField = value;
            }
        }
        
        public string Facility {
            get {
                return this.facilityField;
            }
            set {
                this.facilityField = value;
            }
        }
        
        public string BillingAccountNumber {
            get {
                return this.billingAccountNumberField;
            }
            set {
                this.billingAccountNumberField = value;
            }
        }
        
        public string ShippingAccountNumber {
            get {
                return this.shippingAccountNumberField;
            }
            set {
                this.shippingAccountNumberField = value;
            }
        }
        
        public string ShippingAddress {
            get {
                return this.shippingAddressField;
            }
            set {
                this.shippingAddressField = value;
            }
        }
        
        public string Contact {
            get {
                return this.contactField;
            }
            set {
                this.contactField = value;
            }
        }
        
        public OrderHeaderAudiogram Audiogram {
            get {
                return this.audiogramField;
            }
            set {
                this.audiogramField = value;
            }
        }
        
        public string PatientLastName {
            get {
                return this.patientLastNameField;
            }
            set {
                this.patientLastNameField = value;
            }
        }
        
        public string PatientFirstName {
            get {
                return this.patientFirstNameField;
            }
            set {
                this.patientFirstNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PatientBirthDate {
            get {
                return this.patientBirthDateField;
            }
            set {
                this.patientBirthDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PatientBirthDateSpecified {
            get {
                return this.patientBirthDateFieldSpecified;
            }
            set {
                this.patientBirthDateFieldSpecified = value;
            }
        }
        
        public OrderHeaderManufacturer Manufacturer {
            get {
                return this.manufacturerField;
            }
            set {
                this.manufacturerField = value;
            }
        }
        
        public int CustomerCatalogID {
            get {
                return this.customerCatalogIDField;
            }
            set {
                this.customerCatalogIDField = value;
            }
        }
        
        public string TargetAudience {
            get {
                return this.targetAudienceField;
            }
            set {
                this.targetAudienceField = value;
            }
        }
        
        public string Shipping {
            get {
                return this.shippingField;
            }
            set {
                this.shippingField = value;
            }
        }
        
        public string Service {
            get {
                return this.serviceField;
            }
            set {
                this.serviceField = value;
            }
        }
        
        public string PONumber {
            get {
                return this.pONumberField;
            }
            set {
                this.pONumberField = value;
            }
        }
        
        public string SpecialInstructions {
            get {
                return this.specialInstructionsField;
            }
            set {
                this.specialInstructionsField = value;
            }
        }
        
        public string LanguageBooklet {
            get {
                return this.languageBookletField;
            }
            set {
                this.languageBookletField = value;
            }
        }
        
        public OrderHeaderLanguageBookletID LanguageBookletID {
            get {
                return this.languageBookletIDField;
            }
            set {
                this.languageBookletIDField = value;
            }
        }
        
        public string eTonaDatabaseID {
            get {
                return this.eTonaDatabaseIDField;
            }
            set {
                this.eTonaDatabaseIDField = value;
            }
        }
        
        public int eTonaOrderID {
            get {
                return this.eTonaOrderIDField;
            }
            set {
                this.eTonaOrderIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eTonaOrderIDSpecified {
            get {
                return this.eTonaOrderIDFieldSpecified;
            }
            set {
                this.eTonaOrderIDFieldSpecified = value;
            }
        }
        
        public string eBOSOrderID {
            get {
                return this.eBOSOrderIDField;
            }
            set {
                this.eBOSOrderIDField = value;
            }
        }
        
        public string BarcodeFormat {
            get {
                return this.barcodeFormatField;
            }
            set {
                this.barcodeFormatField = value;
            }
        }
        
        public int FittingSystemID {
            get {
                return this.fittingSystemIDField;
            }
            set {
                this.fittingSystemIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FittingSystemIDSpecified {
            get {
                return this.fittingSystemIDFieldSpecified;
            }
            set {
                this.fittingSystemIDFieldSpecified = value;
            }
        }
        
        public OrderHeaderShippingToType ShippingToType {
            get {
                return this.shippingToTypeField;
            }
            set {
                this.shippingToTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShippingToTypeSpecified {
            get {
                return this.shippingToTypeFieldSpecified;
            }
            set {
                this.shippingToTypeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("FileInformation", IsNullable=false)]
        public OrderHeaderFileInformation[] RelatedFileInformation {
            get {
                return this.relatedFileInformationField;
            }
            set {
                this.relatedFileInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class OrderHeaderAudiogram {
        
        private OrderHeaderAudiogramSpeech[] speechField;
        
        private OrderHeaderAudiogramPureTone[] pureToneField;
        
        [System.Xml.Serialization.XmlElementAttribute("Speech")]
        public OrderHeaderAudiogramSpeech[] Speech {
            get {
                return this.speechField;
            }
            set {
                this.speechField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PureTone")]
        public OrderHeaderAudiogramPureTone[] PureTone {
            get {
                return this.pureToneField;
            }
            set {
                this.pureToneField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class OrderHeaderAudiogramSpeech {
        
        private OrderHeaderAudiogramSpeechType typeField;
        
        private float sRTField;
        
        private float mCLField;
        
        private float uCLField;
        
        public OrderHeaderAudiogramSpeechType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public float SRT {
            get {
                return this.sRTField;
            }
            set {
                this.sRTField = value;
            }
        }
        
        public float MCL {
            get {
                return this.mCLField;
            }
            set {
                this.mCLField = value;
            }
        }
        
        public float UCL {
            get {
                return this.uCLField;
            }
            set {
                this.uCLField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class OrderHeaderAudiogramPureTone {
        
        private OrderHeaderAudiogramPureToneSide sideField;
        
        private OrderHeaderAudiogramPureToneType typeField;
        
        private string frequencyField;
        
        private float valueField;
        
        private OrderHeaderAudiogramPureToneAudiogramPointType audiogramPointTypeField;
        
        public OrderHeaderAudiogramPureToneSide Side {
            get {
                return this.sideField;
            }
            set {
                this.sideField = value;
            }
        }
        
        public OrderHeaderAudiogramPureToneType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
        
        public float Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        public OrderHeaderAudiogramPureToneAudiogramPointType AudiogramPointType {
            get {
                return this.audiogramPointTypeField;
            }
            set {
                this.audiogramPointTypeField = value;
            }
        }
    }
}
