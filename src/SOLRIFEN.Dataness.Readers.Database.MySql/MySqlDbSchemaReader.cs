/*
 * Reads MySQL table and view metadata from information_schema and supplies the MySQL-specific type
 * names, query templates and syntax pieces used when generating data-access code. GetTableSchema
 * and GetViewSchema pass an information_schema table name and a row factory to GetEntitySchema.
 * GetEntitySchema requires exactly one matching row and then calls LoadColumns, which queries
 * COLUMNS and attaches each column to that entity. Both queries go through QuerySchema, which
 * opens its own connection for each call, binds parameters, hands the reader to a callback, and
 * closes and disposes everything in finally. The remaining members are templates with $
 * placeholders, plus helpers that build parameter names, update setters and LIMIT paging.
 */
using SOLRIFEN.Dataness.Readers.Database.MySql.Schema;
using SOLRIFEN.Dataness.Readers.Database.Schema;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRIFEN.Dataness.Readers.Database.MySql
{
    public class MySqlDbSchemaReader : IDbSchemaReader
    {
        /* Items */
        public string DataReaderTypeName => typeof(MySqlDataReader).Name;
        public string ParameterCollectionTypeName => typeof(MySqlParameterCollection).Name;
        public string CommandTypeName => typeof(MySqlCommand).Name;
        public string ConnectionTypeName => typeof(MySqlConnection).Name;
        public string DataReaderTypeNamespace => typeof(MySqlDataReader).Namespace ?? "";
        public string DataReaderVariableName => "dr";

        /* Database */
        public IDbTable GetTableSchema(string database, string tableName, string connectionString)
        {
            // "tables" selects information_schema.TABLES; MySqlTable then reads the schema, name
            // and collation from the single matching row.
            return GetEntitySchema("tables", database, tableName, connectionString, (dr) => new MySqlTable(dr));
        }
        public IDbView GetViewSchema(string database, string viewName, string connectionString)
        {
            // information_schema.VIEWS is queried here, and MySqlView reads only the name and
            // schema from its row.
            return GetEntitySchema("views", database, viewName, connectionString, (dr) => new MySqlView(dr));
        }

        private TEntity GetEntitySchema<TEntity>(string schemaTableName, string database, string entityName, string connectionString, Func<MySqlDataReader, TEntity> entityProvider)
            where TEntity : IDbEntity
        {
            // The information_schema table name is put into the text because identifiers cannot be
            // bound as parameters; both callers pass a fixed literal, while the database and
            // entity name are bound.
            string query = $"SELECT * FROM information_schema.{schemaTableName} WHERE TABLE_SCHEMA = @schema AND TABLE_NAME = @name";

            return QuerySchema(
                connectionString,
                query,
                (p) =>
                {
                    p.AddWithValue("@schema", database);
                    p.AddWithValue("@name", entityName);
                },
                (dr) =>
                {
                    // All rows are collected before the checks so that zero matches and several
                    // matches can be told apart, e.g. no row gives "Entity not found:
                    // shop.orders".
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
                    // This runs inside the handler while the entity query's reader and connection
                    // are still open, so LoadColumns goes through QuerySchema again and works on a
                    // second, separate connection.
                    LoadColumns(connectionString, entity);
                    return entity;
                }
            );
        }

        private void LoadColumns(string connectionString, IDbEntity entity)
        {
            // The filter uses the Schema and Name read back from the entity row, not the caller's
            // arguments; with no ORDER BY, columns are added in whatever order the server returns
            // them.
            string query = "SELECT * FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = @db AND TABLE_NAME = @table";
            QuerySchema(
                connectionString,
                query,
                (p) =>
                {
                    p.AddWithValue("@db", entity.Schema);
                    p.AddWithValue("@table", entity.Name);
                },
                (dr) =>
                {
                    while (dr.Read())
                    {
                        var column = new MySqlColumn(dr);
                        entity.AddColumn(column);
                    }
                    // The entity is returned only to fit the Func signature of QuerySchema; the
                    // caller ignores the result because the columns were already added to the same
                    // object.
                    return entity;
                }
            );
        }

        /// <summary>
        /// The handler must finish all reading before it returns, because the reader is disposed as
        /// soon as the using block exits.
        /// </summary>
        private TEntity QuerySchema<TEntity>(string connectionString, string query, Action<MySqlParameterCollection>? parameterProvider, Func<MySqlDataReader, TEntity> dataHandler)
             where TEntity : IDbEntity
        {
            // Both are declared outside try so that finally can clean up even when the constructor
            // or Open throws; the null-conditional calls there cover a null connection or command.
            MySqlConnection? connection = null; MySqlCommand? command = null;
            try
            {
                connection = new MySqlConnection(connectionString);
                command = new MySqlCommand(query);
                parameterProvider?.Invoke(command.Parameters);
                command.Connection = connection;
                // A newly constructed connection is not open yet, so in practice this always opens
                // it.
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    // The handler also runs with no rows, so an unknown entity reaches its count check.
                    return dataHandler(reader);
                }
            }
            finally
            {
                // The connection is closed only if it reached the Open state, then both objects
                // are disposed whether or not the handler threw.
                if (connection?.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
                connection?.Dispose();
                command?.Dispose();
            }
        }

        // Query Items
        public string ItemLoadQuery => "SELECT * FROM $table WHERE $primaryKey = $primaryKeyParam LIMIT 1";
        public string ItemInsertQuery => "INSERT INTO $table ($fields) VALUES ($values)";
        public string ItemUpdateQuery => "UPDATE $table SET $updateColumnSetters WHERE $primaryKey = $primaryKeyParam";
        public string ItemDeleteQuery => "DELETE FROM $table WHERE $primaryKey = $primaryKeyParam";
        /// <summary>
        /// MySQL's last_insert_id() reports the value generated on the current connection, so this
        /// query is meaningful only on the connection that ran the insert.
        /// </summary>
        public string SelectLastInsertIDQuery => "select last_insert_id()";

        public string ParameterPrefix => "@";
        public string QueryDelimiter => ";";
        public IEnumerable<string> AdditionalRequiredNamespaces
        {
            get
            {
                // System.Data is the only namespace this reader adds to the required list.
                yield return "System.Data";
            }
        }

        public string ColumnNameEscapeStartChar => "`";
        public string ColumnNameEscapeEndChar => "`";

        public string GetParameterName(string columnName)
        {
            return $"{ParameterPrefix}{columnName.ToLower()}";
        }

        public string GetUpdateColumnSet(string columnName)
        {
            // The column name is used as given, without the backtick escape characters, e.g.
            // "UserId = @userid".
            return $"{columnName} = {GetParameterName(columnName)}";
        }

        public string AppendPagingToQuery(string query, string offsetParameterName, string pageSizeParameterName)
        {
            // This uses MySQL's "LIMIT offset, count" form; callers pass bare names, e.g. "offset"
            // and "size" give "... LIMIT @offset, @size".
            return $"{query} LIMIT @{offsetParameterName}, @{pageSizeParameterName}";
        }
    }
}
