/*
 * Adds the design-time inputs and outputs that a script configuration asks for. Each parameter
 * becomes an input whose Orchestrator type follows the .NET type named in its DataType. Outputs
 * are either the configuration's own typed outputs or, when it has none, two default string
 * outputs. ScriptResultPublisher applies the same "any outputs" test, so what is designed matches
 * what is published.
 */
using System;
using System.Linq;
using System.Security;
using Evmeto.Common.Integration.Exception;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

// ReSharper disable HeapView.BoxingAllocation

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public class RunPowerCliScriptDesigner
    {
        private readonly IDesignContextPowerCli _designCtx;

        public RunPowerCliScriptDesigner(IDesignContextPowerCli designCtx)
        {
            _designCtx = designCtx;
        }

        public void DesignScriptInputs(ScriptConfig scriptConfig)
        {
            var parameters = scriptConfig?.Parameters;
            // A missing configuration or parameters list adds no inputs.
            if (parameters == null)
            {
                return;
            }

            foreach (var parameterDef in parameters)
            {
                DesignInputValue(parameterDef);
            }
        }

        private void DesignInputValue(Parameter parameterDef)
        {
            var inputDesigner = _designCtx.DesignInput(parameterDef.InputName);
            // An unresolvable name gives null, matches no branch and ends in the not-supported
            // exception.
            var dataType = Type.GetType(parameterDef.DataType);

            // SecureString parameters are designed as string inputs; PsScriptArgumentBuilder reads
            // them back as SecureString at execution time.
            if (dataType == typeof(string) || dataType == typeof(SecureString))
            {
                inputDesigner.AsString();
                // IsPassword masks the input whether its type is string or SecureString.
                if (parameterDef.IsPassword)
                {
                    inputDesigner.PasswordProtect();
                }

                // A non-empty Values list turns the input into a pick list whose default is the
                // first entry, e.g. values [thin, thick] default to thin.
                if (parameterDef.Values.Any())
                {
                    inputDesigner.WithListBrowser(parameterDef.Values)
                                 .WithDefaultValue(parameterDef.Values.FirstOrDefault());
                }
            }
            else if (dataType == typeof(bool))
            {
                inputDesigner.AsBool()
                             .WithBoolBrowser();
            }
            else if (dataType == typeof(DateTime))
            {
                inputDesigner.AsDateTime()
                             .WithDateTimeBrowser();
            }
            else if (dataType == typeof(decimal))
            {
                inputDesigner.AsDecimal();
            }
            else if (dataType == typeof(float))
            {
                inputDesigner.AsSingle();
            }
            else if (dataType == typeof(double))
            {
                inputDesigner.AsDouble();
            }
            else if (dataType == typeof(int))
            {
                // Only these numeric types are accepted as inputs; short, byte and the other small
                // integer types fall through to the exception.
                inputDesigner.AsInt32();
            }
            else if (dataType == typeof(long))
            {
                inputDesigner.AsInt64();
            }
            else if (dataType == typeof(uint))
            {
                inputDesigner.AsUInt32();
            }
            else if (dataType == typeof(ulong))
            {
                inputDesigner.AsUInt64();
            }
            else
            {
                // This throws during design, so a configuration containing such a parameter cannot
                // be designed.
                throw new RunbookException($"Parameter type not supported: {parameterDef.DataType}.");
            }
        }

        public void DesignScriptOutputs(ScriptConfig scriptConfig)
        {
            // Custom outputs replace the defaults entirely when the configuration lists at least
            // one output.
            if (scriptConfig?.Outputs?.Any() ?? false)
            {
                DesignCustomOutputs(_designCtx, scriptConfig);
            }
            else
            {
                DesignDefaultOutputs(_designCtx);
            }
        }

        private static void DesignDefaultOutputs(IDesignContextPowerCli ctx)
        {
            // Both names come from PsResponsePublisher, which publishes the default results.
            ctx.DesignOutput(PsResponsePublisher.ResultObject).AsString();
            ctx.DesignOutput(PsResponsePublisher.ResultText).AsString();
        }

        private static void DesignCustomOutputs(IDesignContextPowerCli ctx, ScriptConfig scriptConfig)
        {
            foreach (var output in scriptConfig.Outputs)
            {
                var outputDesigner = ctx.DesignOutput(output.PublishName);
                var dataType = Type.GetType(output.DataType);
                // Every integer type maps to a number output, while other numeric types such as
                // double fall through to the string branch.
                if (dataType == typeof(int)
                    || dataType == typeof(long)
                    || dataType == typeof(short)
                    || dataType == typeof(byte)
                    || dataType == typeof(uint)
                    || dataType == typeof(ulong)
                    || dataType == typeof(ushort)
                    || dataType == typeof(sbyte))
                {
                    outputDesigner.AsNumber();
                }
                else if (dataType == typeof(DateTime))
                {
                    outputDesigner.AsDateTime();
                }
                else
                {
                    // Unresolved type names also land here and become strings.
                    outputDesigner.AsString();
                }
            }
        }
    }
}
