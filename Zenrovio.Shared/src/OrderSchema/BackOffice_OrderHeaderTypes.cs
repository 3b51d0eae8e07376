namespace Zenrovio.Shared.OrderSchema {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum OrderHeaderManufacturer {
        
        unitron,
        
        Zenrovio,
        
        TaldaVan,
        
        Brarilio,
        
        SyleDor,
        
        LanraVelGeneral,
        
        PrinovanGroup,
        
        KIND,
        
        Britevo,
        
        Mivenix,
        
        Melbeto,
        
        Pelvitix,
        
        Torlavia,
        
        ZenrovioCloud,
        
        Telriria,
        
        SyleVo,
        
        Torrefen,
        
        Dravenia,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum OrderHeaderLanguageBookletID {
        
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum OrderHeaderShippingToType {
        
        O1,
        
        O3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class OrderHeaderFileInformation {
        
        private OrderHeaderFileInformationAttachmentType attachmentTypeField;
        
        private string originalNameField;
        
        private string fileIdentifierField;
        
        public OrderHeaderFileInformationAttachmentType AttachmentType {
            get {
                return this.attachmentTypeField;
            }
            set {
                this.attachmentTypeField = value;
            }
        }
        
        public string OriginalName {
            get {
                return this.originalNameField;
            }
            set {
                this.originalNameField = value;
            }
        }
        
        public string FileIdentifier {
            get {
                return this.fileIdentifierField;
            }
            set {
                this.fileIdentifierField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum OrderHeaderFileInformationAttachmentType {
        
        AudiometricData,
        
        Miscellaneous,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum OrderHeaderAudiogramSpeechType {
        
        Left,
        
        Right,
        
        Binaural,
        
        Both,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum OrderHeaderAudiogramPureToneSide {
        
        Left,
        
        Right,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum OrderHeaderAudiogramPureToneType {
        
        AirConduction,
        
        BoneConduction,
        
        UncomfortableLoudness,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum OrderHeaderAudiogramPureToneAudiogramPointType {
        
        Normal,
        
        NoResponse,
        
        Estimated,
    }
}
