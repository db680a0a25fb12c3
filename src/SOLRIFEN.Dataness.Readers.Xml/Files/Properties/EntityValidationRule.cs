/*
 * Holds one validation rule read from an entity's validation section: the rule type, the target
 * column and an optional value. The constants are lowercase because DaneEntity lowercases the
 * element name before storing it as Type.
 */
namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public class EntityValidationRule
    {
        public const string TYPE_REQUIRED = "required";
        public const string TYPE_MAXLENGTH = "maxlength";
        public const string TYPE_REGEX = "regex";

        public EntityValidationRule(string type, string column, string? value = null)
        {
            Type = type;
            Column = column;
            Value = value;
        }

        public string Type { get; }
        public string Column { get; }
        public string Value { get; }
    }
}
