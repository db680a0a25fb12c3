/*
 * Base for templates that turn one configured entity into a pair of generated classes for one
 * application layer. The pair is a base class whose namespace is built with BaseNamespacePrepend
 * and which is marked to overwrite existing files, and a class in the plain namespace that is not
 * marked to overwrite, followed by any extra files a subclass yields. Column metadata is read
 * lazily from the database through IDbSchemaReader, merged with the entity's column configuration,
 * and cached together with the schema. Template placeholders are resolved by GetValueForVariable,
 * which asks the subclass first and then falls back to shared keys for names, namespaces,
 * includes, the primary key and database access types.
 */
using SOLRIFEN.Dataness.Common.Enums;
using SOLRIFEN.Dataness.DataTypes;
using SOLRIFEN.Dataness.Readers.Database;
using SOLRIFEN.Dataness.Readers.Database.Schema;
using SOLRIFEN.Dataness.Readers.Xml.Files;
using SOLRIFEN.Dataness.Readers.Xml.Files.Properties;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Dataness.Writers.Implementation;
using SOLRIFEN.Dataness.Writers.Output;
using System;
using System.Linq;
using System.Text;

namespace SOLRIFEN.Dataness.Writers.Templating.Base;
public abstract class EntityFileTemplate : FileTemplate
{
    /// <summary>
    /// Cached schema; it is set only after a table or view lookup returns a non-null result, so a
    /// failed lookup is retried on the next call.
    /// </summary>
    private IDbEntity? _dbEntity;
    /// <summary>
    /// Built on the first read of Columns and then reused, so rendering several templates queries
    /// the schema at most once after a successful lookup.
    /// </summary>
    private TemplateColumnCollection? _columns;

    protected abstract Template BaseClassTemplate { get; }

    protected abstract Template ClassTemplate { get; }

    protected abstract IEnumerable<string> GetBaseEntityClassReferences(INamespaceProvider nsp);

    protected abstract IEnumerable<string> GetEntityClassReferences(INamespaceProvider nsp);

    protected abstract ApplicationLayer Layer { get; }

    protected abstract EntityType EntityType { get; }

    protected abstract object? GetTemplateVariableValue(Template template, string key);

    protected DaneEntity Entity { get; init; }

    protected IDbSchemaReader DbSchemaReader { get; }

    protected INamespaceProvider NamespaceProvider { get; }

    public IDataTypeCollectionProvider DataTypeProvider { get; }

    protected virtual string BaseClassName
    {
        get
        {
            // For NameSingular "Order" this gives "BaseOrder" followed by the enum name of
            // EntityType.
            return $"Base{this.Entity.NameSingular}{this.EntityType}";
        }
    }

    protected virtual string ClassName
    {
        get
        {
            // Same as BaseClassName without the "Base" prefix; both names are also used as the
            // output file names.
            return $"{this.Entity.NameSingular}{this.EntityType}";
        }
    }

    public IColumnNameFormatter ColumnNameFormatter { get; }

    protected EntityFileTemplate(DaneEntity entity, IDbSchemaReader structureReader, 
        ITemplateContentProvider templateContentProvider, ICodeGenerator gen)
        : base(templateContentProvider)
    {         
        this.Entity = entity;
        this.DbSchemaReader = structureReader;
        // These providers are fixed at construction; the Create methods instead read
        // NamespaceProvider from the codeGenerator passed to Generate.
        this.NamespaceProvider = gen.NamespaceProvider;
        this.DataTypeProvider = gen.DataTypeCollectionProvider;
        this.ColumnNameFormatter = gen.ColumnNameFormatter;
    }

    /// <summary>
    /// This is an iterator, so nothing is rendered until the caller enumerates it. Files come in a
    /// fixed order: the base class, then the class, then the extras. Rendering may query the
    /// database whenever a template variable needs Columns or PrimaryKey.
    /// </summary>
    public override IEnumerable<OutputFile> Generate(ICodeWriter writer, ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        yield return this.CreateEntityBaseClassOutputFile(codeGenerator, pathResolver);
        yield return this.CreateEntityClassOutputFile(codeGenerator, pathResolver);


        foreach (var outFile in this.GenerateExtraFiles(writer, codeGenerator, pathResolver))
        {
            yield return outFile;
        }
    }

