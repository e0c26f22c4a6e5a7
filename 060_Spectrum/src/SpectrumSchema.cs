// The Spectrum RESTful schema classes (request, filter and response namespaces) that the other
// xsd-generated files here and the provider use and that no file held, in the same global
// namespace and XML names, written as plain serializable classes.
global using Evmeto.IntegrationPack.CA.Spectrum.Spectrum92XML.Request;
global using Evmeto.IntegrationPack.CA.Spectrum.Spectrum92XML.Response;
using System.Xml.Serialization;

/// <summary>
/// Changing the XmlType name or namespace stops the serializer matching the server's elements.
/// Renaming the C# class does not.
/// </summary>
[XmlType("event-type", Namespace = "http://www.ca.com/spectrum/restful/schema/request")]
public class eventtype {
    [XmlAttribute] public string id { get; set; }
}

[XmlType(Namespace = "http://www.ca.com/spectrum/restful/schema/request")]
public class varbind {
    [XmlAttribute] public string id { get; set; }
    /// <summary>
    /// XmlText on a string array keeps each text node of the element as its own entry. Join the
    /// entries to get the full value.
    /// </summary>
    [XmlText] public string[] Text { get; set; }
}

[XmlType("requested-attribute", Namespace = "http://www.ca.com/spectrum/restful/schema/request")]
public class requestedattribute {
    [XmlAttribute] public string id { get; set; }
}

/// <summary>
/// The C# name alarm1 avoids clashing with the response class alarm in the same global namespace.
/// XmlType keeps "alarm" as the XML name.
/// </summary>
[XmlType("alarm", Namespace = "http://www.ca.com/spectrum/restful/schema/request")]
public class alarm1 {
    [XmlAttribute] public string id { get; set; }
}

[XmlType("attribute-value", Namespace = "http://www.ca.com/spectrum/restful/schema/request")]
public class attributevalue {
    [XmlAttribute] public string id { get; set; }
    [XmlText] public string[] Text { get; set; }
}

[XmlType("attribute-value-type", Namespace = "http://www.ca.com/spectrum/restful/schema/filter")]
public class attributevaluetype {
    [XmlAttribute] public string id { get; set; }
    /// <summary>
    /// With no attribute, this is written and read as a child element named "value".
    /// </summary>
    public string value { get; set; }
}

[XmlType("attribute-list-type", Namespace = "http://www.ca.com/spectrum/restful/schema/filter")]
public class attributelisttype {
    [XmlAttribute] public string id { get; set; }
    /// <summary>
    /// Each value is a repeated "value" child directly under this element, with no wrapper element.
    /// </summary>
    [XmlElement("value")] public string[] value { get; set; }
}

[XmlType(Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class attribute {
    [XmlAttribute] public string id { get; set; }
    [XmlText] public string[] Text { get; set; }
}

[XmlType(Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class alarm {
    [XmlAttribute] public string id { get; set; }
    /// <summary>
    /// The serializer writes this attribute only when errorSpecified is true, and sets
    /// errorSpecified when it reads one. Without that flag, an absent error could not be told from
    /// the enum's default.
    /// </summary>
    [XmlAttribute] public AlarmError error { get; set; }
    [XmlIgnore] public bool errorSpecified { get; set; }
    [XmlElement("attribute")] public attribute[] attribute { get; set; }
}

[XmlType(Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class model {
    [XmlAttribute] public string mh { get; set; }
    [XmlElement("attribute")] public attribute[] attribute { get; set; }
}

[XmlType(Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class link {
    [XmlAttribute] public string rel { get; set; }
    [XmlAttribute] public string href { get; set; }
    [XmlAttribute] public string type { get; set; }
}

[XmlRoot("alarm-response-list", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class alarmresponselist {
    /// <summary>
    /// An absent attribute leaves 0. Text that is not an integer makes deserialization throw.
    /// </summary>
    [XmlAttribute("total-alarms")] public int totalalarms { get; set; }
    /// <summary>
    /// The alarms sit inside one "alarm-responses" wrapper, each as an "alarm" element.
    /// </summary>
    [XmlArray("alarm-responses"), XmlArrayItem("alarm")] public alarm[] alarmresponses { get; set; }
    public link link { get; set; }
}

[XmlRoot("alarm-update-response-list", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class alarmupdateresponselist {
    [XmlArray("alarm-responses"), XmlArrayItem("alarm")] public alarm[] alarmresponses { get; set; }
}

[XmlRoot("delete-alarm-response", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class deletealarmresponse {
    [XmlAttribute] public string id { get; set; }
    /// <summary>
    /// With no errorSpecified flag, this attribute is always written, and an absent one reads as
    /// the enum's default.
    /// </summary>
    [XmlAttribute] public AlarmError error { get; set; }
    [XmlElement("error-message")] public string errormessage { get; set; }
}

[XmlRoot("model-response-list", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class modelresponselist {
    [XmlAttribute("total-models")] public int totalmodels { get; set; }
    [XmlArray("model-responses"), XmlArrayItem("model")] public model[] modelresponses { get; set; }
    public link link { get; set; }
}

[XmlRoot("model-update-response-list", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class modelupdateresponselist {
    [XmlArray("model-responses"), XmlArrayItem("model")] public model[] modelresponses { get; set; }
}

[XmlRoot("subscription-response", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class subscriptionresponse {
    [XmlElement("subscription-id")] public string subscriptionid { get; set; }
}

[XmlType("added-instance", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class addedinstance {
    [XmlAttribute] public bool preexisting { get; set; }
    /// <summary>
    /// The element name chooses the type, so Item holds either an alarm or a model and callers must
    /// check which. Any other type fails on serialization.
    /// </summary>
    [XmlElement("alarm", typeof(alarm))]
    [XmlElement("model", typeof(model))]
    public object Item { get; set; }
}

[XmlType("removed-instance", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class removedinstance {
    [XmlElement("alarm", typeof(alarm))]
    [XmlElement("model", typeof(model))]
    public object Item { get; set; }
}

[XmlRoot("notification-list", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class notificationlist {
    /// <summary>
    /// Added and removed instances are kept mixed, in document order.
    /// </summary>
    [XmlElement("added-instance", typeof(addedinstance))]
    [XmlElement("removed-instance", typeof(removedinstance))]
    public object[] Items { get; set; }
}

[XmlRoot("landscape-response", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class landscaperesponse {
    [XmlArray("landscapes"), XmlArrayItem("landscape")] public string[] landscapes { get; set; }
}

[XmlType("event-response", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class eventresponse {
    [XmlAttribute] public string id { get; set; }
    [XmlAttribute] public EventError error { get; set; }
}

[XmlType("connection-response", Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class connectionresponse {
    [XmlAttribute] public string id { get; set; }
}

[XmlType(Namespace = "http://www.ca.com/spectrum/restful/schema/response")]
public class enumvalue {
    [XmlAttribute] public string name { get; set; }
    [XmlAttribute] public int value { get; set; }
}
