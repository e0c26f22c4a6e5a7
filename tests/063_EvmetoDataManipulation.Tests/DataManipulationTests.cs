using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Parsers;
using Evmeto.DataManipulation.Domain.Publish;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.DataManipulation.Objects;
using Evmeto.DataManipulation.Qik;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;
using Orchestrator.Host;
using Xunit;
using DmConvert = Evmeto.DataManipulation.Domain.Converters.Convert;

public class DataManipulationTests
{
    /// <summary>
    /// Activities are looked up in the assembly that holds TextParser, so every activity under test
    /// must be defined there.
    /// </summary>
    static readonly Assembly Pack = typeof(TextParser).Assembly;

    /// <summary>
    /// Tests below find these configurations by the names "Servers" and "Greeting" and rely on
    /// their outputs, inputs and value sets, so a change here changes what those tests expect.
    /// </summary>
    const string Spec = @"<DataManipulation xmlns='http://www.evmeto.com'>
  <ParseText name='Servers'>
    <ValueSet name='States'><Value>up</Value><Value>down</Value></ValueSet>
    <Output name='Host' parser='regex' correlated='yes'>(\w+)=\w+</Output>
    <Output name='State' parser='regex' correlated='yes' useValueSets='States'>\w+=(\w+)</Output>
    <Output name='Count' parser='regex' type='number' filtered='no'>count:(\d+)</Output>
  </ParseText>
  <ComposeText name='Greeting'>
    <ValueSet name='Titles'><Value>Mr</Value><Value>Ms</Value></ValueSet>
    <Input id='title' name='Title' useValueSets='Titles'/>
    <Input id='who' name='Name'/>
    <Input id='when' name='When' type='date' format='yyyy-MM-dd' mandatory='no'/>
    <TextTemplate format='text'>Hello <ValueOf select='$title'/>, <ValueOf select='$who'/>: <ValueOf select='$when'/>.</TextTemplate>
  </ComposeText>
</DataManipulation>";

    /// <summary>
    /// Static initializers run in text order, so SpecFile must stay above Loaded, which reads the
    /// file it names.
    /// </summary>
    static readonly string SpecFile = WriteSpec(Spec);
    static readonly DataManipulationSpecification Loaded = new SpecificationSerializer().DeserializeSpecification(SpecFile);
    /// <summary>
    /// A property, so each call returns a new dictionary and no test can change another's settings.
    /// </summary>
    static Dictionary<string, string> Settings => new Dictionary<string, string> { { "Specification File", SpecFile } };

