/*
 * Declares the Spectrum REST endpoints as a WCF web contract, so a WCF client can turn each method
 * call into an HTTP request and deserialize the XML reply into the generated response classes. URI
 * templates fill path and query variables from method parameters by name. POST operations send
 * their single request object as the XML body. Every operation uses bare body style, so request
 * and response objects are the root XML elements rather than being wrapped in an operation
 * element.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ServiceModel.Channels;

namespace Evmeto.IntegrationPack.CA.Spectrum.Web
{
    /// <summary>
    /// XmlSerializerFormat makes WCF use XmlSerializer instead of the data contract serializer,
    /// which matches the generated types marked with XmlType attributes.
    /// </summary>
    [XmlSerializerFormat()]
    [ServiceContract]
    public interface ISpectrumService
    {
        [OperationContract]
        [WebGet(UriTemplate = "landscapes/", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        landscaperesponse GetLandscapes();

        /// <summary>
        /// The attribute id is a literal in the template; only modelHandle and enable vary. For
        /// example, handle "0x100" with enable true gives a PUT to model/0x100 with val=true.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "model/{modelHandle}?attr=0x1295d&val={enable}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        modelupdateresponselist SetIsManaged(string modelHandle, bool enable);

        [OperationContract]
        [WebInvoke(Method="POST", UriTemplate = "events/", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat =  WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        eventresponselist CreateEvent(eventrequest eventRequest);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "models/", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        modelresponselist GetModels(modelrequest modelRequest);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "alarms/", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        alarmresponselist GetAlarms(alarmrequest alarmRequest);

        /// <summary>
        /// Same alarms path as GetAlarms, but sent as a GET. Its id, start and throttlesize come
        /// only from the query string, and no body is sent.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "alarms/?id={id}&start={start}&throttlesize={throttleSize}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        alarmresponselist GetAlarmsByLink(string id, string start, string throttleSize);

        /// <summary>
        /// As in SetIsManaged, the attribute id is fixed in the template; only the alarm id in the
        /// path and the value vary.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "alarms/{alarmId}?attr=0x11f4d&val={acknowledge}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        alarmupdateresponselist AcknowledgeAlarm(string alarmId, bool acknowledge);

        /// <summary>
        /// DELETE with only the alarm id in the path. RequestFormat has no effect here because
        /// there is no body parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "alarms/{alarmId}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        deletealarmresponse DeleteAlarm(string alarmId);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "subscription/", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml)]
        subscriptionresponse PostSubscription(subscriptionrequest subscriptionRequest);

        /// <summary>
        /// Reads notifications for one subscription, identified by the id in the path. Nothing is
        /// sent in the body.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "subscription/{subscriptionId}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        notificationlist PullSubscription(string subscriptionId);

        /// <summary>
        /// Takes no parameters and its attribute query is fixed, so every call requests the same
        /// URL.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "devices?attr=0x1006e", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        modelresponselist GetDevices();
    }
}
