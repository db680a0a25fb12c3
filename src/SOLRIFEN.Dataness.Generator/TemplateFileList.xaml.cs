/*
 * Lists a template directory as checkboxes, all checked, headed by a toggle-all checkbox whose
 * change sets every other box to its own state. GetSelectedFiles returns the files of the checked
 * boxes, telling file boxes apart by the FileInfo in their Tag, which the toggle box lacks.
 */
using SOLRIFEN.Dataness.Templates;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SOLRIFEN.Dataness.Generator
{
    public partial class TemplateFileList : UserControl
    {
        public TemplateFileList()
        {
            InitializeComponent();
        }

        public void LoadTemplates(string? templateDirectoryPath)
        {
            var dir = new TemplateDirectory(templateDirectoryPath);

            // Clearing first lets LoadTemplates run again for another project without piling up
            // boxes.
            spFiles.Children.Clear();

            // "Toggle all" checkbox
            var toggleAll = new CheckBox { Content = "Toggle all", IsChecked = true, Margin = new Thickness(0, 5, 0, 5) };
            toggleAll.Unchecked += CheckAll_Checked;
            toggleAll.Checked += CheckAll_Checked;
            spFiles.Children.Add(toggleAll);

            // Each file from the directory
            foreach (var file in dir.GetTemplates())
            {
                var cb = new CheckBox
                {
                    Content = file.Name,
                    Tag = file,
                    IsChecked = true
                };
                spFiles.Children.Add(cb);
            }
        }

        private void CheckAll_Checked(object sender, RoutedEventArgs e)
        {
            switch (sender)
            {
                case CheckBox cbSelectAll:
                    // The foreach casts every child to CheckBox, which holds because LoadTemplates
                    // adds nothing else to spFiles.
                    foreach (CheckBox cb in spFiles.Children)
                    {
                        if (cb != cbSelectAll)
                        {
                            cb.IsChecked = cbSelectAll.IsChecked;
                        }
                    }
                    break;
            }
        }

        public IEnumerable<FileInfo> GetSelectedFiles()
        {
            foreach (CheckBox cb in spFiles.Children)
            {
                if (cb.Tag is FileInfo file)
                {
                    if (cb.IsChecked == true)
                    {
                        yield return file;
                    }
                }
            }
        }
    }
}
