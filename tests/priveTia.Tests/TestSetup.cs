using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Avalonia;
using Avalonia.Headless;
using Avalonia.Threading;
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

        // A survey folder: log.xml with one log per odometer metre heading south (GGA and RMC
        // sentences, Odometro = metres), and a photo every 5 m in "CAM 1" and "CAM 2". With repeat,
        // each position stands for that many logs, as when the GPS loses its fix.
        public static string MakeSurvey(string name, int logs, int repeat = 1)
        {
            var folder = Path.Combine(TestSetup.DataFolder, "surveys", name);
            var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
            for (var cam = 1; cam <= 2; cam++)
            {
                Directory.CreateDirectory(Path.Combine(folder, "CAM " + cam));
                for (var m = 0; m < logs; m += 5)
                    File.WriteAllBytes(Path.Combine(folder, "CAM " + cam, $"{m:0000000000}.jpg"), png);
            }
            var xml = new StringBuilder("<Logs>");
            for (var i = 0; i < logs; i++)
            {
                var lat = (2333 + i / repeat * repeat / 1855.0).ToString("0000.00000", CultureInfo.InvariantCulture);
                xml.Append($"<Log Id='{i + 1}' Odometro='{i}' Velocidade='36' T='0' ExtLog='0' DataHora='2024-05-10T10:00:00' TempoLog='0'>" +
                           "<TempoCamera Frente='1,5' Tras='1,5'/><FrameCamera Frente='0' Tras='0'/>" +
                           $"<GPS V='36.0' O='{i}' Y='0' X='0' Z='0' Azi='0' Erro='0' Sat='8' GPRMC='$GPRMC,100000,A,{lat},S,04637.80000,W,0,0,100524,,,A' " +
                           $"GPGGA='$GPGGA,100000,{lat},S,04637.80000,W,1,08,0.9,760,M,-5,M,,' GPGSA=''/></Log>");
            }
            File.WriteAllText(Path.Combine(folder, "log.xml"), xml + "</Logs>");
            return folder;
        }

        // Runs the dispatcher until an async void command of a page has finished.
        public static void Until(Func<bool> done)
        {
            for (var i = 0; i < 300 && !done(); i++)
            {
                Dispatcher.UIThread.RunJobs();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
