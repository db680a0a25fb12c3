/*
 * Describes one method parameter: its name, type text, an optional default value as text, and
 * whether it takes one value or many. EntityMethod creates these from param elements, and
 * PagedEntityMethod adds its paging parameters the same way.
 */
namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public class EntityMethodParameter
    {
        public EntityMethodParameter(string name, string type, string? defaultValue = null, EntityMethodParameterValueType valueType = EntityMethodParameterValueType.Single)
        {
            Name = name;
            Type = type;
            DefaultValue = defaultValue;
            ValueType = valueType;
        }

        public string Name { get; }
        public string Type { get; }
        public string? DefaultValue { get; }
        public EntityMethodParameterValueType ValueType{ get; }
    }
}
