namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    using blueprint.bmc.com.ImapiElems;
    using System.ServiceModel;
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://imapi.bmc.com/2010/01", ConfigurationName="ImpactManager")]
    public interface ImpactManager
    {
        
        [OperationContractAttribute(Action="Connect", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="Connect", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        ConnectResponse Connect(ConnectRequest request);
        
        [OperationContractAttribute(Action="Disconnect", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="Disconnect", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        DisconnectResponse Disconnect(DisconnectRequest request);
        
        [OperationContractAttribute(Action="CreateEvent", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="CreateEvent", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        SendEventResponse SendEvent(SendEventRequest request);
        
        [OperationContractAttribute(Action="Subscribe", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="Subscribe", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        SubscribeResponse Subscribe(SubscribeRequest request);
        
        [OperationContractAttribute(Action="Unsubscribe", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="Unsubscribe", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        UnsubscribeResponse Unsubscribe(UnsubscribeRequest request);
        
        [OperationContractAttribute(Action="GetCellInfo", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="GetCellInfo", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        GetCellInfoResponse GetCellInfo(GetCellInfoRequest request);
        
        [OperationContractAttribute(Action="GetFilterNames", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="GetFilterNames", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        GetFilterNamesResponse GetFilterNames(GetFilterNamesRequest request);
        
        [OperationContractAttribute(Action="GetEvents", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="GetEvents", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        GetEventsResponse1 GetEvents(GetEventsRequest request);
        
        [OperationContractAttribute(Action="AckEvents", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="AckEvents", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        AckEventsResponse AckEvents(AckEventsRequest request);
        
        [OperationContractAttribute(Action="QueryEvents", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryEvents", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryEventsResponse QueryEvents(QueryEventsRequest request);
        
        [OperationContractAttribute(Action="QueryData", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryData", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryDataResponse QueryData(QueryDataRequest request);
        
        [OperationContractAttribute(Action="QueryEventByID", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryEventByID", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryEventByIDResponse QueryEventByID(QueryEventByIDRequest request);
        
        [OperationContractAttribute(Action="QueryEventsByDate", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryEventsByDate", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryEventsByDateResponse QueryEventsByDate(QueryEventsByDateRequest request);
        
        [OperationContractAttribute(Action="EndQuery", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="EndQuery", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        EndQueryResponse EndQuery(EndQueryRequest request);
        
        [OperationContractAttribute(Action="GetQueryResultCount", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="GetQueryResultCount", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        GetQueryResultCountResponse GetQueryResultCount(GetQueryResultCountRequest request);
        
        [OperationContractAttribute(Action="RetrieveQueryResults", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="RetrieveQueryResults", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        RetrieveQueryResultsResponse RetrieveQueryResults(RetrieveQueryResultsRequest request);
        
        [OperationContractAttribute(Action="QueryComponentsByStatus", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryComponentsByStatus", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryComponentsByStatusResponse QueryComponentsByStatus(QueryComponentsByStatusRequest request);
        
        [OperationContractAttribute(Action="SetMaintenanceMode", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="SetMaintenanceMode", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        SetMaintenanceModeResponse SetMaintenanceMode(SetMaintenanceModeRequest request);
        
        [OperationContractAttribute(Action="SetManualStatus", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="SetManualStatus", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        SetManualStatusResponse SetManualStatus(SetManualStatusRequest request);
        
        [OperationContractAttribute(Action="QueryComponentsByCondition", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryComponentsByCondition", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryComponentsByConditionResponse QueryComponentsByCondition(QueryComponentsByConditionRequest request);
        
        [OperationContractAttribute(Action="QueryComponentStatus", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryComponentStatus", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryComponentStatusResponse QueryComponentStatus(QueryComponentStatusRequest request);
        
        [OperationContractAttribute(Action="QueryComponent", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryComponent", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryComponentResponse QueryComponent(QueryComponentRequest request);
        
        [OperationContractAttribute(Action="QueryModelImpact", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryModelImpact", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryModelImpactResponse QueryModelImpact(QueryModelImpactRequest request);
        
        [OperationContractAttribute(Action="QueryModelPossibleRootCauses", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryModelPossibleRootCauses", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryModelPossibleRootCausesResponse QueryModelPossibleRootCauses(QueryModelPossibleRootCausesRequest request);
        
        [OperationContractAttribute(Action="QueryClassDefinitions", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryClassDefinitions", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryClassDefinitionsResponse QueryClassDefinitions(QueryClassDefinitionsRequest request);
        
        [OperationContractAttribute(Action="RegisterStateChange", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="RegisterStateChange", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        RegisterStateChangeResponse RegisterStateChange(RegisterStateChangeRequest request);
        
        [OperationContractAttribute(Action="QueryComponentEvents", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="QueryComponentEvents", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        QueryComponentEventsResponse QueryComponentEvents(QueryComponentEventsRequest request);
        
        [OperationContractAttribute(Action="UnregisterStateChange", ReplyAction="*")]
        [FaultContractAttribute(typeof(execution_fault), Action="UnregisterStateChange", Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
        [XmlSerializerFormatAttribute()]
        UnregisterStateChangeResponse UnregisterStateChange(UnregisterStateChangeRequest request);
    }
    
    [GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://blueprint.bmc.com/ImapiTypes")]
    public enum QueryMode
    {
        BMCII_EVENT_CLASSES,
        
        BMCII_DATA_CLASSES,
    }
}
