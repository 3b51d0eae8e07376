namespace Zenrovio.Shared.CommonOrderService {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.CommonOrderServices/OrderStatusEvents")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://Zenrovio.CommonOrderServices/OrderStatusEvents", IsNullable=false)]
    public class OrderStatusEvents {
        
        private OrderStatusEventsStatusEvent[] statusEventField;
        
        [System.Xml.Serialization.XmlElementAttribute("StatusEvent", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OrderStatusEventsStatusEvent[] StatusEvent {
            get {
                return this.statusEventField;
            }
            set {
                this.statusEventField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.CommonOrderServices/OrderStatusEvents")]
    public class OrderStatusEventsStatusEvent {
        
        private OrderStatusEventsStatusEventShippedEventDetails shippedEventDetailsField;
        
        private OrderStatusEventsStatusEventStatus statusField;
        
        private System.DateTime eventTimeUtcField;
        
        private uint eBOSOrderIDField;
        
        private uint eBOSLineItemIDField;
        
        private string eRPDocumentNumberField;
        
        private string eRPInvoiceNumberField;
        
        private ulong statusTokenField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OrderStatusEventsStatusEventShippedEventDetails ShippedEventDetails {
            get {
                return this.shippedEventDetailsField;
            }
            set {
                this.shippedEventDetailsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public OrderStatusEventsStatusEventStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime EventTimeUtc {
            get {
                return this.eventTimeUtcField;
            }
            set {
                this.eventTimeUtcField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint eBOSOrderID {
            get {
                return this.eBOSOrderIDField;
            }
            set {
                this.eBOSOrderIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint eBOSLineItemID {
            get {
                return this.eBOSLineItemIDField;
            }
            set {
                this.eBOSLineItemIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ERPDocumentNumber {
            get {
                return this.eRPDocumentNumberField;
            }
            set {
                this.eRPDocumentNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ERPInvoiceNumber {
            get {
                return this.eRPInvoiceNumberField;
            }
            set {
                this.eRPInvoiceNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong StatusToken {
            get {
                return this.statusTokenField;
            }
            set {
                this.statusTokenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://Zenrovio.CommonOrderServices/OrderStatusEvents")]
    public class OrderStatusEventsStatusEventShippedEventDetails {
        
        private OrderStatusEventsStatusEventShippedEventDetailsShippingCompany shippingCompanyField;
        
        private bool shippingCompanyFieldSpecified;
        
        private string trackingURLField;
        
        private string shipmentTrackingNumberField;
        
        private string quantityShippedField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public OrderStatusEventsStatusEventShippedEventDetailsShippingCompany ShippingCompany {
            get {
                return this.shippingCompanyField;
            }
            set {
                this.shippingCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShippingCompanySpecified {
            get {
                return this.shippingCompanyFieldSpecified;
            }
            set {
                this.shippingCompanyFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TrackingURL {
            get {
                return this.trackingURLField;
            }
            set {
                this.trackingURLField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ShipmentTrackingNumber {
            get {
                return this.shipmentTrackingNumberField;
            }
            set {
                this.shipmentTrackingNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string QuantityShipped {
            get {
                return this.quantityShippedField;
            }
            set {
                this.quantityShippedField = value;
            }
        }
    }
}
