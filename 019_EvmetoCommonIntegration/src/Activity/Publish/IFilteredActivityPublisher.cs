/*
 * Same publishing operations as IActivityPublisher, except that the single-item methods return
 * bool where that interface returns void. ExecuteContext.WithFiltering returns a FilteredPublisher
 * as this type.
 */
namespace Evmeto.Common.Integration.Activity.Publish
{
    using System.Collections.Generic;
    using System.Data;

    public interface IFilteredActivityPublisher
    {
        bool PublishValue<T>(string name, T value) where T : struct;
        bool PublishObject<T>(T activityData) where T : class;
        bool PublishRow(DataRow dataRow);
        int PublishRows(DataRowCollection rows);
        int PublishTable(DataTable dataTable);
        bool PublishDictionary(IDictionary<string, object> values);
        int PublishValues<T>(string name, IEnumerable<T> values) where T : struct;
        int PublishObjects<T>(IEnumerable<T> values) where T : class;
    } 
}
