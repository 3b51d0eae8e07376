namespace Zenrovio.Shared.OrderSchema {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum HASelectionSide {
        
        Left,
        
        Right,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class HASelectionWarranty {
        
        private HASelectionWarrantyDuration durationField;
        
        public HASelectionWarrantyDuration Duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum HASelectionWarrantyDuration {
        
        One,
        
        Two,
        
        Three,
        
        Four,
        
        Five,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class HASelectionProductLine {
        
        private int iDField;
        
        private string descriptionField;
        
        private string resourceIDField;
        
        public int ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string ResourceID {
            get {
                return this.resourceIDField;
            }
            set {
                this.resourceIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class HASelectionProductFamily {
        
        private int iDField;
        
        private string descriptionField;
        
        private string resourceIDField;
        
        public int ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string ResourceID {
            get {
                return this.resourceIDField;
            }
            set {
                this.resourceIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class HASelectionStyle {
        
        private int iDField;
        
        private string descriptionField;
        
        private string resourceIDField;
        
        public int ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string ResourceID {
            get {
                return this.resourceIDField;
            }
            set {
                this.resourceIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class HASelectionDesignGroup {
        
        private int iDField;
        
        private string descriptionField;
        
        private string resourceIDField;
        
        public int ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string ResourceID {
            get {
                return this.resourceIDField;
            }
            set {
                this.resourceIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class HASelectionCircuitFeaturePackage {
        
        private int iDField;
        
        private string descriptionField;
        
        private string resourceIDField;
        
        public int ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string ResourceID {
            get {
                return this.resourceIDField;
            }
            set {
                this.resourceIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public enum HASelectionHAType {
        
        Unknown,
        
        SValue,
        
        CValue,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class OptionSummaryOptionsGroup {
        
        private int iDField;
        
        private string descriptionField;
        
        private string resourceIDField;
        
        public int ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string ResourceID {
            get {
                return this.resourceIDField;
            }
            set {
                this.resourceIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.Shared.OrderSchema")]
    public class OptionSummaryOptionsOption {
        
        private int iDField;
        
        private string descriptionField;
        
        private string resourceIDField;
        
        private bool isDefaultValueField;
        
        public int ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string ResourceID {
            get {
                return this.resourceIDField;
            }
            set {
                this.resourceIDField = value;
            }
        }
        
        public bool IsDefaultValue {
            get {
                return this.isDefaultValueField;
            }
            set {
                this.isDefaultValueField = value;
            }
        }
    }
}
