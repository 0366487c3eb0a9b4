/*
 * Starts the program once Avalonia has loaded App's XAML. It points Serilog at a log file that
 * takes Debug level and above, and prepares the database through DatabaseHelper. On desktop it
 * then opens MainWindow with a new MainWindowViewModel as its data context.
 */
using System;
using System.IO;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using priveTia.Helper;
using priveTia.ViewModels;
using priveTia.Views;
using Serilog;

namespace priveTia
{
    public partial class App : Application
    {
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public override void OnFrameworkInitializationCompleted()
        {
            // The log file lives in the program's data folder, beside config.json.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Zendarex", "iRap", "log.txt"))
                .CreateLogger();

            DatabaseHelper.SetupDataBase();

            // Any lifetime other than the classic desktop one gets no main window here.
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                desktop.MainWindow = new MainWindow
                {
                    DataContext = new MainWindowViewModel(),
                };
            }

            base.OnFrameworkInitializationCompleted();
        }
    }
}
