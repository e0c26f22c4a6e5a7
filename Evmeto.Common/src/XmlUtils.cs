using System.Xml;

namespace Evmeto.Common
{
    /// <summary>
    /// XML helper methods.
    /// </summary>
    public static class XmlUtils
    {
        /// <summary>
        /// Loads and parses the XML file at the path.
        /// </summary>
        /// <param name="path">Path of the XML file.</param>
        /// <returns>The parsed document.</returns>
        public static XmlDocument LoadFile(string path)
        {
            var document = new XmlDocument();
            document.Load(path);
            return document;
        }
    }
}
