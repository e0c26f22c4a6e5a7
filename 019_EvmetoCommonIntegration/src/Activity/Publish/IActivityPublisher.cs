/*
 * Contract for publishing results as single values, objects, data rows, tables, dictionaries or
 * sequences. The value overloads take only structs and the object overloads only classes, and the
 * rows, table and sequence methods return an int.
 */
namespace Evmeto.Common.Integration.Activity.Publish
{
    using System.Collections.Generic;
    using System.Data;

    public interface IActivityPublisher
    {
        void PublishValue<T>(string name, T value) where T : struct;
        void PublishObject<T>(T activityData) where T : class;
        void PublishRow(DataRow dataRow);
        int PublishRows(DataRowCollection rows);
        int PublishTable(DataTable dataTable);
        void PublishDictionary(IDictionary<string, object> values);
        int PublishValues<T>(string name, IEnumerable<T> values) where T : struct;
        int PublishObjects<T>(IEnumerable<T> values) where T : class;
    }
}
