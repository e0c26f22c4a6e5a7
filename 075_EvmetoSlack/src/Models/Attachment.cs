/*
 * Holds a message attachment's text, title, timestamp, fallback, color, type and callback ID as
 * plain settable strings, without validation.
 */
namespace Evmeto.Slack.Models
{
    public sealed class Attachment
    {
        public string AttachmentId { get; set; }

        public string Text { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Kept as a string; nothing in this class parses or checks it.
        /// </summary>
        public string Timestamp { get; set; }

        public string Fallback { get; set; }

        public string Color { get; set; }

        public string AttachmentType { get; set; }

        public string CallbackId { get; set; }
    }
}
