using System.Xml.Linq;
using SOLRIFEN.Dataness.Common.Configuration;
using SOLRIFEN.Dataness.Generator.ProjectStorage.Models;

namespace SOLRIFEN.Dataness.Generator.Config;

/// <summary>
/// Handles all interactions with the Dataness.cfg configuration file.
/// </summary>
internal class ConfigurationHandler
{
    /// <summary>
    /// Attempts to find the configuration file for the given project.
    /// </summary>
    /// <param name="project">The project item to search in</param>
    /// <returns>FileInfo for the config file if found, null otherwise</returns>
    private FileInfo? FindConfigFile(ProjectItem project)
    {
        var templatePath = new DirectoryInfo(project.TemplatePath);
        if (templatePath.Exists)
        {
            var configFiles = templatePath.GetFiles("Dataness.cfg", SearchOption.TopDirectoryOnly);
            // Only exactly one match counts; zero matches, or a missing template folder, yields
            // null.
            if (configFiles.Length == 1) return configFiles[0];
        }

        return null;
    }

    /// <summary>
    /// Checks if a configuration file exists for the given project.
    /// </summary>
    /// <param name="project">The project item to check</param>
    /// <returns>True if config file exists, false otherwise</returns>
    public bool HasConfig(ProjectItem project)
    {
        return FindConfigFile(project) != null;
    }

    /// <summary>
    /// Loads the configuration file if it exists.
    /// </summary>
    /// <param name="project">The project item to load config for</param>
    /// <returns>DatanessConfiguration if successful, null otherwise</returns>
    public DatanessConfiguration? LoadConfig(ProjectItem project)
    {
        var configFile = FindConfigFile(project);
        if (configFile != null)
            return new DatanessConfiguration(configFile);
        else
            return null;
    }

    private XDocument? LoadConfigFileXml(ProjectItem project)
    {
        var configFile = FindConfigFile(project);
        if (configFile != null) return XDocument.Load(configFile.FullName);
        return null;
    }

    /// <summary>
    /// Updates the project settings in the configuration file.
    /// </summary>
    /// <param name="project">The project item to update</param>
    /// <param name="generateItemCollectionExtension">Whether to generate item collection extensions</param>
    /// <param name="generateValidation">Whether to generate validation rules</param>
    /// <param name="generateHashing">Whether to generate hashing utilities</param>
    public void UpdateProjectSettings(ProjectItem project, bool generateItemCollectionExtension,
        bool generateValidation, bool generateHashing)
    {
        var xmlDoc = LoadConfigFileXml(project);
        // Does nothing when there is no config file or it has no root element.
        if (xmlDoc != null && xmlDoc.Root != null)
        {
            var ns = xmlDoc.Root.GetDefaultNamespace();
            // Searches all descendants, not just direct children, so a settings element nested
            // anywhere is reused before a new one is appended to the root.
            var settings = xmlDoc.Root.Descendants(ns + "settings").FirstOrDefault();
            if (settings == null)
            {
                settings = new XElement(ns + "settings");
                xmlDoc.Root.Add(settings);
            }

            var itemCollectionExtensionsElement =
                xmlDoc.Root.Descendants(ns + "itemcollectionextensions").FirstOrDefault();
            var validationElement = xmlDoc.Root.Descendants(ns + "automaticvalidationrules").FirstOrDefault();
            var hashingElement = xmlDoc.Root.Descendants(ns + "generatehashingutils").FirstOrDefault();

            // Each element is created when missing and always rewritten, so turning a feature off
            // stores generate="false": a missing element would read back as the reader's default.
            if (itemCollectionExtensionsElement == null)
            {
                itemCollectionExtensionsElement = new XElement(ns + "itemcollectionextensions");
                settings.Add(itemCollectionExtensionsElement);
            }

            itemCollectionExtensionsElement.SetAttributeValue("generate", generateItemCollectionExtension);

            if (validationElement == null)
            {
                validationElement = new XElement(ns + "automaticvalidationrules");
                settings.Add(validationElement);
            }

            validationElement.SetAttributeValue("generate", generateValidation);

            if (hashingElement == null)
            {
                hashingElement = new XElement(ns + "generatehashingutils");
                settings.Add(hashingElement);
            }

            hashingElement.SetAttributeValue("generate", generateHashing);

            // The file is looked up again before saving; if it was removed after loading, the
            // changes are discarded without an error.
            var configFile = FindConfigFile(project);
            if (configFile != null) xmlDoc.Save(configFile.FullName);
        }
    }

    /// <summary>
    /// Creates a new configuration file for the project.
    /// </summary>
    /// <param name="project">The project item to create config for</param>
    /// <param name="connectionString">Database connection string</param>
    /// <param name="databaseName">Database name</param>
    public void CreateNewConfigFile(ProjectItem project, string connectionString, string databaseName)
    {
        var xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
        // The schemaLocation value is held as an XNamespace, so it is written as the attribute's
        // plain text: a namespace followed by its schema location.
        var schemaLocation = XNamespace.Get("Dataness.cfg http://schema.example/Config.xsd");

        var xmlDoc =
            new XDocument(new XDeclaration("1.0", "utf-8", null));

        XNamespace configNs = "dataness.dane";

        // Root and child elements sit in the configNs default namespace, which
        // UpdateProjectSettings later reads back with GetDefaultNamespace.
        var root = new XElement(configNs + "config",
            new XAttribute(XNamespace.Xmlns + "xsi", xsi),
            new XAttribute(xsi + "schemaLocation", schemaLocation));

        root.Add(new XElement(configNs + "db",
            new XAttribute("connectionstring", connectionString),
            new XAttribute("database", databaseName)));

        // An empty settings element is written so later updates find it and don't need to create
        // it.
        root.Add(new XElement(configNs + "settings"));

        xmlDoc.Add(root);
        // Save overwrites any Dataness.cfg already in the template folder.
        xmlDoc.Save(Path.Combine(project.TemplatePath, "Dataness.cfg"));
    }
}
