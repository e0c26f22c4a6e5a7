using System;
using System.Linq;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands
{
    /// <summary>
    /// Base for all activities: Execute runs Validate and then DoExecute, and the design step is
    /// kept separate.
    /// </summary>
    public abstract class ActivityCommand : IActivityCommand
    {
        /// <summary>
        /// Displays the activity in the activity designer.
        /// Typical tasks include defining inputs, and determining 
        /// default input values using the context. 
        /// </summary>
        /// <param name="ctx"></param>
        protected abstract void DoDesign(IDesignContext ctx);

        /// <summary>
        /// Executes the command.
        /// Typical tasks include gathering and validating inputs,
        /// formatting inputs for the PS request and publishing
        /// results.
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        protected abstract IPsObjectPublisher DoExecute(IExecuteContext ctx);

        /// <summary>
        /// Validates inputs and throws if invalid.
        /// </summary>
        /// <param name="ctx"></param>
        protected abstract void Validate(IExecuteContext ctx);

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
                // Validation runs first so bad inputs fail before any PowerShell request is sent.
                DoExecute(ctx).Publish(ctx.ActivityResponse);
            }
            catch (Exception ex)
            {
                // Every failure, validation included, is rewrapped with the command name in front,
                // e.g. "SCCM: Get Device failure. <message>".
                throw new CommandFailureException(string.Format("{0} failure. {1}", Name, ex.Message), ex);
            }
        }

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            if (ctx.IsNullOrEmpty(inputName))
            {
                throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
            }
        }

        /// <summary>
        /// Converts a display input to the PowerShell type name; only string[], string and int are
        /// handled, and any other type throws.
        /// </summary>
        protected static void AddRequestParameterByType(string displayName, string internalName, string paramType, PsRequest request, IInputContext ctx)
        {
            string param = ctx[displayName].AsString();

            object requestArgumentValue = null;

            // String Arrays, Strings and Ints only supported for now

            switch (paramType.Trim().ToLower())
            {
                case "string[]":
                    // A comma list is split and trimmed, e.g. " a, b ,c" gives ["a","b","c"]; an
                    // empty input gives one empty string.
                    requestArgumentValue = param.Trim().Split(',').Select(x => x.Trim()).ToArray();
                    break;
                case "string":
                    requestArgumentValue = param;
                    break;
                case "int":
                    // Int32.Parse throws on empty or non-numeric text, and Execute then wraps that
                    // as a command failure.
                    requestArgumentValue = Int32.Parse(param);
                    break;
                default:
                    throw new CommandFailureException("Invalid paramType");
            }

            request.AddParameter(internalName, requestArgumentValue);
        }

        /// <summary>
        /// Adds displayparam to the PS request as internalParam by casting to paramType. 
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="internalName"></param>
        /// <param name="cmdName"></param>
        /// <param name="module"></param>
        /// <param name="request"></param>
        /// <param name="ctx"></param>
        protected static void AddRequestParameterByType(string displayName, string internalName, string cmdName, string module, PsRequest request, IExecuteContext ctx)
        {
            // Get the ps command info. 
            var psCmd = PsCmdInfo.GetPsCmd(cmdName, internalName, module, ctx.PsGateway);

            // Get the PS parameter type for the command info. 
            var paramType = PsCmdInfo.GetParameterType(internalName, psCmd);

            // Add the parameter, cast to parameter type. 
            AddRequestParameterByType(displayName, internalName, paramType, request, ctx);
        }
    }
}
