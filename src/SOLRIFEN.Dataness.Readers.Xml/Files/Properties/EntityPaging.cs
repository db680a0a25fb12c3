/*
 * Reads a method's paging element. The defaultpagesize attribute is optional, but when present it
 * must parse as an int or the constructor throws.
 */
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public class EntityPaging
    {
        private const string KEY_DEFAULTPAGESIZE = "defaultpagesize";

        public EntityPaging(XmlElement elm)
        {
            if(elm.HasAttribute(KEY_DEFAULTPAGESIZE))
            {
                DefaultPageSize = int.Parse(elm.GetAttribute(KEY_DEFAULTPAGESIZE));
            }
        }

        /// <summary>
        /// Null when the attribute is absent, which leaves the paged method's pageSize parameter
        /// without a default.
        /// </summary>
        public int? DefaultPageSize { get; }
    }
}
