using System;
using System.Diagnostics;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(TypeName="subscription-request", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
[System.Xml.Serialization.XmlRootAttribute("subscription-request", Namespace="http://www.ca.com/spectrum/restful/schema/request", IsNullable=false)]
public class subscriptionrequest {
    
    private simplealarmrequest[] alarmrequestField;
    
    private object itemField;
    
    private modelrequest[] modelrequestField;
    
    private mtypesubscriptionrequest[] mtyperequestField;
    
    private bool sendpreexistinginstancesField;
    
    public subscriptionrequest() {
        this.sendpreexistinginstancesField = false;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("pull-delivery-mode", typeof(pulldeliverymode))]
    [System.Xml.Serialization.XmlElementAttribute("push-delivery-mode", typeof(pushdeliverymode))]
    public object Item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("alarm-request")]
    public simplealarmrequest[] alarmrequest {
        get {
            return this.alarmrequestField;
        }
        set {
            this.alarmrequestField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("model-request")]
    public modelrequest[] modelrequest {
        get {
            return this.modelrequestField;
        }
        set {
            this.modelrequestField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("mtype-request")]
    public mtypesubscriptionrequest[] mtyperequest {
        get {
            return this.mtyperequestField;
        }
        set {
            this.mtyperequestField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("send-preexisting-instances")]
    [System.ComponentModel.DefaultValueAttribute(false)]
    public bool sendpreexistinginstances {
        get {
            return this.sendpreexistinginstancesField;
        }
        set {
            this.sendpreexistinginstancesField = value;
        }
    }
}
