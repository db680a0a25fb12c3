/*
 * Code-behind for a project detail panel. SetProject binds a project, fills the database-engine
 * and casing combo boxes, and loads the generator settings from the project's config. It then
 * shows either the template list or the missing-config panel. Combo changes write straight onto
 * the bound ProjectItem and raise OnOptionsChanged so the owner can persist it. The Generate
 * button raises OnExecuteCodeGeneration, and creating a config raises OnCreateConfigClicked, then
 * rereads the config and redraws. PrepareForGeneratorOutput clears the output box and sends
 * Console output into it.
 */
using SOLRIFEN.Dataness.Generator.Config;
using SOLRIFEN.Dataness.Generator.ConsoleWriters;
using SOLRIFEN.Dataness.Generator.Enums;
using SOLRIFEN.Dataness.Generator.ProjectStorage.Models;
using SOLRIFEN.Dataness.Generator.Settings;
using SOLRIFEN.Dataness.Readers.Database;
using SOLRIFEN.Dataness.Templates;
using SOLRIFEN.Utils.CasingStyleConverter;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using static SOLRIFEN.Utils.CasingStyleConverter.CaseConverter;

namespace SOLRIFEN.Dataness.Generator
{
    public partial class ProjectDetails : UserControl
    {
        /// <summary>
        /// Raised with the bound project after a combo change has been written onto it; nothing in
        /// this control stores the project itself.
        /// </summary>
        internal event Action<ProjectItem>? OnOptionsChanged;
        internal event Action<ProjectDetails>? OnExecuteCodeGeneration;
        internal event Action? OnCreateConfigClicked;

        #region Creation / configuration
        public ProjectDetails()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Null until SetProject runs; every handler checks it and does nothing while it is null.
        /// </summary>
        internal ProjectItem? Project { get; private set; }

        internal void SetProject(ProjectItem item)
        {
            Project = item;

            // Project is assigned before the combos are filled, so any SelectionChanged fired by
            // setting their selections writes the shown value onto this project and raises
            // OnOptionsChanged; a project with no engine or casing can pick up the defaults that
            // way.
            SetDatabaseEngines(item);
            SetPropertyFormatters(item);
            ReadConfig(item);

            RenderUI();
        }

        /// <summary>
        /// Ready means a config exists for the project; only then are the generate button and
        /// settings panel shown and the templates loaded from the project's TemplatePath.
        /// </summary>
        private void RenderUI()
        {
            ConfigurationHandler configHandler = new ConfigurationHandler();
            bool isReady = Project is not null && configHandler.HasConfig(Project);

            btnGenerate.IsEnabled = isReady;
            spConfigMissing.Visibility = isReady ? Visibility.Collapsed : Visibility.Visible;
            spProjectSettings.Visibility = isReady ? Visibility.Visible : Visibility.Collapsed;

            if (Project is not null && isReady)
            {
                flTemplateFiles.LoadTemplates(Project.TemplatePath);
            }
            else
            {
                tcGeneratorTabs.SelectedIndex = 1;
            }
        }

        #region Dedicated UI logic
        private void SetDatabaseEngines(ProjectItem project)
        {
            // The combo shows each Value and binds SelectedValue to the Key, so SelectedValue is
            // always a DatabaseEngine or null.
            Dictionary<DatabaseEngine, string> dbMap = new Dictionary<DatabaseEngine, string>();
            dbMap[DatabaseEngine.MsSql] = "MSSql";
            dbMap[DatabaseEngine.MySql] = "MySql";

            cbDbReader.ItemsSource = dbMap;
            cbDbReader.DisplayMemberPath = "Value";
            cbDbReader.SelectedValuePath = "Key";

            if (project.DatabaseEngine.HasValue)
            {
                cbDbReader.SelectedValue = project.DatabaseEngine;
            }
            else
            {
                // A project without a stored engine shows MsSql.
                cbDbReader.SelectedValue = DatabaseEngine.MsSql;
            }
        }

