/*
 * Adds SqlParameters to a command in several ways: from a ParameterValue, always as input; from a
 * ParameterInfo, which keeps its own direction; or as a fixed integer return-value parameter. Two
 * helpers check a parameter's direction.
 */
namespace Evmeto.SqlServer.Domain;

using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

public static class SqlCommandEx
{
    public static SqlParameter CreateParameter(this SqlCommand command, string parameterName)
    {
        // The parameterless call binds to SqlCommand's own instance method, which C# prefers over
        // this extension, so the method does not call itself.
        var parameter = command.CreateParameter();
        parameter.ParameterName = parameterName;
        return parameter;
    }

    public static SqlCommand AddInputParameters(this SqlCommand command, IEnumerable<ParameterValue> parameterValues)
    {
        foreach (var item in parameterValues)
        {
            command.AddInputParameter(item);
        }

        return command;
    }

    public static SqlCommand AddInputParameter(this SqlCommand command, ParameterValue parameterValue)
    {
        var parameter = command.CreateParameter();
        parameter.ParameterName = parameterValue.ParameterName;
        parameter.SqlDbType = parameterValue.ProviderType;
        parameter.Direction = ParameterDirection.Input;

        // Size, precision and scale are set only when supplied; otherwise the provider's defaults
        // stay in place.
        if (parameterValue.Size.HasValue)
        {
            parameter.Size = parameterValue.Size ?? 0;
        }

        if (parameterValue.NumericPrecision.HasValue)
        {
            parameter.Precision = parameterValue.NumericPrecision ?? 0;
        }

        if (parameterValue.NumericScale.HasValue)
        {
            parameter.Scale = parameterValue.NumericScale ?? 0;
        }

        parameter.Value = parameterValue.Value;
        command.Parameters.Add(parameter);

        return command;
    }

    /// <summary>
    /// The direction comes from info, so this also assigns a value to Output or InputOutput
    /// parameters.
    /// </summary>
    public static SqlCommand AddInputParameter(this SqlCommand command, Domain.ParameterInfo info, object value)
    {
        var parameter = command.AddParameter(info);
        parameter.Value = value;

        return command;
    }

    public static SqlParameter AddParameter(this SqlCommand command, Domain.ParameterInfo parameterInfo)
    {
        var parameter = command.CreateParameter();
        parameter.ParameterName = parameterInfo.Name;
        parameter.SqlDbType = parameterInfo.ProviderType;
        parameter.Direction = parameterInfo.Direction;
        // Size is always copied, including 0 when the info never set it.
        parameter.Size = parameterInfo.Size;
        command.Parameters.Add(parameter);

        return parameter;
    }

    /// <summary>
    /// Read this parameter's Value after execution to get the procedure's integer return code.
    /// </summary>
    public static IDbDataParameter AddReturnParameter(this SqlCommand command)
    {
        var returnParameter = command.CreateParameter();
        returnParameter.ParameterName = "ReturnValue";
        returnParameter.SqlDbType = SqlDbType.Int;
        returnParameter.Size = 4;
        returnParameter.Direction = ParameterDirection.ReturnValue;
        command.Parameters.Add(returnParameter);

        return returnParameter;
    }

    /// <summary>
    /// InputOutput counts for both AcceptsInput and HasOutput.
    /// </summary>
    public static bool AcceptsInput(this SqlParameter parameter) => parameter.Direction is (ParameterDirection.Input or ParameterDirection.InputOutput);

    public static bool HasOutput(this SqlParameter parameter) => parameter.Direction is (ParameterDirection.ReturnValue or ParameterDirection.Output or ParameterDirection.InputOutput);
}
