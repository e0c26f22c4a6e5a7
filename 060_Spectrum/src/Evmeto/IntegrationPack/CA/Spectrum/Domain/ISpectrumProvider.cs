/*
 * Gives callers typed Spectrum operations, each taking or returning the generated request and
 * response objects. Most methods match the web service contract by name and signature.
 * UpdateAlarm, which takes a dictionary of attribute changes, has no counterpart there, and the
 * landscape query is not exposed here.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain
{
    /// <summary>
    /// Implementations extend IDisposable, so whoever creates a provider must dispose of it once
    /// its calls are done.
    /// </summary>
    public interface ISpectrumProvider : IDisposable
    {
        modelupdateresponselist SetIsManaged(string modelHandle, bool value);

        eventresponselist CreateEvent(eventrequest eventRequest);

        modelresponselist GetModels(modelrequest modelRequest);

        alarmresponselist GetAlarms(alarmrequest alarmRequest);

        alarmresponselist GetAlarmsByLink(string id, string start, string throttleSize);

        alarmupdateresponselist AcknowledgeAlarm(string alarmId, bool acknowledge);

        deletealarmresponse DeleteAlarm(string alarmId);

        subscriptionresponse PostSubscription(subscriptionrequest subscriptionRequest);

        notificationlist PullSubscription(string subscriptionId);

        modelresponselist GetDevices();

        alarmupdateresponselist UpdateAlarm(string alarmId, Dictionary<string, string> attributes);
    }
}
