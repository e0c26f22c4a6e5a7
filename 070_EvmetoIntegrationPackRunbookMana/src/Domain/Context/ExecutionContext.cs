/*
 * Implements the activity operations shared by service-specific subclasses and leaves every
 * service call to abstract members that those subclasses fill in. Inputs and filters are read from
 * the request and results go out through the response; a missing input yields a null runtime value
 * instead of an error. StartRunbook creates a job, can poll it until it stops running, and then
 * publishes its status and output parameters as JSON. MonitorEvents polls for events and returns
 * once new ones are published.
 */
using Evmeto.IntegrationPack.RunbookManagement.Activities;
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.Domain;
using Evmeto.IntegrationPack.RunbookManagement.Domain.Context;
using Evmeto.IntegrationPack.RunbookManagement.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain.Context
{
    public abstract class ExecutionContext : IExecutionContext
    {
        public abstract int GetEvents();
        public abstract int GetJobs();
        public abstract int GetRunbooks();
        protected abstract void GetEventsAfterTimestamp(DateTime timestamp, out List<EventData> eventsAfterTimestamp);

        public int MonitorEvents(Monitor monitor, int intervalSeconds)
        {
            var interval = TimeSpan.FromSeconds(intervalSeconds);

            List<EventData> eventsAfterTimestamp;
            // Loops until at least one new event survives the response's filtering. The sleep
            // comes first, so even the first check waits one full interval.
            while (true)
            {
                try
                {
                    Thread.Sleep(interval);
                    GetEventsAfterTimestamp(monitor.TimeStamp, out eventsAfterTimestamp);
                    // Set only after a fetch succeeds. Errors before the first successful fetch
                    // are therefore rethrown, while later ones are reported as warnings and
                    // polling continues.
                    monitor.MonitoringEvents = true;

                    var newEvents = eventsAfterTimestamp.Where(evt => !monitor.EventIdCache.Exists(x => x == evt.EventId)).ToList();

                    if (newEvents.Any())
                    {
                        // The cache is replaced by every ID in this fetch, not just the new ones.
                        // For example, cache {A,B} with fetch {A,B,C} publishes C and leaves
                        // {A,B,C}, so events that the next fetch repeats are skipped.
                        monitor.EventIdCache.Clear();
                        foreach (var eventData in eventsAfterTimestamp)
                        {
                            monitor.EventIdCache.Add(eventData.EventId);
                        }

                        var published = Response.WithFiltering().PublishRange(newEvents);
                        // If filtering drops every new event, the count is zero and the loop keeps
                        // polling instead of returning.
                        if (published > 0)
                        {
                            return published;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (monitor.MonitoringEvents)
                    {
                        var warningMessage = "An error occurred during monitoring.  The monitor will try to reconnect and will resume monitoring once connection is regained. Exception: " + ex.Message;
                        Response.ReportWarningEvent("Monitor Events", warningMessage);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        public abstract void StopRunbook();

        public void StartRunbook(Action<Guid> publishJobId)
        {
            // Throws the missing input exception when Runbook ID is empty, before any service call
            // is made.
            VerifyThat("Runbook ID").IsNotNullOrEmpty();
            var runbookId = GetInputValue("Runbook ID").AsGuid();
            var runbookServerName = GetInputValue("Runbook Server").AsString();

            var jobData = CreateRunbookJob(runbookId, GetParameterValues(), runbookServerName);
            // A null job ends the activity without publishing a job ID or a status.
            if (jobData == null)
            {
                return;
            }

            var jobId = new Guid(jobData.JobId);
            // The job ID is published before any waiting, so it is available even when completion
            // is not awaited.
            publishJobId(jobId);
            var waitForCompletion = GetInputValue("Wait for Completion").AsBoolean();
            if (!waitForCompletion)
            {
                return;
            }

            // Polls once per second with no time limit. If GetJob returns null, the loop ends and
            // the status is published as Unknown.
            while (jobData != null && jobData.IsRunning())
            {
                Thread.Sleep(TimeSpan.FromSeconds(1));
                jobData = GetJob(jobId);
            }

            if (jobData != null)
            {
                // Server details are published only when the finished job names a server.
                if (!string.IsNullOrEmpty(jobData.RunbookServerId))
                {
                    var runbookServerData = GetRunbookServer(new Guid(jobData.RunbookServerId));
                    Response.Publish("Runbook Server", runbookServerData.Name);
                    Response.Publish("Runbook Server ID", runbookServerData.RunbookServerId);
                }

                Response.Publish("Status", jobData.Status);
                PublishRunbookExecutionData(new Guid(jobData.JobId));
            }
            else
            {
                Response.Publish("Status", "Unknown");
            }
        }

        private IDictionary<string, string> GetParameterValues()
        {
            var parameters = new Dictionary<string, string>();
            var parameterCount = GetInputValue("Parameter Count").AsInt32();
            // Indices are 1-based and run up to Parameter Count inclusive, so a count of 0 gives
            // an empty dictionary. A repeated name keeps the last value.
            for (var i = 1; i <= parameterCount; i++)
            {
                var name = GetInputValue(ParameterFormatter.ParameterName(i)).AsString();
                var value = GetInputValue(ParameterFormatter.ParameterValue(i)).AsString();
                parameters[name] = value;
            }

            return parameters;
        }

        protected void PublishRunbookExecutionData(Guid jobId)
        {
            var json = ToJson(GetRunbookExecutionData(jobId));
            Response.Publish("Return Data", json);
        }

        /// <summary>
        /// Builds one entry per runbook instance of the job and keeps only parameters whose
        /// Direction is "Out", so input parameters are not echoed back.
        /// </summary>
        private List<RunbookExecutionData> GetRunbookExecutionData(Guid jobId)
        {
            var returnData = new List<RunbookExecutionData>();

            var runbookInstances = GetRunbookInstances(jobId);
            foreach (var runbookInstance in runbookInstances)
            {
                var runbookExecutionData = new RunbookExecutionData
                {
                    RunbookInstanceId = new Guid(runbookInstance.RunbookInstanceId)
                };

                var parameters = GetRunbookInstanceParameters(new Guid(runbookInstance.RunbookInstanceId));
                foreach (var parameter in parameters)
                {
                    if (parameter.Direction == "Out")
                    {
                        runbookExecutionData.Parameters.Add(new ParameterInstance(parameter));
                    }
                }

                returnData.Add(runbookExecutionData);
            }

            return returnData;
        }

        /// <summary>
        /// JavaScriptSerializer turns the list into a JSON array with one object per runbook
        /// instance.
        /// </summary>
        private static string ToJson(object data)
        {
            return new JavaScriptSerializer().Serialize(data);
        }

        protected abstract RunbookServerData GetRunbookServer(Guid id);

        protected abstract IEnumerable<RunbookInstanceData> GetRunbookInstances(Guid jobId);

        protected abstract IEnumerable<RunbookInstanceParameterData> GetRunbookInstanceParameters(Guid runbookInstanceId);

        protected abstract JobData GetJob(Guid jobId);

        protected abstract JobData CreateRunbookJob(Guid runbookId, IDictionary<string, string> runbookParameters, string runbookServerName);

        protected IActivityRequest Request { get; }

        protected IActivityResponse Response { get; }

        protected ExecutionContext(IActivityRequest request, IActivityResponse response)
        {
            Request = request;
            Response = response;
        }

        /// <summary>
        /// A missing input returns the shared null runtime value, so callers can convert without
        /// first checking that the input is present.
        /// </summary>
        protected IRuntimeValue GetInputValue(string name)
        {
            return Request.Inputs.Contains(name)
                ? Request.Inputs[name]
                : NullRuntimeValue.Instance;
        }

        protected IRuntimeValue GetFilterValue(string name)
        {
            // Takes the first filter whose name is equal under case-sensitive ordinal comparison;
            // an absent filter yields the null runtime value.
            var filter = Request.Filters.FirstOrDefault(f => f.Name.Equals(name, StringComparison.Ordinal));
            return filter != null ? filter.Value : NullRuntimeValue.Instance;
        }

        protected Relation GetFilterRelation(string name)
        {
            var filter = Request.Filters.FirstOrDefault(f => f.Name.Equals(name, StringComparison.Ordinal));
            // Defaults to Equal when no filter with that name exists.
            return filter?.Relation ?? Relation.Equal;
        }

        protected IInputValidationContext VerifyThat(string name)
        {
            return new InputValidationContext(name, GetInputValue(name));
        }
    }

    public class InputValidationContext : IInputValidationContext
    {
        public InputValidationContext(string name, IRuntimeValue value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public IRuntimeValue Value { get; private set; }

        /// <summary>
        /// Throws the missing required input exception, carrying the input name, when the value is
        /// null or empty.
        /// </summary>
        public void IsNotNullOrEmpty()
        {
            if (Value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredInputException(Name);
            }
        }
    }
}
