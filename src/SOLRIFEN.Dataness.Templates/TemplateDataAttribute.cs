using System;

namespace SOLRIFEN.Dataness.Templates;

/// <summary>
/// Required on every Template member. The kind it carries becomes IDatanessTemplate.Type.
/// </summary>
class TemplateDataAttribute : Attribute
{
    /// <summary>
    /// Marks a template with its type
    /// </summary>
    /// <param name="type">The type of the template</param>
    public TemplateDataAttribute(TemplateType type)
    {
        this.Type = type;
    }

    public TemplateType Type { get; }
}
