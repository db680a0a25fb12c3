/*
 * Builds the description of one column from a row of information_schema.COLUMNS. The constructor
 * reads each value by column name and turns DBNull into null for the collation and the default. It
 * derives its flags from text: IS_NULLABLE equal to "yes" in any case, "unsigned" inside
 * COLUMN_TYPE, and "PRI" inside COLUMN_KEY. The maximum length comes from CHARACTER_MAXIMUM_LENGTH
 * and otherwise from a number in parentheses in COLUMN_TYPE.
 */
using SOLRIFEN.Dataness.Readers.Database.Schema;
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace SOLRIFEN.Dataness.Readers.Database.MySql.Schema
{
    internal class MySqlColumn : IDbColumn
    {
        /// <summary>
        /// The pattern matches a word directly followed by digits in parentheses, e.g. "int(11)
        /// unsigned" gives 11, while "decimal(10,2)" does not match because of the comma.
        /// </summary>
        Regex _lengthRegex = new Regex(@"\w+\((?<Length>\d+)\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        internal MySqlColumn(IDataRecord columnData)
        {
            Name = columnData["COLUMN_NAME"]?.ToString() ?? throw new Exception("Column not found: COLUMN_NAME");
            Collation = columnData["COLLATION_NAME"] == DBNull.Value ? null : columnData["COLLATION_NAME"].ToString();
            DefaultValue = columnData["COLUMN_DEFAULT"] == DBNull.Value ? null : columnData["COLUMN_DEFAULT"]?.ToString();
            // Only the exact text "yes", in any letter case, counts as nullable; "NO", or an empty
            // value, gives false.
            IsNullable = (columnData["IS_NULLABLE"]?.ToString() ?? string.Empty).ToLower().Equals("yes");
            MaxLength = GetMaxLength(columnData);
            // DBNull.ToString() returns an empty string, so a null key or extra becomes "" rather
            // than hitting the throw.
            Key = columnData["COLUMN_KEY"].ToString() ?? throw new Exception("Column not found: COLUMN_KEY");
            Extra = columnData["EXTRA"].ToString() ?? throw new Exception("Column not found: EXTRA");
            IsUnsigned = (columnData["COLUMN_TYPE"].ToString() ?? string.Empty).Contains("unsigned");
            IsPrimaryKey = (columnData["COLUMN_KEY"].ToString() ?? string.Empty).Contains("PRI");
            // The type name is lowercased, e.g. "VARCHAR" becomes "varchar".
            DataType = columnData["DATA_TYPE"]?.ToString()?.ToLower() ?? throw new Exception("Column not found: DATA_TYPE");
        }

        public string Name { get; init; } = null!;
        public string DataType { get; private set; }
        public string? Collation { get; init; }
        public ulong? MaxLength { get; init; }
        public bool IsPrimaryKey { get; init; }
        public bool AutoIncrement { get; init; }
        public bool IsNullable { get; init; }
        public string? DefaultValue { get; init; }
        public string? Key { get; init; }
        public string? Extra { get; init; }
        public bool IsUnsigned { get; init; }

        private ulong? GetMaxLength(IDataRecord columnData)
        {
            // Character columns take their length directly, e.g. varchar(255) gives 255; numeric
            // and other columns have DBNull here and fall through to the COLUMN_TYPE pattern.
            ulong? maxLength = columnData["CHARACTER_MAXIMUM_LENGTH"] is not DBNull ? Convert.ToUInt64(columnData["CHARACTER_MAXIMUM_LENGTH"]) : null;
            if (!maxLength.HasValue)
            {
                string? columnType = (columnData["COLUMN_TYPE"]?.ToString() ?? "");
                if (!string.IsNullOrWhiteSpace(columnType))
                {
                    Match match = _lengthRegex.Match(columnType);
                    if (match.Success)
                    {
                        // If the pattern matches but the digits do not fit in a ulong, maxLength
                        // stays null.
                        if (ulong.TryParse(match.Groups["Length"].Value, out ulong value))
                        {
                            maxLength = value;
                        }
                    }
                }
            }
            return maxLength;
        }
    }
}
