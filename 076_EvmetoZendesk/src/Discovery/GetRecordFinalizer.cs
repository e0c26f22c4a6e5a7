/*
 * Chooses the Get-ZendeskRecord parameter set from two activity properties, "Record Type" and
 * "Search By", and wires the activity parameters into it. The record type is always fixed as a
 * constant, and each search mode maps only the parameters its set accepts.
 */
using System;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;

namespace Evmeto.Zendesk.Discovery
{
  public class GetRecordFinalizer:DiscoveryFinalizer
  {
    public GetRecordFinalizer(IZendeskClient zendeskClient): base(zendeskClient)
    {
    }

    public override void FinalizeActivity(IFinalizeContext context)
    {
      // A missing or empty record type fails finalization, because every parameter set of the
      // cmdlet requires it.
      var recordType = context.Properties.GetValueOrDefault("Record Type");
      if(recordType.IsNullOrEmpty())
      {
        throw ExceptionFactory.EmptyRecordTypeException();
      }

      // If "Search By" is unset, the filter mode is used. Values are compared ordinally, so a
      // value with other casing matches none of the three branches and no parameter set is chosen.
      var searchBy = context.Properties.GetValueOrDefault("Search By") ?? "Filters";
      if (searchBy.Equals("Query", StringComparison.Ordinal))
      {
        context.UseParameterSet("ByQuery")
          .SetParameter("RecordType").ToConstantValue(recordType)
          .SetParameter("Connection").ToParameter("Connection")
          .SetParameter("Query").ToParameter("Query")
          .SetParameter("Ascending").ToParameter("Ascending")
          .SetParameter("OrderBy").ToParameter("Order By");

        return;
      }

      if (searchBy.Equals("Record Id", StringComparison.Ordinal))
      {
        // The id mode maps no sort parameters, matching the ByRecordId set, which declares neither
        // Ascending nor OrderBy.
        context.UseParameterSet("ByRecordId")
          .SetParameter("RecordType").ToConstantValue(recordType)
          .SetParameter("Connection").ToParameter("Connection")
          .SetParameter("RecordId").ToParameter("Record ID");

        return;
      }

      if (searchBy.Equals("Filters", StringComparison.Ordinal))
      {
        var parameterSet = context.UseParameterSet("ByFilter")
          .SetParameter("RecordType").ToConstantValue(recordType)
          .SetParameter("Connection").ToParameter("Connection")
          .SetParameter("Ascending").ToParameter("Ascending")
          .SetParameter("OrderBy").ToParameter("Order By");

        // The filter expression is attached only when at least one filter is set.
        if(context.ListFiltersThatAreSet().Any())
        {
          parameterSet.SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }
      }
    }
  }
}
