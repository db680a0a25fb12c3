/*
 * Read-only list of TemplateColumns built once, in schema order, from the schema columns. Each
 * column is paired with its configuration entry found by name through the dictionary's key lookup.
 * Columns configured with Exclude are left out, and unconfigured columns are kept with default
 * settings. PrimaryKey returns the first remaining column marked as a primary key.
 */
using SOLRIFEN.Dataness.Readers.Database.Schema;
using SOLRIFEN.Dataness.Readers.Xml.Files.Properties;
using SOLRIFEN.Dataness.Writers.Implementation;
using System.Collections;
using SOLRIFEN.Dataness.DataTypes;

namespace SOLRIFEN.Dataness.Writers.Templating.Base;

public class TemplateColumnCollection : IReadOnlyCollection<TemplateColumn>
{
    /// <summary>
    /// Filled only during construction and exposed read-only through enumeration and Count.
    /// </summary>
    List<TemplateColumn> _columns;

    internal TemplateColumnCollection(
        IDataTypeCollectionProvider dataTypeCollectionProvider,
        IEnumerable<IDbColumn> dbColumns,
        IDictionary<string, EntityColumn> entityColumns, 
        IColumnNameFormatter columnNameFormatter)
    {
        this._columns = new List<TemplateColumn>();
        this.ProcessColumns(dataTypeCollectionProvider, dbColumns, entityColumns, columnNameFormatter);
    }

    /// <summary>
    /// Iterates the schema columns in order, so the collection keeps the schema's column order
    /// minus any excluded columns.
    /// </summary>
    protected void ProcessColumns(
        IDataTypeCollectionProvider dataTypeCollectionProvider,
        IEnumerable<IDbColumn> dbColumns,
        IDictionary<string, EntityColumn> entityColumns,
        IColumnNameFormatter? columnNameFormatter)
    {
        foreach (var dbColumn in dbColumns)
        {
            var col = this.GetColumnWithOverride(dataTypeCollectionProvider, dbColumn, entityColumns, columnNameFormatter);
            if (col != null)
            {
                this._columns.Add(col);
            }
        }
    }

    TemplateColumn? GetColumnWithOverride(
        IDataTypeCollectionProvider dataTypeCollectionProvider,
        IDbColumn dbColumn,
        IDictionary<string, EntityColumn> entityColumns,
        IColumnNameFormatter? columnNameFormatter)
    {
        // A configuration entry either removes the column or overrides its settings; without an
        // entry the column is built from the schema alone.
        if (entityColumns.ContainsKey(dbColumn.Name))
        {
            var cfgColumn = entityColumns[dbColumn.Name];
            if (cfgColumn.Exclude)
            {
                return null;
            }
            else
            {
                return new TemplateColumn(dbColumn, cfgColumn, dataTypeCollectionProvider, columnNameFormatter);
            }
        }
        else
        {
            return new TemplateColumn(dbColumn, null, dataTypeCollectionProvider, columnNameFormatter);
        }
    }

    public TemplateColumn? PrimaryKey
    {
        get
        {
            // Returns null when no column is a key or when the key column was excluded. With
            // several key columns, only the first in schema order is returned.
            return this._columns.FirstOrDefault(x => x.IsPrimaryKey);
        }
    }

    public int Count => this._columns.Count;

    public IEnumerator<TemplateColumn> GetEnumerator()
    {
        return this._columns.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this._columns.GetEnumerator();
    }

}
