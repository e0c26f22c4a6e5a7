/*
 * String keys shared by the discovery code and the commands. Configuration holds keys read from
 * the context or connection properties, and Parameters holds the display names of activity
 * parameters and discovery choices. Several of these contain spaces, so the finalizers map them
 * explicitly onto the cmdlet property names.
 */
namespace Evmeto.DataManipulation.Domain
{
    public static class Names
    {
        public static class Configuration
        {
            public const string LicenseKey = "LicenseKey";
            public const string SpecificationFile = "Specification File";
        }

        public static class Parameters
        {
            public const string Connection = "Connection";

            public const string ComposeConfiguration = "Compose Configuration";
            public const string ParseConfiguration = "Parse Configuration";


            public const string Text = "Text";

            public const string Xslt = "XSLT";
            public const string XmlInput = "XML Input";

            public const string JsonText = "JSON Text";
            public const string RootElementName = "Root Element Name";
            public const string ArrayElementName = "Array Element Name";

            public const string XmlText = "XML Text";
            public const string SkipRoot= "Skip Root";
        }

        /// <summary>
        /// These equal the literal activity names that the discovery gateway switches on.
        /// </summary>
        public static class Command
        {
            public const string ComposeText = "Compose-Text";
            public const string ParseText = "Parse-Text";
        }
    }
}
