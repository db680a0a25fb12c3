using SOLRIFEN.Dataness.Readers.Database.Schema;
using System;
using System.Data;

namespace SOLRIFEN.Dataness.Readers.Database.MsSql.Schema
{
    internal class MsSqlColumn : IDbColumn
    {
        internal MsSqlColumn(IDataRecord columnData)
        {
            Name = columnData["COLUMN_NAME"]?.ToString() ?? throw new Exception("Column not found: COLUMN_NAME");
            // Lower-cased as MsSqlDataTypeMappingProvider names the types, e.g. "nvarchar".
            DataType = columnData["DATA_TYPE"]?.ToString()?.ToLower() ?? throw new Exception("Column not found: DATA_TYPE");
            // Character and binary columns report their length; other types leave it DBNull, and
            // the (max) types report -1, which counts as no length.
            object length = columnData["CHARACTER_MAXIMUM_LENGTH"];
            MaxLength = length is not DBNull && Convert.ToInt64(length) > 0 ? (ulong)Convert.ToInt64(length) : null;
            // The catalogue reports nullability as the text YES or NO.
            IsNullable = (columnData["IS_NULLABLE"]?.ToString() ?? string.Empty).ToLower().Equals("yes");
            // The server's own text, e.g. "((0))" or "(getdate())".
            DefaultValue = columnData["COLUMN_DEFAULT"] == DBNull.Value ? null : columnData["COLUMN_DEFAULT"]?.ToString();
            // IS_PRIMARY_KEY is computed by the reader's column query, 1 for each member of the
            // primary key.
            IsPrimaryKey = Convert.ToInt32(columnData["IS_PRIMARY_KEY"]) == 1;
        }

        public string Name { get; init; }
        public string DataType { get; init; }
        public ulong? MaxLength { get; init; }
        public bool IsPrimaryKey { get; init; }
        public bool IsNullable { get; init; }
        public string? DefaultValue { get; init; }
    }
}
