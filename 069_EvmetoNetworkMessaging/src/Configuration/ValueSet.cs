using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
   /// <summary>
   /// A named list of allowed values. Inputs and outputs refer to it by name through their
   /// useValueSets attribute.
   /// </summary>
   [Serializable]
   [XmlType(Namespace = "http://www.evmeto.com")]
   public class ValueSet
   {
      /// <summary>
      /// XmlSerializer needs a parameterless constructor. Both members start non-null, so a value
      /// set with no Value elements reads back as an empty list.
      /// </summary>
      public ValueSet()
      {
         Name = string.Empty;
         Values = new List<ValueSetItem>();
      }

      /// <summary>
      /// Each string becomes one ValueSetItem in the same order. A null values sequence throws when
      /// Select runs.
      /// </summary>
      public ValueSet(string name, IEnumerable<string> values)
      {
         Name = name;
         // Copied into a new list, so later changes to the caller's sequence do not reach this
         // set.
         Values = new List<ValueSetItem>(values.Select(value => new ValueSetItem {Content = value}));
      }

      /// <summary>
      ///       Gets or sets the name.
      /// </summary>
      /// <value>
      ///       The name.
      /// </value>
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      ///       Gets or sets the values.
      /// </summary>
      /// <value>
      ///       The values.
      /// </value>
      [XmlElement("Value")]
      public List<ValueSetItem> Values { get; set; }
   }

   /// <summary>
   ///    An attribute that occurs in an integration pack attribute set
   /// </summary>
   public class AttributeSetItem
   {
      /// <summary>
      ///    Initializes this instance.
      /// </summary>
      public AttributeSetItem()
      {
         // Empty strings rather than nulls, so readers can use the members without null checks
         // when an attribute or text is absent from the XML.
         Name = string.Empty;
         Namespace = string.Empty;
         Content = string.Empty;
      }

      /// <summary>
      ///    Gets or sets the type.
      /// </summary>
      /// <value>
      ///    The type
      /// </value>
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      ///    Gets or sets the namespace.
      /// </summary>
      /// <value>
      ///    The namespace.
      /// </value>
      [XmlAttribute("namespace")]
      public string Namespace { get; set; }

      /// <summary>
      ///    Gets or sets the value.
      /// </summary>
      /// <value>
      ///    The value.
      /// </value>
      [XmlText]
      public string Content { get; set; }
   }

   /// <summary>
   ///    A set of attributes
   /// </summary>
   [Serializable]
   [XmlType(Namespace = "http://www.evmeto.com")]
   public class AttributeSet
   {
      /// <summary>
      ///    Initializes this instance.
      /// </summary>
      public AttributeSet()
      {
         // Starts with an empty list so AttributeSetBuilder.WithAttribute can add to it straight
         // away.
         Name = string.Empty;
         Attributes = new List<AttributeSetItem>();
      }

      /// <summary>
      ///    Gets or sets the name.
      /// </summary>
      /// <value>
      ///    The name.
      /// </value>
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      ///    Gets or sets the attributes.
      /// </summary>
      /// <value>
      ///    The attributes.
      /// </value>
      [XmlElement("Attribute")]
      public List<AttributeSetItem> Attributes { get; set; }
   }

   /// <summary>
   ///    A custom header that is sent with a request
   /// </summary>
   [Serializable]
   [XmlType(Namespace = "http://www.evmeto.com")]
   public class CustomHeader
   {
      /// <summary>
      ///    Initializes this instance.
      /// </summary>
      /// <param name="name">The name.</param>
      /// <param name="value">The value.</param>
      public CustomHeader(string name, string value)
      {
         // Stored as given, with no check for null or empty.
         Name = name;
         Value = value;
      }

      /// <summary>
      ///    Initializes this instance.
      /// </summary>
      public CustomHeader()
      {
         // Used by XmlSerializer, which then fills Name and Value from the header's attributes.
         Name = string.Empty;
         Value = string.Empty;
      }

      /// <summary>
      ///    Gets or sets the name of the header.
      /// </summary>
      /// <value>The name of the header.</value>
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      ///    Gets or sets the value.
      /// </summary>
      /// <value>The value.</value>
      [XmlAttribute("value")]
      public string Value { get; set; }
   }

   /// <summary>
   ///    Custom web applications
   /// </summary>
   [Serializable]
   [XmlRoot("HttpApplications", Namespace = "http://www.evmeto.com")]
   public class CustomRequests
   {
      /// <summary>
      ///    Initializes this instance.
      /// </summary>
      public CustomRequests()
      {
         // Default written when a configuration is built in code. A file that supplies its own
         // version attribute replaces it on read.
         Version = "1.0";
      }

      /// <summary>
      ///    Gets or sets the version.
      /// </summary>
      /// <value>The version.</value>
      [XmlAttribute("version")]
      public string Version { get; set; }

      /// <summary>
      ///    Gets or sets the send requests.
      /// </summary>
      /// <value>The send requests.</value>
      [XmlElement("SendRequest")]
      public List<CustomSendRequest> Requests { get; set; }

      /// <summary>
      ///    Gets or sets the monitor requests.
      /// </summary>
      /// <value>The monitor requests.</value>
      [XmlElement("MonitorRequest")]
      public List<MonitorRequestConfiguration> Monitors { get; set; }
   }

   /// <summary>
   ///    Custom integration pack input definition
   /// </summary>
   [XmlType(Namespace = "http://www.evmeto.com")]
   public class CustomInput
   {
      /// <summary>
      ///    Initializes a new instance of the <see cref="CustomInput" /> class.
      /// </summary>
      public CustomInput()
      {
         // Defaults for an input: mandatory, a plain string, and no format or value set.
         Id = string.Empty;
         Name = string.Empty;
         DefaultValue = string.Empty;
         Mandatory = YesNoType.Yes;
         Style = InputStyle.String;
         Format = string.Empty;
         Values = string.Empty;
      }

      /// <summary>
      ///    Gets or sets the id.
      /// </summary>
      /// <value>The id.</value>
      [XmlAttribute("id")]
      public string Id { get; set; }

      /// <summary>
      ///    Gets or sets the name.
      /// </summary>
      /// <value>The name.</value>
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      ///    Gets or sets the default value.
      /// </summary>
      /// <value>The default value.</value>
      [XmlAttribute("default")]
      public string DefaultValue { get; set; }

      /// <summary>
      ///    Gets or sets the mandatory.
      /// </summary>
      /// <value>The mandatory.</value>
      [XmlAttribute("mandatory")]
      public YesNoType Mandatory { get; set; }

      /// <summary>
      ///    Gets or sets the style.
      /// </summary>
      /// <value>The style.</value>
      [XmlAttribute("type")]
      public InputStyle Style { get; set; }

      /// <summary>
      ///    Gets or sets the format.
      /// </summary>
      /// <value>The format.</value>
      [XmlAttribute("format")]
      public string Format { get; set; }

      /// <summary>
      ///    Gets or sets the values.
      /// </summary>
      /// <value>The values.</value>
      [XmlAttribute("useValueSets")]
      public string Values { get; set; }

      /// <summary>
      /// Not serialized. Prefers the display name and falls back to the id.
      /// </summary>
      [XmlIgnore]
      internal string InternalId
      {
         get
         {
            // With both Name and Id empty, the result is Id, which is an empty string.
            if (false == string.IsNullOrEmpty(Name))
            {
               return Name;
            }

            return Id;
         }
      }
   }

   /// <summary>
   ///    Custom variable that can be used in the HTTP request types
   /// </summary>
   [Serializable]
   [XmlType(Namespace = "http://www.evmeto.com")]
   public class CustomVariable
   {
      /// <summary>
      ///    Initializes this instance.
      /// </summary>
      public CustomVariable()
      {
         // Empty defaults so a variable without select or content still reads back as non-null
         // strings.
         Name = string.Empty;
         Select = string.Empty;
         Content = string.Empty;
      }

      /// <summary>
      ///    Gets or sets the name.
      /// </summary>
      /// <value>The name.</value>
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      ///    Gets or sets the select.
      /// </summary>
      /// <value>The select.</value>
      [XmlAttribute("select")]
      public string Select { get; set; }

      /// <summary>
      ///    Gets or sets the content.
      /// </summary>
      /// <value>The content.</value>
      [XmlText]
      public string Content { get; set; }
   }

   /// <summary>
   /// Template for an outgoing message body plus the output settings that go with it: format,
   /// encoding, indentation, media type and XML declaration.
   /// </summary>
   [Serializable]
   [XmlType(Namespace = "http://www.evmeto.com")]
   public class CustomMessage
   {
      /// <summary>
      /// The defaults produce XML output in iso-8859-1 as text/xml, version 1.0, not indented, with
      /// the XML declaration kept.
      /// </summary>
      public CustomMessage()
      {
         CDataElements = string.Empty;
         Body = string.Empty;
         Encoding = "iso-8859-1";
         Indent = false;
         MediaType = "text/xml";
         Method = OutputMethod.Xml;
         OmitXmlDeclaration = false;
         PreserveSpace = string.Empty;
         StripSpace = string.Empty;
         Version = "1.0";
      }

      /// <summary>
      /// Not an XML attribute. ConfigurationSerializer fills it from the element's unrecognised
      /// child elements and text while reading.
      /// </summary>
      [XmlIgnore]
      public string Body { get; set; }

      [XmlAttribute("format")]
      public OutputMethod Method { get; set; }

      [XmlAttribute("cdataElements")]
      public string CDataElements { get; set; }

      [XmlAttribute("encoding")]
      public string Encoding { get; set; }

      [XmlAttribute("indent")]
      public YesNoType IndentXml { get; set; }

      /// <summary>
      /// Boolean view of the yes/no value. Setting true stores Yes and false stores No.
      /// </summary>
      [XmlIgnore]
      public bool Indent
      {
         get { return YesNoType.Yes == IndentXml; }
         set { IndentXml = value ? YesNoType.Yes : YesNoType.No; }
      }

      [XmlAttribute("mediaType")]
      public string MediaType { get; set; }

      [XmlAttribute("omitXmlDeclaration")]
      public YesNoType OmitXmlDeclarationXml { get; set; }

      /// <summary>
      /// Boolean view of OmitXmlDeclarationXml, which is the member that carries the XML attribute.
      /// </summary>
      [XmlIgnore]
      public bool OmitXmlDeclaration
      {
         get { return YesNoType.Yes == OmitXmlDeclarationXml; }
         set { OmitXmlDeclarationXml = value ? YesNoType.Yes : YesNoType.No; }
      }

      [XmlAttribute("preserveSpace")]
      public string PreserveSpace { get; set; }

      [XmlAttribute("stripSpace")]
      public string StripSpace { get; set; }

      [XmlAttribute("version")]
      public string Version { get; set; }
   }

   /// <summary>
   /// One monitored request. It holds the outputs taken from what arrives and the reply sent back.
   /// </summary>
   [XmlRoot("MonitorRequest", Namespace = "http://www.evmeto.com")]
   public class MonitorRequestConfiguration
   {
      /// <summary>
      /// The defaults are no outputs, no value sets, a default reply and the anonymous scheme.
      /// </summary>
      public MonitorRequestConfiguration()
      {
         Name = string.Empty;
         Outputs = new List<CustomOutput>();
         ValueSets = new List<ValueSet>();
         Response = new MonitorResponseConfiguration();
         AuthenticationScheme = "anonymous";
      }

      [XmlAttribute("name")]
      public string Name { get; set; }

      [XmlAttribute("authentication")]
      public string AuthenticationScheme { get; set; }

      [XmlElement("ValueSet")]
      public List<ValueSet> ValueSets { get; set; }

      [XmlElement("Output")]
      public List<CustomOutput> Outputs { get; set; }

      [XmlElement("Response")]
      public MonitorResponseConfiguration Response { get; set; }
   }

   [XmlRoot("MonitorResponse", Namespace = "http://www.evmeto.com")]
   public class MonitorResponseConfiguration
   {
      /// <summary>
      /// When no Response element is given, the reply is the plain text below, labelled as
      /// text/xml.
      /// </summary>
      public MonitorResponseConfiguration()
      {
         ContentType = "text/xml";
         Content = "Request received OK";
      }

      [XmlAttribute("contentType")]
      public string ContentType { get; set; }

      [XmlText]
      public string Content { get; set; }
   }

   /// <summary>
   ///    Custom integration pack output definition
   /// </summary>
   [XmlType(Namespace = "http://www.evmeto.com")]
   public class CustomOutput
   {
      /// <summary>
      ///    Initializes this instance.
      /// </summary>
      public CustomOutput()
      {
         // Defaults for an output: a string picked out by XPath, not correlated but filtered, and
         // with no regex options.
         Name = string.Empty;
         Description = string.Empty;
         Style = OutputStyle.String;
         Parser = ParserStyle.Xpath;
         Select = string.Empty;
         Correlated = YesNoType.No;
         Filtered = YesNoType.Yes;
         // RegexOptions is a flags enum. In XML several values are written space-separated, for
         // example "IgnoreCase Multiline".
         RegexOptions = System.Text.RegularExpressions.RegexOptions.None;
         Values = string.Empty;
         Format = string.Empty;
      }

      /// <summary>
      ///    Gets or sets the id.
      /// </summary>
      /// <value>The id.</value>
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      ///    Gets or sets the description.
      /// </summary>
      /// <value>The description.</value>
      [XmlAttribute("description")]
      public string Description { get; set; }

      /// <summary>
      ///    Gets or sets the style.
      /// </summary>
      /// <value>The style.</value>
      [XmlAttribute("type")]
      public OutputStyle Style { get; set; }

      /// <summary>
      ///    Gets or sets the parser.
      /// </summary>
      /// <value>The parser.</value>
      [XmlAttribute("parser")]
      public ParserStyle Parser { get; set; }

      /// <summary>
      ///    Gets or sets the correlated.
      /// </summary>
      /// <value>The correlated.</value>
      [XmlAttribute("correlated")]
      public YesNoType Correlated { get; set; }

      /// <summary>
      ///    Gets or sets the filtered.
      /// </summary>
      /// <value>The filtered.</value>
      [XmlAttribute("filtered")]
      public YesNoType Filtered { get; set; }

      /// <summary>
      ///    Gets or sets the values.
      /// </summary>
      /// <value>The values.</value>
      [XmlAttribute("useValueSets")]
      public string Values { get; set; }

      /// <summary>
      ///    Gets or sets the format.
      /// </summary>
      /// <value>The format.</value>
      [XmlAttribute("format")]
      public string Format { get; set; }

      /// <summary>
      ///    Gets or sets the regex options.
      /// </summary>
      /// <value>The regex options.</value>
      [XmlAttribute("regexOptions")]
      public System.Text.RegularExpressions.RegexOptions RegexOptions { get; set; }

      /// <summary>
      ///    Gets or sets the select.
      /// </summary>
      /// <value>The select.</value>
      [XmlText]
      public string Select { get; set; }
   }

   /// <summary>
   ///    Custom web application configuration
   /// </summary>
   [XmlRoot("SendRequest", Namespace = "http://www.evmeto.com")]
   public class CustomSendRequest
   {
      /// <summary>
      ///    Initializes this instance.
      /// </summary>
      public CustomSendRequest()
      {
         // Every collection and template starts non-null so the builder's Add calls and the
         // serializer can rely on them.
         Inputs = new List<CustomInput>();
         Outputs = new List<CustomOutput>();
         Headers = new List<CustomHeader>();
         AttributeSets = new List<AttributeSet>();
         Variables = new List<CustomVariable>();
         ValueSets = new List<ValueSet>();

         PathTemplate = new CustomPath();
         MessageTemplate = new CustomMessage();

         // Timeout default is 10000. No unit is stated here; read as milliseconds it is 10
         // seconds.
         Timeout = 10000;
         CookiesEnabled = YesNoType.No;
         Name = string.Empty;
         UserAgent = string.Empty;
         AuthenticationLevel = RequestAuthenticationLevel.Requested;
         ImpersonationLevel = RequestImpersonationLevel.Anonymous;
      }

      /// <summary>
      ///    Gets or sets the inputs.
      /// </summary>
      /// <value>The inputs.</value>
      [XmlElement("Input")]
      public List<CustomInput> Inputs { get; set; }

      /// <summary>
      ///    Gets or sets the outputs.
      /// </summary>
      /// <value>The outputs.</value>
      [XmlElement("Output")]
      public List<CustomOutput> Outputs { get; set; }

      /// <summary>
      ///    Gets or sets the headers.
      /// </summary>
      /// <value>The headers.</value>
      [XmlElement("Header")]
      public List<CustomHeader> Headers { get; set; }

      /// <summary>
      ///    Gets or sets the attribute sets.
      /// </summary>
      /// <value>The attribute sets.</value>
      [XmlElement("AttributeSet")]
      public List<AttributeSet> AttributeSets { get; set; }

      /// <summary>
      /// Value sets named here can be referenced from the useValueSets attribute of this request's
      /// inputs and outputs.
      /// </summary>
      [XmlElement("ValueSet")]
      public List<ValueSet> ValueSets { get; set; }

      /// <summary>
      ///    Gets or sets the variables.
      /// </summary>
      /// <value>The variables.</value>
      [XmlElement("Variable")]
      public List<CustomVariable> Variables { get; set; }

      /// <summary>
      ///    Gets or sets the path template.
      /// </summary>
      /// <value>The path template.</value>
      [XmlElement("PathTemplate")]
      public CustomPath PathTemplate { get; set; }

      /// <summary>
      ///    Gets or sets the message template.
      /// </summary>
      /// <value>The message template.</value>
      [XmlElement("MessageTemplate")]
      public CustomMessage MessageTemplate { get; set; }

      /// <summary>
      ///    Gets or sets the name of the request.
      /// </summary>
      /// <value>The name of the request.</value>
      [XmlAttribute("name")]
      public string Name { get; set; }

      /// <summary>
      ///    Gets or sets the method.
      /// </summary>
      /// <value>The method.</value>
      [XmlAttribute("method")]
      public RequestMethod Method { get; set; }

      /// <summary>
      ///    Gets or sets the timeout.
      /// </summary>
      /// <value>The timeout.</value>
      [XmlAttribute("timeout")]
      public int Timeout { get; set; }

      /// <summary>
      ///    Gets or sets whether cookies are enabled.
      /// </summary>
      /// <value>Whether cookies are enabled.</value>
      [XmlAttribute("enableCookies")]
      public YesNoType CookiesEnabled { get; set; }

      /// <summary>
      ///    Gets or sets the user agent.
      /// </summary>
      /// <value>The user agent.</value>
      [XmlAttribute("userAgent")]
      public string UserAgent { get; set; }

      /// <summary>
      /// Gets or sets the HTTP content type header that should be sent with the request.
      /// </summary>
      [XmlAttribute("contentType")]
      public string ContentType { get; set; }

      /// <summary>
      /// Written and read as the enum member name.
      /// </summary>
      [XmlAttribute("authentication")]
      public RequestAuthenticationLevel AuthenticationLevel { get; set; }

      [XmlAttribute("impersonation")]
      public RequestImpersonationLevel ImpersonationLevel { get; set; }
   }
}
