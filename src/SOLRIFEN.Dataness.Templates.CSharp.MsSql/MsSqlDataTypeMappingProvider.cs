/*
 * Supplies the fixed table of SQL Server column types with the C# type names, template names,
 * runtime types and imports that templates use for them. GetDataTypes builds a fresh
 * DataTypeCollection on each call from MsSqlToCSharpDataTypeMapping entries. Each entry derives
 * its nullable and array spellings from the C# name by adding a suffix, and FormatNullableTypeName
 * applies the same "?" rule to any single name.
 */
using System;
using SOLRIFEN.Dataness.DataTypes;


namespace SOLRIFEN.Dataness.Templates.CSharp.MsSql;


/// <summary>
/// Holds no state, so its two methods can be called in any order.
/// </summary>
public class MsSqlDataTypeMappingProvider : IDataTypeCollectionProvider
{
    #region IDataTypeCollectionProvider implementation

    public string FormatNullableTypeName(string dataType)
    {
        // The suffix is added without checking for value or reference types or an existing "?":
        // "int" gives "int?", "string" gives "string?" and "int?" gives "int??".
        return dataType + "?";
    }

    public DataTypeCollection GetDataTypes()
    {
        // A new collection is built on every call, so callers never share one instance from this
        // provider.
        var collection = new DataTypeCollection();

        // Several entries share one C# name, for example byte[] for binary, varbinary, image,
        // rowversion and timestamp, and differ only in their template and database names. Template
        // names mostly repeat the SQL name, but nvarchar uses "string", uniqueidentifier uses
        // "guid", and tinyint, smallint, bigint and bit use the C# keyword. SQL float maps to
        // double, and real maps to float. The last three entries pass a null runtime type and name
        // Microsoft.SqlServer.Types as the import needed.
        collection.AddMappings(new IDataTypeMapping[]
        {
            new MsSqlToCSharpDataTypeMapping("byte", "byte", "tinyint", typeof(byte)),
            new MsSqlToCSharpDataTypeMapping("short", "short", "smallint", typeof(short)),
            new MsSqlToCSharpDataTypeMapping("int", "int", "int", typeof(int)),
            new MsSqlToCSharpDataTypeMapping("long", "long", "bigint", typeof(long)),
            new MsSqlToCSharpDataTypeMapping("byte[]", "binary", "binary", typeof(byte[])),
            new MsSqlToCSharpDataTypeMapping("byte[]", "varbinary", "varbinary", typeof(byte[])),
            new MsSqlToCSharpDataTypeMapping("bool", "bool", "bit", typeof(bool)),
            new MsSqlToCSharpDataTypeMapping("DateTime", "date", "date", typeof(DateTime)),
            new MsSqlToCSharpDataTypeMapping("DateTime", "datetime", "datetime", typeof(DateTime)),
            new MsSqlToCSharpDataTypeMapping("DateTime", "datetime2", "datetime2", typeof(DateTime)),
            new MsSqlToCSharpDataTypeMapping("DateTime", "smalldatetime", "smalldatetime", typeof(DateTime)),
            new MsSqlToCSharpDataTypeMapping("DateTimeOffset", "datetimeoffset", "datetimeoffset", typeof(DateTimeOffset)),
            new MsSqlToCSharpDataTypeMapping("decimal", "decimal", "decimal", typeof(decimal)),
            new MsSqlToCSharpDataTypeMapping("double", "float", "float", typeof(double)),
            new MsSqlToCSharpDataTypeMapping("byte[]", "image", "image", typeof(byte[])),
            new MsSqlToCSharpDataTypeMapping("decimal", "smallmoney", "smallmoney", typeof(decimal)),
            new MsSqlToCSharpDataTypeMapping("decimal", "money", "money", typeof(decimal)),
            new MsSqlToCSharpDataTypeMapping("string", "char", "char", typeof(string)),
            new MsSqlToCSharpDataTypeMapping("string", "nchar", "nchar", typeof(string)),
            new MsSqlToCSharpDataTypeMapping("string", "text", "text", typeof(string)),
            new MsSqlToCSharpDataTypeMapping("string", "ntext", "ntext", typeof(string)),
            new MsSqlToCSharpDataTypeMapping("string", "varchar", "varchar", typeof(string)),
            new MsSqlToCSharpDataTypeMapping("string", "string", "nvarchar", typeof(string)),
            new MsSqlToCSharpDataTypeMapping("decimal", "numeric", "numeric", typeof(decimal)),
            new MsSqlToCSharpDataTypeMapping("float", "real", "real", typeof(float)),
            new MsSqlToCSharpDataTypeMapping("byte[]", "rowversion", "rowversion", typeof(byte[])),
            new MsSqlToCSharpDataTypeMapping("TimeSpan", "time", "time", typeof(TimeSpan)),
            new MsSqlToCSharpDataTypeMapping("Guid", "guid", "uniqueidentifier", typeof(Guid)),
            new MsSqlToCSharpDataTypeMapping("byte[]", "timestamp", "timestamp", typeof(byte[])),
            new MsSqlToCSharpDataTypeMapping("string", "xml", "xml", typeof(string)),
            new MsSqlToCSharpDataTypeMapping("SqlGeography", "geography", "geography", null, "Microsoft.SqlServer.Types"),
            new MsSqlToCSharpDataTypeMapping("SqlGeometry", "geometry", "geometry", null, "Microsoft.SqlServer.Types"),
            new MsSqlToCSharpDataTypeMapping("SqlHierarchyId", "hierarchyid", "hierarchyid", null, "Microsoft.SqlServer.Types")
        });

        return collection;
    }
    #endregion
}


#region Mapping Class

/// <summary>
/// Passes the C# name and its "?" and "[]" forms to the base constructor: "int" yields "int?" and
/// "int[]", while "byte[]" yields "byte[]?" and "byte[][]". neededImport defaults to null, and only
/// the three spatial and hierarchy entries set it.
/// </summary>
internal class MsSqlToCSharpDataTypeMapping : DataTypeMapping
{
    /// <summary>
    /// Creates a mapping between C# and SQL Server data types.
    /// </summary>
    /// <param name="name">Short name of C# data type.</param>
    /// <param name="templateName">Template name of the data type.</param>
    /// <param name="databaseType">Name of the data type in SQL Server.</param>
    /// <param name="assemblyType">System type of the mapped data type.</param>
    /// <param name="neededImport">Namespace that should be used in file to utilize mapped data type.</param>
    public MsSqlToCSharpDataTypeMapping(
        string name,
        string templateName,
        string databaseType,
        Type assemblyType,
        string neededImport = null)
        : base(
            name,
            name + "?",
            name + "[]",
            templateName,
            databaseType,
            assemblyType,
            neededImport)
    {
    }
}

#endregion
