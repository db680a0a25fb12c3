using SOLRIFEN.Templating;
using Xunit;

namespace SOLRIFEN.Dataness.Tests;

public class TemplateProcessorTests
{
    // Knows only the keys it is given and throws for any other, like the template classes do for
    // keys that do not apply (a view has no primary key).
    private class Provider(Dictionary<string, object?> values, params string[] rendered) : ITemplateValueProvider<string>
    {
        public object? GetValueForVariable(string template, string key) => values[key];
        public bool ShouldRender(string key) => rendered.Contains(key);
    }

    // The template is its own text.
    private static string Process(string text, Provider provider) =>
        new TemplateProcessor<string>(t => t).GetProcessedTemplate(text, provider).ToString();

    [Fact]
    public void FillsValuesAndKeepsOnlyRenderedSections()
    {
        var provider = new Provider(new() { ["A"] = 1, ["N"] = null, ["B"] = "b" }, "KEEP");

        // Z appears only in the dropped section and would throw if asked for.
        string result = Process("x<%A%>y<%N%>z<%#KEEP%>[<%B%>]<%/KEEP%><%#DROP%>{<%Z%>}<%/DROP%>.", provider);

        Assert.Equal("x1yz[b].", result);
    }

    [Fact]
    public void InsertedValuesAreNotScannedAgain()
    {
        var provider = new Provider(new() { ["A"] = "<%Z%><%#S%>s<%/S%>" });

        Assert.Equal("(<%Z%><%#S%>s<%/S%>)", Process("(<%A%>)", provider));
    }
}
