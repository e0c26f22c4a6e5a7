/*
 * Routes messages from the shared Logger singleton to one Orchestrator activity response for as
 * long as the object is alive. The constructor subscribes to both Logger events and Dispose
 * unsubscribes, so callers wrap their work in a using block. After disposal this response stops
 * receiving messages.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.NetworkMessaging.Activities
{
    public class OpalisLogger: IDisposable
    {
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

        private void OnEventLogged(object sender, LogEventArgs e)
        {
            // Severities other than Error, Warning and Info are dropped.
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

        private void OnEventReported(object sender, ReportEventArgs e)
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
        /// Only the explicit Dispose path removes the handlers; the finalizer path leaves them
        /// attached.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Logger.Instance.OnEventLogged -= OnEventLogged;
                Logger.Instance.OnEventReported -= OnEventReported;
            }
        }
        
        readonly IActivityResponse _response;
    }
}
