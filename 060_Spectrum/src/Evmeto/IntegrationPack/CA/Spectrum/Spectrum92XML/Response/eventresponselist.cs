namespace Evmeto.IntegrationPack.CA.Spectrum.Spectrum92XML.Response {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="event-response-list", Namespace="http://www.ca.com/spectrum/restful/schema/response")]
    [System.Xml.Serialization.XmlRootAttribute("event-response-list", Namespace="http://www.ca.com/spectrum/restful/schema/response", IsNullable=false)]
    public partial class eventresponselist {
        
        private eventresponse[] eventresponseField;
        
        [System.Xml.Serialization.XmlElementAttribute("event-response", IsNullable=true)]
        public eventresponse[] eventresponse {
            get {
                return this.eventresponseField;
            }
            set {
                this.eventresponseField = value;
            }
        }
    }
}
