/*
 * Declares four Orchestrator activities, each a thin shell that forwards Design and Execute to the
 * command CommandFactory returns for the activity's own name. ActivityBase builds the design and
 * execute contexts these methods receive, so adding an activity means adding a class here and a
 * matching command key.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Evmeto.IntegrationPack.Salesforce.Command;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Salesforce.Activities
{
    /// <summary>
    /// The attribute name and the factory key are the same string; CreateCommand must recognise it,
    /// or both design and execution fail.
    /// </summary>
    [Activity("Create Record")]
    public class CreateRecord : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // Design and Execute each ask the factory separately, using the same key.
            CommandFactory.CreateCommand(@"Create Record").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand(@"Create Record").Execute(ctx);
        }
    }

    /// <summary>
    /// Also forwards on its name; the factory key must stay in step with the attribute.
    /// </summary>
    [Activity("Delete Record")]
    public class DeleteRecord : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand(@"Delete Record").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand(@"Delete Record").Execute(ctx);
        }
    }

    /// <summary>
    /// Filters are hidden for Get Limits and shown for Get Record; Create Record and Delete Record
    /// leave the attribute's default.
    /// </summary>
    [Activity("Get Limits", ShowFilters = false)]
    public class GetLimits : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Limits").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Limits").Execute(ctx);
        }
    }

    [Activity("Get Record", ShowFilters = true)]
    public class GetRecord : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Record").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Record").Execute(ctx);
        }
    }
}
