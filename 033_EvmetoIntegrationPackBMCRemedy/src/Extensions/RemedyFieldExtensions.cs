using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Evmeto.IntegrationPack.BMC.Remedy.Domain;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Adds extension methods for the <see cref="RemedyField"/> class
    /// </summary>
    public static class RemedyFieldExtensions
    {
       /// <summary>
       /// Field IDs 1, 3 and 6 are excluded from input by WhereMutable.
       /// </summary>
       private static readonly List<uint> ReadOnlySystemFields = new List<uint> { 1u, 3u, 6u };

        /// <summary>
        /// Filters a sequence of <see cref="RemedyField"/> that returns
        /// all fields that are not readonly system fields
        /// </summary>
        /// <param name="source">The sequence of <see cref="RemedyField"/> objects</param>
        /// <returns>The filtered collection</returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public static IEnumerable<RemedyField> WhereMutable(this IEnumerable<RemedyField> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Matches on ID only, so a field renamed elsewhere is still excluded.
            return source.Where(x => !ReadOnlySystemFields.Contains(x.Id));
        }

        /// <summary>
        /// Filters a sequence of <see cref="RemedyField"/> that returns
        /// all fields that are required
        /// </summary>
        /// <param name="source">The sequence of <see cref="RemedyField"/> objects</param>
        /// <returns>The filtered collection</returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public static IEnumerable<RemedyField> WhereRequired(this IEnumerable<RemedyField> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // A required field counts as required here only when it has no default value.
            return source.Where(x => x.Required && x.DefaultValue == RemedyValue.Null);
        }

        /// <summary>
        /// Filters a sequence of <see cref="RemedyField"/> that returns
        /// all fields that are optional
        /// </summary>
        /// <param name="source">The sequence of <see cref="RemedyField"/> objects</param>
        /// <returns>The filtered collection</returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public static IEnumerable<RemedyField> WhereOptional(this IEnumerable<RemedyField> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The exact complement of WhereRequired, so each field lands in exactly one of the
            // two.
            return source.Where(x => !x.Required || !(x.DefaultValue == RemedyValue.Null));
        }

        /// <summary>
        /// Gets a <see cref="RemedyField"/> object by name or ID
        /// </summary>
        /// <param name="source">The <see cref="RemedyField"/> collection to search</param>
        /// <param name="identifier">The name or ID to search for</param>
        /// <returns>The field with the specified name or ID</returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public static RemedyField FindByNameOrId(this IEnumerable<RemedyField> source, string identifier)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // A name match takes precedence, so a field whose name is numeric wins over the field
            // with that ID.
            var field = source.FirstOrDefault(x => x.Name == identifier);

            if (field == null)
            {
                uint fieldId;
                // Only parsed as an ID after the name lookup fails; text that does not parse goes
                // straight to the exception.
                if (uint.TryParse(identifier, out fieldId))
                {
                    field = source.FirstOrDefault(x => x.Id == fieldId);
                }

                // Still nothing? Throw an exception...
                if (field == null)
                {
                    throw ExceptionFactory.FieldNotFoundException(identifier);
                }
            }

            return field;
        }

        /// <summary>
        /// Gets the browser values for a field, consisting of the items in the current enum selection
        /// </summary>
        /// <param name="source">The source field</param>
        /// <returns>A <see cref="IEnumerable{T}"/> collection of <see cref="string"/></returns>
        /// <exception cref="System.ArgumentNullException">source</exception>
        public static IEnumerable<string> GetBrowserValues(this RemedyField source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Non-enum types, and enums without an EnumFieldLimit, yield an empty sequence rather
            // than null.
            if (source.DataType == RemedyDataType.Enum)
            {
                var enumLimit = source.FieldLimit as EnumFieldLimit;

                if (enumLimit != null)
                {
                    return enumLimit.Items.Select(x => x.Name);
                }
            }

            return new string[] { };
        }
    }
}
