namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ImpactManagerClient : System.ServiceModel.ClientBase<ImpactManager>, ImpactManager {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImpactManagerClient"/> class.
        /// </summary>
        public ImpactManagerClient() {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImpactManagerClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">Configuration name.</param>
        public ImpactManagerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImpactManagerClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">Configuration name.</param>
        /// <param name="remoteAddress">Remote address.</param>
        public ImpactManagerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImpactManagerClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">Configuration name.</param>
        /// <param name="remoteAddress">Remote address.</param>
        public ImpactManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImpactManagerClient"/> class.
        /// </summary>
        /// <param name="binding">The binding to use.</param>
        /// <param name="remoteAddress">The remote address.</param>
        public ImpactManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ConnectResponse ImpactManager.Connect(ConnectRequest request) {
            return base.Channel.Connect(request);
        }

        /// <summary>
        /// Opens a context with Event Manager's Connect.
        /// </summary>
        /// <param name="Connect1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public Connect_output Connect(Connect Connect1) {
            ConnectRequest inValue = new ConnectRequest();
            inValue.Connect = Connect1;
            return ((ImpactManager)(this)).Connect(inValue).Connect_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DisconnectResponse ImpactManager.Disconnect(DisconnectRequest request) {
            return base.Channel.Disconnect(request);
        }
        
        /// <summary>
        /// End communication of this context with the Event Manager.
        /// </summary>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public NoValue_output Disconnect(Disconnect Disconnect1) {
            DisconnectRequest inValue = new DisconnectRequest();
            inValue.Disconnect = Disconnect1;
            return ((ImpactManager)(this)).Disconnect(inValue).NoValue_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendEventResponse ImpactManager.SendEvent(SendEventRequest request) {
            return base.Channel.SendEvent(request);
        }

        /// <summary>
        /// Send a BMC Impact Manager class-based event to the Event Manager.
        /// </summary>
        /// <param name="SendEvent1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public SendEvent_output SendEvent(SendEvent SendEvent1) {
            SendEventRequest inValue = new SendEventRequest();
            inValue.SendEvent = SendEvent1;
            return ((ImpactManager)(this)).SendEvent(inValue).SendEvent_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SubscribeResponse ImpactManager.Subscribe(SubscribeRequest request) {
            return base.Channel.Subscribe(request);
        }

        /// <summary>
        /// Subscribe for events to cross the Impact Manager boundary to a client.
        /// </summary>
        /// <param name="Subscribe1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public NoValue_output Subscribe(Subscribe Subscribe1) {
            SubscribeRequest inValue = new SubscribeRequest();
            inValue.Subscribe = Subscribe1;
            return ((ImpactManager)(this)).Subscribe(inValue).NoValue_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UnsubscribeResponse ImpactManager.Unsubscribe(UnsubscribeRequest request) {
            return base.Channel.Unsubscribe(request);
        }

        /// <summary>
        /// Unsubscribe from a previously created event Subscription.
        /// </summary>
        /// <param name="Unsubscribe1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public NoValue_output Unsubscribe(Unsubscribe Unsubscribe1) {
            UnsubscribeRequest inValue = new UnsubscribeRequest();
            inValue.Unsubscribe = Unsubscribe1;
            return ((ImpactManager)(this)).Unsubscribe(inValue).NoValue_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCellInfoResponse ImpactManager.GetCellInfo(GetCellInfoRequest request) {
            return base.Channel.GetCellInfo(request);
        }

        /// <summary>
        /// Get the client side cell name that this Event Manager entity represents.
        /// </summary>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public GetCellInfo_output GetCellInfo(GetCellInfo GetCellInfo1) {
            GetCellInfoRequest inValue = new GetCellInfoRequest();
            inValue.GetCellInfo = GetCellInfo1;
            return ((ImpactManager)(this)).GetCellInfo(inValue).GetCellInfo_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetFilterNamesResponse ImpactManager.GetFilterNames(GetFilterNamesRequest request) {
            return base.Channel.GetFilterNames(request);
        }

        /// <summary>
        /// Retrieve the names of stored filters
        /// </summary>
        /// <param name="GetFilterNames1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public GetFilterNames_output GetFilterNames(GetFilterNames GetFilterNames1) {
            GetFilterNamesRequest inValue = new GetFilterNamesRequest();
            inValue.GetFilterNames = GetFilterNames1;
            return ((ImpactManager)(this)).GetFilterNames(inValue).GetFilterNames_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetEventsResponse1 ImpactManager.GetEvents(GetEventsRequest request) {
            return base.Channel.GetEvents(request);
        }

        /// <summary>
        /// Get an array of pending BMC Impact Manager events.
        /// </summary>
        /// <param name="GetEvents1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public GetEvents_output GetEvents(GetEvents GetEvents1) {
            GetEventsRequest inValue = new GetEventsRequest();
            inValue.GetEvents = GetEvents1;
            return ((ImpactManager)(this)).GetEvents(inValue).GetEvents_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AckEventsResponse ImpactManager.AckEvents(AckEventsRequest request) {
            return base.Channel.AckEvents(request);
        }

        /// <summary>
        /// Acknowledge BMC Impact Manager events that were retrieved with a prior method call, 
        /// marking them as processed.
        /// </summary>
        /// <param name="AckEvents1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public NoValue_output AckEvents(AckEvents AckEvents1) {
            AckEventsRequest inValue = new AckEventsRequest();
            inValue.AckEvents = AckEvents1;
            return ((ImpactManager)(this)).AckEvents(inValue).NoValue_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryEventsResponse ImpactManager.QueryEvents(QueryEventsRequest request) {
            return base.Channel.QueryEvents(request);
        }

        /// <summary>
        /// Start a query for old events sent to Impact Manager from the current connection 
        /// (when the Event Manager identity matches the current Event Monitor client)
        /// </summary>
        /// <param name="QueryEvents1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryEvents(QueryEvents QueryEvents1) {
            QueryEventsRequest inValue = new QueryEventsRequest();
            inValue.QueryEvents = QueryEvents1;
            return ((ImpactManager)(this)).QueryEvents(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryDataResponse ImpactManager.QueryData(QueryDataRequest request) {
            return base.Channel.QueryData(request);
        }

        /// <summary>
        /// Start a query that returns data contained in the lightweight impact model.
        /// </summary>
        /// <param name="QueryData1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryData(QueryData QueryData1) {
            QueryDataRequest inValue = new QueryDataRequest();
            inValue.QueryData = QueryData1;
            return ((ImpactManager)(this)).QueryData(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryEventByIDResponse ImpactManager.QueryEventByID(QueryEventByIDRequest request) {
            return base.Channel.QueryEventByID(request);
        }

        /// <summary>
        /// Query a single BMC Impact Manager event from the Event Manager event store.
        /// </summary>
        /// <param name="QueryEventByID1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryEventByID(QueryEventByID QueryEventByID1) {
            QueryEventByIDRequest inValue = new QueryEventByIDRequest();
            inValue.QueryEventByID = QueryEventByID1;
            return ((ImpactManager)(this)).QueryEventByID(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryEventsByDateResponse ImpactManager.QueryEventsByDate(QueryEventsByDateRequest request) {
            return base.Channel.QueryEventsByDate(request);
        }

        /// <summary>
        /// Query for Historical Events that fall within a certain UTC time range
        /// </summary>
        /// <param name="QueryEventsByDate1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryEventsByDate(QueryEventsByDate QueryEventsByDate1) {
            QueryEventsByDateRequest inValue = new QueryEventsByDateRequest();
            inValue.QueryEventsByDate = QueryEventsByDate1;
            return ((ImpactManager)(this)).QueryEventsByDate(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EndQueryResponse ImpactManager.EndQuery(EndQueryRequest request) {
            return base.Channel.EndQuery(request);
        }

        /// <summary>
        /// Cancel the executing query or to end a query that has Result model.
        /// </summary>
        /// <param name="EndQuery1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public NoValue_output EndQuery(EndQuery EndQuery1) {
            EndQueryRequest inValue = new EndQueryRequest();
            inValue.EndQuery = EndQuery1;
            return ((ImpactManager)(this)).EndQuery(inValue).NoValue_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetQueryResultCountResponse ImpactManager.GetQueryResultCount(GetQueryResultCountRequest request) {
            return base.Channel.GetQueryResultCount(request);
        }

        /// <summary>
        /// Returns the number of results that were matched by the specified query.
        /// </summary>
        /// <param name="GetQueryResultCount1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public GetQueryResultCount_output GetQueryResultCount(GetQueryResultCount GetQueryResultCount1) {
            GetQueryResultCountRequest inValue = new GetQueryResultCountRequest();
            inValue.GetQueryResultCount = GetQueryResultCount1;
            return ((ImpactManager)(this)).GetQueryResultCount(inValue).GetQueryResultCount_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RetrieveQueryResultsResponse ImpactManager.RetrieveQueryResults(RetrieveQueryResultsRequest request) {
            return base.Channel.RetrieveQueryResults(request);
        }

        /// <summary>
        /// Retrieves the results of the query and returns an array of Events.
        /// </summary>
        /// <param name="RetrieveQueryResults1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public RetrieveQueryResults_output RetrieveQueryResults(RetrieveQueryResults RetrieveQueryResults1) {
            RetrieveQueryResultsRequest inValue = new RetrieveQueryResultsRequest();
            inValue.RetrieveQueryResults = RetrieveQueryResults1;
            return ((ImpactManager)(this)).RetrieveQueryResults(inValue).RetrieveQueryResults_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryComponentsByStatusResponse ImpactManager.QueryComponentsByStatus(QueryComponentsByStatusRequest request) {
            return base.Channel.QueryComponentsByStatus(request);
        }

        /// <summary>
        /// Returns components whose status matches the given conditions.
        /// </summary>
        /// <param name="QueryComponentsByStatus1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryComponentsByStatus(QueryComponentsByStatus QueryComponentsByStatus1) {
            QueryComponentsByStatusRequest inValue = new QueryComponentsByStatusRequest();
            inValue.QueryComponentsByStatus = QueryComponentsByStatus1;
            return ((ImpactManager)(this)).QueryComponentsByStatus(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetMaintenanceModeResponse ImpactManager.SetMaintenanceMode(SetMaintenanceModeRequest request) {
            return base.Channel.SetMaintenanceMode(request);
        }

        /// <summary>
        /// Sets the maintenance mode for a node or a metric.
        /// </summary>
        /// <param name="SetMaintenanceMode1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public SetMaintenanceMode_output SetMaintenanceMode(SetMaintenanceMode SetMaintenanceMode1) {
            SetMaintenanceModeRequest inValue = new SetMaintenanceModeRequest();
            inValue.SetMaintenanceMode = SetMaintenanceMode1;
            return ((ImpactManager)(this)).SetMaintenanceMode(inValue).SetMaintenanceMode_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetManualStatusResponse ImpactManager.SetManualStatus(SetManualStatusRequest request) {
            return base.Channel.SetManualStatus(request);
        }

        /// <summary>
        /// Sets the manual status value to a given component.
        /// </summary>
        /// <param name="SetManualStatus1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public SetManualStatus_output SetManualStatus(SetManualStatus SetManualStatus1) {
            SetManualStatusRequest inValue = new SetManualStatusRequest();
            inValue.SetManualStatus = SetManualStatus1;
            return ((ImpactManager)(this)).SetManualStatus(inValue).SetManualStatus_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryComponentsByConditionResponse ImpactManager.QueryComponentsByCondition(QueryComponentsByConditionRequest request) {
            return base.Channel.QueryComponentsByCondition(request);
        }

        /// <summary>
        /// Description: Given a vector of nodes and a vector of conditions, query the BMC
        /// Impact Manager event manager server to list all the conditions that belong
        /// to the nodes.
        /// </summary>
        /// <param name="QueryComponentsByCondition1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryComponentsByCondition(QueryComponentsByCondition QueryComponentsByCondition1) {
            QueryComponentsByConditionRequest inValue = new QueryComponentsByConditionRequest();
            inValue.QueryComponentsByCondition = QueryComponentsByCondition1;
            return ((ImpactManager)(this)).QueryComponentsByCondition(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryComponentStatusResponse ImpactManager.QueryComponentStatus(QueryComponentStatusRequest request) {
            return base.Channel.QueryComponentStatus(request);
        }

        /// <summary>
        /// Returns the current status of a given component.
        /// </summary>
        /// <param name="QueryComponentStatus1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryComponentStatus(QueryComponentStatus QueryComponentStatus1) {
            QueryComponentStatusRequest inValue = new QueryComponentStatusRequest();
            inValue.QueryComponentStatus = QueryComponentStatus1;
            return ((ImpactManager)(this)).QueryComponentStatus(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryComponentResponse ImpactManager.QueryComponent(QueryComponentRequest request) {
            return base.Channel.QueryComponent(request);
        }

        /// <summary>
        /// Returns information about a component.
        /// </summary>
        /// <param name="QueryComponent1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryComponent(QueryComponent QueryComponent1) {
            QueryComponentRequest inValue = new QueryComponentRequest();
            inValue.QueryComponent = QueryComponent1;
            return ((ImpactManager)(this)).QueryComponent(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryModelImpactResponse ImpactManager.QueryModelImpact(QueryModelImpactRequest request) {
            return base.Channel.QueryModelImpact(request);
        }

        /// <summary>
        /// Returns any potential impacts in a given service model for a given component.
        /// </summary>
        /// <param name="QueryModelImpact1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryModelImpact(QueryModelImpact QueryModelImpact1) {
            QueryModelImpactRequest inValue = new QueryModelImpactRequest();
            inValue.QueryModelImpact = QueryModelImpact1;
            return ((ImpactManager)(this)).QueryModelImpact(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryModelPossibleRootCausesResponse ImpactManager.QueryModelPossibleRootCauses(QueryModelPossibleRootCausesRequest request) {
            return base.Channel.QueryModelPossibleRootCauses(request);
        }

        /// <summary>
        /// Returns any potential root causes in a given service model for a component.
        /// </summary>
        /// <param name="QueryModelPossibleRootCauses1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryModelPossibleRootCauses(QueryModelPossibleRootCauses QueryModelPossibleRootCauses1) {
            QueryModelPossibleRootCausesRequest inValue = new QueryModelPossibleRootCausesRequest();
            inValue.QueryModelPossibleRootCauses = QueryModelPossibleRootCauses1;
            return ((ImpactManager)(this)).QueryModelPossibleRootCauses(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryClassDefinitionsResponse ImpactManager.QueryClassDefinitions(QueryClassDefinitionsRequest request) {
            return base.Channel.QueryClassDefinitions(request);
        }

        /// <summary>
        /// Returns the Class Definitions for the classes in a model.
        /// </summary>
        /// <param name="QueryClassDefinitions1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryClassDefinitions_output QueryClassDefinitions(QueryClassDefinitions QueryClassDefinitions1) {
            QueryClassDefinitionsRequest inValue = new QueryClassDefinitionsRequest();
            inValue.QueryClassDefinitions = QueryClassDefinitions1;
            return ((ImpactManager)(this)).QueryClassDefinitions(inValue).QueryClassDefinitions_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RegisterStateChangeResponse ImpactManager.RegisterStateChange(RegisterStateChangeRequest request) {
            return base.Channel.RegisterStateChange(request);
        }

        /// <summary>
        /// To register a component with the status engine to receive status change events.
        /// </summary>
        /// <param name="RegisterStateChange1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public RegisterStateChange_output RegisterStateChange(RegisterStateChange RegisterStateChange1) {
            RegisterStateChangeRequest inValue = new RegisterStateChangeRequest();
            inValue.RegisterStateChange = RegisterStateChange1;
            return ((ImpactManager)(this)).RegisterStateChange(inValue).RegisterStateChange_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryComponentEventsResponse ImpactManager.QueryComponentEvents(QueryComponentEventsRequest request) {
            return base.Channel.QueryComponentEvents(request);
        }

        /// <summary>
        /// Returns all the events other than the one base event belonging to a node/metric.
        /// </summary>
        /// <param name="QueryComponentEvents1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public QueryResultHandle_output QueryComponentEvents(QueryComponentEvents QueryComponentEvents1) {
            QueryComponentEventsRequest inValue = new QueryComponentEventsRequest();
            inValue.QueryComponentEvents = QueryComponentEvents1;
            return ((ImpactManager)(this)).QueryComponentEvents(inValue).QueryResultHandle_output;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UnregisterStateChangeResponse ImpactManager.UnregisterStateChange(UnregisterStateChangeRequest request) {
            return base.Channel.UnregisterStateChange(request);
        }

        /// <summary>
        /// To remove a component from the list of components registered with the state engine.
        /// </summary>
        /// <param name="UnregisterStateChange1">Element to be wrapped in the outgoing message.</param>
        /// <returns>
        /// The object that was returned by the operation.
        /// </returns>
        public UnregisterStateChange_output UnregisterStateChange(UnregisterStateChange UnregisterStateChange1) {
            UnregisterStateChangeRequest inValue = new UnregisterStateChangeRequest();
            inValue.UnregisterStateChange = UnregisterStateChange1;
            return ((ImpactManager)(this)).UnregisterStateChange(inValue).UnregisterStateChange_output;
        }
    }
}
