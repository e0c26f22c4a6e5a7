/*
 * Runtime context for an executing activity. It reads inputs through the inherited indexer, keeps
 * the request's filters, and forwards logging and publishing to an ActivityLogger and an
 * ActivityPublisher that are built on first use over the same activity response. Subclasses supply
 * LogName, which the logger reads when it is created. VerifyThat starts validation chains over an
 * input or any value. WithFiltering wraps the context itself, together with the filters, in a
 * FilteredPublisher.
 */
namespace Evmeto.Common.Integration.Activity.Context1
{
    using Log;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Verify;
    using Publish;
    using Request;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;

    public abstract class ExecuteContext : InputContext, IActivityPublisher, IActivityLogger
    {
        private Lazy<IActivityLogger> _activityLogger;
        private Lazy<IActivityPublisher> _activityPublisher;

        protected ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse)
            : base(activityRequest.Inputs)
        {
            Filters = activityRequest.Filters;

            // Lazy creates the logger on the first Log or Report call and captures LogName at that
            // moment; later changes to LogName do not reach the logger.
            _activityLogger = new Lazy<IActivityLogger>(() =>
                new ActivityLogger(
                    LogName, activityResponse
                    )
            );

            // The publisher is likewise built once, on the first publish, and every later Publish
            // call reuses it.
            _activityPublisher = new Lazy<IActivityPublisher>(() =>
                new ActivityPublisher(
                    activityResponse
                    )
            );
        }

        /// <summary>
        /// Taken from the request at construction; WithFiltering passes it to each
        /// FilteredPublisher it creates.
        /// </summary>
        protected IFilterCollection Filters { get; private set; }

        public abstract string LogName { get; set; }

        public void LogInfo(string message, params object[] arguments)
        {
            _activityLogger.Value.LogInfo(message, arguments);
        }

        public void LogWarning(string message, params object[] arguments)
        {
            _activityLogger.Value.LogWarning(message, arguments);
        }

        public void LogError(string message, params object[] arguments)
        {
            _activityLogger.Value.LogError(message, arguments);
        }

        public void ReportInfo(string summary, string message, params object[] arguments)
        {
            _activityLogger.Value.ReportInfo(summary, message, arguments);
        }

        public void ReportWarning(string summary, string message, params object[] arguments)
        {
            _activityLogger.Value.ReportWarning(summary, message, arguments);
        }

        public void ReportError(string summary, string message, params object[] arguments)
        {
            _activityLogger.Value.ReportError(summary, message, arguments);
        }

        public virtual IVerifyContext VerifyThat(string name)
        {
            // A missing input is verified as an empty value.
            return new VerifyContext(name, this[name]);
        }

        /// <summary>
        /// Takes the value as given rather than reading an input of that name.
        /// </summary>
        public virtual VerifyContext<T> VerifyThat<T>(string name, T value)
        {
            return new VerifyContext<T>(name, value);
        }

        /// <summary>
        /// T is limited to value types; reference types go through PublishObject or PublishObjects.
        /// </summary>
        public void PublishValue<T>(string name, T value) where T : struct
        {
            _activityPublisher.Value.PublishValue(name, value);
        }

        public int PublishTable(DataTable dataTable)
        {
            return _activityPublisher.Value.PublishTable(dataTable);
        }

        public int PublishRows(DataRowCollection rows)
        {
            return _activityPublisher.Value.PublishRows(rows);
        }

        public void PublishRow(DataRow dataRow)
        {
            _activityPublisher.Value.PublishRow(dataRow);
        }

        public void PublishObject<T>(T activityData) where T : class
        {
            _activityPublisher.Value.PublishObject(activityData);
        }

        public void PublishDictionary(IDictionary<string, object> values)
        {
            _activityPublisher.Value.PublishDictionary(values);
        }

        public int PublishValues<T>(string name, IEnumerable<T> values) where T : struct
        {
            return _activityPublisher.Value.PublishValues(name, values);
        }

        public int PublishObjects<T>(IEnumerable<T> values) where T : class
        {
            return _activityPublisher.Value.PublishObjects(values);
        }

        /// <summary>
        /// Builds a new FilteredPublisher on each call and passes this context in as the publisher
        /// it works with.
        /// </summary>
        public IFilteredActivityPublisher WithFiltering()
        {
            return new FilteredPublisher(Filters, this);
        }
    }
}
