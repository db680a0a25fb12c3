/*
 * Contracts that templates draw on while generating code. ICodeGenerator bundles a namespace
 * provider, a column-name formatter and a data type provider, and EntityFileTemplate copies all
 * three in its constructor. INamespaceProvider builds full and relative namespaces for an entity,
 * optionally with parts prepended such as the "Base" segment, and lists the namespaces a given
 * template needs.
 */
using SOLRIFEN.Dataness.Common.Enums; using SOLRIFEN.Dataness.DataTypes;
using SOLRIFEN.Dataness.Templates;


namespace SOLRIFEN.Dataness.Writers.Implementation
{
    public interface ICodeGenerator
    {
        INamespaceProvider NamespaceProvider { get; }

        IColumnNameFormatter ColumnNameFormatter { get; }

        IDataTypeCollectionProvider DataTypeCollectionProvider { get; }
    }

    public interface IColumnNameFormatter
    {
        string FormatColumnName(string columnName);
    }

    public interface INamespaceProvider
    {
        string GetFullNamespaceForEntity(ApplicationLayer layer, EntityType type,
            string entityNamespace, string[]? prepend = null, params string[]? @namespace);

        string GetRelativeNamespaceForEntity(EntityType type, string entityNamespace,
            string[]? prepend = null, params string[]? @namespace);

        string BaseDataaccessNamespace { get; }
        string BaseBusinessLogicNamespace { get; }

        IEnumerable<string> GetIncludedNamespacesForTemplate(Template template);

        string FormatNamespace(params string[] parts);
    }
}
