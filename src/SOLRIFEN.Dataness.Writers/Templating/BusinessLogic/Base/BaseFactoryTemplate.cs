/*
 * Configures a business-logic template that renders a class named BaseFactory from the
 * BL_BaseFactory template. Its only template variable, INCLUDES, is built from the data-access
 * namespace passed to the constructor.
 */
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Templating.Base;

namespace SOLRIFEN.Dataness.Writers.Templating.BusinessLogic.Base;

public class BaseFactoryTemplate : DatanessBaseTemplate
{
    public string DataAccessNamespace { get; }
    public BaseFactoryTemplate(ITemplateContentProvider templateContentProvider, string ns, string daNamespace)
        : base(templateContentProvider, ns)
    {
        DataAccessNamespace = daNamespace;
    }
    protected override Template Template => Template.BL_BaseFactory;

    protected override string ClassName => "BaseFactory";

    protected override ApplicationLayer Layer => ApplicationLayer.BusinessLogic;

    protected override object GetTemplateVariableValue(string key)
    {
        switch (key)
        {
            case "INCLUDES":
                // Appends ".Base" to the data-access namespace, so "App.Data" becomes a reference
                // to "App.Data.Base". Any other key yields null.
                return DatanessTemplates.GetNamespaceReference(ContentProvider, DataAccessNamespace + ".Base").ToString();
            default:
                return null;
        }
    }
}
