using System.Windows;

namespace SOLRIFEN.Dataness.Generator;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
