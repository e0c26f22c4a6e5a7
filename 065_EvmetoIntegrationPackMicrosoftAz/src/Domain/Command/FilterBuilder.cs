/*
 * Turns an activity's filter criteria into one server-side filter string. Each criterion is
 * matched to an output binding by name, dropped if that binding does not allow the relation as a
 * server filter, converted to the property's type and stored as a Filter, with exact duplicates
 * skipped. Build then joins the stored filters, each in parentheses, and after them any raw
 * expressions, all with " and ". The lists persist between calls, so a second Build also includes
 * everything added before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;



namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class FilterBuilder
  {
    readonly IEnumerable<OutputBinding> _outputBindings;
    readonly IList<Filter> _filters = new List<Filter>();
    readonly IList<string> _filterExpressions = new List<string>();

    public FilterBuilder(IEnumerable<OutputBinding> outputBindings)
    {
      _outputBindings = outputBindings;
    }

    public string Build(IEnumerable<IFilterCriteria> activityFilters)
    {
      AddActivityFilters(activityFilters);

      return BuildFilter();
    }

    void AddActivityFilters(IEnumerable<IFilterCriteria> activityFilters)
    {
      foreach (var activityFilter in activityFilters)
      {
        AddActivityFilter(activityFilter.Name, activityFilter.Relation, activityFilter.Value);
      }
    }

    string BuildFilter()
    {
      var filterString = new StringBuilder();

      foreach (var filter in _filters)
      {
        // Subclasses can override BuildFilter(Filter) to change each term; an empty result is
        // skipped so that no stray " and " appears.
        var built = BuildFilter(filter);

        if (string.IsNullOrEmpty(built))
        {
          continue;
        }

        if (filterString.Length > 0)
        {
          filterString.Append(" and ");
        }

        // For example, filters that render as a and b plus the expression c produce "(a) and (b)
        // and c"; raw expressions are appended without parentheses.
        filterString.Append("(" + built + ")");
      }

      foreach (var filter in _filterExpressions)
      {
        if (filterString.Length > 0)
        {
          filterString.Append(" and ");
        }
        filterString.Append(filter);
      }

      return filterString.ToString();
    }

    protected virtual string BuildFilter(Filter filter)
    {
      return (string)filter;
    }

    public void AddActivityFilter(string name, Relation relation, object value)
    {
      // Throws through OutputBinding.GetBinding when the name matches neither a display name nor a
      // property name.
      var outputBinding = GetBinding(name);

      if (!outputBinding.IsServerFilter(relation))
      {
        return;
      }

      var aPropName = outputBinding.PropertyName;
      var aPropType = outputBinding.PropertyType;
      // A plain enum cast keeps the numeric value, so Relation and Filter.OperatorEnum must use
      // the same number for each operator.
      var op = (Filter.OperatorEnum) relation;
      // Runtime values are converted to the binding's property type; any other value is used as it
      // is.
      var aValue = value is IRuntimeValue rtv ? GetFilterValue(rtv, aPropType) : value;

      AddFilter(aPropName, op, aValue, aPropType);
    }

    public void AddFilter(string name, Filter.OperatorEnum op, object value, Type type)
    {
      var filter = new Filter(name, op, value, type);

      // FilterComparer compares name, operator, value and type, so the same criterion given twice
      // yields one term.
      if (!_filters.Contains(filter, new FilterComparer()))
      {
        _filters.Add(filter);
      }
    }

    public void AddFilterExpression(string filterExpression)
    {
      _filterExpressions.Add(filterExpression);
    }

    public OutputBinding GetBinding(string name)
    {
      return OutputBinding.GetBinding(name, _outputBindings);
    }

    static object GetFilterValue(IRuntimeValue rtv, Type type)
    {
      if (type == typeof (string))
      {
        return rtv.AsString();
      }

      // A string-list property is filtered with a single string value.
      if (type == typeof(IEnumerable<string>))
      {
        return rtv.AsString();
      }

      if (type == typeof (bool))
      {
        return rtv.AsBoolean();
      }

      if (type == typeof (DateTime))
      {
        return rtv.AsDateTime();
      }

      if (type == typeof (int))
      {
        return rtv.AsInt32();
      }

      if (type == typeof (long))
      {
        return rtv.AsInt64();
      }

      if (type == typeof (byte))
      {
        return rtv.AsByte();
      }

      throw new CommandFailureException($"Filter type {type.FullName} is not supported.");
    }

    internal class FilterComparer : IEqualityComparer<Filter>
    {
      #region IEqualityComparer<Filter> Members

      public bool Equals(Filter x, Filter y)
      {
        if (ReferenceEquals(x, y))
        {
          return true;
        }

        if (x == null)
        {
          return false;
        }

        if (y == null)
        {
          return false;
        }

        if (x.GetType() != y.GetType())
        {
          return false;
        }

        return x.Name.Equals(y.Name, StringComparison.Ordinal) && (x.Operator == y.Operator && Equals(x.Value, y.Value)) && x.Type == y.Type;
      }

      public int GetHashCode(Filter filter)
      {
        var hashCode = filter.Name != null ? filter.Name.GetHashCode() : 0;

        // Combines the four fields with the multiply-by-397 and XOR pattern; null parts count as
        // 0, and these are the same fields that Equals compares.
        hashCode = (hashCode*397) ^ (int) filter.Operator;
        hashCode = (hashCode*397) ^ (filter.Value != null ? filter.Value.GetHashCode() : 0);
        hashCode = (hashCode*397) ^ (filter.Type != null ? filter.Type.GetHashCode() : 0);

        return hashCode;
      }

      #endregion
    }
  }
}
