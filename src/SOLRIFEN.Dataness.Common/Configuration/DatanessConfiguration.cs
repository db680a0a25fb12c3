/*
 * Loads an XML configuration file whose root element must be named config, and reads its direct
 * child elements in document order. A settings child becomes generator settings and a db child
 * becomes connection details. Construction fails unless a db element was found.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace SOLRIFEN.Dataness.Common.Configuration;

public class DatanessConfiguration
{
    public DatanessDbConnection DbConnection { get; private set; }

    /// <summary>
    /// These defaults remain when the file has no settings element, and a later settings element
    /// replaces an earlier one.
    /// </summary>
    public DatanessGeneratorSettings Settings { get; private set; } = new DatanessGeneratorSettings();

    public DatanessConfiguration(FileInfo configFile)
    {
        LoadConfig(configFile);

        if (DbConnection == null)
        {
            throw new Exception("Database connection settings are missing from Dataness configuration file");
        }
    }

    private void LoadConfig(FileInfo configFile)
    {
        var doc = new XmlDocument();
        doc.Load(configFile.FullName);

        // If the root element is not named config, nothing is read, so the constructor throws for
        // the missing connection.
        var config = doc["config"];

        if (config is not null)
        {
            foreach (XmlElement elm in config.ChildNodes.OfType<XmlElement>())
            {
                HandleElement(elm);
            }
        }
    }

    private void HandleElement(XmlElement elm)
    {
        // Other element names are ignored, and a repeated db element overwrites the one read
        // before it.
        switch (elm.Name)
        {
            case "settings":
                Settings = new DatanessGeneratorSettings(elm);
                break;

            case "db":
                DbConnection = new DatanessDbConnection(elm);
                break;
        }
    }
}
