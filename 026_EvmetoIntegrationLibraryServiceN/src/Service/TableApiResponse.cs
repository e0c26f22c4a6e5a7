/*
 * Shapes that RestSharp fills from ServiceNow JSON replies: each table Result entry maps field
 * names to string values for one record, and aggregate replies carry a single count.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service;

public class ServiceNowResponseBase
{
    public Dictionary<string, string> Error { get; set; }
}

public class TableApiResponse : ServiceNowResponseBase
{
    public string Status { get; set; }
    public List<Dictionary<string, string>> Result { get; set; }
}

public class AggregateApiResponse : ServiceNowResponseBase
{
    public AggregateResult Result { get; set; }
}

public class AggregateResult
{
    public AggregateStats Stats { get; set; }
}

public class AggregateStats
{
    public int Count { get; set; }
}