    static string WriteSpec(string text)
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Splits each pair at the first '=', so a value may itself contain '=': "Text=a=up" gives key
    /// "Text" and value "a=up". A pair with no '=' throws, and so does a repeated key.
    /// </summary>
    static Dictionary<string, string> Inputs(params string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    /// <summary>
    /// The designer only adds inputs and outputs once a configuration is chosen. A Text value given
    /// without a configuration adds nothing.
    /// </summary>
    [Theory]
    [InlineData("Text Parser", null, "Parse Configuration", "Specification File")]
    [InlineData("Text Parser", "Parse Configuration=Servers", "Parse Configuration,Text", "Host,State,Count,Correlated Data Count,Specification File")]
    [InlineData("Text Parser", "Text=x", "Parse Configuration", "Specification File")]
    [InlineData("Text Composer", "Compose Configuration=Greeting", "Compose Configuration,Title,Name,When", "Output Text,Output Type,Specification File")]
    [InlineData("Apply XSLT", null, "XSLT,XML Input", "XSLT Output")]
    [InlineData("JSON to XML", null, "JSON Text,Root Element Name,Array Element Name", "XML Text")]
    [InlineData("XML to JSON", null, "XML Text,Skip Root", "JSON Text")]
    public void Host_DesignsEachActivityWithTheConfiguration(string name, string input, string inputs, string outputs)
    {
        var designer = ActivityHost.Design(ActivityHost.Find(Pack, name), Settings, input == null ? null : Inputs(input));
        Assert.Equal(inputs, string.Join(",", designer.Inputs.Select(i => i.Name)));
        Assert.Equal(outputs, string.Join(",", designer.Outputs.Select(o => o.Name)));
    }

    [Fact]
    public void Host_RunEndsInLicenceRefusal()
    {
        // Passes only if Run's exception comes through the licence validator, which proves each
        // activity gets as far as that check.
        Assert.All(ActivityHost.Activities(Pack), activity =>
            Assert.Contains("Evmeto.Management.LicenseValidator", Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, Settings, Inputs(), null)).StackTrace));
    }

    [Fact]
    public void TextParser_PublishesCommonValuesAndFilteredCorrelatedRows()
    {
        // Three correlated host/state pairs and one common count. The filter keeps only the rows
        // whose State is "up", which leaves hosts a and c.
        var request = new ActivityRequest(Inputs("Text=a=up b=down c=up count:2"), new[] { new FilterCriteria("State", Relation.EqualTo, "up") });
        var response = new ActivityResponse(request.Filters);
        var outputs = Loaded.ParseTextSpecification.Single(c => c.Name == "Servers").Outputs;
        // Filtering has to happen before publishing. Publishing the unfiltered set would give
        // three rows.
        var set = new DataSetFilter(new DataSetBuilder(outputs, request.Inputs["Text"].AsString()).BuildSet(), request.Filters).FilterSet();
        var publisher = new DataSetPublisher(set, response);
        publisher.PublishSet();
        Assert.Equal(2, publisher.CorrelatedSetCount);
        Assert.Equal(new object[] { "a", "c" }, response.Items.Select(i => i.Single(v => v.Key == "Host").Value));
        // Count has type='number', so it is published as the long 2L, not the string "2".
        Assert.Equal(2L, response.Published.Single(p => p.Key == "Count").Value);
    }

    // A filter on a filtered, non-correlated output decides whether Text Parser publishes at all.
    [Theory]
    [InlineData("red", false)]
    [InlineData("green", true)]
    public void TextParser_TriggersOnlyWhenCommonFilterMatches(string colour, bool triggers)
    {
        // Colour is neither correlated nor marked filtered='no', so the filter decides whether the
        // whole set triggers.
        var outputs = new[] { new Output { Name = "Colour", ParserOption = ParserOptions.Regex, Select = @"colour=(\w+)" } };
        var filter = new DataSetFilter(new DataSetBuilder(outputs, "colour=green").BuildSet(), new ActivityRequest(Inputs(), new[] { new FilterCriteria("Colour", Relation.EqualTo, colour) }).Filters);
        filter.FilterSet();
        Assert.Equal(triggers, filter.ShouldTrigger());
    }

    [Fact]
    public void DataSet_JoinsCommonValuesPadsCorrelatedRowsAndPublishesOneColumnAsRange()
    {
        // "All" splits on ',' and is stored joined with ';'. "None" matches nothing, so it gets no
        // column. Id and Word are correlated, so their i-th matches share a row.
        var outputs = new[]
        {
            new Output { Name = "All", ParserOption = ParserOptions.Split, Select = "," },
            new Output { Name = "None", ParserOption = ParserOptions.Regex, Select = "(z)" },
            new Output { Name = "Id", ParserOption = ParserOptions.Regex, Select = @"(\d+)", Correlated = LogicOptions.Yes, OutputOption = OutputOptions.Number },
            new Output { Name = "Word", ParserOption = ParserOptions.Regex, Select = "([a-c])", Correlated = LogicOptions.Yes },
        };
        var set = new DataSetBuilder(outputs, "a1,b,c").BuildSet();
        Assert.Equal("a1;b;c", set.Tables["Common"].Rows[0]["All"]);
        Assert.False(set.Tables["Common"].Columns.Contains("None"));
        // Id matches only "1" while Word matches a, b and c, so the second and third rows pad Id
        // with 0L.
        Assert.Equal(new object[] { 1L, "a", 0L, "b", 0L, "c" }, set.Tables[1].Rows.Cast<System.Data.DataRow>().SelectMany(r => r.ItemArray));

        var response = new ActivityResponse();
        // A set with a single correlated column is published as a range. CorrelatedSetCount stays
        // 0 and every value goes out under "Id" as a string.
        var range = new DataSetBuilder(new[] { outputs[2] }, "1 2").BuildSet();
        var publisher = new DataSetPublisher(range, response);
        publisher.PublishSet();
        Assert.Equal(0, publisher.CorrelatedSetCount);
        Assert.Equal(new object[] { "1", "2" }, response.Published.Where(p => p.Key == "Id").Select(p => p.Value));
    }

    [Fact]
    public void DataSet_ReadsDatesAsFormatSays()
    {
        var outputs = new[]
        {
            new Output { Name = "R", Select = "/d/r", OutputOption = OutputOptions.Date },
            new Output { Name = "F", Select = "/d/f", OutputOption = OutputOptions.Date, Format = "yyyy-MM-dd" },
        };
        // "R" has no format and is read as an RFC 1123 date. "F" must match its exact format.
        var row = new DataSetBuilder(outputs, "<d><r>Thu, 18 Aug 2022 10:00:00 GMT</r><f>2022-08-19</f></d>").BuildSet().Tables["Common"].Rows[0];
        Assert.Equal(new DateTime(2022, 8, 18, 10, 0, 0), row["R"]);
        Assert.Equal(new DateTime(2022, 8, 19), row["F"]);
        // Without a format, "2022-08-18" is refused with FormatException.
        Assert.Throws<FormatException>(() => new DataSetBuilder(outputs.Take(1), "<d><r>2022-08-18</r></d>").BuildSet());
    }

    /// <summary>
    /// Regex joins a match's groups into one value ("a1"). A match with no group gives an empty
    /// value, so "|" means two empty values. Split keeps empty fields and yields nothing when the
    /// separator is absent. XPath returns each element's full descendant text, and scalar results
    /// come back as one value. A default namespace needs wildcards, and empty text yields no
    /// values.
    /// </summary>
    [Theory]
    [InlineData(ParserOptions.Regex, @"(\w)(\d)", "a1 b2", "a1|b2")]
    [InlineData(ParserOptions.Regex, @"\d", "a1 b2", "|")]
    [InlineData(ParserOptions.Split, ",;", "a,b,,c;d", "a|b||c;d")]
    [InlineData(ParserOptions.Split, ";", "a,b", "")]
    [InlineData(ParserOptions.Xpath, "/r/i", "<r><i>x</i><i>y<b>z</b></i></r>", "x|yz")]
    [InlineData(ParserOptions.Xpath, "/r/i/@k", "<r><i k='1'/></r>", "1")]
    [InlineData(ParserOptions.Xpath, "count(/r/i)", "<r><i/><i/></r>", "2")]
    [InlineData(ParserOptions.Xpath, "string(/r/@k)", "<r k='ab'/>", "ab")]
    [InlineData(ParserOptions.Xpath, "/p:r/p:i", "<p:r xmlns:p='urn:p'><p:i>v</p:i></p:r>", "v")]
    [InlineData(ParserOptions.Xpath, "/*/*", "<r xmlns='urn:d'><i>v</i></r>", "v")]
    [InlineData(ParserOptions.Xpath, "/r", "", "")]
    public void OutputParser_ParsesAsTheOutputSays(ParserOptions parser, string select, string text, string expected)
    {
        var output = new Output { ParserOption = parser, Select = select };
        Assert.Equal(expected, string.Join("|", OutputParser.GetParser(output).Parse(text)));
    }

    [Fact]
    public void TextComposer_WritesTheTemplateWithInputs()
    {
        var compose = Loaded.ComposeTextSpecification.Single(c => c.Name == "Greeting");
        // When is read with format yyyy-MM-dd and written back in that same format.
        var bus = new DataBus(new ActivityRequest(Inputs("Title=Ms", "Name=Ann", "When=2022-08-18")), new ActivityResponse());
        bus.ReadInputs(compose.Inputs);
        var writer = new StringWriter();
        new Evmeto.DataManipulation.Domain.TextWriter(compose, bus).Write(writer);
        Assert.Equal("Hello Ms, Ann: 2022-08-18.", writer.ToString());
    }

    [Fact]
    public void TextComposer_IndentsXmlTemplate()
    {
        var compose = new SpecificationSerializer().DeserializeSpecification(WriteSpec("<DataManipulation xmlns='http://www.evmeto.com'><ComposeText name='X'>"
            + "<TextTemplate format='xml' indent='yes' omitXmlDeclaration='yes'><a><b>1</b></a></TextTemplate></ComposeText></DataManipulation>")).ComposeTextSpecification.Single();
        var writer = new StringWriter();
        new Evmeto.DataManipulation.Domain.TextWriter(compose, new DataBus(new ActivityRequest(Inputs()), new ActivityResponse())).Write(writer);
        // Line endings are normalised so the check holds on any platform.
        Assert.Contains(">\n  <b>1</b>\n</a>", writer.ToString().Replace("\r\n", "\n"));
    }

    [Fact]
    public void TextComposer_MissingInputsAndBadTemplates()
    {
        var compose = Loaded.ComposeTextSpecification.Single(c => c.Name == "Greeting");
        var bus = new DataBus(new ActivityRequest(Inputs("Title=Mr", "Name=Bo")), new ActivityResponse());
        bus.ReadInputs(compose.Inputs);
        // When is mandatory='no', so leaving it out gives an empty string. Leaving out Name, which
        // has no mandatory attribute, throws KeyNotFoundException.
        Assert.Equal("", bus["when"]);
        Assert.Throws<KeyNotFoundException>(() => new DataBus(new ActivityRequest(Inputs("Title=Mr")), new ActivityResponse()).ReadInputs(compose.Inputs));

        // A template that cannot be evaluated must fail with MessageException rather than write
        // partial text.
        compose.TextTemplate.Body = "<ka:ValueOf select='$'/>";
        Assert.Throws<MessageException>(() => new Evmeto.DataManipulation.Domain.TextWriter(compose, bus).Write(new StringWriter()));
    }

    [Fact]
    public void Specification_ErrorsAreReported()
    {
        var missing = Assert.Throws<ApplicationException>(() => new SpecificationSerializer().DeserializeSpecification(SpecFile + ".missing"));
        Assert.StartsWith("Failed to load specification file.", missing.Message);
        Assert.Throws<ApplicationException>(() => new SpecificationSerializer().DeserializeSpecification(WriteSpec("<DataManipulation")));
        Assert.Throws<ApplicationException>(() => new Options().Validate());
        Assert.Equal("Unknown output parser", Assert.Throws<ApplicationException>(() => OutputParser.GetParser(new Output { ParserOption = ParserOptions.None })).Message);
    }

    [Fact]
    public void ApplyXslt_TransformsTheInput()
    {
        // Load and Transform are private static and reached by name, so renaming either makes
        // GetMethod return null here.
        var load = typeof(ApplyXslt).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static);
        var transform = typeof(ApplyXslt).GetMethod("Transform", BindingFlags.NonPublic | BindingFlags.Static);
        var xslt = load.Invoke(null, new object[] { "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='text'/><xsl:template match='/'><xsl:value-of select='/a/b'/></xsl:template></xsl:stylesheet>" });
        Assert.Equal("hi", transform.Invoke(null, new[] { xslt, "<a><b>hi</b></a>" }));
    }

    [Theory]
    [InlineData(" [1,2] ", null, null, "<RootElement><ArrayElement>1</ArrayElement><ArrayElement>2</ArrayElement></RootElement>")]
    [InlineData("[\"x\"]", "list", "item", "<list><item>x</item></list>")]
    [InlineData("{\"a\":{\"b\":1}}", "", "", "<a><b>1</b></a>")]
    [InlineData("{\"b\":1,\"c\":2}", "root", null, "<root><b>1</b><c>2</c></root>")]
    public void JsonToXml_NamesRootAndArrayElements(string json, string root, string array, string expected)
    {
        Assert.Equal(expected, DmConvert.JsonToXml(json, root, array));
    }

    [Fact]
    public void Conversions_XmlToJsonSkipsRootAndJsonObjectNeedsOneRoot()
    {
        // The root is kept unless skipRoot is true, and leaf values come out as strings.
        Assert.Equal("{\"a\":{\"b\":\"1\"}}", DmConvert.XmlToJson(" <a><b>1</b></a> "));
        Assert.Equal("{\"b\":\"1\"}", DmConvert.XmlToJson("<a><b>1</b></a>", true));
        // An object with two top-level keys and no root name cannot become one XML root, so it
        // throws.
        Assert.Throws<JsonSerializationException>(() => DmConvert.JsonToXml("{\"b\":1,\"c\":2}"));
    }
}
