using System;
using System.Diagnostics;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(TypeName="mtype-subscription-request", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
public class mtypesubscriptionrequest {
    
    private requestedattribute[] attrsField;
    
    private string[] mtypeidField;
    
    [System.Xml.Serialization.XmlElementAttribute("mtype-id")]
    public string[] mtypeid {
        get {
            return this.mtypeidField;
        }
        set {
            this.mtypeidField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("attrs")]
    public requestedattribute[] attrs {
        get {
            return this.attrsField;
        }
        set {
            this.attrsField = value;
        }
    }
}
