namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    using System;
    using System.Collections.Generic;

    using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
    using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    /// <summary>
    /// Boilerplate BEM execution content - validates the license, and exposes shared functionality which
    /// is common to all BEM activities.
    /// </summary>
    public abstract class BemExecutionContext : ExecutionContextBase, IDisposable
    {
        /// <summary>
        /// Query result - used to encapsulate the results of a BEM query.
        /// </summary>
        protected class QueryResult
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="BemExecutionContext.QueryResult"/> class.
            /// </summary>
            /// <param name="execCellName">Name of the execution cell.</param>
            /// <param name="events">The events.</param>
            /// <param name="slotDefs">The slot defs.</param>
            public QueryResult(string execCellName, ICollection<BemEvent> events, SlotDefinitions slotDefs)
            {
                ExecCellName = execCellName;
                Events = events;
                SlotDefinitions = slotDefs;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="QueryResult"/> class.
            /// </summary>
            /// <param name="execCellName">Name of the execution cell.</param>
            /// <param name="events">The events.</param>
            public QueryResult(string execCellName, ICollection<BemEvent> events)
            {
                // SlotDefinitions stays null with this constructor, so it suits queries whose
                // results are not slot-based.
                ExecCellName = execCellName;
                Events = events;
            }

            /// <summary>
            /// Provides a null query result.
            /// </summary>
            /// <param name="execCellName">Name of the execution cell.</param>
            /// <returns>A new query result with a null Events and SlotDefinitions value.</returns>
            public static QueryResult Null(string execCellName)
            {
                // A caller that takes this result must check Events and SlotDefinitions for null
                // before publishing.
                return new QueryResult(execCellName, null, null);
            }

            /// <summary>
            /// Gets the events.
            /// </summary>
            /// <value>The events.</value>
            public ICollection<BemEvent> Events { get; private set; }

            /// <summary>
            /// Gets the name of the exec cell.
            /// </summary>
            /// <value>The name of the exec cell.</value>
            public string ExecCellName { get; private set; }

            /// <summary>
            /// Gets the slot definitions for queries which result in slots.
            /// </summary>
            /// <value>The slot definitions.</value>
            public SlotDefinitions SlotDefinitions { get; private set; }
        }

        private readonly IActivityLogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="BemExecutionContext"/> class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <param name="logger">The logger.</param>
        protected BemExecutionContext(WebServiceConfig config, IActivityLogger logger)
            : base(logger)
        {
            // The context creates this wrapper and disposes of it in Dispose.
            ImpactManagerService = new ImpactManagerWrapper(config, logger);
            _logger = logger;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BemExecutionContext"/> class.
        /// </summary>
        /// <param name="impactManagerService">The impact manager service.</param>
        /// <param name="logger">The logger.</param>
        protected BemExecutionContext(IImpactManagerService impactManagerService, IActivityLogger logger)
            : base(logger)
        {
            ImpactManagerService = impactManagerService;
            _logger = logger;
        }

        #region Dispose Code
        /// <summary>
        /// Finalizes an instance of the <see cref="BemExecutionContext"/> class.
        /// </summary>
        ~BemExecutionContext()
        {
            // A finalizer call skips the managed service, because that object may already have
            // been finalized.
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose(true) always disposes the service, whether it was built here or passed
                // in, so a service that is shared with other code must not be given to this
                // context.
                ImpactManagerService.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Gets the impact manager service.
        /// </summary>
        /// <value>The impact manager service.</value>
        protected IImpactManagerService ImpactManagerService { get; private set; }

        /// <summary>
        /// Resets the impact manager service - this will reset the cache.
        /// </summary>
        protected void ResetImpactManagerService()
        {
            // The new wrapper is built from the current service before that service is disposed.
            // Disposing first would hand a disposed service to the constructor.
            var service = new ImpactManagerWrapper(ImpactManagerService, _logger);
            ImpactManagerService.Dispose();
            ImpactManagerService = service;
        }

        /// <summary>
        /// Gets the type of the criteria value.
        /// </summary>
        /// <param name="cellName">Name of the cell.</param>
        /// <param name="criteria">The criteria.</param>
        /// <param name="eventClass">The event class.</param>
        /// <returns>The criteria value type.</returns>
        protected string GetCriteriaValueType(string cellName, IFilterCriteria criteria, string eventClass)
        {
            return GetSlotType(cellName, eventClass, criteria.Name);
        }

        /// <summary>
        /// Gets the type of the slot.
        /// </summary>
        /// <param name="cellName">Name of the cell.</param>
        /// <param name="eventClass">The event class.</param>
        /// <param name="slotName">Name of the slot.</param>
        /// <returns>The slot type.</returns>
        protected string GetSlotType(string cellName, string eventClass, string slotName)
        {
            var slotDefinitions = GetSlotDefinitions(cellName, eventClass);
            // The slot must be defined for the event class, because the type is read from the
            // result without a check.
            var slotDefinition = slotDefinitions.FindSlot(slotName);
            return slotDefinition.SlotType;
        }

        /// <summary>
        /// Gets the slot definitions.
        /// </summary>
        /// <param name="cellName">Name of the cell.</param>
        /// <param name="eventClass">The event class.</param>
        /// <returns>The slot definitions.</returns>
        protected SlotDefinitions GetSlotDefinitions(string cellName, string eventClass)
        {
            // A new builder is created on every call, so any reuse of earlier definitions depends
            // on the impact manager service. ResetImpactManagerService replaces that service.
            var builder = new EventSlotDefinitionBuilder(ImpactManagerService);
            return builder.BuildSlotDefinitions(cellName, eventClass);
        }

        /// <summary>
        /// Tests the cell connection.
        /// </summary>
        /// <param name="cellName">Name of the cell.</param>
        protected void TestCellConnection(string cellName)
        {
            // This query serves only as a connectivity probe, and its result is discarded. A
            // connection failure surfaces as an exception from the service.
            ImpactManagerService.QueryEventClassDefinitions(cellName, "EVENT", null, true);
        }
    }
}