    /// <summary>
    /// Yields no extra files by default; subclasses override this to append more files after the
    /// class pair.
    /// </summary>
    protected virtual IEnumerable<OutputFile> GenerateExtraFiles(ICodeWriter writer, ICodeGenerator codeGenerator, IPathResolver pathResolver)
    {
        yield break;
    }

    private OutputFile CreateEntityBaseClassOutputFile(ICodeGenerator generator, IPathResolver pathResolver)
    {
        var fileContent = this.GetTemplateContent(this.BaseClassTemplate);
        // The base class file gets BaseNamespacePrepend ({"Base"}), which is also what the
        // NAMESPACE variable uses for the base template, so the folder and the declared namespace
        // are built from the same parts.
        var ns = generator.NamespaceProvider.GetRelativeNamespaceForEntity(this.EntityType, this.Entity.EntityNamespace, this.BaseNamespacePrepend);
        return this.GenerateOutputFile(this.BaseClassName, fileContent, pathResolver.GetPathFromNamespace(ns), 
            true, this.Layer);        
    }

    private OutputFile CreateEntityClassOutputFile(ICodeGenerator generator, IPathResolver pathResolver)
    {
        var fileContent = this.GetTemplateContent(this.ClassTemplate);
        var ns = generator.NamespaceProvider.GetRelativeNamespaceForEntity(this.EntityType, this.Entity.EntityNamespace);
        // Passes false for overrideExisting, unlike the base class file, which passes true.
        return this.GenerateOutputFile(this.ClassName, fileContent, pathResolver.GetPathFromNamespace(ns), 
            false, this.Layer);
    }

    /// <summary>
    /// Collects the namespaces for the INCLUDES variable. The HashSet drops duplicates across its
    /// sources, and INCLUDES sorts the result, so the order of adding does not matter. The entity's
    /// configured Uses, keyed by EntityType, are added only for the base class.
    /// </summary>
    protected HashSet<string> GetTemplateNamespaces(bool isBaseClass)
    {
        var namespaces = new HashSet<string>();
        if (isBaseClass)
        {
            if (this.Entity.Uses != null && this.Entity.Uses.ContainsKey(this.EntityType))
            {
                foreach (var usingItem in this.Entity.Uses[this.EntityType])
                {
                    namespaces.Add(usingItem);
                }
            }

            foreach (var baseNamespaceItem in GetBaseEntityClassReferences(this.NamespaceProvider))
            {
                namespaces.Add(baseNamespaceItem);
            }

            foreach (var reference in this.NamespaceProvider.GetIncludedNamespacesForTemplate(this.BaseClassTemplate))
            {
                namespaces.Add(reference);
            }

        }
        else
        {
            foreach (var entityClassReference in GetEntityClassReferences(this.NamespaceProvider))
            {
                namespaces.Add(entityClassReference);
            }

            foreach (var reference in this.NamespaceProvider.GetIncludedNamespacesForTemplate(this.ClassTemplate))
            {
                namespaces.Add(reference);
            }
        }

        return namespaces;
    }

    /// <summary>
    /// The checks run in order: return the cached value, then require DbSettings, then require a
    /// connection string, then query the table or the view. If Database is null, or the entity is
    /// neither a table nor a view, nothing is fetched and the final throw is reached. If both
    /// IsTable and IsView are true, the view result replaces the table result.
    /// </summary>
    private IDbEntity GetEntityStructure()
    {
        if (_dbEntity != null)
            return _dbEntity;

        if (this.Entity.DbSettings == null)
            throw new InvalidOperationException("Item DB Settings missing");

        if (string.IsNullOrWhiteSpace(this.Entity.Config.DbConnection.ConnectionString))
            throw new InvalidOperationException("Dateness DB Settings missing");


        if (this.Entity.Config.DbConnection.Database != null)
        {
            if (this.Entity.IsTable)
            {
                _dbEntity =
                    DbSchemaReader.GetTableSchema(this.Entity.Config.DbConnection.Database, 
                    this.Entity.DbSettings.Table, this.Entity.Config.DbConnection.ConnectionString);
            }
            if (this.Entity.IsView)
            {
                _dbEntity =
                    DbSchemaReader.GetViewSchema(this.Entity.Config.DbConnection.Database, 
                    this.Entity.DbSettings.View, this.Entity.Config.DbConnection.ConnectionString);
            }
        }

        if (_dbEntity != null)
            return _dbEntity;

        throw new InvalidOperationException("Unable to get db structure for " + this.Entity.NameSingular);
    }

