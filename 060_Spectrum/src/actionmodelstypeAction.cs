using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ServiceModel.Channels;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
public enum actionmodelstypeAction {
    
    FIND_DEV_MODELS_BY_IP,
    
    FIND_ALL_DEVICE_MODELS,
    
    FIND_DEV_MODELS_BY_IP_RANGE,
    
    FIND_PORT_MODELS_BY_IP,
    
    FIND_PORT_MODELS_BY_IP_RANGE,
    
    GET_INTERFACES,
}
