namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    using System.Collections.Generic;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

    /// <summary>
    /// Wrapper to publish data.
    /// </summary>
    public class DataPublisher
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPublisher"/> class.
        /// </summary>
        /// <param name="response">The activity response object to publish to.</param>
        /// <param name="isConfigInput">The function to determine whether the property string is a configuration input.</param>
        public DataPublisher(IActivityResponse response, IsConfigInput isConfigInput)
        {
            // The predicate is stored as given and is called for every input that gets published,
            // so it must not be null whenever PublishInputs is used.
            _response = response;
            _isConfigInput = isConfigInput;
        }

        /// <summary>
        /// Publish a list of inputs.
        /// </summary>
        /// <param name="inputs">The inputs to publish.</param>
        public void PublishInputs(IActivityInputs inputs)
        {
            foreach (var input in inputs.InputNames)
            {
                // Configuration inputs are skipped here so they never appear among the published
                // data.
                if (_isConfigInput(input))
                {
                    continue;
                }

                // Each remaining input is published under its own name with its raw string value.
                _response.Publish(input, inputs.GetInput(input));
            }
        }

        /// <summary>
        /// Publishes the results of a query.
        /// </summary>
        /// <param name="events">The events to publish.</param>
        /// <param name="slotDefs">The slot definitions.</param>
        public void PublishResults(ICollection<BemEvent> events, SlotDefinitions slotDefs)
        {
            // Each event is published as one dictionary, keyed by the given slot definitions.
            foreach (var evnt in events)
            {
                _response.Publish(evnt.ToDictionary(slotDefs));
            }

            // The count is published even when the collection is empty, giving "Event Count" 0 and
            // no event rows. A null collection fails at the loop before this line.
            _response.Publish("Event Count", events.Count);
        }

        /// <summary>
        /// Publishes the event id.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        public void PublishEventId(string eventId)
        {
            _response.Publish("mc_ueid", eventId);
        }

        /// <summary>
        /// Publishes the exec cell.
        /// </summary>
        /// <param name="cellName">Name of the cell.</param>
        public void PublishExecCell(string cellName)
        {
            _response.Publish("Execution Cell Name", cellName);
        }

        /// <summary>
        /// A function to determine whether an input is a configuration input.
        /// </summary>
        /// <param name="inputName">The input name.</param>
        /// <returns><c>True</c> if the input is a configuration input; <c>false</c> otherwise.</returns>
        public delegate bool IsConfigInput(string inputName);

        #region Private Variables
        private readonly IActivityResponse _response;
        private readonly IsConfigInput _isConfigInput;
        #endregion
    }
}
