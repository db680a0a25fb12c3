/*
 * Main window that shows one tab per stored project plus a trailing add-project tab, menus for
 * config, templates and settings, and the entry point for code generation. Projects are read from
 * ProjectStorageService and saved back through it when a project is created or a tab's options
 * change. A generation request from a ProjectDetails tab is checked for a config file, and then
 * the selected templates go to a background thread. That thread builds a schema reader, a type
 * mapping, a column formatter and a C# writer for the project's engine and runs DatanessGenerator.
 */
using SOLRIFEN.Dataness.Generator.Arguments;
using SOLRIFEN.Dataness.Generator.Config;
using SOLRIFEN.Dataness.Generator.Enums;
using SOLRIFEN.Dataness.Generator.Implementation;
using SOLRIFEN.Dataness.Generator.ProjectStorage;
using SOLRIFEN.Dataness.Generator.ProjectStorage.Models;
using SOLRIFEN.Dataness.Generator.Settings;
using SOLRIFEN.Dataness.Generator.Templates;
using SOLRIFEN.Dataness.Readers.Database;
using SOLRIFEN.Dataness.Readers.Database.MsSql;
using SOLRIFEN.Dataness.Readers.Database.MySql;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CasingStyleConverter = SOLRIFEN.Utils.CasingStyleConverter;

