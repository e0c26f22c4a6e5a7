/*
 * Abstract base for the activity designers: subclasses implement DesignActivity. Those that need
 * the specification call GetDataManipulationSpecification, which reads the Specification File path
 * from the context properties and deserializes the whole file.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Discovery
{
    public abstract class DataManipulationDesigner
    {
        public abstract void DesignActivity(IDesignContext context);

        protected DataManipulationSpecification GetDataManipulationSpecification(IDesignContext context)
        {
            // TryGetValue leaves specFile null when the key is absent, and that case throws a
            // connection-field exception.
            context.Properties.TryGetValue(Names.Configuration.SpecificationFile, out var specFile);
            if (specFile == null)
            {
                throw ExceptionFactory.EmptyConnectionFieldException(Names.Configuration.SpecificationFile);
            }

            var dataManipulationSpecification = new SpecificationSerializer();
            return dataManipulationSpecification.DeserializeSpecificationFromFile(specFile);
        }
    }
}
