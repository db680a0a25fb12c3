/*
 * Values of a method's implementation attribute, parsed case-insensitively; Auto is the default.
 */
namespace SOLRIFEN.Dataness.Readers.Xml.Enums
{
    public enum MethodImplementation
    {
        Auto,
        Manual
    }
}
