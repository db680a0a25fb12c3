/*
 * Modal dialog that collects an entities namespace, a table name and an optional entity name for a
 * new template file.
 */
using PluralizeService.Core;
using System.Windows;

namespace SOLRIFEN.Dataness.Generator;

/// <summary>
/// Interaction logic for CreateTemplateDialog.xaml
/// </summary>
public partial class CreateTemplateDialog : Window
{
    public CreateTemplateDialog()
    {
        InitializeComponent();
    }

    private void btnSave_Click(object sender, RoutedEventArgs e)
    {
        // Save closes the dialog only when the namespace and the table name are both non-blank;
        // otherwise an error is shown and the dialog stays open.
        if (string.IsNullOrWhiteSpace(tbNamespace.Text))
        {
            MessageBox.Show("Please enter namespace", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        if (string.IsNullOrWhiteSpace(tbTablename.Text))
        {
            MessageBox.Show("Please enter table name", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        DialogResult = true;
    }

    public string EntitiesNamespace
    {
        get => tbNamespace.Text;
        set => tbNamespace.Text = value;
    }

    public string TableName
    {
        get => tbTablename.Text;
        set => tbTablename.Text = value;
    }

    public string EntityName
    {
        // A blank entity name falls back to the singular of the table name, so table Customers
        // with no entity name gives Customer; the setter writes the text box directly.
        get
        {
            if (string.IsNullOrWhiteSpace(tbEntity.Text))
                return PluralizationProvider.Singularize(tbTablename.Text);
            else
                return tbEntity.Text;
        }
        set => tbEntity.Text = value;
    }
}
