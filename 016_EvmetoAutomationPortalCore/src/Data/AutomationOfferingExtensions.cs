/*
 * Reports whether any of an offering's fields has type SecureTextBox; EnsureThat throws first if
 * the offering is null.
 */
using System.Linq;
using EnsureThat;

namespace Evmeto.AutomationPortal.Core.Data;

public static class AutomationOfferingExtensions
{
    public static bool HasSecureFields(this AutomationOffering offering)
    {
        return Ensure.Any.IsNotNull(offering).Fields.Any(f => f.FieldType == FieldType.SecureTextBox);
    }
}
