/*
 * Fetches Zendesk tickets, users, groups or organizations and writes each one as a PowerShell
 * object. ProcessRecord picks a path from the bound parameter set. ByRecordId fetches each id
 * directly. ByFilter turns the filter objects into a search query and then shares the ByQuery
 * path. Default runs that same search path with an empty query. Every search path passes the same
 * sort field, mapped from OrderBy, and the same direction, taken from Ascending. RecordType must
 * be one of four exact, case-sensitive names, or an exception stops the record.
 */
using System;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Extensions;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;

namespace Evmeto.Zendesk.Commands
{
  [Cmdlet(VerbsCommon.Get, "ZendeskRecord", DefaultParameterSetName = "Default")]
  [OutputType(typeof(PSObject))]
  public class GetRecordCommand:ZendeskCommand
  {
    /// <summary>
    /// Declared in all four sets so that, whichever set binds, the record type is always known
    /// before dispatch.
    /// </summary>
    [Parameter(ParameterSetName = "Default", Mandatory = true)]
    [Parameter(ParameterSetName = "ByFilter", Mandatory = true)]
    [Parameter(ParameterSetName = "ByRecordId", Mandatory = true)]
    [Parameter(ParameterSetName = "ByQuery", Mandatory = true)]
    [ValidateNotNullOrEmpty]
    public string RecordType { get; set; }

    [Parameter(ParameterSetName = "ByQuery", Mandatory = true)]
    [ValidateNotNullOrEmpty]
    public string Query { get; set; }

    [Parameter(ParameterSetName = "ByRecordId", Mandatory = true, ValueFromPipelineByPropertyName = true)]
    [ValidateNotNullOrEmpty, ValidateRange(1, long.MaxValue)]
    public long[] RecordId { get; set; }

    [Parameter(ParameterSetName = "ByFilter", Mandatory = true)]
    [ValidateNotNull]
    public PSObject[] Filters { get; set; }

