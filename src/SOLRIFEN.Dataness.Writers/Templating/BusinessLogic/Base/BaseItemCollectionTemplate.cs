/*
 * Renders the shared BaseItemCollection class for the business logic layer from the
 * BL_BaseItemCollection template, in the namespace given to the constructor. It returns null for
 * every key, so it adds no variables of its own.
 */
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Common.Enums;

namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic.Base;

public class BaseItemCollectionTemplate : DatanessBaseTemplate
{
    public BaseItemCollectionTemplate(ITemplateContentProvider templateContentProvider, string ns)
        : base(templateContentProvider, ns)
    {
    }

    protected override Template Template => Template.BL_BaseItemCollection;
    protected override string ClassName => "BaseItemCollection";
    protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;

    protected override object? GetTemplateVariableValue(string key)
    {
        return null;
    }
}
