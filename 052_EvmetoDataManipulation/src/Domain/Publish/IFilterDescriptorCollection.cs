/*
 * A set of named filters that says whether a value passes a given filter.
 */
namespace Evmeto.DataManipulation.Domain.Publish
{
    public interface IFilterDescriptorCollection
    {
        bool Matches(string filterName, object value);

        int Count { get; }
    }
}
