/*
 * Holds a form's numeric schema id and name as returned by the schema metadata query. It also
 * filters out forms whose names begin with fixed prefixes, so those forms are not listed.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using System;
    using Newtonsoft.Json;

    public sealed class FormMetadata
    {
        public FormMetadata(int id, string name)
        {
            Id = id;
            Name = name;
        }

        [JsonProperty("Schema ID")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public static class FormMetadataExtensions
    {
        /// <summary>
        /// Rejects null or empty names and any name that begins, case-sensitively, with one of four
        /// prefixes, so "dwp:Foo" is rejected while "DWP:Foo" passes.
        /// </summary>
        public static bool IsSupported(this FormMetadata source)
        {
            if (string.IsNullOrEmpty(source.Name))
            {
                return false;
            }

            if (source.Name.StartsWith("com.bmc", StringComparison.Ordinal))
            {
                return false;
            }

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
