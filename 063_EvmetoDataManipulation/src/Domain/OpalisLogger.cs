/*
 * Bridges the process-wide Logger to one Orchestrator activity response. Construction subscribes
 * to the events on Logger.Instance, and each event is forwarded by severity to the matching log or
 * report method on the response. Dispose unsubscribes, so the object is scoped with using around
 * an activity's Execute body. While it is alive it receives every event raised on the shared
 * logger.
 */
using System;
using Evmeto.DataManipulation.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Domain
{
    public class OpalisLogger : IDisposable
    {
        private readonly IActivityResponse _response;

        public OpalisLogger(IActivityResponse response)
        {
            _response = response;

            Logger.Instance.OnEventLogged += OnEventLogged;
            Logger.Instance.OnEventReported += OnEventReported;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~OpalisLogger()
        {
            Dispose(false);
        }

        void OnEventLogged(object sender, LogEventArgs e)
        {
            // Severities other than Error, Warning and Info match no case and are dropped.
            switch (e.Severity)
            {
                case EventSeverity.Error:
                    _response.LogErrorMessage(e.Message);
                    break;
                case EventSeverity.Warning:
                    _response.LogWarningMessage(e.Message);
                    break;
                case EventSeverity.Info:
                    _response.LogInfoMessage(e.Message);
                    break;
            }
        }

        void OnEventReported(object sender, ReportEventArgs e)
        {
            switch (e.Severity)
            {
                case EventSeverity.Error:
                    _response.ReportErrorEvent(e.Summary, e.Details);
                    break;
                case EventSeverity.Warning:
                    _response.ReportWarningEvent(e.Summary, e.Details);
                    break;
                case EventSeverity.Info:
                    _response.ReportInfoEvent(e.Summary, e.Details);
                    break;
            }
        }

        /// <summary>
        /// The finalizer passes false, so handlers are detached only through an explicit Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Logger.Instance.OnEventLogged -= OnEventLogged;
                Logger.Instance.OnEventReported -= OnEventReported;
            }
        }
    }
}
