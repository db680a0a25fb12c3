/*
 * Writes a starter .dane XML template: an entities root in the dataness.dane namespace that
 * carries the generated namespace and an xsi:schemaLocation, holding one entity with its database
 * table. The schema is chosen from the project's database engine, with a generic schema when no
 * engine is set. GetValidTemplateFileName cleans a name as project file names are cleaned, but
 * without the uniqueness check.
 */
using SOLRIFEN.Dataness.Generator.Enums;
using SOLRIFEN.Dataness.Generator.ProjectStorage.Models;
using System.IO;
using System.Xml.Linq;

namespace SOLRIFEN.Dataness.Generator.Templates
{
    internal class TemplateHandler
    {
        internal void CreateNewTemplateFile(ProjectItem project, FileInfo savePath, string generatedNamespace, string firstEntityName, string table)
        {
            XNamespace xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
            // schemaLocation holds the namespace and the schema URL separated by a space, as the
            // attribute format needs, e.g. dataness.dane followed by the MySql schema for a MySql
            // project.
            XNamespace daneSchema = XNamespace.Get($"dataness.dane {GetSchemaLocation(project.DatabaseEngine)}");

            XDocument document = new XDocument(
                new XDeclaration("1.0", "utf-8", null));

            XNamespace ns = "dataness.dane";
            XElement entities = new XElement(ns + "entities",
                new XAttribute("namespace", generatedNamespace),
                new XAttribute(XNamespace.Xmlns + "xsi", xsi),
                new XAttribute(xsi + "schemaLocation", daneSchema)
                );

            entities.Add(
                new XElement(ns + "entity",
                    new XAttribute("name", firstEntityName),
                    new XElement(ns + "db", new XAttribute("table", table))
                    )
            );

            document.Add(entities);
            // Save creates or overwrites the file at savePath.
            document.Save(savePath.FullName);
        }

        private string GetSchemaLocation(DatabaseEngine? engine)
        {
            if (engine.HasValue)
            {
                switch (engine.Value)
                {
                    case DatabaseEngine.MsSql: return "http://schema.example/Entity.CSharp.MsSql.xsd";
                    case DatabaseEngine.MySql: return "http://schema.example/Entity.CSharp.MySql.xsd";
                }
            }

            return "http://schema.example/Entity.xsd";
        }

        public string GetValidTemplateFileName(string name)
        {
            name = name.Replace(" ", "_");
            foreach (char c in Path.GetInvalidFileNameChars()) { name = name.Replace(c.ToString(), ""); }
            if (!name.EndsWith(".dane")) { name += ".dane"; }

            return name;
        }
    }
}