    /// <summary>
    /// A null Entity.Columns is treated as an empty configuration, so every schema column is kept
    /// with default settings.
    /// </summary>
    protected TemplateColumnCollection Columns
    {
        get
        {
            if (_columns == null)
                _columns =
                    new TemplateColumnCollection(DataTypeProvider, this.GetEntityStructure().Columns,
                    this.Entity.Columns ?? new Dictionary<string, EntityColumn>(), ColumnNameFormatter);

            return _columns;
        }
    }

    /// <summary>
    /// Throws instead of returning null; code that must handle a missing key reads
    /// Columns.PrimaryKey directly, as PK_NAME_STRING_OR_NULL does.
    /// </summary>
    protected TemplateColumn PrimaryKey
    {
        get
        {
            var pk = this.Columns.PrimaryKey;
            if (pk == null)
                throw new InvalidOperationException("Unable to find primary key for " + Entity.NamePlural);

            return pk;
        }
    }

    /// <summary>
    /// Maps query placeholders to entity values. "$primaryKeyParam" must be replaced before
    /// "$primaryKey", because the shorter token is a prefix of the longer one and would leave
    /// "Param" behind. For example, "WHERE $primaryKey = $primaryKeyParam" with key Id becomes
    /// "WHERE Id = " plus the reader's parameter name for Id. Evaluating PrimaryKey makes this
    /// throw for entities without a key, even when the query has no key placeholder.
    /// </summary>
    protected string PrepareQuery(string baseQuery)
    {
        return new StringBuilder(baseQuery)
                .Replace("$table", this.Entity.DbSettings.Table)
                .Replace("$view", this.Entity.DbSettings.View)
                .Replace("$fields", "%fields%") //Values is not automatically inserted
                .Replace("$values", "%values%") //Values is not automatically inserted
                .Replace("$primaryKeyParam", DbSchemaReader.GetParameterName(this.PrimaryKey.ColumnName))
                .Replace("$primaryKey", this.PrimaryKey.ColumnName)
                .Replace("$updateColumnSetters", "%setters%") //Values is not automatically inserted
                .ToString();
    }

    protected string GetMethodArgumentType(EntityMethodParameter argument)
    {
        return GetMethodArgumentType(Layer, argument);
    }

    /// <summary>
    /// Resolution order: a known template type name wins, and only otherwise does the layer decide.
    /// In Dataaccess, the first column whose business logic type equals the argument type supplies
    /// its data access type; for example, an argument typed like an overridden column returns that
    /// column's SQL-mapped type name. In BusinessLogic the type is used as written, and any other
    /// layer throws.
    /// </summary>
    protected string GetMethodArgumentType(ApplicationLayer layer, EntityMethodParameter argument)
    {
        // Check if the type from template is found.
        var argumentType =
            this.DataTypeProvider.GetDataTypes().GetTypeNameFromTemplateName(argument.Type);

        if (argumentType != null)
        {
            return argumentType;
        }

        switch (layer)
        {
            case ApplicationLayer.Dataaccess:
                var col =
                    Columns.FirstOrDefault(c => c.BusinessLogicTypeName == argument.Type);

                if (col != null)
                    return col.DataAccessTypeName;

                throw new Exception($"Unable to find {layer} type for : {argument.Name}");

            case ApplicationLayer.BusinessLogic:
                return argument.Type;
        }

        throw new Exception($"Unhandled application layer: {layer}");
    }

