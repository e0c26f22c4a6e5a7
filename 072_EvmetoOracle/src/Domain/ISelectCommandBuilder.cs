/*
 * Select builder whose Execute yields PSObjects, with fluent ordering, paging and filtering steps
 * that each return the builder.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Domain
{
    public interface ISelectCommandBuilder
        : IDatabaseCommand<IEnumerable<PSObject>>
    {
        ISelectCommandBuilder Top(
            int? value);

        ISelectCommandBuilder Offset(
            int? value);

        /// <summary>
        /// Called without an argument, WithTies and Percent pass true; Top, Offset and Descending
        /// take nullable values.
        /// </summary>
        ISelectCommandBuilder WithTies(
            bool value = true);

        ISelectCommandBuilder Percent(
            bool value = true);

        ISelectCommandBuilder OrderBy(
            string value);

        ISelectCommandBuilder Descending(
            bool? value);

        ISelectCommandBuilder Where(
            IEnumerable<FilterDescriptor> filters);

        IConditionBuilder Where(
            string name);
    }
}
