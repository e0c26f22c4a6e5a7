/*
 * Base class for every activity command. Design forwards to the subclass's DoDesign. Execute runs
 * Validate, then DoExecute, then publishes the returned publisher's outputs with the activity's
 * filters, and wraps any failure on that path in a CommandFailureException that starts with Name.
 * The protected helpers check required inputs, password pairs and the shared "Identify By" choice;
 * DesignIdBy and ValidateIdBy must agree on which input the chosen option names.
 */
using IInputContext = Evmeto.Common.PowerShellFramework.Context.IInputContext;
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph;
using static Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings.Display;


namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public abstract class ActivityCommand : IActivityCommand
  {
    protected abstract void DoDesign(IDesignContext ctx);
    protected abstract IPublisher DoExecute(IExecuteContext ctx);
    protected abstract void Validate(IExecuteContext ctx);

    /// <summary>
    /// Used only as the prefix of failure messages, and it stays null unless a caller sets it.
    /// </summary>
    public string Name { get; set; }

    public void Design(IDesignContext ctx)
    {
      DoDesign(ctx);
    }

    public void Execute(IExecuteContext ctx)
    {
      try
      {
        Validate(ctx);
        DoExecute(ctx).Publish(ctx.ActivityResponse, ctx.ActivityFilters);
      }
      catch (GraphServiceException ex)
      {
        // Prefers the Graph service's own error text; for example, Name "Add User" yields "Add
        // User failure. " followed by that text.
        var reason = ex.GraphError != null ? ex.GraphError.Message : ex.Message;
        reason = Name + " failure. " + reason;

        throw new CommandFailureException(reason, ex);
      }
      catch (System.Exception ex)
      {
        throw new CommandFailureException(Name + " failure. " + ex.Message, ex);
      }
    }

    protected void ValidateRequiredInput(string inputName, IInputContext ctx)
    {
      if (ctx.IsNullOrEmpty(inputName))
      {
        throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
      }
    }

    protected static void ValidatePasswordsMatch(IInputContext ctx, string pw1PropName, string pw2PropName)
    {
      // Returns quietly only when neither input was supplied; if either is present, both must be
      // non-null and equal as strings.
      if (!ctx.ContainsInput(pw1PropName) && !ctx.ContainsInput(pw2PropName))
      {
        return;
      }

      var pwd = ctx[pw1PropName];
      var confirm = ctx[pw2PropName];

      if (pwd == null || confirm == null || pwd.AsString() != confirm.AsString())
      {
        throw ExceptionFactory.PasswordFieldsMustMatch(pw1PropName, pw2PropName);
      }
    }

    protected void DesignIdBy(IDesignContext ctx, bool designOutputs = true)
    {
      ctx.DesignInput("Identify By")
        .AsString()
        .WithListBrowser(IdByOptions.List)
        .WithDefaultValue("Object ID")
        .WithRedesign();

      // The chosen option's display text becomes the name of the id input, so choosing "User
      // Principal Name" designs an input, and optionally an output, with that name; before any
      // choice is stored it falls back to "Object ID".
      var inputId = ctx.ContainsInput("Identify By") ? ctx["Identify By"].AsString() : "Object ID";
      ctx.DesignInput(inputId).AsString();

      if (designOutputs)
      {
        ctx.DesignOutput(inputId).AsString();
      }
    }

    protected void ValidateIdBy(IExecuteContext ctx)
    {
      // Reads the chosen option and requires the input it names, which is the same input
      // DesignIdBy created.
      var inputId = ctx["Identify By"].AsString();
      ValidateRequiredInput(inputId, ctx);
    }

    protected static string GetIdByInternal(IExecuteContext ctx)
    {
      var internalName = string.Empty;
      // Any option other than the two handled here yields an empty string.
      switch (ctx["Identify By"].AsString())
      {
        case "Object ID":
          internalName = "ObjectId";
          break;
        case "User Principal Name":
          internalName = "UserPrincipalName";
          break;
      }

      return internalName;
    }
  }
}
