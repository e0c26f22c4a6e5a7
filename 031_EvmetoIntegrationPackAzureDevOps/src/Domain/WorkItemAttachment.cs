/*
 * Describes one work item attachment as published data. Each property is exposed as both an output
 * and a filter under the same display name. The timestamps come in local and UTC pairs for attach
 * time, creation time and last write time.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    [ActivityData]
    public class WorkItemAttachment
    {
        [ActivityOutput("Attached Time")]
        [ActivityFilter("Attached Time")]
        public DateTime AttachedTime { get; set; }
        
        [ActivityOutput("Attached Time Utc")]
        [ActivityFilter("Attached Time Utc")]
        public DateTime AttachedTimeUtc { get; set; }

        [ActivityOutput("Comment")]
        [ActivityFilter("Comment")]
        public string Comment { get; set; }
        
        [ActivityOutput("Creation Time")]
        [ActivityFilter("Creation Time")]
        public DateTime CreationTime { get; set; }
        
        [ActivityOutput("Creation Time Utc")]
        [ActivityFilter("Creation Time Utc")]
        public DateTime CreationTimeUtc { get; set; }
        
        /// <summary>
        /// Published as Attachment Id. This is the value that the delete and save attachment
        /// activities take as their attachment id input.
        /// </summary>
        [ActivityOutput("Attachment Id")]
        [ActivityFilter("Attachment Id")]
        public int Id { get; set; }
        
        [ActivityOutput("Last Write Time")]
        [ActivityFilter("Last Write Time")]
        public DateTime LastWriteTime { get; set; }
        
        [ActivityOutput("Last Write Time Utc")]
        [ActivityFilter("Last Write Time Utc")]
        public DateTime LastWriteTimeUtc { get; set; }

        /// <summary>
        /// Length is published under the display name Size (bytes), and the property is a long.
        /// </summary>
        [ActivityOutput("Size (bytes)")]
        [ActivityFilter("Size (bytes)")]
        public long Length { get; set; }
        
        /// <summary>
        /// Name and Extension are separate string properties, both published as they are stored.
        /// </summary>
        [ActivityOutput("Name")]
        [ActivityFilter("Name")]
        public string Name { get; set; }

        [ActivityOutput("Extension")]
        [ActivityFilter("Extension")]
        public string Extension { get; set; }
    }
}
