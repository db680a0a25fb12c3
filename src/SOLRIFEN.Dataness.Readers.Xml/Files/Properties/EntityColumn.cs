/*
 * Reads one column element's attributes into read-only properties, filling in defaults for
 * attributes that are absent.
 */
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public class EntityColumn
    {
        public string ColumnName { get; }
        public string? Type { get; }
        public bool? IsNullable { get; }
        public bool Exclude { get; }
        public string Modifier { get; }
        public string? GetModifier { get; }
        public string? SetModifier { get; }
        public string PropertyName { get; }
        public bool HasOverriddenPropertyName { get; }
        public string? SaltColumnName { get; }
        public string? Hashing { get; }

        public EntityColumn(XmlElement item)
        {
            // DaneEntity uses this value as the key in its Columns dictionary.
            ColumnName = item.GetAttribute("name");
            Type = item.HasAttribute("type") ? item.GetAttribute("type") : null;
            // bool.Parse accepts "true" or "false" in any case and throws on anything else. An
            // absent attribute leaves null (unspecified), whereas a missing exclude means false.
            IsNullable = item.HasAttribute("nullable") ? bool.Parse(item.GetAttribute("nullable")) : null;
            Exclude = item.HasAttribute("exclude") ? bool.Parse(item.GetAttribute("exclude")) : false;
            // Without a modifier attribute, the value defaults to "public".
            Modifier = item.HasAttribute("modifier") ? item.GetAttribute("modifier") : "public";
            GetModifier = item.HasAttribute("getmodifier") ? item.GetAttribute("getmodifier") : null;
            SetModifier = item.HasAttribute("setmodifier") ? item.GetAttribute("setmodifier") : null;
            // PropertyName falls back to ColumnName. For example, name="user_id" with no
            // propertyname attribute gives PropertyName "user_id" and HasOverriddenPropertyName
            // false.
            HasOverriddenPropertyName = item.HasAttribute("propertyname");
            PropertyName = HasOverriddenPropertyName ? item.GetAttribute("propertyname") : ColumnName;

            // saltcolumn is read only inside the hashing branch, so a saltcolumn on a column
            // without hashing is ignored.
            if (item.HasAttribute("hashing"))
            {
                Hashing = item.GetAttribute("hashing");

                if (item.HasAttribute("saltcolumn"))
                {
                    SaltColumnName = item.GetAttribute("saltcolumn");
                }
            }
        }
    }
}
