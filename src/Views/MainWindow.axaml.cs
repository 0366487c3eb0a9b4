/*
 * Sets up the main window, loads the language named in the global config, and hands this window to
 * DialogHelper.
 */
using Avalonia.Controls;
using priveTia.Helper;

namespace priveTia.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        // Loads the XAML-defined controls first.
        InitializeComponent();
        Localizer.Localizer.Instance.LoadLanguage(ConfigManager.LoadConfig().GlobalConfig.Language);
        DialogHelper.OwnerControl = this;
        DialogHelper.window = this;
    }
}
