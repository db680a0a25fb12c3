/*
 * Renders the shared BaseService class for the business logic layer in the provider's base
 * business logic namespace. Its INCLUDES value writes one namespace reference per collected
 * namespace, each on its own line. The collected namespaces are the base data access namespace
 * joined with "Base" and the base validation namespace.
 */
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Dataness.Templates;
using System.Text;
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Common.Enums;


namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic.Base;

public class BaseServiceTemplate : DatanessBaseTemplate
{
    /// <summary>
    /// Filled once in the constructor. HashSet enumeration order is unspecified, so these INCLUDES
    /// lines are not sorted as they are in EntityFileTemplate.
    /// </summary>
    private HashSet<string> _references;

    public BaseServiceTemplate(ITemplateContentProvider templateContentProvider, INamespaceProvider nsp)
        : base(templateContentProvider, nsp.BaseBusinessLogicNamespace)
    {
        _references = new HashSet<string>();
        this.SetReferences(nsp);
    }

    protected override Template Template => Template.BL_BaseService;
    protected override string ClassName => "BaseService";
    protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;

    protected override object? GetTemplateVariableValue(string key)
    {
        if (key == "INCLUDES")
        {
            var sb = new StringBuilder();
            foreach (var reference in _references)
            {
                sb.AppendLine(DatanessTemplates.GetNamespaceReference(this.ContentProvider, reference).ToString());
            }

            return sb.ToString();
        }

        return null;
    }

    private void SetReferences(INamespaceProvider nsp)
    {
        // Joins the base data access namespace with the "Base" segment through the provider,
        // matching where base data access classes are placed.
        _references.Add(nsp.FormatNamespace(nsp.BaseDataaccessNamespace, BaseNamespaceName));
        _references.Add(BaseValidationTemplate.GetBaseNamespace(nsp));
    }
}
