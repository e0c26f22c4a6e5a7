/*
 * Describes a DalnoVik field: its name, label, type string and optional list of label/value items.
 * The input, output and filter variants add required, sort and filter settings.
 * DalnoVikInputValueMapper reads Type, ValueList and MapListValue to convert caller values.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;

namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    public abstract class FieldInfo
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Type { get; set; }
        public IList<ListItemInfo> ValueList { get; set; }

        public string Prefix { get; set; }

        /// <summary>
        /// With Prefix "req" and Name "id" this gives "req.id"; a null or empty Prefix gives Name
        /// alone.
        /// </summary>
        public string FullName => !Prefix.IsNullOrEmpty() ? Prefix + "." + Name : Name;
        
        public bool HasPrefix => !Prefix.IsNullOrEmpty();

        public bool MapListValue { get; set; } = true;
    }

    public class InputInfo : FieldInfo
    {
        public bool Required { get; set; }
    }

    public class OutputInfo : FieldInfo
    {
        public FilterInfo FilterInfo { get; set; }
        public bool CanSort { get; set; }
    }

    public class FilterInfo : FieldInfo
    {
        public enum FilterTypeEnum
        {
            None,
            Server,
            Client,
            Both,
            List,
            AllowedForConditionOnly,
        }

        public class NullFilterInfo : FilterInfo
        {
            public NullFilterInfo()
            {
                FilterType = FilterTypeEnum.None;
            }
        }

        public FilterTypeEnum FilterType { get; set; }

        /// <summary>
        /// Each read builds a new NullFilterInfo whose FilterType is None, so no instance is shared
        /// between callers.
        /// </summary>
        public static NullFilterInfo NullFilter => new NullFilterInfo();
    }

    public class ListItemInfo
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }
}
