namespace Evmeto.IntegrationPack.CA.Spectrum.Spectrum92XML.Response {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="attribute-enum-response", Namespace="http://www.ca.com/spectrum/restful/schema/response")]
    [System.Xml.Serialization.XmlRootAttribute("attrtibute-enum-response", Namespace="http://www.ca.com/spectrum/restful/schema/response", IsNullable=false)]
    public partial class attributeenumresponse {
        
        private attribute attributeField;
        
        private enumvalue[] enumField;
        
        private AttributeRequestError errorField;
        
        private string errormessageField;
        
        public attribute attribute {
            get {
                return this.attributeField;
            }
            set {
                this.attributeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("enum")]
        public enumvalue[] @enum {
            get {
                return this.enumField;
            }
            set {
                this.enumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AttributeRequestError error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("error-message")]
        public string errormessage {
            get {
                return this.errormessageField;
            }
            set {
                this.errormessageField = value;
            }
        }
    }
}
