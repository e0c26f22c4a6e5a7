/*
 * Holds a priority record read from the JSON keys priorityid, name and slaid, and gives a readable
 * one-line form of it.
 */
using System;
using System.Text.Json.Serialization;
using EnsureThat;
using Flurl;
using Evmeto.HaloItsm.Core.Discovery;
using Evmeto.HaloItsm.Core.Internal;
using Evmeto.HaloItsm.Core.Internal.Models;

namespace Evmeto.HaloItsm.Core.Models
{
    [Serializable]
    public sealed class Priority : IReferenceValue
    {
        [JsonPropertyName("priorityid")]
        public int Id { get; set; }

        [SmartOutput("Name")]
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [SmartOutput("SlaId")]
        [JsonPropertyName("slaid")]
        public int SlaId { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Name comes first, then both ids; for example, Name "High", Id 2 and SlaId 1 give
            // "High (ID: 2, SLA ID: 1)".
            return $@"{Name} (ID: {Id}, SLA ID: {SlaId})";
        }
    }
}
