namespace Zenrovio.Shared.CommonOrderService {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.CommonOrderServices/OrderStatusEvents")]
    public enum OrderStatusEventsStatusEventStatus {
        
        Shipped,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.CommonOrderServices/OrderStatusEvents")]
    public enum OrderStatusEventsStatusEventShippedEventDetailsShippingCompany {
        
        Other,
    }
}
