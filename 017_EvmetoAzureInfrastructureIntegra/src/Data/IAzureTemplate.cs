/*
 * Template parameters, outputs and text form.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public interface IAzureTemplate
    {
        IEnumerable<AzureTemplateParameter> Parameters { get; }
        IEnumerable<AzureTemplateOutput> Outputs { get; }
        /// <summary>
        /// Any public ToString on the implementing class, including an override, satisfies this
        /// member.
        /// </summary>
        new string ToString();
    }
}
