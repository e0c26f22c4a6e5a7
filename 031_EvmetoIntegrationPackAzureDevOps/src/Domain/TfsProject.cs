/*
 * Describes one team project as published data. Areas, iterations, categories and work item types
 * are each exposed as a single string output, and Name is both an output and the only filter.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    [ActivityData]
    public class TfsProject
    {
        /// <summary>
        /// The output descriptions say these lists are semicolon-delimited strings, not
        /// collections.
        /// </summary>
        [ActivityOutput("Areas", Description = "Area Paths. Semi colon delimited list of area paths")]
        public string Areas { get; set; }

        [ActivityOutput("Iterations", Description = "Iteration Paths. Semi colon delimited list of iteration paths")]
        public string Iterations { get; set; }

        [ActivityOutput("Categories", Description = "Categories. Semi colon delimited list of categories")]
        public string Categories { get; set; }

        [ActivityOutput("Work Item Types", Description = "Work Item Types. Semi colon delimited list of work item types")]
        public string WorkItemTypes { get; set; }

        /// <summary>
        /// Name is the only property that can also be used as a filter.
        /// </summary>
        [ActivityOutput("Name", Description = "Project name")]
        [ActivityFilter("Name")]
        public string Name { get; set; }
    }
}
