using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ServiceModel.Channels;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum RequestError {
    
    Success,
    
    EndOfResults,
    
    UnexpectedError,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum ModelCreationRequestError {
    
    Success,
    
    NoSuchLandscape,
    
    LandscapeNotAvailable,
    
    LandscapeIsSecondary,
    
    NoPermission,
    
    NoSuchModelType,
    
    InvalidRequest,
    
    InvalidIPAddress,
    
    InvalidCommunityName,
    
    NoResponseFromDevice,
    
    DeviceLimitReached,
    
    AlreadyExists,
    
    PartialFailure,
    
    Failure,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum ModelError {
    
    Success,
    
    NoSuchModel,
    
    NoSuchLandscape,
    
    LandscapeNotAvailable,
    
    LandscapeIsSecondary,
    
    NoPermission,
    
    Failure,
    
    PartialFailure,
    
    UnexpectedError,
}
