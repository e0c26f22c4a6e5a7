using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.DataManipulation.Commands;
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Publish;
using Evmeto.IntegrationModule.Common;
using Evmeto.Management.Common.Exception;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;
using Convert = Evmeto.DataManipulation.Domain.Converters.Convert;
using TextWriter = Evmeto.DataManipulation.Domain.TextWriter;

public class DataManipulationTests
{
    /// <summary>
    /// Holds both a ParseText and a ComposeText configuration. A doubled "" is the verbatim-string
    /// escape for one quote. The Greeting template writes " on &lt;date&gt;" only when $when is not
    /// empty.
    /// </summary>
    const string Spec = @"<DataManipulation xmlns='http://www.evmeto.com' xmlns:ka='http://www.evmeto.com'>
  <ParseText name='Servers'>
    <ValueSet name='Hosts'><Value>web01</Value><Value>db01</Value></ValueSet>
    <Output name='Count' type='number' filtered='no'>count(//server)</Output>
    <Output name='Site' parser='regex' filtered='no'>site=""(\w+)""</Output>
    <Output name='Name' correlated='yes' useValueSets='Hosts'>//server/@name</Output>
    <Output name='Cpu' type='number' correlated='yes'>//server/@cpu</Output>
  </ParseText>
  <ParseText name='Csv'><Output name='Field' parser='split' correlated='yes'>,</Output></ParseText>
  <ComposeText name='Greeting'>
    <ValueSet name='Titles'><Value>Mr</Value><Value>Ms</Value></ValueSet>
    <Input id='title' useValueSets='Titles' />
    <Input id='name' />
    <Input id='when' type='date' format='yyyy-MM-dd' mandatory='no' />
    <Variable name='greeting'>Hello</Variable>
    <TextTemplate format='text'><ka:ValueOf select='$greeting'/>, <ka:ValueOf select='$title'/>. <ka:ValueOf select='$name'/><ka:If test=""$when != ''""> on <ka:ValueOf select='$when'/></ka:If>!</TextTemplate>
  </ComposeText>
</DataManipulation>";

    /// <summary>
    /// Two servers with cpu 12 and 40 on site "north". The expected counts, names and filter
    /// results below are worked from these values.
    /// </summary>
    const string Servers = "<servers site=\"north\"><server name=\"web01\" cpu=\"12\"/><server name=\"db01\" cpu=\"40\"/></servers>";

    static readonly Assembly Module = typeof(ParseTextCommand).Assembly;

    /// <summary>
    /// Every call rewrites the same temp file with the same text, so all callers read an identical
    /// specification.
    /// </summary>
    static string SpecFile()
    {
        var path = Path.Combine(Path.GetTempPath(), "dm052-spec.xml");
        File.WriteAllText(path, Spec);
        return path;
    }

    /// <summary>
    /// Renders a PSObject as "Name=value" pairs joined by "; ", and any other enumerable as "[a |
    /// b]", so nested output compares as one string, e.g. "Correlated=[Name=db01; Cpu=40]". Strings
    /// are excluded because they are enumerable as characters.
    /// </summary>
    static string Show(object value) =>
        value is PSObject o ? string.Join("; ", o.Properties.Select(p => p.Name + "=" + Show(p.Value)))
        : value is IEnumerable e && !(value is string) ? "[" + string.Join(" | ", e.Cast<object>().Select(Show)) + "]"
        : System.Convert.ToString(value);

    // Parse-Text behind the licence check: specification, builder, filter and publisher as ParseTextCommand joins them.
    [Theory]
    [InlineData("Servers", Servers, "Cpu", "GreaterThan", "20", "Count=[2]; Site=[north]; Correlated=[Name=db01; Cpu=40]")]
    [InlineData("Servers", Servers, "Name", "StartsWith", "web", "Count=[2]; Site=[north]; Correlated=[Name=web01; Cpu=12]")]
    [InlineData("Csv", "a,b,c", null, null, null, "Correlated=[Field=a | Field=b | Field=c]")]
    public void ParseTextPublishesParsedAndFilteredValues(string configuration, string text, string id, string op, string value, string expected)
    {
        var specification = new SpecificationSerializer().DeserializeSpecificationFromString(Spec)
            .ParseTextSpecification.Single(c => c.Name == configuration);
        // No filter for the Csv case: the collection gets null and all three split fields are
        // published.
        var filters = id == null ? null : new[] { new PSObject(new { id, op, value }) };

        // Build, then filter, then publish, in the order ParseTextCommand runs them. Publishing
        // the unfiltered set would keep the server the filter rejects.
        var set = new DataSetBuilder(specification.Outputs, text).BuildSet();
        var published = new DataSetPublisher(new DataSetFilter(set, new FilterDescriptorCollection(filters)).FilterSet()).PublishSet();

        Assert.Equal(expected, Show(published));
    }

    // A filter on a filtered, non-correlated output decides whether Parse-Text publishes at all.
    [Theory]
    [InlineData("red", false)]
    [InlineData("green", true)]
    public void ParseTextTriggersOnlyWhenCommonFilterMatches(string colour, bool triggers)
    {
        var specification = new SpecificationSerializer().DeserializeParseTextSpecification(
            "<ParseText xmlns='http://www.evmeto.com'><Output name='Colour' parser='regex'>colour=(\\w+)</Output></ParseText>");
        var filter = new DataSetFilter(new DataSetBuilder(specification.Outputs, "colour=green").BuildSet(),
            new FilterDescriptorCollection(new[] { new PSObject(new { id = "Colour", op = "EqualTo", value = colour }) }));

        // ShouldTrigger is read only after FilterSet has run over the set.
        filter.FilterSet();

        Assert.Equal(triggers, filter.ShouldTrigger());
    }

    // An XPath that gives a string, such as string() or concat(), publishes it as one value.
    [Fact]
    public void ParseTextPublishesAStringXPathAsOneValue()
    {
        var specification = new SpecificationSerializer().DeserializeParseTextSpecification(
            "<ParseText xmlns='http://www.evmeto.com'><Output name='Site' filtered='no'>string(/servers/@site)</Output></ParseText>");

        var set = new DataSetBuilder(specification.Outputs, Servers).BuildSet();

        Assert.Equal("Site=[north]", Show(new DataSetPublisher(set).PublishSet()));
    }

    // indent="yes" on an XML TextTemplate indents what Compose-Text writes.
    [Fact]
    public void ComposeTextIndentsXmlTemplate()
    {
        var specification = new SpecificationSerializer().DeserializeComposeTextSpecification(
            "<ComposeText xmlns='http://www.evmeto.com'><TextTemplate format='xml' indent='yes' omitXmlDeclaration='yes'><a><b>1</b></a></TextTemplate></ComposeText>");
        var writer = new StringWriter();

        new TextWriter(specification, new Hashtable()).Write(writer);

        // Line endings are normalised so the indentation check holds with either newline
        // convention.
        Assert.Contains(">\n  <b>1</b>\n</a>", writer.ToString().Replace("\r\n", "\n"));
    }

    // Compose-Text behind the licence check: the ComposeText element as the finalizer embeds it, and the TextWriter.
    [Fact]
    public void ComposeTextWritesTemplateWithInputsAndVariables()
    {
        // The finalizer embeds the ComposeText element under the ConfigurationXml mapping.
        var xml = DesignerHost.Finalize(Designer.Gateway(Module), "Compose-Text",
                new Dictionary<string, object> { ["Specification File"] = SpecFile(), ["Compose Configuration"] = "Greeting" })
            .Mappings.Single(m => m.Key == "ConfigurationXml").Value;
        // The mapping value is a single-quoted literal: the outer quotes are dropped and each
        // doubled '' is turned back into one quote.
        var specification = new SpecificationSerializer().DeserializeComposeTextSpecification(xml.Substring(1, xml.Length - 2).Replace("''", "'"));
        var writer = new StringWriter();

        // The date input is written with its format yyyy-MM-dd, giving "2024-05-01".
        new TextWriter(specification, new Hashtable { ["title"] = "Ms", ["name"] = "Ada", ["when"] = new DateTime(2024, 5, 1) }).Write(writer);

        Assert.Equal("Hello, Ms. Ada on 2024-05-01!", writer.ToString());
        // 'when' is marked mandatory='no', so only 'name' is reported. An input without that
        // attribute is mandatory.
        var missing = Assert.Throws<InvalidOperationException>(() => new TextWriter(specification, new Hashtable { ["title"] = "Ms" }).Write(new StringWriter()));
        Assert.Contains("'name' is mandatory", missing.Message);
    }

    // Apply-Xslt behind the licence check: the command's own stylesheet loading and transform.
    [Fact]
    public void ApplyXsltTransformsInput()
    {
        const string xslt = "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='text'/>"
            + "<xsl:template match='/'><xsl:for-each select='//server'><xsl:value-of select='@name'/>=<xsl:value-of select='@cpu'/>;</xsl:for-each></xsl:template></xsl:stylesheet>";
        // Load and Transform are private static members, so they are reached through reflection.
        MethodInfo Method(string name) => typeof(ApplyXsltCommand).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);

        var transform = Method("Load").Invoke(null, new object[] { xslt });

        // With the text output method, each server gives "name=cpu;" and nothing else.
        Assert.Equal("web01=12;db01=40;", Method("Transform").Invoke(null, new[] { transform, Servers }));
    }

