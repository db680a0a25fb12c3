using System.Text;
using System.Text.RegularExpressions;

namespace SOLRIFEN.Templating;

/// <summary>
/// Fills a template's text: &lt;%KEY%&gt; is replaced by the provider's value (null gives nothing),
/// and &lt;%#KEY%&gt;...&lt;%/KEY%&gt; is kept only where the provider's ShouldRender(KEY) is true.
/// Values are asked for only for the keys the text holds, and inserted values are not scanned again.
/// </summary>
public class TemplateProcessor<T>
{
    private static readonly Regex SectionRegex = new Regex(@"<%#(\w+)%>(.*?)<%/\1%>", RegexOptions.Singleline | RegexOptions.Compiled);
    private static readonly Regex VariableRegex = new Regex(@"<%(\w+)%>", RegexOptions.Compiled);

    private readonly Func<T, string?> _loader;

    public TemplateProcessor(Func<T, string?> loader)
    {
        _loader = loader;
    }

    public StringBuilder GetProcessedTemplate(T template, ITemplateValueProvider<T> valueProvider)
    {
        string text = _loader(template) ?? string.Empty;

        text = SectionRegex.Replace(text, m => valueProvider.ShouldRender(m.Groups[1].Value) ? m.Groups[2].Value : string.Empty);
        text = VariableRegex.Replace(text, m => valueProvider.GetValueForVariable(template, m.Groups[1].Value)?.ToString() ?? string.Empty);

        return new StringBuilder(text);
    }
}
