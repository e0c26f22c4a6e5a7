/*
 * Lists form names and returns a form resource by name.
 */
using System.Collections.Generic;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    public interface IHelixFormCollection
    {
        IList<string> GetFormNames();

        IHelixFormResource GetForm(string formName);
    }
}