    /// <summary>
    /// A non-null value from the subclass overrides every shared key below. Keys not handled here
    /// return null. isBaseClass tells the two class templates apart by comparing against
    /// BaseClassTemplate.
    /// </summary>
    public override object? GetValueForVariable(Template template, string key)
    {
        bool isBaseClass = BaseClassTemplate == template;
        var templateSpecificValue = GetTemplateVariableValue(template, key);
        if (templateSpecificValue != null)
            return templateSpecificValue;

        switch (key)
        {
            case "ENTITY_NAME_SINGULAR":
                return Entity.NameSingular;
            case "ENTITY_NAME_PLURAL":
                return Entity.NamePlural;
            case "AUTOGENMSG":
                return AutoGeneratedMessage.GetAutoGeneratedNote(this.Entity.Filename).ToString();

            case "INCLUDES":
                var namespaces = GetTemplateNamespaces(isBaseClass);
                // Namespaces are sorted with the default string comparer, and each one is rendered
                // through the namespace-reference template, one per line.
                return string.Join(Environment.NewLine, namespaces.OrderBy(ns => ns)
                    .Select(ns => DatanessTemplates.GetNamespaceReference(ContentProvider, ns)));

            case "NAMESPACE":
                // NAMESPACE depends on which template is rendered: the base class gets the "Base"
                // prepend and the class does not. NAMESPACE_BASE always carries the prepend, so
                // the class template can refer to its base class.
                return NamespaceProvider.GetFullNamespaceForEntity(Layer, EntityType, Entity.EntityNamespace,
                    isBaseClass ? BaseNamespacePrepend : null);
            case "NAMESPACE_BASE":
                return NamespaceProvider.GetFullNamespaceForEntity(Layer, EntityType, Entity.EntityNamespace, BaseNamespacePrepend);

            case "PK_NAME":
                // Primary key variables apply only to tables. For a view they break out and return
                // null, and for a table without a key PrimaryKey throws.
                if (Entity.IsTable)
                    return PrimaryKey.ColumnName;
                break;
            case "PK_NAME_STRING_OR_NULL":
                // Produces a quoted C# string literal, for example "Id" with its quotes for key
                // Id, or the bare text null for views and keyless tables.
                if (Entity.IsTable && Columns.PrimaryKey != null)
                    return $@"""{PrimaryKey.ColumnName}""";
                else
                    return "null";
            case "PK_PROPERTYNAME":
                if (Entity.IsTable)
                    return PrimaryKey.PropertyName;
                break;
            case "PK_TYPE":
                if (Entity.IsTable)
                    return PrimaryKey.DataType.Name;
                break;
            case "PK_ARGUMENT_NAME":
                if (Entity.IsTable)
                    return FormatCamelCase(this.PrimaryKey.ColumnName);
                break;
            case "PK_PARAM_NAME":
                if (Entity.IsTable)
                    return DbSchemaReader.GetParameterName(PrimaryKey.ColumnName);
                break;
            case "DATAREADER_TYPE":
                return DbSchemaReader.DataReaderTypeName;
            case "DATAREADER_VARNAME":
                return DbSchemaReader.DataReaderVariableName;
            case "CONNECTION_TYPE":
                return DbSchemaReader.ConnectionTypeName;
            case "COMMAND_TYPE":
                return DbSchemaReader.CommandTypeName;
            case "CONNECTIONSTRING_KEY":
                // Falls back to "db" when DbSettings is null or no connection name is configured.
                return Entity.DbSettings?.Connection ?? "db";
            case "QUERY_DELIMITER":
                return DbSchemaReader.QueryDelimiter;
            case "DBPARAM_PREFIX":
                return DbSchemaReader.ParameterPrefix;
            case "PARAMETERCOLLECTION_TYPE":
                return DbSchemaReader.ParameterCollectionTypeName;
            case "ESCAPE_START":
                return DbSchemaReader.ColumnNameEscapeStartChar;
            case "ESCAPE_END":
                return DbSchemaReader.ColumnNameEscapeEndChar;
        }

        return null;
    }
}
