// The half of the Impact Manager service reference that the pack calls through: the channel, the message
// wrappers and the element types of each operation, with the members their callers use.
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface ImpactManagerChannel : ImpactManager, IClientChannel
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class Connect_output
    {
        [XmlElement(Order=0)] public long connectionId { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class Disconnect
    {
        [XmlElement(Order=0)] public long connection { get; set; }
        [XmlElement(Order=1)] public bool deleteBuffer { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class NoValue_output
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class SendEvent
    {
        [XmlElement(Order=0)] public long connection { get; set; }
        [XmlElement(Order=1)] public Event message { get; set; }
        [XmlElement(Order=2)] public IMMessageType messageType { get; set; }
        [XmlElement(Order=3)] public string messageClass { get; set; }
        [XmlElement(Order=4)] public long timeout { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class SendEvent_output
    {
        [XmlElement(Order=0)] public string response { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class Subscribe
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class Unsubscribe
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class GetCellInfo
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class GetCellInfo_output
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class GetFilterNames
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class GetFilterNames_output
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class GetEvents
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class GetEvents_output
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class AckEvents
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryEvents
    {
        [XmlElement(Order=0)] public string imname { get; set; }
        [XmlElement(Order=1)] public string query { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryResultHandle_output
    {
        [XmlElement(Order=0)] public string resultHandle { get; set; }
        [XmlElement(Order=1)] public long resultCount { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryData
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryEventByID
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryEventsByDate
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class EndQuery
    {
        [XmlElement(Order=0)] public string resultHandle { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class GetQueryResultCount
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class GetQueryResultCount_output
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class RetrieveQueryResults
    {
        [XmlElement(Order=0)] public string retrieveResultHandle { get; set; }
        [XmlElement(Order=1)] public int startIndex { get; set; }
        [XmlElement(Order=2)] public int num_of_events { get; set; }
        [XmlElement(Order=3)] public long timeout { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class RetrieveQueryResults_output
    {
        [XmlElement(Order=0)] public int num_of_events { get; set; }
        [XmlArray(Order=1)] [XmlArrayItem("Event_element", Namespace="http://blueprint.bmc.com/Event")] [XmlArrayItem("NameValue_element", Namespace="http://blueprint.bmc.com/BasicTypes", NestingLevel=1)] public NameValue[][] results { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryComponentsByStatus
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class SetMaintenanceMode
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class SetMaintenanceMode_output
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class SetManualStatus
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class SetManualStatus_output
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryComponentsByCondition
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryComponentStatus
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryComponent
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryModelImpact
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryModelPossibleRootCauses
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryClassDefinitions
    {
        [XmlElement(Order=0)] public string imname { get; set; }
        [XmlElement(Order=1)] public QueryMode queryMode { get; set; }
        [XmlElement(Order=2)] public string className { get; set; }
        [XmlElement(Order=3)] public string baseClass { get; set; }
        [XmlElement(Order=4)] public bool classOnly { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryClassDefinitions_output
    {
        [XmlArray(Order=0)] [XmlArrayItem("ClassDefInfo_element", Namespace="http://blueprint.bmc.com/ImapiTypes")] public ClassDefInfo[] classDefs { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class RegisterStateChange
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class RegisterStateChange_output
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class QueryComponentEvents
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class UnregisterStateChange
    {
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class UnregisterStateChange_output
    {
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class ConnectRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public Connect Connect;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class ConnectResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public Connect_output Connect_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class DisconnectRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public Disconnect Disconnect;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class DisconnectResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public NoValue_output NoValue_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class SendEventRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public SendEvent SendEvent;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class SendEventResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public SendEvent_output SendEvent_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class SubscribeRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public Subscribe Subscribe;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class SubscribeResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public NoValue_output NoValue_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class UnsubscribeRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public Unsubscribe Unsubscribe;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class UnsubscribeResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public NoValue_output NoValue_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class GetCellInfoRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public GetCellInfo GetCellInfo;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class GetCellInfoResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public GetCellInfo_output GetCellInfo_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class GetFilterNamesRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public GetFilterNames GetFilterNames;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class GetFilterNamesResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public GetFilterNames_output GetFilterNames_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class GetEventsRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public GetEvents GetEvents;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class GetEventsResponse1
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public GetEvents_output GetEvents_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class AckEventsRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public AckEvents AckEvents;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class AckEventsResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public NoValue_output NoValue_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryEventsRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryEvents QueryEvents;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryEventsResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryDataRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryData QueryData;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryDataResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryEventByIDRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryEventByID QueryEventByID;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryEventByIDResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryEventsByDateRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryEventsByDate QueryEventsByDate;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryEventsByDateResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class EndQueryRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public EndQuery EndQuery;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class EndQueryResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public NoValue_output NoValue_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class GetQueryResultCountRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public GetQueryResultCount GetQueryResultCount;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class GetQueryResultCountResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public GetQueryResultCount_output GetQueryResultCount_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class RetrieveQueryResultsRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public RetrieveQueryResults RetrieveQueryResults;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class RetrieveQueryResultsResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public RetrieveQueryResults_output RetrieveQueryResults_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentsByStatusRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryComponentsByStatus QueryComponentsByStatus;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentsByStatusResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class SetMaintenanceModeRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public SetMaintenanceMode SetMaintenanceMode;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class SetMaintenanceModeResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public SetMaintenanceMode_output SetMaintenanceMode_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class SetManualStatusRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public SetManualStatus SetManualStatus;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class SetManualStatusResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public SetManualStatus_output SetManualStatus_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentsByConditionRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryComponentsByCondition QueryComponentsByCondition;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentsByConditionResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentStatusRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryComponentStatus QueryComponentStatus;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentStatusResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryComponent QueryComponent;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryModelImpactRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryModelImpact QueryModelImpact;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryModelImpactResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryModelPossibleRootCausesRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryModelPossibleRootCauses QueryModelPossibleRootCauses;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryModelPossibleRootCausesResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryClassDefinitionsRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryClassDefinitions QueryClassDefinitions;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryClassDefinitionsResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryClassDefinitions_output QueryClassDefinitions_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class RegisterStateChangeRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public RegisterStateChange RegisterStateChange;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class RegisterStateChangeResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public RegisterStateChange_output RegisterStateChange_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentEventsRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryComponentEvents QueryComponentEvents;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class QueryComponentEventsResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public QueryResultHandle_output QueryResultHandle_output;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class UnregisterStateChangeRequest
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public UnregisterStateChange UnregisterStateChange;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(IsWrapped=false)]
    public class UnregisterStateChangeResponse
    {
        [MessageBodyMember(Namespace="http://blueprint.bmc.com/ImapiElems", Order=0)] public UnregisterStateChange_output UnregisterStateChange_output;
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class ArrayOf_String
    {
        [XmlElement("string_element", Order=0)] public string[] string_element { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class ArrayOf_Int
    {
        [XmlElement("int_element", Order=0)] public int[] int_element { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class ArrayOf_Long
    {
        [XmlElement("long_element", Order=0)] public long[] long_element { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class ArrayOf_Short
    {
        [XmlElement("short_element", Order=0)] public short[] short_element { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class ArrayOf_Float
    {
        [XmlElement("float_element", Order=0)] public float[] float_element { get; set; }
    }

    [GeneratedCode("svcutil", "4.0.30319.1")]
    [XmlType(Namespace="http://blueprint.bmc.com/ImapiTypes")]
    public class SMComponent : ArrayOf_NameValue
    {
    }
}
