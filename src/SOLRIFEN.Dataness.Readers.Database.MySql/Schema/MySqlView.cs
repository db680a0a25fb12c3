/*
 * Holds a view's name and schema, read from an information_schema.VIEWS row, together with a
 * column list the reader fills afterwards through AddColumn; unlike the table, it carries no
 * collation.
 */
using SOLRIFEN.Dataness.Readers.Database.Schema;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;

namespace SOLRIFEN.Dataness.Readers.Database.MySql.Schema
{
    internal class MySqlView : IDbView
    {
        private List<IDbColumn> columns;

        public MySqlView(MySqlDataReader dr)
        {
            columns = new List<IDbColumn>();
            Name = dr["TABLE_NAME"].ToString() ?? throw new Exception("View Name not found");
            Schema = dr["TABLE_SCHEMA"].ToString() ?? throw new Exception("View Schema not found");
        }

        public IEnumerable<IDbColumn> Columns { get { return columns; } }
        public string Name { get; private set; } = null!;
        public string Schema { get; private set; } = null!;
        public void AddColumn(IDbColumn column)
        {
            columns.Add(column);
        }
    }
}
