/*
 * AddParagraph appends a paragraph to the document, and AddText appends a text node to that
 * paragraph. One text therefore serializes as
 * {"type":"doc","version":1,"content":[{"type":"paragraph","content":[{"type":"text","text":"..."}]}]}.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// A rich-text body in the document format that API version 3 takes for comments, work logs and
    /// text fields: a "doc" node holding paragraphs of text nodes.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class JiraDocument
    {
        /// <summary>
        /// The fixed type and version are get-only, yet they are still serialized because OptIn
        /// writes every member marked JsonProperty.
        /// </summary>
        [JsonProperty("type")]
        public string Type => "doc";

        [JsonProperty("version")]
        public int Version => 1;

        [JsonProperty("content")]
        public List<Paragraph> Content { get; } = new List<Paragraph>();

        public Paragraph AddParagraph()
        {
            var paragraph = new Paragraph();
            Content.Add(paragraph);
            return paragraph;
        }

        [JsonObject(MemberSerialization.OptIn)]
        public sealed class Paragraph
        {
            [JsonProperty("type")]
            public string Type => "paragraph";

            [JsonProperty("content")]
            public List<Text> Content { get; } = new List<Text>();

            /// <summary>
            /// Returns the paragraph itself so that calls chain. A null text becomes an empty text
            /// node rather than a null field.
            /// </summary>
            public Paragraph AddText(string text)
            {
                Content.Add(new Text { Value = text ?? string.Empty });
                return this;
            }
        }

        [JsonObject(MemberSerialization.OptIn)]
        public sealed class Text
        {
            [JsonProperty("type")]
            public string Type => "text";

            [JsonProperty("text")]
            public string Value { get; set; }
        }
    }
}
