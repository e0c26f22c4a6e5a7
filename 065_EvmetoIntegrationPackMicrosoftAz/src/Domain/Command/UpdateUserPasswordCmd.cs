/*
 * Sets a new password for a user identified by object ID or by principal name, passing the Force
 * Change Password flag along with it. The password and its confirmation are optional inputs that
 * must match, and no outputs are designed.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class UpdateUserPasswordCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            DesignIdBy(ctx, false);
            ctx.DesignInput("Force Change Password").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("New Password").AsString().PasswordProtect().NotRequired();
            ctx.DesignInput("New Password Confirm").AsString().PasswordProtect().NotRequired();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var forceChange = ctx["Force Change Password"].AsBoolean();
            // Only the New Password value is sent; its confirmation is used only during
            // validation.
            var newPassword = ctx["New Password"].AsString();

            var by = ctx["Identify By"].AsString();

            switch (by)
            {
                case "Object ID":
                    var id = ctx["Object ID"].AsString();
                    ctx.AdService.UpdateUserPassword(id, newPassword, forceChange);
                    break;
                case "User Principal Name":
                    var upn = ctx["User Principal Name"].AsString();
                    ctx.AdService.UpdateUserPassword(upn, newPassword, forceChange);
                    break;
            }

            // A NullPublisher is returned on both branches. It is also returned when the selection
            // matches neither case, in which case no update call is made.
            return new NullPublisher();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateIdBy(ctx);
            ValidateRequiredInput("Force Change Password", ctx);
            ValidatePasswordsMatch(ctx, "New Password", "New Password Confirm");
        }
    }
}
