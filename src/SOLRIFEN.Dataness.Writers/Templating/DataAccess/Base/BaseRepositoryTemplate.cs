/*
 * Renders the shared data-access BaseRepository class, filling its placeholders with
 * database-specific type names and SQL fragments read from the schema reader. Template, class name
 * and layer are fixed by the overridden properties. INCLUDES is the only value assembled here;
 * every other key is copied straight from the reader.
 */
using System;
using System.Text;
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Readers.Database;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Formatting;
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Templating;

namespace SOLRIFEN.Dataness.Writers.Templating.DataAccess.Base;

public class BaseRepositoryTemplate : DatanessBaseTemplate
{
    private IDbSchemaReader _schemaReader;

    public BaseRepositoryTemplate(ITemplateContentProvider templateContentProvider, IDbSchemaReader schemaReader, string ns) : base(templateContentProvider, ns)
    {
        _schemaReader = schemaReader;
    }

    protected override Template Template => Template.DA_BaseRepository;
    protected override string ClassName => "BaseRepository";
    protected override ApplicationLayer Layer => ApplicationLayer.Dataaccess;

    /// <summary>
    /// Keys not in this list return null.
    /// </summary>
    protected override object GetTemplateVariableValue(string key)
    {
        switch(key) {
            case "INCLUDES": return GetReferences();
            case "DATAREADER_TYPE": return _schemaReader.DataReaderTypeName;
            case "DATAREADER_VARNAME": return _schemaReader.DataReaderVariableName;
            case "CONNECTION_TYPE": return _schemaReader.ConnectionTypeName;
            case "COMMAND_TYPE": return _schemaReader.CommandTypeName;
            case "QUERY_DELIMITER": return _schemaReader.QueryDelimiter;
            case "DBPARAM_PREFIX": return _schemaReader.ParameterPrefix;
            case "PARAMETERCOLLECTION_TYPE": return _schemaReader.ParameterCollectionTypeName;
            case "QUERY_LASTINSERTEDID": return _schemaReader.SelectLastInsertIDQuery;
            case "ESCAPE_START": return _schemaReader.ColumnNameEscapeStartChar;
            case "ESCAPE_END": return _schemaReader.ColumnNameEscapeEndChar;
        }

        return null;
    }

    /// <summary>
    /// Builds one namespace reference per line, with the data reader namespace first and then each
    /// additional namespace in the reader's order. For a reader with two additional namespaces,
    /// three lines result. Trim drops the newline left by the last AppendLine.
    /// </summary>
    private string GetReferences()
    {
        var includeBuilder = new StringBuilder();
        includeBuilder.AppendLine(DatanessTemplates.GetNamespaceReference(ContentProvider, _schemaReader.DataReaderTypeNamespace).ToString());

        foreach(var ns in _schemaReader.AdditionalRequiredNamespaces)
            includeBuilder.AppendLine(DatanessTemplates.GetNamespaceReference(ContentProvider, ns).ToString());

        return includeBuilder.ToString().Trim();
    }
}
