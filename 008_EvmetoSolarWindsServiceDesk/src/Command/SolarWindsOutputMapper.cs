/*
 * Reads values out of a response record, made of string-keyed dictionaries and List<object>
 * arrays, using an OutputDef. Parents give the path of keys down to the dictionary that holds
 * Name. When DataType resolves to an array type, the walk may end at a list, and Name is read from
 * each dictionary item in it. Date values are converted back to typed values, and bools can be
 * negated. A missing or mismatched path segment gives null or an empty array instead of an
 * exception.
 */
using Evmeto.SolarWinds.ServiceDesk.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    public class SolarWindsOutputMapper
    {
        /// <summary>
        /// Negation applies only when the result is a bool. Null and other types are returned
        /// unchanged.
        /// </summary>
        public static object GetValue(IDictionary<string, object> record, OutputDef output)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            object convertedValue = GetRecordValue(record, output);
            if (output.NegateValue && convertedValue is bool boolValue)
            {
                convertedValue = !boolValue;
            }
            return convertedValue;
        }

        /// <summary>
        /// There are three routes. With no Parents, Name is read from the top-level record. With
        /// Parents and a non-array DataType, the walk goes into nested dictionaries. With Parents
        /// and an array DataType, values are collected from list items.
        /// </summary>
        private static object GetRecordValue(IDictionary<string, object> record, OutputDef output)
        {
            if (IsChildValue(output))
            {
                if (!OutputIsArray(output))
                {
                    return GetChildValue(record, output);
                }

                return GetArrayValue(record, output);
            }
            return GetDictionaryValue(record, output);
        }

        private static bool IsChildValue(OutputDef output)
        {
            return output?.Parents?.Any() == true;
        }

        private static object GetChildValue(IDictionary<string, object> record, OutputDef output)
        {
            IDictionary<string, object> childRecord = GetParentDictionary(record, output);
            return GetDictionaryValue(childRecord, output);
        }

        /// <summary>
        /// Null values are dropped, so the array can be shorter than the item list. When no items
        /// are found, the result is an empty object[].
        /// </summary>
        private static object GetArrayValue(IDictionary<string, object> record, OutputDef output)
        {
            IEnumerable<IDictionary<string, object>> childRecords = GetParentDictionaryList(record, output);
            List<object> values = new();
            foreach (IDictionary<string, object> childRecord in childRecords)
            {
                object childValue = GetDictionaryValue(childRecord, output);
                if (childValue != null)
                {
                    values.Add(childValue);
                }
            }
            return values.ToArray();
        }

        /// <summary>
        /// A missing key and a null value both give null. A List&lt;object&gt; becomes object[]
        /// with no DataType conversion. Only DateTime and DateTimeOffset go through the converter;
        /// all other types are returned as stored.
        /// </summary>
        private static object GetDictionaryValue(IDictionary<string, object> dictionary, OutputDef output)
        {
            if (!dictionary.TryGetValue(output.Name, out object value))
            {
                return null;
            }

            if (value == null)
            {
                return null;
            }

            if (value is List<object> arrayValue)
            {
                return arrayValue.ToArray();
            }

            Type type = Type.GetType(output.DataType);
            if (type == typeof(DateTime))
            {
                return new SolarWindsValueConverter().Convert(value, type);
            }

            if (type == typeof(DateTimeOffset))
            {
                return new SolarWindsValueConverter().Convert(value, type);
            }

            return value;
        }

        /// <summary>
        /// A bool is decoded by comparing ToString() with "1": 1 or "1" gives true, and anything
        /// else gives false. DateTime goes through the converter. Every other type is returned as
        /// is.
        /// </summary>
        public static object GetCustomFieldValue(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }

            if (type == null)
            {
                return null;
            }

            if (type == typeof(bool))
            {
                return value.ToString() == "1";
            }

            if (type == typeof(DateTime))
            {
                return new SolarWindsValueConverter().Convert(value, type);
            }

            return value;
        }

        private static bool OutputIsArray(OutputDef output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            // A DataType that Type.GetType cannot resolve counts as not an array.
            return Type.GetType(output.DataType)?.IsArray == true;
        }

        /// <summary>
        /// Each Parents key must lead to another dictionary. For Parents ["a","b"], the result is
        /// record["a"]["b"]. A missing key or a non-dictionary value gives an empty dictionary, so
        /// the later lookup returns null.
        /// </summary>
        private static IDictionary<string, object> GetParentDictionary(IDictionary<string, object> record, OutputDef output)
        {
            IDictionary<string, object> dictionary = record;
            foreach (string parent in output.Parents)
            {
                if (dictionary.TryGetValue(parent, out object value))
                {
                    if (value is not IDictionary<string, object> valueDictionary)
                    {
                        return new Dictionary<string, object>();
                    }
                    dictionary = valueDictionary;
                }
                else
                {
                    return new Dictionary<string, object>();
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Walks through dictionaries until a segment holds a List&lt;object&gt;. It returns that
        /// list's dictionary items right away, ignores any remaining Parents and skips
        /// non-dictionary items. If every segment is a dictionary, the result is an empty list.
        /// </summary>
        private static IEnumerable<IDictionary<string, object>> GetParentDictionaryList(IDictionary<string, object> record, OutputDef output)
        {
            IDictionary<string, object> dictionary = record;
            List<IDictionary<string, object>> dictionaryList = new();
            foreach (string parent in output.Parents)
            {
                if (dictionary.TryGetValue(parent, out object value))
                {
                    if (value is IDictionary<string, object> valueDictionary)
                    {
                        dictionary = valueDictionary;
                        continue;
                    }
                    if (value is List<object> valueList)
                    {
                        foreach (object valueDictionaryItem in valueList)
                        {
                            if (valueDictionaryItem is IDictionary<string, object> valueDictionaryItemDictionary)
                            {
                                dictionaryList.Add(valueDictionaryItemDictionary);
                            }
                        }
                        return dictionaryList;
                    }
                    return new List<IDictionary<string, object>>();
                }
                return new List<IDictionary<string, object>>();
            }
            return dictionaryList;
        }
    }
}
