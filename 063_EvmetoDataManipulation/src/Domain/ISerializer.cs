/*
 * Internal contract that reads a DataManipulationSpecification from the given path.
 */
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain
{
    internal interface ISerializer
    {
        DataManipulationSpecification DeserializeSpecification(string path);
    }
}
