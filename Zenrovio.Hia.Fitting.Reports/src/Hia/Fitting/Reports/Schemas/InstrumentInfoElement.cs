using System.Xml.Serialization;

namespace Zenrovio.Hia.Fitting.Reports.Schemas {

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zenrovio.Hia.Fitting.Reports.Schemas")]
public class InstrumentInfoElement {
    
    private IndicatorTonesInfoElement[] indicatorTonesInfoField;
    
    private MediumInfoCell[] configurationInfoField;
    
    private MediumInfoCell[] configurationEarToEarInfoField;
    
    private MediumInfoCell[] configurationBinauralProcessingInfoField;
    
    private MediumInfoCell[] configurationAccessoriesInfoField;
    
    private FeatureInfoElement[] featuresInfoField;

    private MemoryInfoElement[] memoriesInfoField;
    
    private AudiogramInfoSet[] audiogramsInfoField;    
    
    private RECDInfoSet[] recdInfoField;

    private TargetInfoSet[] targetInfoField;

    private CaptureInfoSet[] captureInfoSetField;
    
    private string haInstrumentModelField;
    
    private int memoriesCountField;

    private string haInstrumentSerialNumberField;

    private string haInstrumentIDField;

    private int familyField;

    private string firmwareField;

    private bool isTopazOneField;

    private bool isTopazTwoField;

    private bool isOpalField;

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("iTone", IsNullable=false)]
    public IndicatorTonesInfoElement[] indicatorTonesInfo {
        get {
            return this.indicatorTonesInfoField;
        }
        set {
            this.indicatorTonesInfoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("configNode", IsNullable=false)]
    public MediumInfoCell[] configurationInfo {
        get {
            return this.configurationInfoField;
        }
        set {
            this.configurationInfoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("configEarToEarNode", IsNullable=false)]
    public MediumInfoCell[] configurationEarToEarInfo {
        get {
            return this.configurationEarToEarInfoField;
        }
        set {
            this.configurationEarToEarInfoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("configBinauralProcessingNode", IsNullable=false)]
    public MediumInfoCell[] configurationBinauralProcessingInfo {
        get {
            return this.configurationBinauralProcessingInfoField;
        }
        set {
            this.configurationBinauralProcessingInfoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("configAccessoriesNode", IsNullable=false)]
    public MediumInfoCell[] configurationAccessoriesInfo {
        get {
            return this.configurationAccessoriesInfoField;
        }
        set {
            this.configurationAccessoriesInfoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("featureInfo", IsNullable=false)]
    public FeatureInfoElement[] featuresInfo {
        get {
            return this.featuresInfoField;
        }
        set {
            this.featuresInfoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("memoryInfo", IsNullable=false)]
    public MemoryInfoElement[] memoriesInfo {
        get {
            return this.memoriesInfoField;
        }
        set {
            this.memoriesInfoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("audiogramInfo", IsNullable=false)]
    public AudiogramInfoSet[] audiogramsInfo {
        get {
            return this.audiogramsInfoField;
        }
        set {
            this.audiogramsInfoField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("recdInfo")]
    public RECDInfoSet[] recdInfo {
        get {
            return this.recdInfoField;
        }
        set {
            this.recdInfoField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("targetInfo", IsNullable = true)]
    public TargetInfoSet[] targetInfo
    {
        get
        {
            return this.targetInfoField;
        }
        set
        {
            this.targetInfoField = value;
        }
    }

    [XmlElement("captureInfoSet", IsNullable = true)]
    public CaptureInfoSet[] captureInfoSet
    {
        get
        {
            return this.captureInfoSetField;
        }
        set
        {
            this.captureInfoSetField = value;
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
    public int memoriesCount {
        get {
            return this.memoriesCountField;
        }
        set {
            this.memoriesCountField = value;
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
    public int family {
        get {
            return this.familyField;
        }
        set {
            this.familyField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string firmware {
        get {
            return this.firmwareField;
        }
        set {
            this.firmwareField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isTopazOne {
        get {
            return this.isTopazOneField;
        }
        set {
            this.isTopazOneField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isTopazTwo {
        get {
            return this.isTopazTwoField;
        }
        set {
            this.isTopazTwoField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isOpal {
        get {
            return this.isOpalField;
        }
        set {
            this.isOpalField = value;
        }
    }
}

}
