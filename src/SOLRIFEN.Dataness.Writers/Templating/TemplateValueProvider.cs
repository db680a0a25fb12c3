/*
 * Resolves template variables from a fixed dictionary first and then from an optional fallback
 * provider, returning null when neither has the key.
 */
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Templating;
using System.Collections.Generic;

namespace SOLRIFEN.Dataness.Writers.Templating;
internal class TemplateValueProvider : ITemplateValueProvider<Template>
{
    private IDictionary<string, object> _values;
    private ITemplateValueProvider<Template> _fallback;

    internal TemplateValueProvider(IDictionary<string, object> values) {
        _values = values;
    }

    internal TemplateValueProvider(IDictionary<string, object> values, ITemplateValueProvider<Template> fallback) : this(values) {
        _fallback = fallback;
    }

    public object GetValueForVariable(Template template, string key)
    {
        // Because the check is ContainsKey, a key mapped to null still returns null here without
        // asking the fallback.
        if (_values.ContainsKey(key))
        {
            return _values[key];
        }
        if (_fallback != null)
            return _fallback.GetValueForVariable(template, key);
        return null;
    }

    /// <summary>
    /// Rendering decisions come only from the fallback; with no fallback, every key returns false.
    /// </summary>
    public bool ShouldRender(string key)
    {
        return _fallback?.ShouldRender(key) ?? false;
    }
}
