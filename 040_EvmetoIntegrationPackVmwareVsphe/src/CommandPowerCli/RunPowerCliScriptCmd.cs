/*
 * Runs a user-supplied PowerCLI script as an Orchestrator activity. At design time it offers a
 * list of named script configurations and lets the selected one add typed inputs and outputs. At
 * run time it validates the inputs, connects, runs the wrapped script with arguments built from
 * the configuration, and attempts a disconnect after any run that connected. Subclasses choose the
 * script builder that supplies the connect, disconnect and wrapping logic, and
 * ScriptResultPublisher publishes the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public abstract class RunPowerCliScriptCmd : ActivityCmdPowerCli
    {
        /// <summary>
        /// Marks the no-configuration choice; it is the list default and is offered alongside the
        /// configured names.
        /// </summary>
        private const string None = "<NONE>";
        private static readonly string ResultObjectCount = PsResponsePublisher.ResultObjectCount;

        internal abstract IPsScriptBuilder GetScriptBuilder(IExecuteContextPowerCli ctx);


        protected override void DoDesign(IDesignContextPowerCli ctx)
        {
            var scriptConfig = DesignScriptConfig(ctx);

            var designer = new RunPowerCliScriptDesigner(ctx);
            designer.DesignScriptInputs(scriptConfig);
            designer.DesignScriptOutputs(scriptConfig);

            ctx.DesignInput("Script").AsString();
            ctx.DesignOutput(ResultObjectCount).AsNumber();
        }

        private static ScriptConfig DesignScriptConfig(IDesignContextPowerCli ctx)
        {
            var scriptConfigValues = GetScriptConfigValues(ctx);
            // The input is marked for redesign so that the configuration-driven inputs and outputs
            // are rebuilt from the selected value.
            ctx.DesignInput("Script Configuration")
                .AsString()
                .WithListBrowser(scriptConfigValues)
                .WithDefaultValue(None)
                .WithRedesign();

            // Before any selection exists the input is absent, so <NONE> is looked up.
            var selectedScriptConfigName = ctx.ContainsInput("Script Configuration")
                ? ctx["Script Configuration"].AsString()
                : None;
            return ctx.IpConfig.PowerCli.GetScriptConfig(selectedScriptConfigName);
        }

        private static IEnumerable<string> GetScriptConfigValues(IDesignContextPowerCli ctx)
        {
            var scriptConfigValues = ctx.IpConfig.PowerCli
                .ScriptConfigList
                .Select(sc => sc.Name)
                .ToList();
            // <NONE> is added before sorting, so it lands among the configuration names in sort
            // order rather than at the top.
            scriptConfigValues.Add(None);

            scriptConfigValues.Sort();
            return scriptConfigValues;
        }

        protected override IPublisher DoExecute(IExecuteContextPowerCli ctx)
        {
            var script = ctx["Script"].AsString();
            var scriptConfigName = ctx["Script Configuration"].AsString();
            // A null configuration is tolerated here: Outputs becomes null and the publisher falls
            // back to its default outputs.
            var scriptConfig = ctx.IpConfig.PowerCli.GetScriptConfig(scriptConfigName);
            var result = ExecuteScript(script, scriptConfig, ctx);
            return new ScriptResultPublisher(result, ctx.Logger, scriptConfig?.Outputs);
        }

        private PsResponse ExecuteScript(string script, ScriptConfig scriptConfig, IExecuteContextPowerCli ctx)
        {
            // Connect runs before the try, so a failed connect throws without a disconnect
            // attempt; once connected, Disconnect runs even if the script throws.
            Connect(ctx);
            try
            {
                return Execute(script, scriptConfig, ctx);
            }
            finally
            {
                Disconnect(ctx);
            }
        }

        private PsResponse Execute(string script, ScriptConfig scriptConfig, IExecuteContextPowerCli ctx)
        {
            // Each helper asks GetScriptBuilder for a builder, and the subclasses shown return a
            // new one on every call.
            var scriptBuilder = GetScriptBuilder(ctx);
            var wrappedScript = scriptBuilder.FormatScript(scriptConfig, script);

            var args = scriptBuilder.BuildArguments(scriptConfig);
            return ctx.PsGateway.ExecuteScript(wrappedScript, args);
        }

        private void Connect(IExecuteContextPowerCli ctx)
        {
            var scriptBuilder = GetScriptBuilder(ctx);
            var wrappedScript = scriptBuilder.FormatConnectScript();
            var args = scriptBuilder.BuildConnectArguments();
            ctx.PsGateway.ExecuteScript(wrappedScript, args);
        }

        private void Disconnect(IExecuteContextPowerCli ctx)
        {
            try
            {
                var scriptBuilder = GetScriptBuilder(ctx);
                var wrappedScript = scriptBuilder.FormatDisconnectScript();
                var args = scriptBuilder.BuildDisconnectArguments();
                ctx.PsGateway.ExecuteScript(wrappedScript, args);
            }
            // ReSharper disable once RedundantExceptionNameSpecification
            catch (Exception e)
            {
                // Disconnect errors are reported and logged as warnings instead of thrown, so they
                // cannot replace the script's result or its exception.
                var wrn = Name + " disconnect error";
                ctx.Logger.ReportWarning(wrn, e.Message);
                ctx.Logger.LogWarning($"{wrn}: {e.Message}.");
            }
        }

        protected override void Validate(IExecuteContextPowerCli ctx)
        {
            // Both inputs must be non-empty before anything connects.
            ValidateRequiredInput("Script", ctx);
            ValidateRequiredInput("Script Configuration", ctx);
        }
    }
}
