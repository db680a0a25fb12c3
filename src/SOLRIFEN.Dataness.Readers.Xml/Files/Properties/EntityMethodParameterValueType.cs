/*
 * Multiple marks a parameter whose declared type ends in "[]"; every other parameter is Single.
 */
namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public enum EntityMethodParameterValueType
    {
        Single, Multiple
    }
}
