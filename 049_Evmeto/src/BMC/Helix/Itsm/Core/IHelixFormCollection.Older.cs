/*
 * Lists form names and looks up a form's resource by name.
 */
using System.Collections.Generic;

namespace Evmeto.Bmc.Helix.Itsm.Core
{
    public interface IHelixFormCollection
    {
        IList<string> GetFormNames();
        IHelixFormResource GetForm(string formName);
    }
}