    [Parameter(ParameterSetName = "Default", Mandatory = false)]
    [Parameter(ParameterSetName = "ByQuery", Mandatory = false)]
    [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
    public SwitchParameter Ascending { get; set; }

    [Parameter(ParameterSetName = "Default", Mandatory = false)]
    [Parameter(ParameterSetName = "ByQuery", Mandatory = false)]
    [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
    public string OrderBy { get; set; }

    protected override void ProcessRecord()
    {
      ValidateLicense();
      var client = new ZendeskClient(GetConnectionProperties());

      // The set names tested here must match the strings the discovery finalizer selects.
      // "Default" is the only set that reaches GetRecords.
      if (ParameterSetName == "ByRecordId")
      {
        GetRecordById(client);
        return;
      }

      if (ParameterSetName == "ByFilter")
      {
        GetRecordByFilter(client);
        return;
      }

      if (ParameterSetName == "ByQuery")
      {
        GetRecordByQuery(client, Query);
        return;
      }

      GetRecords(client);
    }

    /// <summary>
    /// An empty query is handed to the search calls, so this path lists records of the type without
    /// a search condition of its own.
    /// </summary>
    private void GetRecords(IZendeskClient client)
    {
      switch (RecordType)
      {
        case "Ticket":
          GetTicketByQuery(client, "");
          break;
        case "User":
          GetUserByQuery(client, "");
          break;
        case "Group":
          GetGroupByQuery(client, "");
          break;
        case "Organization":
          GetOrganizationByQuery(client, "");
          break;
        default:
          throw ExceptionFactory.RecordTypeSupported(RecordType);
      }
    }

    private void GetRecordById(IZendeskClient client)
    {
      switch(RecordType)
      {
        case "Ticket":
          GetTicketById(client);
          break;
        case "User":
          GetUserById(client);
          break;
        case "Group":
          GetGroupById(client);
          break;
        case "Organization":
          GetOrganizationById(client);
          break;
        default:
          throw ExceptionFactory.RecordTypeSupported(RecordType);
      }
    }

    private void GetTicketById(IZendeskClient client)
    {
      // Custom field definitions are fetched once, before the loop, and reused to convert every
      // ticket. Users, groups and organizations need no such lookup.
      var customFields = client.GetTicketCustomFields();
      foreach(long id in RecordId)
      {
        var ticket = client.GetTicket(id).ToPsObject(customFields);
        WriteObject(ticket);
      }
    }

    private void GetUserById(IZendeskClient client)
    {
      foreach(long id in RecordId)
      {
        var user = client.GetUser(id).ToPsObject();
        WriteObject(user);
      }
    }

    private void GetGroupById(IZendeskClient client)
    {
      foreach (long id in RecordId)
      {
        var group = client.GetGroup(id).ToPsObject();
        WriteObject(group);
      }
    }

    private void GetOrganizationById(IZendeskClient client)
    {
      foreach (long id in RecordId)
      {
        var organization = client.GetOrganization(id).ToPsObject();
        WriteObject(organization);
      }
    }

    /// <summary>
    /// The allowed filters come from the model type's property metadata, so a Filters entry can
    /// only be turned into a query term for properties that type declares.
    /// </summary>
    private void GetRecordByFilter(IZendeskClient client)
    {
      var availableFilters = ZendeskPropertyInfo.GetFilters(GetRecordType(RecordType));
      var searchQuery = ZendeskQueryBuilder.BuildQuery(Filters, availableFilters);

      GetRecordByQuery(client, searchQuery);
    }

    /// <summary>
    /// Only used on the filter path. It maps the same four names as the dispatch switches to their
    /// model types, and any other name throws instead of returning.
    /// </summary>
    private static Type GetRecordType(string recordType)
    {
      switch (recordType)
      {
        case "Ticket":
          return typeof(Ticket);
        case "User":
          return typeof(User);
        case "Group":
          return typeof(Group);
        case "Organization":
          return typeof(Organization);
      }

      throw ExceptionFactory.RecordTypeSupported(recordType);
    }

    private void GetRecordByQuery(IZendeskClient client, string query)
    {
      switch (RecordType)
      {
        case "Ticket":
          GetTicketByQuery(client, query);
          break;
        case "User":
          GetUserByQuery(client, query);
          break;
        case "Group":
          GetGroupByQuery(client, query);
          break;
        case "Organization":
          GetOrganizationByQuery(client, query);
          break;
        default:
          throw ExceptionFactory.RecordTypeSupported(RecordType);
      }
    }

    private void GetTicketByQuery(IZendeskClient client, string query)
    {
      var customFields = client.GetTicketCustomFields();
      // The sort field and direction are recomputed for each search. Without -Ascending the
      // direction is "desc".
      foreach (var ticket in client.SearchTickets(query, GetSortOrder(), Ascending == true ? "asc" : "desc"))
      {
        var psObject = ticket.ToPsObject(customFields);
        WriteObject(psObject);
      }
    }

    private void GetUserByQuery(IZendeskClient client, string query)
    {
      foreach (var user in client.SearchUsers(query, GetSortOrder(), Ascending == true ? "asc" : "desc"))
      {
        var psObject = user.ToPsObject();
        WriteObject(psObject);
      }
    }

    private void GetGroupByQuery(IZendeskClient client, string query)
    {
      foreach (var group in client.SearchGroups(query, GetSortOrder(), Ascending == true ? "asc" : "desc"))
      {
        var psObject = group.ToPsObject();
        WriteObject(psObject);
      }
    }

    private void GetOrganizationByQuery(IZendeskClient client, string query)
    {
      foreach (var org in client.SearchOrganizations(query, GetSortOrder(), Ascending == true ? "asc" : "desc"))
      {
        var psObject = org.ToPsObject();
        WriteObject(psObject);
      }
    }

    /// <summary>
    /// Turns display names into API field names. For example, "Created At" becomes "created_at". A
    /// null or unrecognised OrderBy, including different casing such as "status", yields an empty
    /// string rather than an error.
    /// </summary>
    private string GetSortOrder()
    {
      switch (OrderBy)
      {
        case "Priority":
          return "priority";
        case "Status":
          return "status";
        case "Created At":
          return "created_at";
        case "Updated At":
          return "updated_at";
        case "Ticket Type":
          return "ticket_type";
        default:
          return string.Empty;
      }
    }
  }
}
