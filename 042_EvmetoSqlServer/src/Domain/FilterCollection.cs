/*
 * Lets callers add filters to a command builder in three ways: as a ready FilterDescriptor, as a
 * PSObject parsed against the builder's schema, or through a fluent FilterBuilder keyed by column
 * name. Nothing is stored in this class; each add goes straight into the parent's Filters list,
 * which the parent later turns into its WHERE text.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;


public sealed class FilterCollection : IFilterCollection
{
    private readonly CommandBuilderBase _parent;
    private readonly Lazy<SqlFilterDescriptorParser> _filterParser;

    public FilterCollection(CommandBuilderBase parent)
    {
        _parent = parent;
        // The parser is lazy, so neither it nor the parent's SchemaTable it reads is touched until
        // the first PSObject add. Use with descriptors only never creates the parser.
        _filterParser = new Lazy<SqlFilterDescriptorParser>(() => new SqlFilterDescriptorParser(parent.SchemaTable));
    }

    private FilterDescriptor ParseFilter(PSObject item) => _filterParser.Value.ParseFilter(item);

    public void Add(PSObject item) => _parent.Filters.Add(ParseFilter(item));

    public void Add(FilterDescriptor item) => _parent.Filters.Add(item);

    public void AddRange(IEnumerable<FilterDescriptor> items)
    {
        foreach (var item in items)
        {
            Add(item);
        }
    }

    /// <summary>
    /// This call adds nothing by itself. Each comparison method called on the returned builder
    /// appends one descriptor, so calling two methods adds two filters on the same column.
    /// </summary>
    public IFilterBuilder Add(string name) => new FilterBuilder(name, this);

    internal class FilterBuilder : IFilterBuilder
    {
        private readonly FilterCollection _collection;

        public FilterBuilder(string name, FilterCollection filterCollection)
        {
            Name = name;
            _collection = filterCollection;
        }

        public string Name { get; }

        public void EqualTo(object value)
        {
            _collection.Add(FilterDescriptor.EqualTo(Name, value));
        }

        public void NotEqualTo(object value)
        {
            _collection.Add(FilterDescriptor.NotEqualTo(Name, value));
        }

        public void Contains(object value)
        {
            _collection.Add(FilterDescriptor.Contains(Name, value));
        }

        /// <summary>
        /// Maps to FilterDescriptor.DoesNotContain.
        /// </summary>
        public void NotContains(object value)
        {
            _collection.Add(FilterDescriptor.DoesNotContain(Name, value));
        }

        public void GreaterThan(object value)
        {
            _collection.Add(FilterDescriptor.GreaterThan(Name, value));
        }

        public void GreaterThanOrEqualTo(object value)
        {
            _collection.Add(FilterDescriptor.GreaterThanOrEqualTo(Name, value));
        }

        public void LessThan(object value)
        {
            _collection.Add(FilterDescriptor.LessThan(Name, value));
        }

        public void LessThanOrEqualTo(object value)
        {
            _collection.Add(FilterDescriptor.LessThanOrEqualTo(Name, value));
        }
    }
}
