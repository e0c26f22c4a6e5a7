/*
 * Turns script parameter definitions into the named argument dictionary that goes with the script.
 * Each parameter whose input exists in the execute context is read, converted to the .NET type
 * named by its DataType and stored under its Name. Parameters without an input are left out, and a
 * conversion failure is rethrown with the input name and target type.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Exception = Evmeto.Common.Integration.Exception.RunbookException;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public class PsScriptArgumentBuilder
    {
        private readonly IExecuteContextPowerCli _ctx;

        public PsScriptArgumentBuilder(IExecuteContextPowerCli ctx)
        {
            _ctx = ctx;
        }

        public IDictionary<string, object> BuildArguments(IList<Parameter> parameters)
        {
            var args = new Dictionary<string, object>();
            if (parameters == null)
            {
                return args;
            }

            AddArg(args, parameters);

            return args;
        }

        private void AddArg(IDictionary<string, object> args, IEnumerable<Parameter> parameters)
        {
            foreach (var parameterDef in parameters)
            {
                // Inputs absent from the context are skipped rather than passed as null.
                if (_ctx.ContainsInput(parameterDef.InputName))
                {
                    var inputVal = GetInputValue(parameterDef);
                    // Add throws if two parameters share the same Name.
                    args.Add(parameterDef.Name, inputVal);
                }
            }
        }

        private object GetInputValue(Parameter parameter)
        {
            // The type is resolved outside the try, so an unknown type name raises its own message
            // rather than the wrapped conversion message.
            var dataType = GetType(parameter);

            try
            {
                // SecureString inputs are read through AsSecureString instead of the generic As
                // conversion.
                if (dataType == typeof(System.Security.SecureString))
                {
                    return _ctx[parameter.InputName].AsSecureString();
                }

                return _ctx[parameter.InputName].As(dataType);
            }
            catch (System.Exception e)
            {
                throw new Exception($"Failed to retrieve specified input '{parameter.InputName}' as data type '{dataType.FullName}'. {e.Message}.", e);
            }
        }

        private static Type GetType(Parameter parameterDef)
        {
            // Type.GetType resolves names such as System.Int32 and returns null for a name it
            // cannot find.
            var dataType = Type.GetType(parameterDef.DataType);
            if (dataType == null)
            {
                throw new Exception($"Invalid type specified: {parameterDef.DataType}");
            }

            return dataType;
        }
    }
}
