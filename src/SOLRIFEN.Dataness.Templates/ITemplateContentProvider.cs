/*
 * Supplies a template's raw text, which DatanessTemplates then fills with placeholder values.
 */
using System.Text;

namespace SOLRIFEN.Dataness.Templates;

public interface ITemplateContentProvider
{
    StringBuilder LoadForTemplate(IDatanessTemplate template);
}
