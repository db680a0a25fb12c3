/*
 * Modal dialog for choosing the folder where projects are stored, exposed as a DirectoryInfo built
 * from the path selector; Save sets DialogResult to true, which closes it.
 */
using System.Windows;

namespace SOLRIFEN.Dataness.Generator;
/// <summary>
/// Interaction logic for ClientSettingsDialog.xaml
/// </summary>
public partial class ClientSettingsDialog : Window
{
    public ClientSettingsDialog()
    {
        InitializeComponent();
    }

    private void btnSave_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }

    public DirectoryInfo ClientProjectStoragePath
    {
        get => new DirectoryInfo(fpsProjectStorage.SelectedPath);
        set => fpsProjectStorage.SelectedPath = value.FullName;
    }

}
