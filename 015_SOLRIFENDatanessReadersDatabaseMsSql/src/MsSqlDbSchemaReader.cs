namespace SOLRIFEN.Dataness.Readers.Database.MsSql
{
    public class MsSqlDbSchemaReader
    {
    }
}