namespace SOLRIFEN.Dataness.Generator;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// InitializeComponent must run first so createNewForm and the other named controls exist;
    /// storage is initialized before LoadTabs reads projects from it, and EnableMenuItems comes
    /// last because it depends on the tab selected after loading.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
        createNewForm.OnSave += createNewForm_OnSave;

        ProjectStorageService.InitializeStorage();

        SetVersion();
        LoadTabs();
        EnableMenuItems();
    }

    private void SetVersion()
    {
        Version? fileVersion = Assembly.GetExecutingAssembly().GetName().Version;
        if (fileVersion != null)
            tbVersion.Text = "Dataness Generator v" + fileVersion.ToString(3);
    }

    /// <summary>
    /// Saves the form's fields as a project, clears the form for the next entry and rebuilds every
    /// tab so that the new project appears.
    /// </summary>
    private void createNewForm_OnSave(ProjectEditForm frm)
    {
        ProjectStorageService.StoreProject(frm.ProjectName,
              frm.DataAccessPath,
              frm.BusinessLogicPath,
              frm.TemplateFolderPath
        );

        frm.ClearForm();

        ReloadTabs();
    }

    /// <summary>
    /// Inserts one tab per stored project at index i, with its events wired back to this window,
    /// then moves tabAddProject to index projects.Count; with two projects, the project tabs sit at
    /// 0 and 1 and the add tab at 2.
    /// </summary>
    private void LoadTabs()
    {
        var projects = ProjectStorageService.GetProjects();

        for (int i = 0; i < projects.Count; i++)
        {
            TabItem tabItem = new TabItem();
            tabItem.Header = projects[i].Name;
            ProjectDetails pd = new ProjectDetails();
            pd.SetProject(projects[i]);
            pd.OnOptionsChanged += Content_OnOptionsChanged;
            pd.OnExecuteCodeGeneration += Content_OnExecuteCodeGeneration;
            pd.OnCreateConfigClicked += Content_OnCreateConfigClicked;
            tabItem.Content = pd;
            tcProjects.Items.Insert(i, tabItem);
        }

        tcProjects.Items.Remove(tabAddProject);
        tcProjects.Items.Insert(projects.Count, tabAddProject);
    }

    private void Content_OnCreateConfigClicked()
    {
        ShowCreateConfigDialog();
    }

    /// <summary>
    /// Only a tab that has a project goes on; a missing config file is reported to the user, and an
    /// empty template selection starts no thread.
    /// </summary>
    private void Content_OnExecuteCodeGeneration(ProjectDetails pd)
    {
        ProjectItem? project = pd.Project;
        if (project != null)
        {
            if (this.CanGenerate(project))
            {
                pd.PrepareForGeneratorOutput();

                IDbSchemaReader reader = GetDbSchemaReader(project.DatabaseEngine);

                // The selection is copied into a list here on the UI thread, so the worker gets a
                // fixed snapshot and an empty selection is rejected before any thread is created.
                var selectedFiles = pd.SelectedTemplates.ToList();
                if (selectedFiles.Count > 0)
                {
                    // Running on a background thread keeps the window responsive, and IsBackground
                    // lets the process exit without waiting for generation to finish.
                    Thread th = new Thread(new ParameterizedThreadStart(ExecuteGenerator)) { IsBackground = true };
                    th.Start(new ExecuteGeneratorArgument(project, selectedFiles));
                }
                else
                    MessageBox.Show("Please select at least one template file to generate", "Generator error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (!this.IsConfigFilePresent(project))
            {
                MessageBox.Show("Cannot generate, Dataness.cfg not found in template folder", "Generator error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show("Unknown error, check project settings and try again", "Generator error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }

    private void ExecuteGenerator(object? data)
    {
        if (data != null)
        {
            ExecuteGeneratorArgument args = (data as ExecuteGeneratorArgument)!;

            try
            {
                ProjectItem project = args.Project;
                // A null formatter means column names keep their casing; the reader and the type
                // provider are both chosen from the project's DatabaseEngine, so they always match
                // each other.
                var formatter = GetColumnFormatter(project.Casing);
                var reader = GetDbSchemaReader(project.DatabaseEngine);
                var provider = GetDataTypeCollectionProvider(project.DatabaseEngine);
                var templateProvider = new Dataness.Templates.CSharp.CSharpTemplateProvider();
                var writer = new Dataness.Writers.CSharp.CSharpWriter(project.DataAccessPath, project.BusinessLogicPath, templateProvider, provider, formatter);

                // The writer is passed in two roles along with its Generator; Parse gets the
                // template path and the selected files and runs before Generate.
                var dataness = new DatanessGenerator(writer, reader, writer.Generator, writer, templateProvider, false);
                dataness.Parse(project.TemplatePath, args.Files);
                dataness.Generate();
            }
            catch (Exception ex)
            {
                Console.WriteLine("--------------- EXCEPTION OCCURED -------------");
                Console.WriteLine(ex.Message);
                if (!string.IsNullOrWhiteSpace(ex.StackTrace))
                    Console.WriteLine(ex.StackTrace);
                Console.WriteLine("--------------- END OF EXCEPTION --------------");
            }
        }
    }


    private bool CanGenerate(ProjectItem project)
    {
        if (project == null)
            return false;

        if (!IsConfigFilePresent(project))
            return false;


        return true;
    }

    private bool IsConfigFilePresent(ProjectItem project)
    {
        if (project == null)
            return false;

        ConfigurationHandler handler = new ConfigurationHandler();
        return handler.HasConfig(project);
    }

    /// <summary>
    /// Null and Unchanged both mean no casing conversion, and no formatter is created.
    /// </summary>
    private ColumnFormatter? GetColumnFormatter(CasingStyleConverter.Casing? casing)
    {
        if (casing != null && casing != CasingStyleConverter.Casing.Unchanged)
            return new ColumnFormatter(casing.Value);
        return null;
    }

    /// <summary>
    /// A null engine or any engine other than MsSql or MySql falls through the switch to the
    /// exception; a new engine needs a case here and in GetDataTypeCollectionProvider.
    /// </summary>
    private IDbSchemaReader GetDbSchemaReader(DatabaseEngine? engine)
    {
        if (engine != null)
        {
            switch (engine)
            {
                case DatabaseEngine.MsSql:
                    return new MsSqlDbSchemaReader();
                case DatabaseEngine.MySql:
                    return new MySqlDbSchemaReader();
            }
        }
        throw new InvalidOperationException("Unknown database engine");
    }

    /// <summary>
    /// Supports the same engines as GetDbSchemaReader and throws the same exception for any other,
    /// so each reader is paired with the type mapping for its engine.
    /// </summary>
    private Dataness.DataTypes.IDataTypeCollectionProvider GetDataTypeCollectionProvider(DatabaseEngine? engine)
    {
        if (engine != null)
        {
            switch (engine)
            {
                case DatabaseEngine.MsSql:
                    return new Dataness.Templates.CSharp.MsSql.MsSqlDataTypeMappingProvider();
                case DatabaseEngine.MySql:
                    return new Dataness.Templates.CSharp.MySql.MySqlDataTypeMappingProvider();
            }
        }
        throw new InvalidOperationException("Unknown database engine");
    }

    /// <summary>
    /// Every option change is saved at once through ProjectStorageService.
    /// </summary>
    private void Content_OnOptionsChanged(ProjectItem project)
    {
        ProjectStorageService.StoreProject(project);
    }

    /// <summary>
    /// Clear also removes tabAddProject, which LoadTabs puts back at the end after it rebuilds the
    /// project tabs.
    /// </summary>
    private void ReloadTabs()
    {
        tcProjects.Items.Clear();
        LoadTabs();
    }

    /// <summary>
    /// Returns null when no tab is selected or the add-project tab is selected; any other tab is
    /// cast to a TabItem that holds a ProjectDetails, which holds true for every tab LoadTabs
    /// creates.
    /// </summary>
    private ProjectItem? GetActiveProject()
    {
        if (tcProjects.SelectedItem != null && tcProjects.SelectedItem != tabAddProject)
        {
            ProjectDetails pd = (ProjectDetails)(((TabItem)tcProjects.SelectedItem).Content);
            return pd.Project;
        }
        else
            return null;
    }

    private void ShowCreateConfigDialog()
    {
        ProjectItem? project = this.GetActiveProject();
        if (project != null)
        {
            CreateConfigFileDialog dia = new CreateConfigFileDialog();
            dia.Owner = this;
            if (dia.ShowDialog().GetValueOrDefault())
            {
                ConfigurationHandler handler = new ConfigurationHandler();
                handler.CreateNewConfigFile(project, dia.ConnectionString, dia.DatabaseName);
                // Refreshing the menus disables Create Config now that the project has a config.
                EnableMenuItems();
                MessageBox.Show("Dataness.cfg created!", "Configfile created successfully", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }

    private void ShowCreateTemplateDialog()
    {
        ProjectItem? project = this.GetActiveProject();
        if (project != null)
        {
            var diag = new CreateTemplateDialog();
            diag.Owner = this;

            if (diag.ShowDialog().GetValueOrDefault())
            {
                TemplateHandler handler = new TemplateHandler();
                // The file name is derived from the entered namespace and placed in the project's
                // template folder.
                FileInfo fi = new FileInfo(Path.Combine(project.TemplatePath, handler.GetValidTemplateFileName(diag.EntitiesNamespace)));
                // The overwrite prompt appears only when the file already exists; answering No
                // skips creating it.
                if (!fi.Exists || MessageBox.Show(fi.Name + " already exists, do you wish to override it?", "Template exists", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {

                    handler.CreateNewTemplateFile(project, fi, diag.EntitiesNamespace, diag.EntityName, diag.TableName);
                    MessageBox.Show(fi.Name + " created!", "Template created successfully", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }
    }

    #region EventHandlers
    private void miExit_Click(object sender, RoutedEventArgs e)
    {
        App.Current.Shutdown();
    }

    private void miCreateProject_Click(object sender, RoutedEventArgs e)
    {
        tcProjects.SelectedIndex = tcProjects.Items.IndexOf(tabAddProject);
    }

    private void miLoadProject_Click(object sender, RoutedEventArgs e)
    {
        MessageBox.Show("Not implemented yet.");
    }

    private void miCloseProject_Click(object sender, RoutedEventArgs e)
    {
        MessageBox.Show("Not implemented yet.");
    }

    private void miCreateConfig_Click(object sender, RoutedEventArgs e)
    {
        ShowCreateConfigDialog();
    }

    private void miCreateTemplate_Click(object sender, RoutedEventArgs e)
    {
        ShowCreateTemplateDialog();
    }

    /// <summary>
    /// The dialog starts with the current storage path, and nothing changes unless Save is pressed
    /// with a different folder.
    /// </summary>
    private void miSettings_Click(object sender, RoutedEventArgs e)
    {
        ClientSettingsDialog dialog = new ClientSettingsDialog();
        dialog.Owner = this;
        dialog.ClientProjectStoragePath = ClientSettings.ClientProjectsStoragePath;
        if (dialog.ShowDialog().GetValueOrDefault())
        {
            var path = dialog.ClientProjectStoragePath;
            var existing = ClientSettings.ClientProjectsStoragePath;
            // Full names are compared without regard to case, so C:\Projects and c:\projects count
            // as the same folder and nothing is moved.
            if (!path.FullName.Equals(existing.FullName, StringComparison.OrdinalIgnoreCase))
            {
                // The files are moved while ClientSettings still holds the old location; after
                // that, the setting is updated and the tabs are rebuilt from the new folder.
                ProjectStorageService.MoveProjectFiles(path);

                ClientSettings.ClientProjectsStoragePath = path;

                ReloadTabs();
            }
        }
    }

    private void tcProjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        EnableMenuItems();
    }

    /// <summary>
    /// The template and close-project menus need a selected project tab; Create Config is enabled
    /// only when that project has no config yet.
    /// </summary>
    private void EnableMenuItems()
    {
        ConfigurationHandler handler = new ConfigurationHandler();

        ProjectItem? project = GetActiveProject();

        bool enable = project != null;
        // Short-circuiting means HasConfig is never called without a project, which is what makes
        // project! valid here.
        bool hasConfig = enable && handler.HasConfig(project!);

        miTemplates.IsEnabled = enable;
        miCloseProject.IsEnabled = enable;
        miCreateConfig.IsEnabled = enable && !hasConfig;

    }
    #endregion

    private void miOpenProjectFolder_Click(object sender, RoutedEventArgs e)
    {
        // Opens Windows Explorer at the configured project storage folder.
        Process.Start("explorer.exe", ClientSettings.ClientProjectsStoragePath.FullName);
    }
}
