/*
 * Creates a user from the designed inputs and publishes the new user's principal name and object
 * ID. Design lists the inputs, masks both password fields and gives the four boolean flags a
 * default of true. Validate requires display name and principal name and checks the password pair.
 * UserBuilder turns the context into the new user, and the AD service's result is published
 * through OutputBindings.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;


namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class AddUserCmd : ActivityCommand
  {
    protected override void DoDesign(IDesignContext ctx)
    {
      ctx.DesignInput("Display Name").AsString();
      ctx.DesignInput("Mail Alias").AsString();
      ctx.DesignInput("Password").AsString().PasswordProtect();
      ctx.DesignInput("Password Confirm").AsString().PasswordProtect();
      ctx.DesignInput("User Principal Name").AsString();
      ctx.DesignInput("Alternate Email Addresses").AsString().NotRequired();
      ctx.DesignInput("Block Credential").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
      ctx.DesignInput("City").AsString().NotRequired();
      ctx.DesignInput("Country").AsString().NotRequired();
      ctx.DesignInput("Department").AsString().NotRequired();
      ctx.DesignInput("Fax").AsString().NotRequired();
      ctx.DesignInput("First Name").AsString().NotRequired();
      ctx.DesignInput("Force Change Password").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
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

      // These output names must equal the display names in OutputBindings, which map the result's
      // properties onto them.
      ctx.DesignOutput("User Principal Name").AsString();
      ctx.DesignOutput("Object ID").AsString();
    }

    /// <summary>
    /// Because this is an iterator, each read yields freshly built bindings: UserPrincipalName goes
    /// to "User Principal Name" and Id goes to "Object ID".
    /// </summary>
    static IEnumerable<OutputBinding> OutputBindings
    {
      get
      {
        yield return BindOutput.StringProperty("UserPrincipalName").To("User Principal Name");
        yield return BindOutput.StringProperty("Id").To("Object ID");
      }
    }

    protected override IPublisher DoExecute(IExecuteContext ctx)
    {
      // UserBuilder builds the new user object from the execute context's inputs, and the
      // publisher reads its properties from the object that AddUser returns.
      var newUser = UserBuilder.BuildNew(ctx);
      return new Publisher.Publisher(ctx.AdService.AddUser(newUser), OutputBindings);
    }

    protected override void Validate(IExecuteContext ctx)
    {
      ValidateRequiredInput("Display Name", ctx);
      ValidateRequiredInput("User Principal Name", ctx);
      ValidatePasswordsMatch(ctx, "Password", "Password Confirm");
    }
  }
}
