/*
 * Tests the desktop program's project storage, config file and template file jobs inside a
 * temporary folder. The constructor sets XDG_CONFIG_HOME to a folder under that root and then
 * calls ProjectStorageService.InitializeStorage. Dispose puts the old variable back and deletes
 * the root. Each test drives the storage service, ConfigurationHandler or TemplateHandler as a
 * window would. It then reads the results back through separate readers (GetProjects,
 * DatanessConfiguration, TemplateDirectory, DaneXmlReader, XDocument) to check what actually
 * reached disk.
 */
using SOLRIFEN.Dataness.Common.Configuration;
using SOLRIFEN.Dataness.Generator.Config;
using SOLRIFEN.Dataness.Generator.Enums;
using SOLRIFEN.Dataness.Generator.ProjectStorage;
using SOLRIFEN.Dataness.Generator.ProjectStorage.Models;
using SOLRIFEN.Dataness.Generator.Settings;
using SOLRIFEN.Dataness.Generator.Templates;
using SOLRIFEN.Dataness.Readers.Xml;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Utils.CasingStyleConverter;
using System.Xml.Linq;
using Xunit;

namespace SOLRIFEN.Dataness.Tests;

/// <summary>
/// The desktop program's jobs, through its classes as its windows call them. Each test points the
/// user's configuration folder (ApplicationData, XDG_CONFIG_HOME on Linux) at a temporary folder;
/// that setting is process-wide, so these tests stay in this one class and never run in parallel.
/// </summary>
public class GeneratorJobsTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own fresh root folder.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("dataness-jobs-").FullName;
    /// <summary>
    /// Saved so Dispose can restore it; null means the variable was unset, and setting it back to
    /// null removes it again.
    /// </summary>
    private readonly string? _configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

    public GeneratorJobsTests()
    {
        // GetFolderPath gives "" for a folder that does not exist, so it is created first.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(_root, "config")).FullName);
        // Called only after the variable is set; the first test checks that the storage path then
        // lies under the temporary root.
        ProjectStorageService.InitializeStorage();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
        // Recursive, so it also removes the config, templates and moved folders the tests create.
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// The template folder is created for real because config and template files are written into
    /// it; the csproj paths are never created.
    /// </summary>
    private ProjectItem NewProject() =>
        new ProjectItem("Shop", "/p/da.csproj", "/p/bl.csproj", Directory.CreateDirectory(Path.Combine(_root, "templates")).FullName);

    [Fact]
    public void CreatesAProjectAndKeepsItsOptions()
    {
        // Confirms the redirect took effect before any project is stored.
        Assert.StartsWith(_root, ClientSettings.ClientProjectsStoragePath.FullName);

        ProjectStorageService.StoreProject("Sales DB", "/p/da.csproj", "/p/bl.csproj", "/p/templates");
        var project = Assert.Single(ProjectStorageService.GetProjects());
        // The file name comes from the display name: "Sales DB" becomes "Sales_DB.dprj", the space
        // turned into an underscore.
        Assert.Equal(("Sales DB", "Sales_DB.dprj", "/p/da.csproj", "/p/bl.csproj", "/p/templates"),
            (project.Name, project.FileName, project.DataAccessPath, project.BusinessLogicPath, project.TemplatePath));

        project.DatabaseEngine = DatabaseEngine.MySql;
        project.Casing = Casing.SnakeCase;
        // Storing the project that was read back updates its file instead of adding another, as
        // the single result below shows.
        ProjectStorageService.StoreProject(project);

        var read = Assert.Single(ProjectStorageService.GetProjects());
        Assert.Equal((DatabaseEngine.MySql, Casing.SnakeCase), (read.DatabaseEngine, read.Casing));

        // "Sales_DB" would give the same file name as "Sales DB", yet both projects must still be
        // listed afterwards. Ordinal sorting puts ' ' before '_', so "Sales DB" comes first
        // whatever order the files are listed in.
        ProjectStorageService.StoreProject("Sales_DB", "/p/da.csproj", "/p/bl.csproj", "/p/templates");
        Assert.Equal(new[] { "Sales DB", "Sales_DB" }, ProjectStorageService.GetProjects().Select(p => p.Name).Order(StringComparer.Ordinal));
    }

    [Fact]
    public void MovesTheStorageFolder()
    {
        ProjectStorageService.StoreProject("Sales", "/p/da.csproj", "/p/bl.csproj", "/p/templates");
        var oldPath = ClientSettings.ClientProjectsStoragePath;
        var newPath = Directory.CreateDirectory(Path.Combine(_root, "moved"));

        // Files are moved before the setting is switched; afterwards the old folder holds no files
        // and listing through the new path finds the project.
        ProjectStorageService.MoveProjectFiles(newPath);
        ClientSettings.ClientProjectsStoragePath = newPath;

        Assert.Equal(newPath.FullName, ClientSettings.ClientProjectsStoragePath.FullName);
        Assert.Empty(oldPath.GetFiles());
        Assert.Equal("Sales", Assert.Single(ProjectStorageService.GetProjects()).Name);
    }

    [Fact]
    public void CreatesTheConfigFileAndSwitchesItsSettings()
    {
        var project = NewProject();
        var handler = new ConfigurationHandler();
        // Tuple order is item collection extensions, validation rules, hashing utils.
        static (bool, bool, bool) Flags(DatanessConfiguration c) =>
            (c.Settings.GenerateItemCollectionExtensions, c.Settings.GenerateAutomaticValidationRules, c.Settings.GenerateHashingUtils);

        handler.CreateNewConfigFile(project, "Server=db;Database=shop", "shop");

        // Read straight from Dataness.cfg in the template folder, bypassing the handler, to see
        // what was written.
        var config = new DatanessConfiguration(new FileInfo(Path.Combine(project.TemplatePath!, "Dataness.cfg")));
        Assert.Equal(("Server=db;Database=shop", "shop"), (config.DbConnection.ConnectionString, config.DbConnection.Database));
        // A new config file starts with (true, true, false).
        Assert.Equal((true, true, false), Flags(config));

        // Each flag is flipped both ways, so the test shows it is written each time and not just
        // left at its default.
        handler.UpdateProjectSettings(project, false, false, true);
        Assert.Equal((false, false, true), Flags(handler.LoadConfig(project)!));

        handler.UpdateProjectSettings(project, true, true, false);
        Assert.Equal((true, true, false), Flags(handler.LoadConfig(project)!));
    }

    [Fact]
    public void CreatesATemplateFile()
    {
        var project = NewProject();
        project.DatabaseEngine = DatabaseEngine.MySql;
        new ConfigurationHandler().CreateNewConfigFile(project, "Server=db", "shop");
        var handler = new TemplateHandler();

        // GetValidTemplateFileName turns "Shop.Entities" into "Shop.Entities.dane", the name
        // checked below.
        var fi = new FileInfo(Path.Combine(project.TemplatePath!, handler.GetValidTemplateFileName("Shop.Entities")));
        handler.CreateNewTemplateFile(project, fi, "Shop.Entities", "Customer", "customers");

        var listed = Assert.Single(new TemplateDirectory(project.TemplatePath).GetTemplates());
        Assert.Equal("Shop.Entities.dane", listed.Name);
        // Parsed with the config loaded through the handler, as the generator reads it.
        var entity = Assert.Single(new DaneXmlReader().ParseFile(listed.FullName, new ConfigurationHandler().LoadConfig(project)!).Entities);
        Assert.Equal(("Shop.Entities", "Customer", "customers", true),
            (entity.EntityNamespace, entity.NameSingular, entity.DbSettings?.Table, entity.IsTable));
        var root = XDocument.Load(fi.FullName).Root!;
        // xsi:schemaLocation must start with the root's namespace followed by a space, the
        // namespace then location pair form.
        Assert.StartsWith(root.Name.NamespaceName + " ", (string?)root.Attribute(XName.Get("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance")));
    }
}
