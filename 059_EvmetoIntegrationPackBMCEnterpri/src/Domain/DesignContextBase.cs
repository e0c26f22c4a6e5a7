namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Activities;
    using WebService;

    /// <summary>
    /// Base class for activity Design and Redesign context helpers.
    /// </summary>
    public abstract class DesignContextBase
    {
        /// <summary>
        /// Initializes the Web Service wrapper.
        /// </summary>
        /// <param name="config">Web Service configuration</param>
        protected DesignContextBase(WebServiceConfig config)
        {
            // Design-time contexts have no runbook logging, so the wrapper gets a logger that
            // discards every message.
            ImpactManagerService = new ImpactManagerWrapper(config, new DummyActivityLogger());
        }

        /// <summary>
        /// Initializes the context with an externally-provided Web Service wrapper.
        /// </summary>
        /// <param name="impactManagerService">Web Service wrapper.</param>
        protected DesignContextBase(IImpactManagerService impactManagerService)
        {
            ImpactManagerService = impactManagerService;
        }

        /// <summary>
        /// Gets a reference to the Web Service Wrapper used to query
        /// BPPM servers.
        /// </summary>
        protected IImpactManagerService ImpactManagerService { get; private set; }

        /// <summary>
        /// Initializes design-time properties for an activity.
        /// </summary>
        /// <param name="cellName">Web Service cell name to query.</param>
        /// <param name="designer">Activity Designer instance.</param>
        public virtual void Design(string cellName, IActivityDesigner designer)
        {
            DesignRequiredProperties(cellName, designer);
        }

        /// <summary>
        /// Redesigns an activity.
        /// </summary>
        /// <param name="cellName">Web Service cell name to query.</param>
        /// <param name="designer">Activity Designer instance.</param>
        /// <param name="request">Supplies information that the IP can use to determine what design changes must be made.</param>
        public virtual void Redesign(string cellName, IActivityDesigner designer, IRedesignRequest request)
        {
            // Redesign falls back to the base "EVENT" class when no event class has been entered
            // yet.
            var eventClass = GetEventClass(request);
            RedesignRequiredProperties(cellName, eventClass, designer);
        }

        /// <summary>
        /// Gets the value of an input field on the Activity.
        /// </summary>
        /// <param name="name">The name of the input, e.g. "Event Class".</param>
        /// <param name="request">Redesign request.</param>
        /// <returns>The value, or <c>string.Empty</c> if it cannot be found.</returns>
        protected static string GetInputValue(string name, IRedesignRequest request)
        {
            // ReSharper disable ConvertToLambdaExpression
            var redesignInputs = request.RedesignInputs
                .ToDictionary(x => x.Key, x => x.Value);
            // ReSharper restore ConvertToLambdaExpression

            var input = redesignInputs.ContainsKey(name)
                ? redesignInputs[name]
                : null;
            // A missing input, a null input and an input whose string value is null all come back
            // as string.Empty, so callers only test for empty.
            return input == null ? string.Empty : input.AsString() ?? string.Empty;
        }

        /// <summary>
        /// Gets the event class from the Design context.
        /// </summary>
        /// <returns>Name of the event class.</returns>
        protected static string GetEventClass(IRedesignRequest request)
        {
            // The key must match the activity's "Event Class" input name exactly, because
            // dictionary lookup here is case-sensitive.
            var eventClass = GetInputValue("Event Class", request);

            // An empty selection means "EVENT", the root class, so properties can still be
            // designed before a class is chosen.
            return string.IsNullOrEmpty(eventClass)
                ? "EVENT"
                : eventClass;
        }

        /// <summary>
        /// Gets the names of available event classes from the Event Manager.
        /// </summary>
        /// <param name="cellName">Cell name to query.</param>
        /// <returns>List of event class names.</returns>
        protected IEnumerable<string> GetEventClasses(string cellName)
        {
            var eventClassBuilder = new EventClassDefinitionBuilder(ImpactManagerService);
            // ToList runs the server query once; the count and the Select below then work on the
            // same materialized list instead of querying the cell twice.
            var eventClasses = eventClassBuilder.BuildClassDefinitions(cellName).ToList();
            var classChoices = new List<string>(eventClasses.Count());
            classChoices.AddRange(eventClasses.Select(def => def.ClassName));
            // Sorted with the current culture's default string ordering, so designers always show
            // the class names in a stable alphabetical order whatever order the server returns
            // them in.
            classChoices.Sort();
            return classChoices;
        }

        /// <summary>
        /// Initializes the activity design.
        /// </summary>
        /// <param name="cellName">Cell name.</param>
        /// <param name="designer">Activity designer.</param>
        protected abstract void DesignRequiredProperties(string cellName, IActivityDesigner designer);

        /// <summary>
        /// Redesigns the activity.
        /// </summary>
        /// <param name="cellName">Cell name.</param>
        /// <param name="eventClass">Event class.</param>
        /// <param name="designer">Activity designer.</param>
        protected abstract void RedesignRequiredProperties(
            string cellName, string eventClass, IActivityDesigner designer);

        /// <summary>
        /// Every method is a no-op on purpose, so logging calls made by the wrapper at design time
        /// have no effect.
        /// </summary>
        private class DummyActivityLogger : IActivityLogger
        {
            public void LogInfo(string message, params object[] args)
            {
            }

            public void LogWarning(string message, params object[] args)
            {
            }

            public void LogError(string message, params object[] args)
            {
            }

            public void ReportInfo(string summary, string details)
            {
            }

            public void ReportWarning(string summary, string details)
            {
            }

            public void ReportError(string summary, string details)
            {
            }
        }
    }
}
