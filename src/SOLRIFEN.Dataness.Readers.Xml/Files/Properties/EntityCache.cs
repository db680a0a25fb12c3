/*
 * Reads a method's cache element. The timeout attribute is required: int.Parse throws if it is
 * absent or not numeric. The type attribute is optional and parsed case-insensitively; without it,
 * Type stays Absolute.
 */
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public class EntityCache
    {
        public EntityCache(XmlElement elm)
        {
            Timeout = int.Parse(elm.GetAttribute("timeout"));

            if (elm.HasAttribute("type"))
            {
                Type = Enum.Parse<ExpirationType>(elm.GetAttribute("type"), true);
            }
        }
        public ExpirationType Type { get; set; }

        public int Timeout { get; set; }
    }
}
