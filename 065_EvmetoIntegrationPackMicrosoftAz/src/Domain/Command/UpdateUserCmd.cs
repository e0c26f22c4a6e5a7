/*
 * Updates the profile fields of a user identified by object ID or by principal name. Every profile
 * input is optional. UserBuilder.BuildUpdate turns the context's inputs into a User object,
 * AdService.UpdateUser applies it to the identified account, and the identifier is then published
 * under the selection's name.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class UpdateUserCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            DesignIdBy(ctx, true);
            ctx.DesignInput("Alternate Email Addresses").AsString().NotRequired();
            // Block Credential, Password Never Expires and Strong Password Required are the only
            // yes/no inputs, and each defaults to true.
            ctx.DesignInput("Block Credential").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("City").AsString().NotRequired();
            ctx.DesignInput("Country").AsString().NotRequired();
            ctx.DesignInput("Department").AsString().NotRequired();
            ctx.DesignInput("Display Name").AsString().NotRequired();
            ctx.DesignInput("Fax").AsString().NotRequired();
            ctx.DesignInput("First Name").AsString().NotRequired();
            ctx.DesignInput("Immutable ID").AsString().NotRequired();
            ctx.DesignInput("Last Name").AsString().NotRequired();
            ctx.DesignInput("Mobile Phone").AsString().NotRequired();
            ctx.DesignInput("Office").AsString().NotRequired();
            ctx.DesignInput("Password Never Expires").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Phone Number").AsString().NotRequired();
            ctx.DesignInput("Postal Code").AsString().NotRequired();
            ctx.DesignInput("Preferred Language").AsString().NotRequired();
            ctx.DesignInput("State").AsString().NotRequired();
            ctx.DesignInput("Street Address").AsString().NotRequired();
            ctx.DesignInput("Strong Password Required").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Title").AsString().NotRequired();
            ctx.DesignInput("Usage Location").AsString().NotRequired();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var by = ctx["Identify By"].AsString();
            // The selected option names the input that holds the identifier; for example,
            // selecting "Object ID" reads the "Object ID" input. The same string goes to both the
            // builder and the update call.
            var identifier = ctx[by].AsString();
            User userToUpdate = UserBuilder.BuildUpdate(ctx, identifier);
            ctx.AdService.UpdateUser(identifier, userToUpdate);
            // The published output name is the selected option, e.g. "User Principal Name", paired
            // with the value that was used.
            return new SingleValuePublisher(by, identifier);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Only the identifier is validated; the profile inputs are not checked here.
            ValidateIdBy(ctx);
        }
    }
}
