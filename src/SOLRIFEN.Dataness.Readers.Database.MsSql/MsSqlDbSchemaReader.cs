using SOLRIFEN.Dataness.Readers.Database.MsSql.Schema;
using SOLRIFEN.Dataness.Readers.Database.Schema;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRIFEN.Dataness.Readers.Database.MsSql
{
    /// <summary>
    /// Supplies SQL Server-specific type names, query templates and naming rules to a generator,
    /// and reads table or view metadata from INFORMATION_SCHEMA.
    /// </summary>
    public class MsSqlDbSchemaReader : IDbSchemaReader
    {
        /* Items */
        public string DataReaderTypeName => typeof(SqlDataReader).Name;
        public string ParameterCollectionTypeName => typeof(SqlParameterCollection).Name;
        public string CommandTypeName => typeof(SqlCommand).Name;
        public string ConnectionTypeName => typeof(SqlConnection).Name;
        public string DataReaderTypeNamespace => typeof(SqlDataReader).Namespace ?? "";
        public string DataReaderVariableName => "dr";

        /* Database */
        public IDbTable GetTableSchema(string database, string tableName, string connectionString)
        {
            // INFORMATION_SCHEMA.TABLES lists views too, so only base tables are taken.
            string query = "SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_CATALOG = @catalog AND TABLE_NAME = @name AND TABLE_TYPE = 'BASE TABLE'";
            return GetEntitySchema(query, database, tableName, connectionString, (dr) => new MsSqlTable(dr));
        }
        public IDbView GetViewSchema(string database, string viewName, string connectionString)
        {
            string query = "SELECT * FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_CATALOG = @catalog AND TABLE_NAME = @name";
            return GetEntitySchema(query, database, viewName, connectionString, (dr) => new MsSqlView(dr));
        }

        /// <summary>
        /// Looks up exactly one catalogue row; zero or several matches (the same name in two schemas)
        /// throw rather than returning a guess, and the single match then gets its columns loaded.
        /// </summary>
        private TEntity GetEntitySchema<TEntity>(string query, string database, string entityName, string connectionString, Func<SqlDataReader, TEntity> entityProvider)
            where TEntity : IDbEntity
        {
            // INFORMATION_SCHEMA shows only the connection's own database, so a database other
            // than the connection's finds nothing.
            return QuerySchema(
                connectionString,
                query,
                (p) =>
                {
                    p.AddWithValue("@catalog", database);
                    p.AddWithValue("@name", entityName);
                },
                (dr) =>
                {
                    List<TEntity> result = new List<TEntity>();
                    while (dr.Read())
                    {
                        result.Add(entityProvider(dr));
                    }
                    if (result.Count == 0)
                    {
                        throw new Exception($"Entity not found: {database}.{entityName}");
                    }
                    if (result.Count > 1)
                    {
                        throw new Exception($"More than one entity found for: {database}.{entityName}");
                    }
                    TEntity entity = result.First();
                    // Columns are fetched on a second connection while this reader is still open.
                    LoadColumns(connectionString, entity);
                    return entity;
                }
            );
        }

        /// <summary>
        /// Columns are matched by the entity's own Schema and Name as read from the catalogue (the
        /// catalog is the connection's, see GetEntitySchema), in ORDINAL_POSITION order; a column
        /// counts as primary key when it is part of the entity's PRIMARY KEY constraint.
        /// </summary>
        private void LoadColumns(string connectionString, IDbEntity entity)
        {
            string query =
                "SELECT c.*, CASE WHEN EXISTS (" +
                    "SELECT 1 FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc " +
                    "JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu ON kcu.CONSTRAINT_CATALOG = tc.CONSTRAINT_CATALOG AND kcu.CONSTRAINT_SCHEMA = tc.CONSTRAINT_SCHEMA AND kcu.CONSTRAINT_NAME = tc.CONSTRAINT_NAME " +
                    "WHERE tc.CONSTRAINT_TYPE = 'PRIMARY KEY' AND tc.TABLE_CATALOG = c.TABLE_CATALOG AND tc.TABLE_SCHEMA = c.TABLE_SCHEMA AND tc.TABLE_NAME = c.TABLE_NAME AND kcu.COLUMN_NAME = c.COLUMN_NAME" +
                ") THEN 1 ELSE 0 END AS IS_PRIMARY_KEY " +
                "FROM INFORMATION_SCHEMA.COLUMNS c WHERE c.TABLE_SCHEMA = @schema AND c.TABLE_NAME = @table ORDER BY c.ORDINAL_POSITION";
            QuerySchema(
                connectionString,
                query,
                (p) =>
                {
                    p.AddWithValue("@schema", entity.Schema);
                    p.AddWithValue("@table", entity.Name);
                },
                (dr) =>
                {
                    while (dr.Read())
                    {
                        entity.AddColumn(new MsSqlColumn(dr));
                    }
                    return entity;
                }
            );
        }

        /// <summary>
        /// Opens a fresh connection per call and always disposes it, even when the handler throws.
        /// </summary>
        private TEntity QuerySchema<TEntity>(string connectionString, string query, Action<SqlParameterCollection>? parameterProvider, Func<SqlDataReader, TEntity> dataHandler)
             where TEntity : IDbEntity
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = new SqlCommand(query, connection))
            {
                parameterProvider?.Invoke(command.Parameters);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // The handler also runs with no rows, so an unknown entity reaches its count check.
                    return dataHandler(reader);
                }
            }
        }

        // Query Items
        public string ItemLoadQuery => "SELECT TOP 1 * FROM $table WHERE $primaryKey = $primaryKeyParam";
        public string ItemInsertQuery => "INSERT INTO $table ($fields) VALUES ($values)";
        public string ItemUpdateQuery => "UPDATE $table SET $updateColumnSetters WHERE $primaryKey = $primaryKeyParam";
        public string ItemDeleteQuery => "DELETE FROM $table WHERE $primaryKey = $primaryKeyParam";
        public string SelectLastInsertIDQuery => "SELECT SCOPE_IDENTITY()";

        public string ParameterPrefix => "@";
        public string QueryDelimiter => ";";
        public IEnumerable<string> AdditionalRequiredNamespaces
        {
            get
            {
                yield return "System.Data";
            }
        }

        public string ColumnNameEscapeStartChar => "[";
        public string ColumnNameEscapeEndChar => "]";

        public string GetParameterName(string columnName)
        {
            // Lower-casing means two columns differing only in case map to the same parameter
            // name.
            return $"{ParameterPrefix}{columnName.ToLower()}";
        }

        public string AppendPagingToQuery(string query, string offsetParameterName, string pageSizeParameterName)
        {
            // OFFSET/FETCH needs an ORDER BY; a query without one gets ORDER BY (SELECT NULL), which
            // adds it without choosing an order. The names are given without the prefix, which is
            // added here.
            string orderBy = query.Contains("ORDER BY", StringComparison.OrdinalIgnoreCase) ? "" : " ORDER BY (SELECT NULL)";
            return $"{query}{orderBy} OFFSET @{offsetParameterName} ROWS FETCH NEXT @{pageSizeParameterName} ROWS ONLY";
        }
    }
}
