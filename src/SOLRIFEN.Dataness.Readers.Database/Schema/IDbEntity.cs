/*
 * Describes read schema without reference to an engine: tables and views share one entity shape
 * and differ only by marker interface.
 */
namespace SOLRIFEN.Dataness.Readers.Database.Schema
{
    /// <summary>
    /// A table or view with its columns in database order.
    /// </summary>
    public interface IDbEntity
    {
        string Name { get; }
        string Schema { get; }
        IEnumerable<IDbColumn> Columns { get; }
        void AddColumn(IDbColumn column);
    }

    public interface IDbTable : IDbEntity
    {
    }

    public interface IDbView : IDbEntity
    {
    }

    public interface IDbColumn
    {
        string Name { get; }
        string DataType { get; }
        /// <summary>
        /// Null when the column has no length, such as an int or a (max) type in the SQL Server
        /// reader.
        /// </summary>
        ulong? MaxLength { get; }
        bool IsPrimaryKey { get; }
        bool IsNullable { get; }
        string? DefaultValue { get; }
    }
}
