/*
 * Wraps the Impact Manager web service channel behind IImpactManagerService, covering connect and
 * disconnect, event creation and update, event class definition lookup and event queries. Init
 * sets the shared ServiceChannel and Config, and every later call goes through that channel. Each
 * public call builds a request object, sends it, and turns any failure into a WebServiceException
 * whose message carries the inputs and whose inner exception is the original. Connect returns the
 * connection id that CreateEvent, UpdateEvent and Disconnect take. An event query runs in three
 * steps: QueryEvents gets a result handle and count, RetrieveQueryResults pages through the
 * results, and EndQuery releases the handle.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using ImpactManagerServiceReference = Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager.ImpactManagerChannel;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    /// <summary>
    /// The base class is generic over the channel type and both constructors pass it the same
    /// service path, so every instance talks to the ImpactManager endpoint under the configured
    /// host.
    /// </summary>
    public class ImpactManagerWrapper : WebServiceWrapper<ImpactManagerServiceReference>, IImpactManagerService
    {
        #region Constructor and private fields

        /// <summary>
        /// The base constructor runs first, and then Init builds the channel, so the instance can
        /// be used once construction returns.
        /// </summary>
        public ImpactManagerWrapper(WebServiceConfig config, IActivityLogger logger)
            : base ("/imws/services/ImpactManager/", logger)
        { 
            // Init must run before any service method, because until then ServiceChannel has not
            // been set by this class.
            Init(config);
        }

        /// <summary>
        /// Builds a new wrapper from an existing one by copying the five config values into a new
        /// WebServiceConfig and creating a separate channel, so the two wrappers share neither the
        /// config object nor the channel.
        /// </summary>
        public ImpactManagerWrapper(IImpactManagerService service, IActivityLogger logger)
            : base ("/imws/services/ImpactManager/", logger)
        {
            // The `as` cast gives null both for a null argument and for any other
            // IImpactManagerService implementation, and both cases throw below.
            ImpactManagerWrapper impactService = service as ImpactManagerWrapper;

            if (impactService == null)
            {
                throw new WebServiceException("Invalid Impact Manager Service object.");
            }

            // The clone is built from the source's Config, so a source without one cannot be
            // copied.
            if (impactService.Config == null)
            {
                throw new WebServiceException("Invalid Impact Manager Service Config object.");
            }

            // Clone the impact service
            Init(new WebServiceConfig 
            {
                Host = impactService.Config.Host,
                Port = impactService.Config.Port,
                Protocol = impactService.Config.Protocol,
                SkipCertificateValidation = impactService.Config.SkipCertificateValidation,
                TimeoutMinutes = impactService.Config.TimeoutMinutes
            });
        }

        /// <summary>
        /// Initializes the instance.  Called by the constructors.
        /// </summary>
        /// <param name="config"></param>
        private void Init(WebServiceConfig config)
        {
            // Config is kept so that the cloning constructor of another wrapper can read it.
            Config = config;
            // CreateChannel comes from the base class and receives the config plus the name
            // "ImpactManager".
            ServiceChannel = CreateChannel(config, "ImpactManager");
        }

        #endregion

        /// <summary>
        /// Private, but still readable from another instance in the cloning constructor, because C#
        /// private access applies per type and not per object.
        /// </summary>
        private WebServiceConfig Config { get; set; }

        /// <summary>
        /// Asks the given cell for event class definitions, filtered by class name, base class and
        /// the classOnly flag, and wraps the returned classDefs array in a ClassDefinitions.
        /// </summary>
        public ClassDefinitions QueryEventClassDefinitions(string cellName, string className, string baseClassName, bool classOnly)
        {
            try
            {
                // Construct the query class definitions web service calls
                var queryClassDefinitions = new ImpactManager.QueryClassDefinitions
                {
                    imname = cellName,
                    queryMode = ImpactManager.QueryMode.BMCII_EVENT_CLASSES,
                    baseClass = baseClassName,
                    className = className,
                    classOnly = classOnly
                };

                var queryClassDefinitionsRequest = new ImpactManager.QueryClassDefinitionsRequest
                {
                    QueryClassDefinitions = queryClassDefinitions
                };

                // Execute the request that returns class definitions collection
                return new ClassDefinitions(ServiceChannel.QueryClassDefinitions(queryClassDefinitionsRequest).QueryClassDefinitions_output.classDefs);
            }
            catch (Exception ex)
            {
                // A null class or base class name shows as "<null>" in the message, and the
                // original exception is kept as the inner exception.
                throw new WebServiceException(String.Format(CultureInfo.InvariantCulture, "QueryClassDefinitions exception for cell: {0}, class: {1}, base class: {2}.  Inner exception: {3}", 
                                                                                         cellName, className ?? "<null>", baseClassName ?? "<null>", ex.Message), ex);
            }
        }

        /// <summary>
        /// Opens a connection to the named cell in the default buffer mode and returns the server's
        /// connection id for the later send and disconnect calls.
        /// </summary>
        public long Connect(string cellName)
        {
            try
            {
                // Construct the connect web service calls
                var connect = new ImpactManager.Connect
                {
                    imname = cellName,
                    bufferType = ImpactManager.IMBufferType.BMCII_BUFFER_MODE_DEFAULT
                };

                var connectRequest = new ImpactManager.ConnectRequest
                {
                    Connect = connect
                };

                // Execute the connect request
                Logger.LogInfo("Attempting Impact Manager Connect ...");

                // Any fault from the channel goes to the catch below, so the success message is
                // logged only after a response has arrived.
                var connectResponse = ServiceChannel.Connect(connectRequest);
                
                Logger.LogInfo("Impact Manager Connect succeeded.");

                return connectResponse.Connect_output.connectionId; 
            }
            catch(Exception ex)
            {
                throw new WebServiceException(String.Format(CultureInfo.InvariantCulture, "Connect exception for cell: {0}.  Inner exception: {1}", cellName, ex.Message), ex);
            }
        }

        /// <summary>
        /// Closes the connection with deleteBuffer set to false, and wraps any failure with the
        /// connection id in the message.
        /// </summary>
        public void Disconnect(long connectionId)
        {
            try
            {
                // Construct the disconnect web service calls
                var disconnect = new ImpactManager.Disconnect
                {
                    connection = connectionId,
                    deleteBuffer = false
                };

                var disconnectRequest = new ImpactManager.DisconnectRequest
                {
                    Disconnect = disconnect
                };

                // Execute the disconnect request
                Logger.LogInfo("Attempting Impact Manager Disconnect ...");

                ServiceChannel.Disconnect(disconnectRequest);
                            
                Logger.LogInfo("Impact Manager Disconnect succeeded.");           
            }
            catch (Exception ex)
            {
                throw new WebServiceException(String.Format(CultureInfo.InvariantCulture, "Disconnect exception for connection ID: {0}.  Inner exception: {1}", connectionId, ex.Message), ex);
            }
        }

        /// <summary>
        /// Sends a new-event message and returns the response string from SendEvent_output.
        /// </summary>
        public string CreateEvent(long connectionId, string eventClass, int cellResponseTimeout, System.Collections.Generic.ICollection<Slot> slots)
        {
            return SendEvent(connectionId, eventClass, ImpactManager.IMMessageType.MSG_TYPE_NEW_EVENT, cellResponseTimeout, slots).SendEvent_output.response;
        }

        /// <summary>
        /// Sends a modify-event message through the same path as CreateEvent and ignores the
        /// server's response.
        /// </summary>
        public void UpdateEvent(long connectionId, string eventClass, int cellResponseTimeout, System.Collections.Generic.ICollection<Slot> slots)
        {
            SendEvent(connectionId, eventClass, ImpactManager.IMMessageType.MSG_TYPE_MOD_EVENT, cellResponseTimeout, slots);
        }

        /// <summary>
        /// Executes Send Event web service request to create or update events.
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="eventClass"></param>
        /// <param name="type"></param>
        /// <param name="cellResponseTimeout"></param>
        /// <param name="slots"></param>
        /// <returns></returns>
        private ImpactManager.SendEventResponse SendEvent(long connectionId, string eventClass, ImpactManager.IMMessageType type, int cellResponseTimeout, System.Collections.Generic.ICollection<Slot> slots)
        {
            try
            {
                // The message body comes from EventFactory.BuildEvent(slots), so errors while
                // building it are wrapped by the catch as well. The timeout is scaled by 1000, so
                // a cellResponseTimeout of 30 is sent as 30000.
                var sendEvent = new ImpactManager.SendEvent
                {
                    connection = connectionId,
                    message = EventFactory.BuildEvent(slots),
                    timeout = cellResponseTimeout * 1000,
                    messageClass = eventClass,
                    messageType = type
                };

                var sendEventRequest = new ImpactManager.SendEventRequest
                {
                    SendEvent = sendEvent
                };

                return ServiceChannel.SendEvent(sendEventRequest);
            }
            catch (Exception ex)
            {
                // The message type is included so that a failed create can be told apart from a
                // failed update.
                throw new WebServiceException(String.Format(CultureInfo.InvariantCulture, "SendEvent exception for connection ID: {0}, event class: {1}, message type: {2}.  Inner exception: {3}", connectionId, eventClass, type, ex.Message), ex);
            }
        }

        /// <summary>
        /// The try also covers EndQuery, which runs in QueryEventsInternal's finally block, so a
        /// failure to end the query is also reported as a WebServiceException.
        /// </summary>
        public System.Collections.Generic.ICollection<BemEvent> QueryEvents(string cellName, string query, int queryTimeout)
        {
            try
            {
                return QueryEventsInternal(cellName, query, queryTimeout);
            }
            catch (Exception ex)
            {
                throw new WebServiceException(String.Format(CultureInfo.InvariantCulture, "Error executing query for cell {0}.  Query: {1}.  Inner exception: {2}.", cellName, query, ex.Message), ex);
            }
        }

        private System.Collections.Generic.ICollection<BemEvent> QueryEventsInternal(string cellName, string query, int queryTimeout)
        {
            // The handle starts empty, so if QueryEvents throws before a handle exists, the
            // finally block does not call EndQuery.
            string queryResultHandle = string.Empty;

            try
            {
                Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Executing query: {0}", query));

                // We need a reference to the query response so we know the query result handle and the total number of results
                var queryResponse = QueryEvents(cellName, query);
                
                queryResultHandle = queryResponse.QueryResultHandle_output.resultHandle;
                int totalResultsCount = (int)queryResponse.QueryResultHandle_output.resultCount;

                // The query could returns a large number of events, so we need to cycle through them in blocks
                return RetrieveQueryResults(queryResultHandle, totalResultsCount, queryTimeout);
            }
            finally
            {
                // If EndQuery throws during this finally block, that exception replaces any
                // exception that was already leaving the try.
                if (!string.IsNullOrEmpty(queryResultHandle))
                {
                    EndQuery(queryResultHandle);
                }
            }
        }

        /// <summary>
        /// Ends the server-side query for the handle. Callers use it after the results have been
        /// read or after retrieval has failed.
        /// </summary>
        private void EndQuery(string queryResultHandle)
        {
            var endQueryRequest = new ImpactManager.EndQueryRequest
            {
                EndQuery = new ImpactManager.EndQuery
                {
                    resultHandle = queryResultHandle
                }
            };

            // Execute the request that ends the query
            Logger.LogInfo("Attempting Impact Manager EndQuery...");
            ServiceChannel.EndQuery(endQueryRequest);
            Logger.LogInfo("Impact Manager EndQuery succeeded.");
        }

        /// <summary>
        /// Pages through a query's results. Indexes start at 1, and after each page startIndex
        /// moves forward by the num_of_events the server reports. With 250 results and pages of
        /// 100, startIndex goes 1, 101, 201, 301, and the loop stops. A total of 0 sends no request
        /// and returns an empty list.
        /// </summary>
        private System.Collections.Generic.List<BemEvent> RetrieveQueryResults(string resultHandle, int totalResultsCount, int timeout)
        {
            // Create a new collection of BemEvents
            var events = new System.Collections.Generic.List<BemEvent>();
            
            // The first query result to retrieve is 1 (not 0)
            int startIndex = 1;

            // Keep cycling through the query results until we've placed all results into a collection
            while (startIndex <= totalResultsCount)
            {
                // Each request asks for totalResultsCount events starting at startIndex. How many
                // come back depends on the server's reply, which is why the loop advances by the
                // returned count.
                var retrieveQueryResultsRequest = new ImpactManager.RetrieveQueryResultsRequest
                {
                    RetrieveQueryResults = new ImpactManager.RetrieveQueryResults
                    {
                        retrieveResultHandle = resultHandle,
                        startIndex = startIndex,
                        timeout = (timeout * 1000),
                        num_of_events = totalResultsCount
                    }
                };

                // Execute the request that retrieves the query results
                Logger.LogInfo("Attempting Impact Manager RetrieveQueryResults...");
                var retrieveQueryResultsResponse = ServiceChannel.RetrieveQueryResults(retrieveQueryResultsRequest);
                Logger.LogInfo("Attempting RetrieveQueryResults succeeded.");

                // Add the events to the cumulative events property
                foreach (ImpactManager.NameValue[] eventResult in retrieveQueryResultsResponse.RetrieveQueryResults_output.results)
                {
                    // Each result row is an array of name-value pairs, and one BemEvent is built
                    // from each row.
                    events.Add(new BemEvent(eventResult));
                }

                // We need to increment the start index, by the number of events that were returned in the query response
                startIndex += retrieveQueryResultsResponse.RetrieveQueryResults_output.num_of_events;
            }

            return events;
        }
 
        /// <summary>
        /// Executes the WebService.QueryEvents web service method.
        /// </summary>
        private ImpactManager.QueryEventsResponse QueryEvents(string cellName, string query)
        {
            // Contruct the query events web service calls
            var queryEventsRequest = new ImpactManager.QueryEventsRequest
            {
                QueryEvents = new ImpactManager.QueryEvents
                {
                    imname = cellName,
                    query = query
                }
            };

            // Execute the query events request that actually returns the total number of records + a result handle
            Logger.LogInfo("Attempting Impact Manager QueryEvents...");
            // Exceptions are not caught here. They pass through QueryEventsInternal, whose empty
            // handle skips EndQuery, and the public QueryEvents then wraps them.
            var queryEventsResponse = ServiceChannel.QueryEvents(queryEventsRequest);
            Logger.LogInfo("Impact Manager QueryEvents succeeded.");

            return queryEventsResponse;
        }
    }
}
