/*
 * Reads an entity's db element: optional table and view names, plus a connection name that
 * defaults to "db" when the attribute is absent.
 */
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public class EntityDbSettings
    {
        internal EntityDbSettings(XmlElement db)
        {
            ProcessAttributes(db);
        }

        public string? Table { get; private set; }
        public string Connection { get; private set; }
        public string? View { get; private set; }

        private void ProcessAttributes(XmlElement db)
        {
            if (db.HasAttribute("table"))
            {
                Table = db.GetAttribute("table");
            }

            if (db.HasAttribute("view"))
            {
                View = db.GetAttribute("view");
            }

            if (db.HasAttribute("connection"))
            {
                Connection = db.GetAttribute("connection");
            }
            else
            {
                Connection = "db";
            }
        }

        /// <summary>
        /// Whitespace-only names count as missing. IsTable and IsView can both be true if the
        /// element has both attributes.
        /// </summary>
        public bool IsTable => !string.IsNullOrWhiteSpace(Table);
        public bool IsView => !string.IsNullOrWhiteSpace(View);
    }
}
