/*
 * Holds a table's schema, name and collation, read from an information_schema.TABLES row, together
 * with a column list that starts empty. The reader fills that list afterwards through AddColumn,
 * in the order the column query returns the rows.
 */
using SOLRIFEN.Dataness.Readers.Database.Schema;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace SOLRIFEN.Dataness.Readers.Database.MySql.Schema
{
    public class MySqlTable : IDbTable
    {
        private IList<IDbColumn> _columns;

        public IEnumerable<IDbColumn> Columns
        {
            get
            {
                // This returns the live list itself, so columns added later are visible through a
                // reference obtained earlier.
                return _columns;
            }
        }

        public string Schema { get; private set; } = null!;
        public string Name { get; private set; } = null!;
        public string Collation { get; private set; } = null!;

        internal MySqlTable(IDataRecord tableData)
        {
            ProcessTableData(tableData);
            _columns = new List<IDbColumn>();
        }
        private void ProcessTableData(IDataRecord tableData)
        {
            Schema = tableData["TABLE_SCHEMA"].ToString() ?? throw new Exception("Table Schema not found");
            Name = tableData["TABLE_NAME"].ToString() ?? throw new Exception("Table Name not found");
            // A NULL collation comes through as an empty string, because DBNull.ToString() returns
            // "" and the throw is reached only for a null result.
            Collation = tableData["TABLE_COLLATION"].ToString() ?? throw new Exception("Table Collation not found");
        }
        public void AddColumn(IDbColumn column)
        {
            _columns.Add(column);
        }
    }
}
