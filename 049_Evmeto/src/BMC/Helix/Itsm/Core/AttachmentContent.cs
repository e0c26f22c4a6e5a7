namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents the content of an attachment.
    /// </summary>
    public sealed class AttachmentContent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttachmentContent"/> class using the
        /// specified file name, content type and content bytes.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="contentType">
        /// The content type.
        /// </param>
        /// <param name="content">
        /// The contents of the file represented as a byte array.
        /// </param>
        public AttachmentContent(string fileName, string contentType, byte[] content)
        {
            // The constructor stores all three values as given with no checks, so any of them may
            // be null, and the byte array is kept by reference, not copied.
            FileName = fileName;
            ContentType = contentType;
            // Changes made later to the caller's array show through Content, because the array is
            // shared rather than copied.
            Content = content;
        }

        /// <summary>
        /// Gets the IANA content type.
        /// </summary>
        /// <value>
        /// The content type.
        /// </value>
        public string ContentType { get; }

        /// <summary>
        /// Gets the attachment contents represented as a byte array.
        /// </summary>
        /// <value>
        /// The contents.
        /// </value>
        public byte[] Content { get; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; }
    }
}
