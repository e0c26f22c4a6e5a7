/*
 * String constants shared by the Qik code: HTTP content types, formatting and encoding defaults,
 * and the display labels that name input fields, output fields and configuration kinds.
 */
namespace Evmeto.DataManipulation.Qik
{
    public static class ContentType
    {
        public const string FormEncoded = "application/x-www-form-urlencoded";
        public const string TextXml = "text/xml";
    }

    public static class Defaults
    {
        /// <summary>
        /// hh is a 12-hour clock and tt adds the AM/PM designator, so 14:05:09 formats as "02:05:09
        /// PM" after the date part.
        /// </summary>
        public const string DateTimeFormat = "MM/dd/yyyy hh:mm:ss tt";
        public const string VariablePrefix = "$";
        public const string MessageEncoding = "iso-8859-1";
        public const string MediaType = "text/xml";
        /// <summary>
        /// Inside Defaults this constant hides the ContentType class, so code in this class must
        /// qualify the name to reach that class.
        /// </summary>
        public const string ContentType = "text/xml";
    }

    #region Input Fields

    public static class InputFields
    {
        public const string Text = "Text";
        /// <summary>
        /// InputFields and OutputFields use the same "JSON Text" and "XML Text" strings, so an
        /// input label and an output label can compare equal.
        /// </summary>
        public const string JsonText = "JSON Text";
        public const string XmlText = "XML Text";

        public const string RootElementName = "Root Element Name";
        public const string ArrayElementName = "Array Element Name";
        public const string SkipRoot = "Skip Root";

        public const string Xslt = "XSLT";
        public const string XmlInput = "XML Input";
    }

    #endregion

    #region Output Fields

    public static class OutputFields
    {
        public const string CorrelatedDataSetCount = "Correlated Data Count";
        public const string OutputText = "Output Text";
        public const string OutputType = "Output Type";
        public const string JsonText = "JSON Text";
        public const string XmlText = "XML Text";
        public const string XsltOutput = "XSLT Output";
    }

    #endregion

    public static class XmlConfigurationType
    {
        public const string Compose = "Compose Configuration";
        public const string Parse = "Parse Configuration";
    }
}
