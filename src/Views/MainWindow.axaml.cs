using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Styling;
using MsBox.Avalonia.Dto;
using priveTia.Helper;
using priveTia.Localizer;
using RoutedEventArgs = Avalonia.Interactivity.RoutedEventArgs;

namespace priveTia.Views;

using Avalonia.Controls;
using Avalonia.Markup.Xaml;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // Applies the saved interface language each time this window is constructed.
        Localizer.Localizer.Instance.LoadLanguage(ConfigManager.LoadConfig().GlobalConfig.Language);
        // Dialogs attach to whichever main window was constructed last.
        DialogHelper.OwnerControl = this;
        DialogHelper.window = this;
    }
}
