/*
 * Renders the data-access ModelCollection class from its fixed template without contributing any
 * placeholder values: GetTemplateVariableValue returns null for every key.
 */
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Dataness.Common.Enums;

namespace SOLRIFEN.Dataness.Writers.Templating.DataAccess.Base;

public class ModelCollectionTemplate : DatanessBaseTemplate
{
    public ModelCollectionTemplate(ITemplateContentProvider templateContentProvider, string ns) : base(templateContentProvider, ns)
    {
        
    }

    protected override Template Template => Template.DA_ModelCollection;
    protected override string ClassName => "ModelCollection";
    protected override ApplicationLayer Layer => ApplicationLayer.Dataaccess;

    protected override object GetTemplateVariableValue(string key)
    {
        return null;
    }
}
