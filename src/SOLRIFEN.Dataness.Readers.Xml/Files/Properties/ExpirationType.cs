/*
 * Cache expiration kinds; Absolute is used when a cache element has no type attribute.
 */
namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public enum ExpirationType
    {
        Absolute,
        Sliding
    }
}
