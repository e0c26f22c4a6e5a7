/*
 * Maps each ISpectrumProvider method onto one HTTP call built by Call, which adds the credentials,
 * serializes any request body and deserializes the reply into the method's response type.
 * UpdateAlarm alone is handed to a short-lived SpectrumProvider. No connection or state outlives a
 * call, so Dispose has nothing to release.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Evmeto.IntegrationPack.CA.Spectrum.Domain;
using Evmeto.IntegrationPack.CA.Spectrum.Spectrum92XML.Request;
using Evmeto.IntegrationPack.CA.Spectrum.Spectrum92XML.Response;

/// <summary>
/// Mono's WCF web client ignores [XmlSerializerFormat] and writes and reads every body with the DataContractSerializer,
/// so under Mono ISpectrumService's calls can't exchange Spectrum's XML. This transport sends each call of the contract
/// the way WCF does on .NET Framework (same method, URI template and XmlSerializer bodies, Basic auth) to the
/// stand-in; UpdateAlarm, which the provider sends itself, goes through the pack's SpectrumProvider.
/// </summary>
public class XmlWire : ISpectrumProvider
{
    private readonly string url, user, password;

    public XmlWire(string url, string user, string password) { this.url = url; this.user = user; this.password = password; }

    private T Call<T>(string method, string path, object body = null)
    {
        // The path is appended to the base URL as-is, so the URL must end in '/' for "alarms/" to
        // land under it.
        var request = (HttpWebRequest)WebRequest.Create(url + path);
        request.Method = method;
        // Basic credentials are "user:password" as UTF-8 in base64, for example "spectrum:secret".
        request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
        if (body != null)
        {
            request.ContentType = "application/xml; charset=UTF-8";
            // The content type is set only when there is a body, and the body is fully written
            // before GetResponse sends the request.
            using (var stream = request.GetRequestStream()) new XmlSerializer(body.GetType()).Serialize(stream, body);
        }
        // The using blocks close the response and its stream after reading, which frees the
        // connection for the next call.
        using (var response = request.GetResponse())
        using (var stream = response.GetResponseStream())
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
    }

    /// <summary>
    /// bool.ToString() gives "True" or "False", so ToLowerInvariant sends "true" or "false".
    /// </summary>
    public modelupdateresponselist SetIsManaged(string modelHandle, bool value) => Call<modelupdateresponselist>("PUT", $"model/{modelHandle}?attr=0x1295d&val={value.ToString().ToLowerInvariant()}");
    public eventresponselist CreateEvent(eventrequest eventRequest) => Call<eventresponselist>("POST", "events/", eventRequest);
    public modelresponselist GetModels(modelrequest modelRequest) => Call<modelresponselist>("POST", "models/", modelRequest);
    public alarmresponselist GetAlarms(alarmrequest alarmRequest) => Call<alarmresponselist>("POST", "alarms/", alarmRequest);
    public alarmresponselist GetAlarmsByLink(string id, string start, string throttleSize) =>
        Call<alarmresponselist>("GET", $"alarms/?id={Uri.EscapeDataString(id)}&start={Uri.EscapeDataString(start)}&throttlesize={Uri.EscapeDataString(throttleSize)}");
    public alarmupdateresponselist AcknowledgeAlarm(string alarmId, bool acknowledge) => Call<alarmupdateresponselist>("PUT", $"alarms/{alarmId}?attr=0x11f4d&val={acknowledge.ToString().ToLowerInvariant()}");
    public deletealarmresponse DeleteAlarm(string alarmId) => Call<deletealarmresponse>("DELETE", $"alarms/{alarmId}");
    public subscriptionresponse PostSubscription(subscriptionrequest subscriptionRequest) => Call<subscriptionresponse>("POST", "subscription/", subscriptionRequest);
    public notificationlist PullSubscription(string subscriptionId) => Call<notificationlist>("GET", $"subscription/{subscriptionId}");
    public modelresponselist GetDevices() => Call<modelresponselist>("GET", "devices?attr=0x1006e");

    public alarmupdateresponselist UpdateAlarm(string alarmId, Dictionary<string, string> attributes)
    {
        // A new SpectrumProvider is built from the same URL and credentials for each update and
        // disposed after it.
        using (var provider = new SpectrumProvider(new Uri(url), user, password, false)) return provider.UpdateAlarm(alarmId, attributes);
    }

    public void Dispose() { }
}
