namespace SOLRIFEN.Dataness.Templates
{
    /// <summary>
    /// The kind recorded for each template through TemplateDataAttribute. It is exposed as
    /// IDatanessTemplate.Type and is not interpreted in this code.
    /// </summary>
    public enum TemplateType
    {
        /* a template that represents a class */
        Class,

        /* a template that represents a method */
        Method,

        /* a template that represents a property */
        Property,

        /* a general template used in code */
        General,

        /* a db type template */
        DB,

        /* an interface */
        Interface,

        /* enum template */
        Enum,

        /* for partials */
        Partial,
    }
}
