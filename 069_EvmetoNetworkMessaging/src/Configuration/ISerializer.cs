namespace Evmeto.NetworkMessaging.Configuration
{
    /// <summary>
    /// Represents an object that can serialize and deserialize configurations from XML
    /// </summary>
    internal interface ISerializer
    {
        /// <summary>
        /// Deserializes the <see cref="CustomRequests"/> from a file path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        CustomRequests DeserializeFromFile(string path);
    }
}
