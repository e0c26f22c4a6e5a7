namespace Evmeto.IntegrationPack.CA.Spectrum.Spectrum92XML.Response {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="connection-response-list", Namespace="http://www.ca.com/spectrum/restful/schema/response")]
    [System.Xml.Serialization.XmlRootAttribute("connection-response-list", Namespace="http://www.ca.com/spectrum/restful/schema/response", IsNullable=false)]
    public partial class connectionresponselist {
        
        private connectionresponse[] connectionresponseField;
        
        [System.Xml.Serialization.XmlElementAttribute("connection-response", IsNullable=true)]
        public connectionresponse[] connectionresponse {
            get {
                return this.connectionresponseField;
            }
            set {
                this.connectionresponseField = value;
            }
        }
    }
}
