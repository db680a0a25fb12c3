/*
 * Renders the shared BaseItem class for the business logic layer. Its only own variable is
 * INCLUDES, a single namespace reference to the data access namespace with ".Base" appended. Every
 * other key returns null.
 */
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Common.Enums;

namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic.Base;

public class BaseItemTemplate : DatanessBaseTemplate
{
    public BaseItemTemplate(ITemplateContentProvider templateContentProvider, string ns, string daNamespace)
        : base(templateContentProvider, ns)
    {
        this.DataAccessNamespace = daNamespace;
    }

    public string DataAccessNamespace { get; }

    protected override Template Template => Template.BL_BaseItem;
    protected override string ClassName => "BaseItem";
    protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;

    protected override object? GetTemplateVariableValue(string key)
    {
        if (key == "INCLUDES")
            return DatanessTemplates.GetNamespaceReference(this.ContentProvider, this.DataAccessNamespace + ".Base").ToString();

        return null;
    }
    
}