    // Convert-JsonToXml and Convert-XmlToJson behind the licence check.
    [Theory]
    [InlineData("{\"a\":{\"b\":1}}", null, null, "<a><b>1</b></a>")]
    [InlineData("[{\"b\":1},{\"b\":2}]", null, null, "<RootElement><ArrayElement><b>1</b></ArrayElement><ArrayElement><b>2</b></ArrayElement></RootElement>")]
    [InlineData("  [1]", "Items", "Item", "<Items><Item>1</Item></Items>")]
    public void JsonToXmlConverts(string json, string root, string array, string expected) =>
        Assert.Equal(expected, Convert.JsonToXml(json, root, array));

    /// <summary>
    /// Attributes come back with an "@" prefix, and the repeated server elements become one array.
    /// skipRoot drops the outer "servers" object. Leading whitespace before the XML is accepted.
    /// </summary>
    [Theory]
    [InlineData(false, "{\"servers\":{\"@site\":\"north\",\"server\":[{\"@name\":\"web01\",\"@cpu\":\"12\"},{\"@name\":\"db01\",\"@cpu\":\"40\"}]}}")]
    [InlineData(true, "{\"@site\":\"north\",\"server\":[{\"@name\":\"web01\",\"@cpu\":\"12\"},{\"@name\":\"db01\",\"@cpu\":\"40\"}]}")]
    public void XmlToJsonConverts(bool skipRoot, string expected) =>
        Assert.Equal(expected, Convert.XmlToJson("\n " + Servers, skipRoot));

