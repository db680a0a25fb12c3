/*
 * Names the ADO.NET types of one engine as plain text for generated source, returns table and view
 * structures with their columns loaded, and holds the query templates whose $table, $primaryKey
 * and similar placeholders the templates fill in. The naming members settle how parameters and
 * column names are spelled in the generated SQL.
 */
using SOLRIFEN.Dataness.Readers.Database.Schema;

namespace SOLRIFEN.Dataness.Readers.Database
{
    /// <summary>
    /// Reads table and view structures from one database engine and supplies the engine's type
    /// names, queries and naming rules to the generated code.
    /// </summary>
    public interface IDbSchemaReader
    {
        string DataReaderTypeName { get; }
        string ParameterCollectionTypeName { get; }
        string CommandTypeName { get; }
        string ConnectionTypeName { get; }
        string DataReaderTypeNamespace { get; }
        string DataReaderVariableName { get; }

        /// <summary>
        /// In the SQL Server reader a name matching no entity, or several, throws instead of
        /// returning a result.
        /// </summary>
        IDbTable GetTableSchema(string database, string tableName, string connectionString);
        IDbView GetViewSchema(string database, string viewName, string connectionString);

        string ItemLoadQuery { get; }
        string ItemInsertQuery { get; }
        string ItemUpdateQuery { get; }
        string ItemDeleteQuery { get; }
        string SelectLastInsertIDQuery { get; }

        string ParameterPrefix { get; }
        string QueryDelimiter { get; }
        IEnumerable<string> AdditionalRequiredNamespaces { get; }
        string ColumnNameEscapeStartChar { get; }
        string ColumnNameEscapeEndChar { get; }

        string GetParameterName(string columnName);
        string AppendPagingToQuery(string query, string offsetParameterName, string pageSizeParameterName);
    }
}
