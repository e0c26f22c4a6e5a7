using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Column information extensions.
    /// </summary>
    public static class ColumnInfoExtensions
    {
        /// <summary>
        /// Returns <see cref="ColumnInfo"/> instances whose <see cref="ColumnInfo.IsNullAllowed"/> flag  is <c>true</c>.
        /// </summary>
        /// <param name="columns">The columns</param>
        /// <returns></returns>
        public static IEnumerable<ColumnInfo> AllowNull(this IEnumerable<ColumnInfo> columns)
        {
            // Deferred LINQ: the flag is read when the sequence is enumerated, not when it is
            // called.
            return columns.Where(column => column.IsNullAllowed);
        }

        /// <summary>
        /// Returns <see cref="ColumnInfo"/> instances whose <see cref="ColumnInfo.IsReadOnly"/> flag  is <c>false</c>.
        /// </summary>
        /// <param name="columns">The columns</param>
        /// <returns></returns>
        public static IEnumerable<ColumnInfo> CanBeModified(this IEnumerable<ColumnInfo> columns)
        {
            // This keeps columns whose IsReadOnly is false, the ones an insert or update can set.
            return columns.Where(x => x.IsReadOnly == false);
        }

        /// <summary>
        /// Returns <see cref="ColumnInfo"/> instances whose <see cref="ColumnInfo.IsNullAllowed"/> flag  is <c>false</c>.
        /// </summary>
        /// <param name="columns">The columns</param>
        /// <returns></returns>
        public static IEnumerable<ColumnInfo> DoesNotAllowNull(this IEnumerable<ColumnInfo> columns)
        {
            // This is the complement of AllowNull over the same flag.
            return columns.Where(column => column.IsNullAllowed == false);
        }

        /// <summary>
        /// Returns true if any of the columns satisfy the given predicate, otherwise it returns <c>false</c>.
        /// </summary>
        /// <param name="columns">the columns to be tested</param>
        /// <param name="pred">The predicate</param>
        /// <returns><c>true</c> if any element of the sequence satisfies the predicate</returns>
        public static bool Exists(this IEnumerable<ColumnInfo> columns, Func<ColumnInfo,bool> pred)
        {
            // An empty sequence gives false.
            return columns.Any(pred);
        }

        /// <summary>
        /// Selects the <see cref="ColumnInfo.ColumnName"/>.
        /// </summary>
        /// <param name="columns">the columns</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public static IEnumerable<string> SelectNames(this IEnumerable<ColumnInfo> columns)
        {
            // The names are returned in the same order as the columns.
            return columns.Select(x => x.ColumnName);
        }
    }
}
