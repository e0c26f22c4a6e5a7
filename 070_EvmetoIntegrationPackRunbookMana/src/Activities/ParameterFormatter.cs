/*
 * Builds numbered input names for runbook parameters from two fixed templates and an index, one
 * name input and one value input per index.
 */
using Evmeto.IntegrationPack.RunbookManagement.Domain;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities
{
    public class ParameterFormatter
    {
       public static string ParameterName(int i)
        {
            return "Parameter Name {0}".FormatWith(i);
        }

        public static string ParameterValue(int i)
        {
            return "Parameter Value {0}".FormatWith(i);
        }
    }
}
