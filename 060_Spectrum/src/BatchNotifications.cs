using System;
using System.Diagnostics;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(TypeName="batch-notifications", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
public class batchnotifications {
    
    private uint maxnotificationsField;
    
    private uint maxtimeField;
    
    public batchnotifications() {
        this.maxnotificationsField = ((uint)(100));
        this.maxtimeField = ((uint)(1000));
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("max-notifications")]
    [System.ComponentModel.DefaultValueAttribute(typeof(uint), "100")]
    public uint maxnotifications {
        get {
            return this.maxnotificationsField;
        }
        set {
            this.maxnotificationsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("max-time")]
    [System.ComponentModel.DefaultValueAttribute(typeof(uint), "1000")]
    public uint maxtime {
        get {
            return this.maxtimeField;
        }
        set {
            this.maxtimeField = value;
        }
    }
}
