using System;
using System.Diagnostics;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(TypeName="update-models-request", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
[System.Xml.Serialization.XmlRootAttribute("update-models-request", Namespace="http://www.ca.com/spectrum/restful/schema/request", IsNullable=false)]
public class updatemodelsrequest {
    
    private attributevalue[] attributevalueField;
    
    private targetmodels targetmodelsField;
    
    private int throttlesizeField;
    
    private bool throttlesizeFieldSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute("target-models")]
    public targetmodels targetmodels {
        get {
            return this.targetmodelsField;
        }
        set {
            this.targetmodelsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("attribute-value")]
    public attributevalue[] attributevalue {
        get {
            return this.attributevalueField;
        }
        set {
            this.attributevalueField = value;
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
