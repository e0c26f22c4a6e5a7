using System;
using System.Diagnostics;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(TypeName="event-request", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
[System.Xml.Serialization.XmlRootAttribute("event-request", Namespace="http://www.ca.com/spectrum/restful/schema/request", IsNullable=false)]
public class eventrequest {
    
    private @event[] eventField;
    
    private int throttlesizeField;
    
    private bool throttlesizeFieldSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute("event")]
    public @event[] @event {
        get {
            return this.eventField;
        }
        set {
            this.eventField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int throttlesize {
        get {
            return this.throttlesizeField;
        }
        set {
            this.throttlesizeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool throttlesizeSpecified {
        get {
            return this.throttlesizeFieldSpecified;
        }
        set {
            this.throttlesizeFieldSpecified = value;
        }
    }
}
