/*
 * Generates an entity's repository classes. The base class holds auto-implemented query methods,
 * built-in load, insert, update, delete and save methods, and change events; a second template
 * renders the entity class. GetTemplateVariableValue answers the templates' keys. The METHODS key
 * takes the longest path: each Auto method picks a template by return type, gets its SQL from
 * GetMethodQuery and its parameter-binding code from GetSqlParameterSetCode, and is rendered with
 * a value provider that falls back to this template. Views get no built-in methods, and events
 * appear only for tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.Readers.Database;

using SOLRIFEN.Dataness.Readers.Xml.Enums;
using SOLRIFEN.Dataness.Readers.Xml.Files;
using SOLRIFEN.Dataness.Readers.Xml.Files.Properties;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Formatting;
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Writers.Templating.Base;
using SOLRIFEN.Templating;

namespace SOLRIFEN.Dataness.Writers.Templating.DataAccess;

public class RepositoryTemplate : EntityFileTemplate
{
    public RepositoryTemplate(DaneEntity entity, IDbSchemaReader structureReader, ITemplateContentProvider templateContentProvider, ICodeGenerator gen) : base(entity, structureReader, templateContentProvider, gen) { }

    protected override ApplicationLayer Layer => ApplicationLayer.Dataaccess;
    protected override EntityType EntityType => EntityType.Repository;
    protected override Template BaseClassTemplate => Template.DA_BaseEntityRepository;
    protected override Template ClassTemplate => Template.DA_EntityRepository;

    /// <summary>
    /// A view yields an empty string, so the built-in method placeholder renders as nothing; a null
    /// DbSettings counts as not a view.
    /// </summary>
    private string GetBuiltInMethod(Template template)
    {
        if(Entity.DbSettings?.IsView == true)
            return string.Empty;

        return GetTemplateContent(template).ToString();
    }

    /// <summary>
    /// The base repository class only needs the data reader's namespace imported.
    /// </summary>
    protected override IEnumerable<string> GetBaseEntityClassReferences(INamespaceProvider nsp)
    {
        yield return DbSchemaReader.DataReaderTypeNamespace;
    }

    /// <summary>
    /// The entity class imports the namespace returned for this entity's repository, resolved with
    /// BaseNamespacePrepend.
    /// </summary>
    protected override IEnumerable<string> GetEntityClassReferences(INamespaceProvider nsp) {
        yield return nsp.GetFullNamespaceForEntity(ApplicationLayer.Dataaccess, EntityType.Repository, Entity.EntityNamespace,BaseNamespacePrepend);
    }

    /// <summary>
    /// Builds one binding line per parameter. A Multiple parameter uses the array template; any
    /// other parameter binds its value under its own name. Neither value provider here has a
    /// fallback, so any other key in these small templates resolves to null.
    /// </summary>
    private StringBuilder GetSqlParameterSetCode(EntityMethod method)
    {
        var setCode = new StringBuilder();

        foreach(var param in method.Parameters)
        {
            // With paging, pageNumber is not bound directly; it only feeds the offset computed
            // below.
            if(method.Paging != null && param.Name == "pageNumber")
                continue;

            if(param.ValueType == EntityMethodParameterValueType.Multiple)
                setCode.AppendLine(GetTemplateContent(Template.Add_Properties_To_Command, new TemplateValueProvider(new Dictionary<string,object>() { { "PARAM_NAME", param.Name }})).ToString());
            else
                setCode.AppendLine(GetTemplateContent(Template.Add_Property_To_Command, new TemplateValueProvider(new Dictionary<string,object>() { { "PARAM_NAME", param.Name }, { "PARAM_VALUE", param.Name }})).ToString());
        }

        // The offset is emitted as a C# expression evaluated at run time: pageNumber 3 with
        // pageSize 20 binds offset 40, and page 1 binds 0.
        if(method.Paging != null)
            setCode.AppendLine(GetTemplateContent(Template.Add_Property_To_Command, new TemplateValueProvider(new Dictionary<string,object>() { { "PARAM_NAME", "offset" }, { "PARAM_VALUE", "(pageNumber - 1) * pageSize" }})).ToString());

        return setCode;
    }

    /// <summary>
    /// Only methods implemented Auto are generated here; other implementations produce no
    /// code in this file.
    /// </summary>
    private StringBuilder GetBaseClassMethods()
    {
        var methods = new StringBuilder();

        if(Entity.Methods != null)
        {
            foreach(var method in Entity.Methods.Where(m => m.Implementation == MethodImplementation.Auto))
            {
                if(method == null)
                    continue;

                var methodTemplate = GetMethodTemplate(method);

                // When ValueType is null no data type is looked up, and VALUE_TYPE becomes an
                // empty string.
                var type = method.ValueType != null ? DataTypeProvider.GetDataTypes().GetForTemplateType(method.ValueType) : null;

                // Passing this as the fallback lets the method template resolve keys not listed
                // here through this template's own variable lookup.
                methods.AppendLine(GetTemplateContent(methodTemplate, new TemplateValueProvider(new Dictionary<string, object>()
                {
                    { "NAME", method.Name },
                    { "ARGUMENTS", string.Join(", ", method.Parameters.Select(a => DatanessTemplates.GetMethodArgument(ContentProvider, GetMethodArgumentType(a), a.Name, null)))},
                    { "QUERY", GetMethodQuery(method) },
                    { "VALUE_TYPE", type?.Name ?? string.Empty },
                    { "PARAMETER_SET", GetSqlParameterSetCode(method).ToString().Trim() }
                }, this)).ToString());
            }
        }

        return methods;
    }

    /// <summary>
    /// Returns an empty string when there is no query or no database settings. $table and $view are
    /// replaced before parameter handling. Paging is appended last, so it receives the query with
    /// array placeholders already expanded.
    /// </summary>
    private string GetMethodQuery(EntityMethod method)
    {
        if(Entity.DbSettings == null || method == null || string.IsNullOrWhiteSpace(method.Query))
            return string.Empty;

        var query = method.Query.Trim()
            .Replace("$table", Entity.DbSettings.Table)
            .Replace("$view", Entity.DbSettings.View);

        // An array (Multiple) parameter is split into one placeholder per element at run time. For a
        // three-item ids array, @ids becomes @ids_0, @ids_1, @ids_2.
        foreach (var param in method.Parameters)
        {
            // The word boundary stops @id from matching inside @ids. The replacement closes the
            // surrounding string literal of the generated code, inserts the join expression and
            // reopens the literal, so the query must sit inside a double-quoted literal in the
            // method template.
            if(param.ValueType == EntityMethodParameterValueType.Multiple)
                query = Regex.Replace(query, $@"@{param.Name}\b", _ => $"\" + string.Join(\", \", Enumerable.Range(0, {param.Name}.Length).Select(i => $\"@{param.Name}_{{i}}\")) + \"");
        }

        if(method.Paging != null)
            query = DbSchemaReader.AppendPagingToQuery(query, "offset", "pageSize");

        return query;
    }

    /// <summary>
    /// Picks the method template from the return type and from whether a value type is set. Return
    /// types other than Single and List throw.
    /// </summary>
    private Template GetMethodTemplate(EntityMethod method)
    {
        Template? result = null;
        switch(method.ReturnType)
        {
            // A null ValueType selects the DataLoad template; any set value type selects the
            // ValueLoad one.
            case MethodReturnType.Single: result = method.ValueType == null ? Template.DA_BaseEntityRepository_DataLoadSingle : Template.DA_BaseEntityRepository_ValueLoadSingle; break;
            case MethodReturnType.List: result = method.ValueType == null ? Template.DA_BaseEntityRepository_DataLoadList : Template.DA_BaseEntityRepository_ValueLoadList; break;
        }
        if(result == null)
            throw new ArgumentException("Unhandled MethodReturnType: " + method.ReturnType.ToString());

        return result.Value;
    }

    private string GetEventTemplate()
    {
        return GetTemplateContent(Template.DA_BaseEntityRepository_Events).ToString();
    }

    /// <summary>
    /// Keys not handled here return null.
    /// </summary>
    protected override object GetTemplateVariableValue(Template template, string key)
    {
        switch (key) {
            case "EVENTS":
                // When Entity.IsTable is false, EVENTS renders as an empty string.
                if(Entity.IsTable)
                    return GetEventTemplate();
                return string.Empty;
            case "METHODS":
                return GetBaseClassMethods().ToString();
            case "METHOD_LOADSINGLE":
                return GetBuiltInMethod(Template.DA_BaseEntityRepository_LoadSingle);
            case "METHOD_INSERT":
                return GetBuiltInMethod(Template.DA_BaseEntityRepository_Insert);
            case "METHOD_UPDATE":
                return GetBuiltInMethod(Template.DA_BaseEntityRepository_Update);
            case "METHOD_DELETE":
                return GetBuiltInMethod(Template.DA_BaseEntityRepository_Delete);
            case "METHOD_SAVEMODEL":
                return GetBuiltInMethod(Template.DA_BaseEntityRepository_SaveModel);
            case "LOADSINGLE_QUERY":
                return GetItemLoadQuery();
            case "INSERT_QUERY":
                return GetInsertQuery();
            case "QUERY_LASTINSERTEDID":
                return DbSchemaReader.SelectLastInsertIDQuery;
            case "UPDATE_QUERY":
                return GetUpdateQuery();
            case "DELETESINGLE_QUERY":
                return GetItemDeleteQuery();
        }
        return null;
    }

    /// <summary>
    /// The four item queries all start from the schema reader's generic query text and pass through
    /// PrepareQuery.
    /// </summary>
    private string GetInsertQuery()
    {
        return PrepareQuery(DbSchemaReader.ItemInsertQuery);
    }

    private string GetUpdateQuery()
    {
        return PrepareQuery(DbSchemaReader.ItemUpdateQuery);
    }

    private string GetItemLoadQuery()
    {
        return PrepareQuery(DbSchemaReader.ItemLoadQuery);
    }

    private string GetItemDeleteQuery()
    {
        return PrepareQuery(DbSchemaReader.ItemDeleteQuery);
    }
}
