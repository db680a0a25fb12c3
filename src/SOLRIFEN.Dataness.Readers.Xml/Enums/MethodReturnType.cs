/*
 * Values of a method's returntype attribute, parsed case-insensitively; List is the default.
 */
namespace SOLRIFEN.Dataness.Readers.Xml.Enums
{
    public enum MethodReturnType
    {
        List,
        Single
    }
}