    // The cmdlets stop at the licence check: an empty key before validation, a bad key in it.
    [Theory]
    [InlineData("", typeof(ConnectionException))]
    [InlineData("not-a-licence", typeof(LicensingException))]
    public void CmdletRefusesWithoutLicence(string key, Type refusal) =>
        Assert.Throws(refusal, () => CmdletHost.Invoke(CmdletHost.Find(Module, "Convert-XmlToJson"),
            new Dictionary<string, object> { ["Connection"] = new Hashtable { ["LicenseKey"] = key }, ["XmlText"] = Servers }));

    // Each activity designed from the specification, then finalized with every designed parameter set:
    // each designed parameter reaches a cmdlet parameter of the activity's cmdlet.
    [Theory]
    [InlineData("Parse-Text", "Parse Configuration", "Servers", "filter Name: Options=[web01, db01]")]
    [InlineData("Compose-Text", "Compose Configuration", "Greeting", "parameter title: Dynamic=True, DefaultValue=, Mandatory=True, Options=[Mr, Ms]")]
    [InlineData("Apply-Xslt", null, null, "parameter XML Input: Mandatory=True")]
    [InlineData("Convert-JsonToXml", null, null, "parameter Array Element Name: Mandatory=False")]
    [InlineData("Convert-XmlToJson", null, null, "parameter Skip Root: DataType=System.Boolean")]
    public void ActivityDesignsAndFinalizes(string activity, string property, string configuration, string expectedLine)
    {
        var gateway = Designer.Gateway(Module);
        var properties = new Dictionary<string, object> { ["Specification File"] = SpecFile() };
        // Only Parse-Text and Compose-Text choose a configuration from the specification file.
        if (property != null) properties[property] = configuration;

        var design = DesignerHost.Design(gateway, activity, properties);
        // Each designed parameter gets a distinct value, "v-" plus its id, so its path into the
        // mappings can be traced.
        var set = design.Parameters.ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        var final = DesignerHost.Finalize(gateway, activity, properties, set);

        Assert.Contains(expectedLine, design.Lines());
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        // Every mapping key must name a property of the activity's cmdlet type.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        // Every designed value must appear, single-quoted, in at least one mapping.
        Assert.All(set.Values, v => Assert.Contains(final.Mappings, m => m.Value.Contains("'" + v + "'")));
        if (configuration != null) Assert.Contains($"name=\"{configuration}\"", final.Mappings.Single(m => m.Key == "ConfigurationXml").Value);
    }
}
