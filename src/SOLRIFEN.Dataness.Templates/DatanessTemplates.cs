/*
 * Turns Template enum values into IDatanessTemplate descriptors and renders a few small code
 * snippets from them. Each public Get* helper packs its arguments into a placeholder dictionary
 * and passes it, with a Template key, to GetPreparedTemplate. That method builds a
 * TemplateProcessor whose loader resolves a key through GetTemplate and reads the text from the
 * caller's ITemplateContentProvider. Descriptors are built lazily from each enum member's
 * TemplateDataAttribute and kept in one static cache shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SOLRIFEN.Templating;

namespace SOLRIFEN.Dataness.Templates;

public static class DatanessTemplates
{
    /// <summary>
    /// Descriptors keyed by enum value, filled on first lookup of each value and never cleared.
    /// </summary>
    private static IDictionary<Template, IDatanessTemplate> _templates;

    static DatanessTemplates()
    {
        // init the templates list
        _templates = new Dictionary<Template, IDatanessTemplate>();
    }

    private static IDatanessTemplate? GetTemplateFromEnum(Template template)
    {
        // Reflection runs only on the first lookup of a value; later lookups are served from the
        // cache.
        if (!_templates.ContainsKey(template))
        {
            // Try to load the data for that template key
            var attribs = typeof(Template).GetMember(template.ToString())[0].GetCustomAttributes(typeof(TemplateDataAttribute), false);
            // Reads the TemplateDataAttribute found on the enum member named by the value, without
            // searching inherited attributes. A value not declared in the enum has no such member,
            // so the [0] index above throws IndexOutOfRangeException.
            var attrib = attribs.Length > 0 ? attribs[0] as TemplateDataAttribute : null;
            if (attrib != null)
            {
                _templates[template] = new DatanessTemplate(attrib.Type, template);
            }
        }

        // Return the content now.
        return _templates[template];
    }

    public static IDatanessTemplate GetTemplate(Template name)
    {
        var template = GetTemplateFromEnum(name);
        if (template != null)
        {
            return template;
        }

        throw new ArgumentException($"Template.{name} not found.");
    }

    public static StringBuilder GetField(ITemplateContentProvider provider, string modifier, string datatype, string name)
    {
        var variables = new Dictionary<string, string>() { { "MODIFIER", modifier }, { "TYPENAME", datatype }, { "NAME", name } };
        return GetPreparedTemplate(provider, Template.Field, variables);
    }

    public static StringBuilder GetMethodArgument(ITemplateContentProvider provider, string datatype, string name, string? defaultValue = null)
    {
        // The type goes under TYPE here, while GetField, GetDefaultProperty and
        // GetReadOnlyInterfaceProperty use TYPENAME. With a null default, DEFAULTVALUE still holds
        // an empty string.
        var variables = new Dictionary<string, string>() { { "TYPE", datatype }, { "NAME", name }, { "DEFAULTVALUE", defaultValue ?? string.Empty } };
        // Any non-null default, even an empty string, selects MethodArgument_WithDefaultValue;
        // only null selects MethodArgument.
        return GetPreparedTemplate(provider, defaultValue != null ? Template.MethodArgument_WithDefaultValue : Template.MethodArgument, variables);
    }

    public static StringBuilder GetDefaultProperty(ITemplateContentProvider provider, string modifier, string datatype, string name)
    {
        var variables = new Dictionary<string, string>() { { "MODIFIER", modifier }, { "TYPENAME", datatype }, { "NAME", name } };
        return GetPreparedTemplate(provider, Template.Property_Get_Set, variables);
    }

    public static StringBuilder GetReadOnlyInterfaceProperty(ITemplateContentProvider provider, string datatype, string name)
    {
        var variables = new Dictionary<string, string>() { { "TYPENAME", datatype }, { "NAME", name } };
        return GetPreparedTemplate(provider, Template.ReadOnlyInterface_Property, variables);
    }

    public static StringBuilder GetNamespaceReference(ITemplateContentProvider provider, string ns)
    {
        var variables = new Dictionary<string, string>() { { "NAMESPACE", ns } };
        return GetPreparedTemplate(provider, Template.Namespace_Reference, variables);
    }

    private static StringBuilder GetPreparedTemplate(ITemplateContentProvider provider, Template name, Dictionary<string, string> variables)
    {
        // A new processor is made on each call. Whenever it needs a template's text, the lambda
        // maps the key to its descriptor through GetTemplate and reads the content from the
        // provider as a string.
        TemplateProcessor<Template> processor = new TemplateProcessor<Template>(template => provider.LoadForTemplate(GetTemplate(template)).ToString());

        // Create the provider here.
        return processor.GetProcessedTemplate(name, new ValueProvider(variables));
    }

    /// <summary>
    /// Answers placeholder lookups from the dictionary built by one of the Get* helpers.
    /// </summary>
    internal class ValueProvider : ITemplateValueProvider<Template>
    {
        private Dictionary<string, string> _variables;

        internal ValueProvider(Dictionary<string, string> variables)
        {
            _variables = variables;
        }

        /// <summary>
        /// Keys absent from the dictionary yield null rather than throwing.
        /// </summary>
        public object? GetValueForVariable(Template template, string key)
        {
            if (_variables.ContainsKey(key))
            {
                return _variables[key];
            }
            return null;
        }

        /// <summary>
        /// Returns false for every key.
        /// </summary>
        public bool ShouldRender(string key)
        {
            return false;
        }
    }
}
