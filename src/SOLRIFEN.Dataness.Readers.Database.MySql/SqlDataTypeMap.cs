using System;
using System.Collections.Generic;

namespace SOLRIFEN.Dataness.Readers.Database.MySql
{
    /// <summary>
    /// Maps a MySQL data type name to a .NET type and picks the unsigned and nullable variants by
    /// building lookup keys. Keys are tried from the most specific to the least specific: unsigned
    /// nullable, unsigned, nullable, plain, and finally object. For example, ("INT", nullable,
    /// unsigned) builds "uint?" and returns long?, while ("json", …) matches nothing and returns
    /// object. Unsigned integers map to a wider signed type so that their whole range fits, e.g.
    /// usmallint becomes int and uint becomes long.
    /// </summary>
    internal static class SqlDataTypeMap
    {
        internal static Type GetTypeFromSqlType(string sqlType, bool isNullable, bool isUnsigned, ulong length)
        {
            sqlType = sqlType.ToLower();
            if (sqlType == "bit" || sqlType == "tinyint")
            {
                // A width of 1 marks a boolean column, e.g. tinyint(1) or bit(1) becomes "bool";
                // any other length keeps the original name, so bit(8) maps to UInt64.
                if (length == 1)
                {
                    sqlType = "bool";
                }
            }
            if (isUnsigned)
            {
                // A missing unsigned key falls through to the signed lookups, e.g. unsigned
                // mediumint finds no "umediumint" and ends at int, and unsigned tinyint(1) ends at
                // bool.
                string typeKey = "u" + sqlType;
                if (isNullable)
                {
                    string unsignedNullableType = typeKey + "?";
                    if (_types.ContainsKey(unsignedNullableType))
                    {
                        return _types[unsignedNullableType];
                    }
                }
                if (_types.ContainsKey(typeKey))
                {
                    return _types[typeKey];
                }
            }
            // Text and binary types have no "?" entries because they are reference types, so
            // ("varchar", nullable) misses "varchar?" and still returns string.
            if (isNullable)
            {
                string nullableType = sqlType + "?";
                if (_types.ContainsKey(nullableType))
                {
                    return _types[nullableType];
                }
            }
            if (_types.ContainsKey(sqlType))
            {
                return _types[sqlType];
            }
            return typeof(object);
        }

        /// <summary>
        /// Keys are lowercase type names, with a "u" prefix for unsigned and a "?" suffix for
        /// nullable; the "?" entries exist only for value types.
        /// </summary>
        static IDictionary<string, Type> _types = new Dictionary<string, Type>()
        {
            { "tinyint", typeof(sbyte) },
            { "utinyint", typeof(byte) },
            { "smallint", typeof(short) },
            { "usmallint", typeof(int) },
            { "mediumint", typeof(int) },
            { "int", typeof(int) },
            { "uint", typeof(long) },
            { "bigint", typeof(long) },
            { "ubigint", typeof(decimal) },
            { "decimal", typeof(decimal) },
            { "float", typeof(double)},
            { "ufloat", typeof(decimal) },
            { "double", typeof(double) },
            { "udouble", typeof(decimal) },
            { "real", typeof(float) },
            { "bit", typeof(UInt64) },
            { "bool", typeof(bool) },
            { "boolean", typeof(bool) },
            { "serial", typeof(decimal)},
            { "date", typeof(DateTime) },
            { "datetime", typeof(DateTime) },
            { "timestamp", typeof(DateTime) },
            { "time", typeof(TimeSpan) },
            { "year", typeof(short) },
            { "char", typeof(string) },
            { "varchar", typeof(string) },
            { "tinytext", typeof(string) },
            { "text", typeof(string) },
            { "mediumtext", typeof(string) },
            { "longtext", typeof(string) },
            { "binary", typeof(byte[]) },
            { "varbinary", typeof(byte[]) },
            { "tinyblob", typeof(byte[]) },
            { "mediumblob", typeof(byte[]) },
            { "blob", typeof(byte[]) },
            { "longblob", typeof(byte[]) },
            { "enum", typeof(string) },
            { "set", typeof(string) },
            // Null Types
            { "tinyint?", typeof(sbyte?) },
            { "utinyint?", typeof(byte?) },
            { "smallint?", typeof(short?) },
            { "usmallint?", typeof(int?) },
            { "mediumint?", typeof(int?) },
            { "int?", typeof(int?) },
            { "uint?", typeof(long?) },
            { "bigint?", typeof(long?) },
            { "ubigint?", typeof(decimal?) },
            { "decimal?", typeof(decimal?) },
            { "float?", typeof(double?)},
            { "ufloat?", typeof(decimal?) },
            { "double?", typeof(double?) },
            { "udouble?", typeof(decimal?) },
            { "real?", typeof(float?) },
            { "bit?", typeof(UInt64?) },
            { "bool?", typeof(bool?) },
            { "boolean?", typeof(bool?) },
            { "serial?", typeof(decimal?)},
            { "date?", typeof(DateTime?) },
            { "datetime?", typeof(DateTime?) },
            { "timestamp?", typeof(DateTime?) },
            { "time?", typeof(TimeSpan?) },
            { "year?", typeof(short?) }
        };

    }
}
