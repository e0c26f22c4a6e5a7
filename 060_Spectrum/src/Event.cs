using System;
using System.Diagnostics;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/request")]
public class @event {
    
    private eventtype eventtypeField;
    
    private targetmodels targetmodelsField;
    
    private varbind[] varbindField;
    
    [System.Xml.Serialization.XmlElementAttribute("target-models")]
    public targetmodels targetmodels {
        get {
            return this.targetmodelsField;
        }
        set {
            this.targetmodelsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("event-type")]
    public eventtype eventtype {
        get {
            return this.eventtypeField;
        }
        set {
            this.eventtypeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("varbind")]
    public varbind[] varbind {
        get {
            return this.varbindField;
        }
        set {
            this.varbindField = value;
        }
    }
}
