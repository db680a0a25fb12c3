/*
 * Modal dialog that collects a connection string and a database name as plain text; Save only sets
 * DialogResult to true and closes it, with no check on either value.
 */
using System.Windows;

namespace SOLRIFEN.Dataness.Generator;

/// <summary>
/// Interaction logic for CreateConfigFileDialog.xaml
/// </summary>
public partial class CreateConfigFileDialog : Window
{
    public CreateConfigFileDialog()
    {
        InitializeComponent();
    }

    public string ConnectionString
    {
        get => tbConnectionString.Text;
        set => tbConnectionString.Text = value;
    }

    public string DatabaseName
    {
        get => tbDatabaseName.Text;
        set => tbDatabaseName.Text = value;
    }

    private void btnSave_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
