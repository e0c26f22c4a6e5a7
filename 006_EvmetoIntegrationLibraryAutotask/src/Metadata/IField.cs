using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Autotask.Metadata
{
    /// <summary>
    /// A field of an entity as the designers, builders and mappers see it. DataType is one of
    /// string, boolean, short, integer, long, double, decimal, date and datetime.
    /// </summary>
    public interface IField
    {
        string Name { get; }
        string DisplayName { get; }
        string DataType { get; }
        bool IsPickList { get; }
        IList<string> PicklistLabels { get; }
        List<ApiPicklistValue> PicklistValues { get; }
        bool IsId { get; }
        bool IsUserDefined { get; }
        bool IsRequired { get; }
        bool IsReadOnly { get; }
        bool IsQueryable { get; }
        bool IsFilter { get; }
    }
}
