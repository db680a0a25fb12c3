/*
 * Holds one base table's owner schema and name, taken from a row of the table catalogue, and
 * collects its columns, which the schema reader adds one at a time after construction in
 * ORDINAL_POSITION order.
 */
using SOLRIFEN.Dataness.Readers.Database.Schema;
using System;
using System.Collections.Generic;
using System.Data;

namespace SOLRIFEN.Dataness.Readers.Database.MsSql.Schema
{
    internal class MsSqlTable : IDbTable
    {
        private List<IDbColumn> columns;

        internal MsSqlTable(IDataRecord tableData)
        {
            columns = new List<IDbColumn>();
            // Schema is the owner schema such as dbo; the database is TABLE_CATALOG.
            Schema = tableData["TABLE_SCHEMA"].ToString() ?? throw new Exception("Table Schema not found");
            Name = tableData["TABLE_NAME"].ToString() ?? throw new Exception("Table Name not found");
        }

        /// <summary>
        /// Hands out the list itself, so columns added later also show through a reference taken
        /// earlier.
        /// </summary>
        public IEnumerable<IDbColumn> Columns { get { return columns; } }
        public string Name { get; private set; }
        public string Schema { get; private set; }
        /// <summary>
        /// Appends without any check, so the same column added twice appears twice.
        /// </summary>
        public void AddColumn(IDbColumn column)
        {
            columns.Add(column);
        }
    }
}
