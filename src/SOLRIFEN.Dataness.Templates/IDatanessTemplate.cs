/*
 * Read-only view of a template: enum key, derived file name and kind.
 */
using System;

namespace SOLRIFEN.Dataness.Templates;

public interface IDatanessTemplate
{
    Template TemplateName { get; }

    string Filename { get; }

    TemplateType Type { get; }
}
