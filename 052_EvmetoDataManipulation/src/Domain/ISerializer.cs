/*
 * Contract for reading specifications: a whole specification from XML text or from a file, or a
 * single parse or compose specification.
 */
using Evmeto.DataManipulation.Domain.Specification;
namespace Evmeto.DataManipulation.Domain
{
    internal interface ISerializer
    {
        DataManipulationSpecification DeserializeSpecificationFromString(string xml);
        DataManipulationSpecification DeserializeSpecificationFromFile(string file);
        ParseTextSpecification DeserializeParseTextSpecification(string path);
        ComposeTextSpecification DeserializeComposeTextSpecification(string path);
    }
}
