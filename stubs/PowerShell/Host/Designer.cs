// Placeholder until the designer contexts in Design/ are wired in.
using System.Collections.Generic;
using System.Reflection;

namespace PowerShell.Host
{
    public static class Designer
    {
        public static IEnumerable<string> Run(string verb, Assembly module, string activity, List<string> args)
        {
            throw new System.NotSupportedException("design/finalize are not wired yet.");
        }
    }
}
