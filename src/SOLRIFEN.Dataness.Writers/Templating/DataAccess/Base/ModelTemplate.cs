/*
 * Renders the data-access Model class from its fixed template, using the schema reader for the two
 * placeholders it knows: a namespace reference for the data reader type and that type's name.
 */
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Readers.Database;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Templating;

namespace SOLRIFEN.Dataness.Writers.Templating.DataAccess.Base;

public class ModelTemplate : DatanessBaseTemplate
{
    private IDbSchemaReader _schemaReader;

    public ModelTemplate(ITemplateContentProvider templateContentProvider, IDbSchemaReader schemaReader, string ns) : base(templateContentProvider, ns)
    {
        _schemaReader = schemaReader;
    }

    protected override Template Template => Template.DA_Model;
    protected override string ClassName => "Model";
    protected override ApplicationLayer Layer => ApplicationLayer.Dataaccess;

    /// <summary>
    /// Unlike the base repository, INCLUDES here holds only the data reader namespace, with no
    /// additional namespaces; other keys yield null.
    /// </summary>
    protected override object GetTemplateVariableValue(string key)
    {
        switch(key) {
            case "INCLUDES":
                return DatanessTemplates.GetNamespaceReference(ContentProvider, _schemaReader.DataReaderTypeNamespace).ToString();
            case "DATAREADER_TYPE": return _schemaReader.DataReaderTypeName;
        }
        return null;
    }
}
