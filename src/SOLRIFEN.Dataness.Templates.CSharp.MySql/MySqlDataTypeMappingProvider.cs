/*
 * Builds the table that links MySQL column types to C# type names, template names and runtime
 * types, and formats nullable C# names by appending a question mark. GetDataTypes creates a new
 * collection on every call and fills it in one batch, so callers never share one instance.
 */
using System;
using SOLRIFEN.Dataness.DataTypes;

namespace SOLRIFEN.Dataness.Templates.CSharp.MySql
{
    public class MySqlDataTypeMappingProvider : IDataTypeCollectionProvider
    {
        /// <summary>
        /// Appends "?" with no checks, so "int" becomes "int?"; a null input yields just "?"
        /// because string concatenation treats null as empty.
        /// </summary>
        public string FormatNullableTypeName(string dataType)
        {
            return dataType + "?";
        }

        #region IDataTypeCollectionProvider Members

        /// <summary>
        /// Gets <see cref="DataTypeCollection"/>.
        /// </summary>
        /// <returns>The newly created instance of <see cref="DataTypeCollection"/></returns>
        public DataTypeCollection GetDataTypes()
        {
            var dataTypeCollection = new DataTypeCollection();
            // Several MySQL types map to one C# name: smallint and year both give short, and
            // binary and varbinary both give byte[]. The second argument is the template name,
            // which can differ from the column type, as with varchar using "string".
            dataTypeCollection.AddMappings(new IDataTypeMapping[]
            {
                new MySqlToCSharpDataTypeMapping("byte", "byte", "tinyint", typeof(byte)),
                new MySqlToCSharpDataTypeMapping("short", "short", "smallint", typeof(short)),
                new MySqlToCSharpDataTypeMapping("short", "year", "year", typeof(short)),
                new MySqlToCSharpDataTypeMapping("int", "int", "int", typeof(int)),
                new MySqlToCSharpDataTypeMapping("int", "int", "mediumint", typeof(int)),
                new MySqlToCSharpDataTypeMapping("long", "long", "bigint", typeof(long)),
                new MySqlToCSharpDataTypeMapping("byte[]", "binary", "binary", typeof(byte[])),
                new MySqlToCSharpDataTypeMapping("byte[]", "varbinary", "varbinary", typeof(byte[])),
                new MySqlToCSharpDataTypeMapping("bool", "bool", "bit", typeof(bool)),
                new MySqlToCSharpDataTypeMapping("bool", "boolean", "boolean", typeof(bool)),
                new MySqlToCSharpDataTypeMapping("DateTime", "date", "date", typeof(DateTime)),
                new MySqlToCSharpDataTypeMapping("DateTime", "datetime", "datetime", typeof(DateTime)),
                new MySqlToCSharpDataTypeMapping("decimal", "decimal", "decimal", typeof(decimal)),
                new MySqlToCSharpDataTypeMapping("float", "float", "float", typeof(float)),
                new MySqlToCSharpDataTypeMapping("float", "real", "real", typeof(float)),
                new MySqlToCSharpDataTypeMapping("string", "char", "char", typeof(string)),
                new MySqlToCSharpDataTypeMapping("string", "tinytext", "tinytext", typeof(string)),
                new MySqlToCSharpDataTypeMapping("string", "text", "text", typeof(string)),
                new MySqlToCSharpDataTypeMapping("string", "mediumtext", "mediumtext", typeof(string)),
                new MySqlToCSharpDataTypeMapping("string", "longtext", "longtext", typeof(string)),
                new MySqlToCSharpDataTypeMapping("string", "string", "varchar", typeof(string)),
                new MySqlToCSharpDataTypeMapping("TimeSpan", "time", "time", typeof(TimeSpan)),
                new MySqlToCSharpDataTypeMapping("DateTime", "timestamp", "timestamp", typeof(DateTime))
            });
            // The returned collection holds only these rows, so a MySQL type absent here, such as
            // enum, has no mapping.
            return dataTypeCollection;
        }

        #endregion
    }
}
