/*
 * Reads table and view schemas from a live MySQL server named by DATANESS_TEST_DB, or from a local
 * default. The constructor runs before each test and drops and recreates msr_customer and its
 * view. This way each test sees the same four columns whatever earlier runs left behind. Without a
 * reachable server every test fails in the constructor.
 */
using MySql.Data.MySqlClient;
using SOLRIFEN.Dataness.Readers.Database.MySql;
using Xunit;

namespace SOLRIFEN.Dataness.Tests;

public class MySqlDbSchemaReaderTests
{
    private static readonly string ConnectionString = Environment.GetEnvironmentVariable("DATANESS_TEST_DB")
        ?? "Server=127.0.0.1;Port=3306;Database=dataness_test;User ID=dataness;Password=dataness;SslMode=Disabled";
    /// <summary>
    /// Taken from the connection string so the reader queries the schema the tables were created
    /// in.
    /// </summary>
    private static readonly string Database = new MySqlConnectionStringBuilder(ConnectionString).Database;

    private readonly MySqlDbSchemaReader _reader = new MySqlDbSchemaReader();

    public MySqlDbSchemaReaderTests()
    {
        using var connection = new MySqlConnection(ConnectionString);
        connection.Open();
        // The view is dropped before the table it selects from. The key column is listed second,
        // so the expected order shows columns come back in declared order, not key first.
        new MySqlCommand(
            "DROP VIEW IF EXISTS msr_customer_view; DROP TABLE IF EXISTS msr_customer; " +
            "CREATE TABLE msr_customer (name varchar(40) NOT NULL, customer_id int NOT NULL AUTO_INCREMENT PRIMARY KEY, note text NULL, created datetime NULL); " +
            "CREATE VIEW msr_customer_view AS SELECT customer_id, name FROM msr_customer;", connection).ExecuteNonQuery();
    }

    [Fact]
    public void ReadsTheTable()
    {
        var table = _reader.GetTableSchema(Database, "msr_customer", ConnectionString);

        var columns = table.Columns.ToList();
        Assert.Equal(new[] { "name", "customer_id", "note", "created" }, columns.Select(c => c.Name));
        Assert.Equal(new[] { "varchar", "int", "text", "datetime" }, columns.Select(c => c.DataType));
        Assert.Equal(new[] { false, true, false, false }, columns.Select(c => c.IsPrimaryKey));
        Assert.Equal(new[] { false, false, true, true }, columns.Select(c => c.IsNullable));
        // varchar(40) reports its length as the unsigned 40.
        Assert.Equal(40ul, columns[0].MaxLength);
    }

    [Fact]
    public void ReadsTheView()
    {
        var view = _reader.GetViewSchema(Database, "msr_customer_view", ConnectionString);

        Assert.Equal("msr_customer_view", view.Name);
        Assert.Equal(new[] { "customer_id", "name" }, view.Columns.Select(c => c.Name));
        // The view's name column keeps its base column's length of 40.
        Assert.Equal(40ul, view.Columns.Last().MaxLength);
    }

    [Fact]
    public void UnknownTableThrowsNotFound()
    {
        // Assert.Throws matches the exact type, so the reader must throw a plain Exception, not a
        // subclass.
        var error = Assert.Throws<Exception>(() => _reader.GetTableSchema(Database, "msr_no_such_table", ConnectionString));
        Assert.StartsWith("Entity not found", error.Message);
    }
}
