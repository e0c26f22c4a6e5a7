/*
 * Decides whether a form may be listed: only regular and join schemas qualify, and names starting
 * with any of several reserved prefixes are rejected. HelixFormCollection1 uses it to filter the
 * names it offers.
 */
using System;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public static class FormMetadataExtensions
    {
        public static bool IsSupported(this FormMetadata source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // Any other schema type is rejected before the name is examined.
            if (!source.SchemaType.IsOneOf(SchemaType.Regular, SchemaType.Join))
            {
                return false;
            }

            // Don't include any forms in system namespaces
            if (source.Name.StartsWith("com.bmc", StringComparison.Ordinal))
            {
                return false;
            }

            // The prefix checks are ordinal and case-sensitive, so "myit:Foo" or "DWP:x" pass,
            // since only the exact casings written here are rejected.
            if (source.Name.StartsWith("dwp:", StringComparison.Ordinal))
            {
                return false;
            }

            if (source.Name.StartsWith("myit-sb:", StringComparison.Ordinal))
            {
                return false;
            }

            if (source.Name.StartsWith("MYIT:", StringComparison.Ordinal))
            {
                return false;
            }

            return true;
        }
    }
}
