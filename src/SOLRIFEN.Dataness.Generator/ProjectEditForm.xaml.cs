/*
 * Form for entering a project's name and its data-access, business-logic and template folders. The
 * accessors read and write the child controls directly, and Save raises OnSave with the form so
 * the owner reads the values from it. IsCreateNew is only stored here.
 */
using System.Windows;
using System.Windows.Controls;

namespace SOLRIFEN.Dataness.Generator
{
    public partial class ProjectEditForm : UserControl
    {
        public bool IsCreateNew { get; set; }
        public event Action<ProjectEditForm>? OnSave;

        public ProjectEditForm()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            OnSave?.Invoke(this);
        }

        /// <summary>
        /// Empties all four inputs but leaves IsCreateNew as it was.
        /// </summary>
        public void ClearForm()
        {
            tbName.Clear();
            fpDataaccess.Clear();
            fpBusinessLogic.Clear();
            fpTemplateFolder.Clear();
        }

        #region Accessors
        public string DataAccessPath { get => fpDataaccess.SelectedPath; set => fpDataaccess.SelectedPath = value; }
        public string BusinessLogicPath { get => fpBusinessLogic.SelectedPath; set => fpBusinessLogic.SelectedPath = value; }
        public string TemplateFolderPath { get => fpTemplateFolder.SelectedPath; set => fpTemplateFolder.SelectedPath = value; }
        public string ProjectName { get => tbName.Text; set => tbName.Text = value; }
        #endregion
    }
}
