namespace Evmeto.NetworkMessaging.Publish
{
    /// <summary>
    /// Publishes an output
    /// </summary>
    public interface IOutputPublisher
    {
        /// <summary>
        /// Publishes an output
        /// </summary>
        /// <param name="text">The text to publish</param>
        void Publish(string text);
    }
}
