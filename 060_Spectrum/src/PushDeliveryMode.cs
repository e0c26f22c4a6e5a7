using System;
using System.Diagnostics;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(TypeName="push-delivery-mode", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
public class pushdeliverymode {
    
    private batchnotifications batchnotificationsField;
    
    private string destinationurlField;
    
    private uint heartbeatintervalField;
    
    private bool heartbeatintervalFieldSpecified;
    
    private string passwordField;
    
    private string usernameField;
    
    [System.Xml.Serialization.XmlElementAttribute("destination-url")]
    public string destinationurl {
        get {
            return this.destinationurlField;
        }
        set {
            this.destinationurlField = value;
        }
    }

    public string username {
        get {
            return this.usernameField;
        }
        set {
            this.usernameField = value;
        }
    }
    
    public string password {
        get {
            return this.passwordField;
        }
        set {
            this.passwordField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("batch-notifications")]
    public batchnotifications batchnotifications {
        get {
            return this.batchnotificationsField;
        }
        set {
            this.batchnotificationsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("heartbeat-interval")]
    public uint heartbeatinterval {
        get {
            return this.heartbeatintervalField;
        }
        set {
            this.heartbeatintervalField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool heartbeatintervalSpecified {
        get {
            return this.heartbeatintervalFieldSpecified;
        }
        set {
            this.heartbeatintervalFieldSpecified = value;
        }
    }
}
