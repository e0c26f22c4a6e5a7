/*
 * Helpers over Remedy request records: setting a field from an Orchestrator runtime value, and
 * reading the create and last-modified dates stored under the DateField ids. A value is converted
 * to the field's Remedy type and length limit before it is set. Dates are read as integer Unix
 * times and turned into DateTime through DateTimeUtils.
 */
namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    using System;
    using System.Collections.Generic;
    using Domain;
    using Interface;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public static class RemedyRequestExtensions
    {
        public static void SetValue(this RemedyRequest source, RemedyField field, IRuntimeValue runtimeValue)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            // Range errors from the conversion are rethrown as ApplicationException that names the
            // field and keeps the original message, so the caller sees which input failed.
            try
            {
                source.SetValue(field.Id, runtimeValue.ToRemedyValue(field.DataType, field.FieldLimit));
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new ApplicationException("Failed to set input '{0}'. Reason: {1}.".FormatWith(field.Name, e.Message));
            }
        }

        public static void RemoveNewRequests(this List<RemedyRequest> source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            // Keeps only requests whose last-modified value differs from their create value, that
            // is, records changed after they were created.
            source.RemoveAll(x => x.GetValue((uint)DateField.LastModifiedDate) == x.GetValue((uint)DateField.CreateDate));
        }

        public static DateTime GetCreateDate(this RemedyRequest source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            return DateTimeUtils.FromUnixTime((int)source.GetValue((uint)DateField.CreateDate).Value);
        }

        public static DateTime GetLastModifiedDate(this RemedyRequest source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            return DateTimeUtils.FromUnixTime((int)source.GetValue((uint)DateField.LastModifiedDate).Value);
        }

        public static DateTime GetLastModifiedDate(this IEnumerable<RemedyRequest> source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            // Starts at 0, so an empty sequence returns FromUnixTime(0); otherwise the largest
            // stamp wins, e.g. 100, 250, 180 gives 250.
            var lastModified = 0;
            foreach (var request in source)
            {
                var date = (int)request.GetValue((uint)DateField.LastModifiedDate).Value;
                if (lastModified < date)
                {
                    lastModified = date;
                }
            }

            return DateTimeUtils.FromUnixTime(lastModified);
        }
    }
}
