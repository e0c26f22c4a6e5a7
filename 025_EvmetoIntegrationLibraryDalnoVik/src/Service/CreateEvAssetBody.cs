/*
 * Puts one dictionary into a new one-element list under assets, so a single asset is sent in list
 * form.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    internal class CreateEvAssetBody
    {
        public CreateEvAssetBody(IDictionary<string, object> body)
        {
            assets = new List<IDictionary<string, object>> { body };
        }

        public IList<IDictionary<string, object>> assets { get; }
    }
}
