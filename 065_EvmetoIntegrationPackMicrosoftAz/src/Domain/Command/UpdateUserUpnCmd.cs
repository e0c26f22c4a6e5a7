/*
 * Changes a user's principal name, identifying the user by object ID or by the current principal
 * name. The new name is required, while an immutable ID and a new password are optional and are
 * handed to AdService.UpdateUserPrincipalName together with the identifier. The new name is
 * published from its input afterwards.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class UpdateUserUpnCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            DesignIdBy(ctx, false);

            ctx.DesignInput("New User Principal Name").AsString();
            ctx.DesignOutput("New User Principal Name").AsString();
            ctx.DesignInput("Immutable ID").AsString().NotRequired();
            ctx.DesignInput("New Password").AsString().PasswordProtect().NotRequired();
            ctx.DesignInput("New Password Confirm").AsString().PasswordProtect().NotRequired();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var newUpn = ctx["New User Principal Name"].AsString();
            var newPwd = ctx["New Password"].AsString();
            // The optional values are read and passed on whether or not they were filled in.
            var immutableId = ctx["Immutable ID"].AsString();
            var by = ctx["Identify By"].AsString();

            switch (by)
            {
                case "Object ID":
                    var id = ctx["Object ID"].AsString();
                    ctx.AdService.UpdateUserPrincipalName(id, newUpn, newPwd, immutableId);
                    break;
                case "User Principal Name":
                    var upn = ctx["User Principal Name"].AsString();
                    ctx.AdService.UpdateUserPrincipalName(upn, newUpn, newPwd, immutableId);
                    break;
            }

            // The new name is re-read from its input. It is published even when the selection
            // matched neither case and no update call was made.
            return new SingleValuePublisher("New User Principal Name", ctx["New User Principal Name"].AsString());
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateIdBy(ctx);

            ValidateRequiredInput("New User Principal Name", ctx);
            ValidatePasswordsMatch(ctx, "New Password", "New Password Confirm");
        }
    }
}