        private void SetPropertyFormatters(ProjectItem project)
        {
            // Unchanged is labelled as keeping the database names, and PascalCase uses the enum
            // name itself as its label.
            Dictionary<Casing, string> formatMap = new Dictionary<Casing, string>();
            formatMap[Casing.Unchanged] = "Use DB names";
            formatMap[Casing.PascalCase] = Casing.PascalCase.ToString();
            formatMap[Casing.CamelCase] = "camelCase";
            formatMap[Casing.SnakeCase] = "snake_case";

            cbCasing.ItemsSource = formatMap;
            cbCasing.DisplayMemberPath = "Value";
            cbCasing.SelectedValuePath = "Key";

            if (project.Casing.HasValue)
            {
                cbCasing.SelectedValue = project.Casing;
            }
            else
            {
                cbCasing.SelectedValue = Casing.Unchanged;
            }
        }
        #endregion

        #region UI events
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine($"The time is now: {DateTime.Now.ToShortTimeString()}");
        }

        /// <summary>
        /// Passes this control so the handler can reach SelectedTemplates and
        /// PrepareForGeneratorOutput.
        /// </summary>
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            if (Project is not null)
            {
                OnExecuteCodeGeneration?.Invoke(this);
            }
        }
        #endregion

        /// <summary>
        /// Console.SetOut replaces the process-wide output, so later Console writes from any code
        /// land in tbOutput; nothing here restores the previous writer.
        /// </summary>
        public void PrepareForGeneratorOutput()
        {
            tbOutput.Clear();
            Console.SetOut(new ConsoleToTextboxWriter(tbOutput));
        }

        #region Project settings
        private void cbCasing_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Project is not null)
            {
                // The pattern match skips a null selection, such as while ItemsSource is being
                // replaced.
                if (cbCasing.SelectedValue is Casing newValue)
                {
                    Project.Casing = newValue;
                    RaiseOptionsChanged();
                }
            }
        }

        private void cbDbReader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Project is not null)
            {
                if (cbDbReader.SelectedValue is DatabaseEngine newValue)
                {
                    Project.DatabaseEngine = newValue;
                    RaiseOptionsChanged();
                }
            }
        }

        private void RaiseOptionsChanged()
        {
            if (Project is not null)
            {
                OnOptionsChanged?.Invoke(Project);
            }
        }
        #endregion

        #region Dataness settings functions
        /// <summary>
        /// When LoadConfig returns null, the three checkboxes keep whatever state they already had.
        /// </summary>
        private void ReadConfig(ProjectItem item)
        {
            ConfigurationHandler handler = new ConfigurationHandler();
            var config = handler.LoadConfig(item);

            if (config is not null)
            {
                cbGenerateCollectionExtensions.IsChecked = config.Settings.GenerateItemCollectionExtensions;
                cbGenerateValidation.IsChecked = config.Settings.GenerateAutomaticValidationRules;
                cbGenerateHashing.IsChecked = config.Settings.GenerateHashingUtils;
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Saves the three checkbox states to the project's config; an indeterminate (null)
        /// checkbox counts as false.
        /// </summary>
        private void ProjectSettings_Click(object sender, RoutedEventArgs e)
        {
            if (Project is not null)
            {
                ConfigurationHandler handler = new ConfigurationHandler();

                handler.UpdateProjectSettings(
                    Project,
                    cbGenerateCollectionExtensions.IsChecked ?? false, 
                    cbGenerateValidation.IsChecked ?? false, 
                    cbGenerateHashing.IsChecked ?? false
                );
            }
        }
        #endregion


        /// <summary>
        /// The event carries no project, so the owner acts on its own notion of the current one;
        /// afterwards the config is reread and RenderUI shows the settings once HasConfig is true.
        /// </summary>
        private void btnCreateConfig_Click(object sender, RoutedEventArgs e)
        {
            if (Project is not null)
            {
                OnCreateConfigClicked?.Invoke();

                ReadConfig(Project);
                RenderUI();
            }
        }


        /// <summary>
        /// Evaluated lazily, so it reflects the checkbox states at the moment it is enumerated.
        /// </summary>
        public IEnumerable<FileInfo> SelectedTemplates => flTemplateFiles.GetSelectedFiles();
    }
}
