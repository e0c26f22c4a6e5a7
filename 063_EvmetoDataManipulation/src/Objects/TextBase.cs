/*
 * Base for the specification-driven text activities, holding the Options configuration and loading
 * the specification from its file.
 */
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Specification;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Objects
{
    public abstract class TextBase : ActivityBase
    {
        [ActivityOutput]
        [ActivityConfiguration]
        public Options Configuration { get; set; }

        protected TextUtilitiesDesigner WithDesigner(IActivityDesigner designer)
        {
            return new TextUtilitiesDesigner(designer);
        }

        /// <summary>
        /// Rereads and deserializes the file on each call. Validate runs first, so a missing path
        /// throws before the serializer is reached.
        /// </summary>
        protected DataManipulationSpecification LoadSpecification()
        {
            Configuration.Validate();

            var serializer = new SpecificationSerializer();
            return serializer.DeserializeSpecification(Configuration.SpecificationFile);
        }
    }
}
