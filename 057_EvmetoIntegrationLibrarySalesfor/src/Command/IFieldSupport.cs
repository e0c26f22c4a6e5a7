/*
 * Answers, per field, whether it may be written on create or update, filtered on, output, or
 * sorted by.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    public interface IFieldSupport
    {
        bool IsSupportedForCreate(FieldInfo field);
        bool IsSupportedForUpdate(FieldInfo field);
        bool IsSupportedForFilter(FieldInfo field);
        bool IsSupportedForOutput(FieldInfo field);
        bool IsSupportedForOrderBy(FieldInfo field);
    }
}
