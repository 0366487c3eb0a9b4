using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Headless;
using priveTia.Helper;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(priveTia.Tests.TestSetup))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace priveTia.Tests
{
    /// <summary>
    /// Every test run gets its own data folder (XDG_CONFIG_HOME) holding a config.json whose
    /// active profile is a SQLite file, as the README's start command lays it out; the program
    /// then starts headless, which creates and seeds the database.
    /// </summary>
    public static class TestSetup
    {
        public static string DataFolder;

        [ModuleInitializer]
        internal static void UseOwnDataFolder()
        {
            var home = Path.Combine(Path.GetTempPath(), "priveTia-tests-" + Guid.NewGuid().ToString("N"));
            // ApplicationData reads as empty while its folder does not exist.
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            DataFolder = Path.Combine(home, "Zendarex", "iRap");
            ConfigManager.SaveConfig(new AppConfig
            {
                ActiveProfile = "Local",
                DbProfiles = new Dictionary<string, DatabaseProfileConfig>
                {
                    { "Local", new DatabaseProfileConfig { DatabaseName = "irap.db", Provider = "Sqlite" } }
                },
                GlobalConfig = new GlobalConfig
                {
                    Language = "en-US",
                    InputErrorLimit = 100,
                    StretchType = "Fill",
                    ExportPath = Path.Combine(DataFolder, "Export"),
                }
            });
        }

        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
