/*
 * Immutable descriptor pairing a Template value with its TemplateType; Filename is derived, e.g.
 * Field gives Field.txt.
 */
using System;

namespace SOLRIFEN.Dataness.Templates;

class DatanessTemplate : IDatanessTemplate
{
    public Template TemplateName { get; }

    public string Filename => $"{TemplateName}.txt";

    public TemplateType Type { get; }

    public DatanessTemplate(TemplateType type, Template name)
    {
        this.Type = type;
        this.TemplateName = name;
    }
}
