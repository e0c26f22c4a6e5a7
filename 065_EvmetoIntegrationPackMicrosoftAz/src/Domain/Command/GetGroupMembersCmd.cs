/*
 * Lists the members of a group and publishes one item per member plus a member count. Execute
 * reads the group ID, the optional member type and the result limit, and asks only for the JSON
 * fields of DirectoryObject. It turns the activity's filters into a server filter through
 * FilterBuilder and OutputBindings, then publishes the returned members through the same bindings.
 */
using System.Linq;
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;
using static Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings.Display;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class GetGroupMembersCmd : ActivityCommand
  {
    protected override void DoDesign(IDesignContext ctx)
    {
      ctx.DesignInput("Group Object ID").AsString();
      ctx.DesignInput("Group Member Type").AsString().WithListBrowser(GroupMemberTypeOptions.List).WithDefaultValue("User").NotRequired();
      ctx.DesignInput("Return Max Results").AsInt32().WithDefaultValue(500).NotRequired();

      ctx.DesignOutput("Group Member Count").AsNumber();
      ctx.DesignOutput("Display Name").AsString().WithStringFilter();
      ctx.DesignOutput("Email Address").AsString().WithStringFilter();
      ctx.DesignOutput("Group Member Type").AsString();
      ctx.DesignOutput("Is Licensed").AsString().WithBooleanFilter();
      ctx.DesignOutput("Group Member Object ID").AsString().WithIdFilter();
    }

    public static IEnumerable<OutputBinding> OutputBindings
    {
      get
      {
        // Filters on Display Name with these three relations go to the server; other relations
        // fail the IsServerFilter check and are left out of the query string.
        yield return BindOutput.StringProperty("DisplayName")
                     .To("Display Name")
                     .WithServerFilters(Relation.EqualTo | Relation.Contains | Relation.StartsWith);

        yield return BindOutput.StringProperty("Mail")
                     .To("Email Address")
                     .WithServerFilters(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith);

        // No server filter mask is set, so it keeps Relation.And, which IsServerFilter treats as
        // allowing every relation.
        yield return BindOutput.StringProperty("GroupMemberType").To("Group Member Type");

        // Relation.None replaces the allow-all default, so IsServerFilter answers for Is Licensed
        // by the mask test alone.
        yield return BindOutput.BoolProperty("IsLicensed").To("Is Licensed").WithNoServerFilters();

        yield return BindOutput.StringProperty("Id").To("Group Member Object ID")
                     .WithServerFilters(Relation.EqualTo);
      }
    }

    protected override IPublisher DoExecute(IExecuteContext ctx)
    {
      var parameters = new GetParameters();
      var filterBuilder = new FilterBuilder(OutputBindings);

      var objectId = ctx["Group Object ID"].AsString();
      var memberType = ctx["Group Member Type"]?.AsString();

      // Limit is set only when the input is present; otherwise GetParameters keeps its own value.
      if (ctx.ContainsInput("Return Max Results"))
      {
        parameters.Limit = ctx["Return Max Results"].AsInt32();
      }

      parameters.Fields = ModelUtils.JsonProperties(typeof(DirectoryObject));
      parameters.Filters = filterBuilder.Build(ctx.ActivityFilters);

      var groupMembers = ctx.AdService.GetGroupMembers(objectId, parameters, memberType).ToList();

      if (!string.IsNullOrEmpty(memberType))
      {
        foreach (DirectoryObject go in groupMembers)
        {
          // Stamps each member with the requested type, so "User" gives "#microsoft.graph.user";
          // with no type given, the service's value is kept.
          go.OdataType = "#microsoft.graph." + memberType.ToLower();
        }
      }

      return new Publisher.Publisher(groupMembers, OutputBindings) {ItemCountPublishName = "Group Member Count" };
    }

    protected override void Validate(IExecuteContext ctx)
    {
      ValidateRequiredInput("Group Object ID", ctx);
    }
  }
}
