using System;
using System.Diagnostics;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(TypeName="pull-delivery-mode", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
public class pulldeliverymode {
    
    private uint maxnotificationsField;
    
    private uint maxqueuesizeField;
    
    private uint pullintervalField;
    
    public pulldeliverymode() {
        this.maxnotificationsField = ((uint)(100));
        this.maxqueuesizeField = ((uint)(10000));
    }
    
    [System.Xml.Serialization.XmlElementAttribute("max-notifications")]
    [System.ComponentModel.DefaultValueAttribute(typeof(uint), "100")]
    public uint maxnotifications {
        get {
            return this.maxnotificationsField;
        }
        set {
            this.maxnotificationsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("max-queue-size")]
    [System.ComponentModel.DefaultValueAttribute(typeof(uint), "10000")]
    public uint maxqueuesize {
        get {
            return this.maxqueuesizeField;
        }
        set {
            this.maxqueuesizeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("pull-interval")]
    public uint pullinterval {
        get {
            return this.pullintervalField;
        }
        set {
            this.pullintervalField = value;
        }
    }
}
