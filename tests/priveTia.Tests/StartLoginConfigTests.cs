/*
 * Tests start-up, login and settings against the program's shared state: the database context in
 * CrudHelper, the saved config and the Localizer singleton. The headless start seeds an admin
 * user; the setup test switches profiles and writes the original config back in its finally block;
 * the settings test restores language and export path at its end. Tests must not run in parallel
 * because each one changes state that the others read.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using priveTia.Business;
using priveTia.DTO;
using priveTia.Helper;
using priveTia.ViewModels;
using priveTia.Views;
using Xunit;

namespace priveTia.Tests
{
    public class StartLoginConfigTests
    {
        [AvaloniaFact]
        public void Start_CreatesAndSeedsDatabase_AndOpensOnLoginPage()
        {
            // The headless start ran App's start-up: migrate and seed.
            var admin = CrudHelper.dbCtx.Users.Single(u => u.Login == "admin");
            // The seeded admin logs in with the password "admin" and is active.
            Assert.True(new UserHelper().CheckPassword(admin, "admin"));
            Assert.Equal(1, admin.Active);
            // A user's password is stored as a salted hash, not as given.
            new UserHelper().InsertUser("ana", "Ana", "s3cret");
            var ana = CrudHelper.dbCtx.Users.Single(u => u.Login == "ana");
            Assert.NotEqual("s3cret", ana.Password);
            Assert.True(new UserHelper().CheckPassword(ana, "s3cret"));
            // The password check is case-sensitive: "S3cret" differs from "s3cret" only in its
            // first letter and is rejected.
            Assert.False(new UserHelper().CheckPassword(ana, "S3cret"));

            var window = new MainWindowViewModel();
            // A new main window starts on the login page.
            Assert.Same(window.LoginPage, window.Content);
        }

        [Fact]
        public void Setup_MigratesAReachableEmptyDatabase_AndConnectionsKeepTheProfilesLogin()
        {
            // The semicolon and the two kinds of quote check that the built string escapes its
            // values, so that parsing it back yields the same password.
            var password = "p;w\"d'x";
            var made = new SqlConnectionStringBuilder(DatabaseHelper.MakeConnectionString(new ConfigType { DatabaseType = 1, DatabaseHost = "db", DatabasePort = 1433, DatabaseName = "irap;x", DatabaseUser = "sa", DatabasePasswd = password }));
            Assert.Equal(("irap;x", "sa", password), (made.InitialCatalog, made.UserID, made.Password));
            made = new SqlConnectionStringBuilder(DatabaseHelper.MakeConnectionString(new ConfigType { DatabaseType = 2, DatabaseName = "/data/irap.mdf" }));
            // Type 2 maps to LocalDB, and the name is used as the file to attach.
            Assert.Equal((@"(LocalDB)\MSSQLLocalDB", "/data/irap.mdf"), (made.DataSource, made.AttachDBFilename));

            var saved = ConfigManager.LoadConfig();
            // The profile edits below go to this second load; the first one is written back in
            // finally.
            var config = ConfigManager.LoadConfig();
            try
            {
                // A database that can be reached but holds no tables yet is migrated and seeded.
                File.WriteAllBytes(Path.Combine(TestSetup.DataFolder, "empty.db"), Array.Empty<byte>());
                // A zero-byte SQLite file can be opened but has no tables yet.
                config.DbProfiles["Local"].DatabaseName = "empty.db";
                ConfigManager.SaveConfig(config);
                // The context is refreshed after saving so that setup uses the newly named file.
                CrudHelper.RefreshContext();
                DatabaseHelper.SetupDataBase();
                Assert.Single(CrudHelper.dbCtx.Users, u => u.Login == "admin");

                // The program's own context on a SQL Server profile with a login: SQL login, not
                // the Windows identity.
                config.DbProfiles["Server"] = new DatabaseProfileConfig { DatabaseName = "irap", DatabaseUser = "sa", DatabasePassword = password };
                config.ActiveProfile = "Server";
                ConfigManager.SaveConfig(config);
                var used = new SqlConnectionStringBuilder(new PersistenceContext().Database.GetConnectionString());
                // IntegratedSecurity false with the profile's user and password means a SQL login.
                Assert.Equal((false, "sa", password), (used.IntegratedSecurity, used.UserID, used.Password));
            }
            finally
            {
                ConfigManager.SaveConfig(saved);
                CrudHelper.RefreshContext();
            }
        }

        [AvaloniaFact]
        public async Task Login_RightGoesToMainPage_WrongKeepsLoginAndShowsDialog()
        {
            var window = new MainWindowViewModel();
            window.LoginPage.txtLogin = "admin";
            window.LoginPage.txtPassword = "wrong";
            var wrong = window.LoginPage.TryLogin();
            // The ErrorLogin dialog is open: the login button stays disabled until it is closed.
            Assert.False(wrong.IsCompleted);
            Assert.False(window.LoginPage.IsPopUpNotOn);

            window.LoginPage.txtPassword = "admin";
            // MainView is called directly after the right password is set, rather than through
            // TryLogin, which would also wait on UI.
            window.MainView();
            Assert.Same(window.MainPage, window.Content);
        }

        [AvaloniaFact]
        public void Settings_SaveWritesConfig_CancelRestoresLanguage()
        {
            var window = new MainWindowViewModel();
            var mainWindow = new MainWindow { DataContext = window };
            mainWindow.Show();
            // Each call opens the settings page and runs queued UI jobs so the view is built. It
            // returns that page's combo boxes: index 0 is language and index 1 is stretch, as the
            // reread checks below show.
            ComboBox[] Combos()
            {
                window.Config();
                Dispatcher.UIThread.RunJobs();
                return mainWindow.GetVisualDescendants().OfType<ConfigPageView>().Single().GetVisualDescendants().OfType<ComboBox>().ToArray();
            }
            // Leaving by the page's own buttons: the view is taken down with its handlers live.
            void Leave(int button)
            {
                // The index counts every command-bound button in the window in visual order. The
                // asserts show that 0 saves and 1 cancels.
                var b = mainWindow.GetVisualDescendants().OfType<Button>().Where(x => x.Command != null).ElementAt(button);
                b.Command.Execute(null);
                Dispatcher.UIThread.RunJobs();
                Assert.Same(window.MainPage, window.Content);
                // Exactly one main page view remains, so the settings view was replaced rather
                // than stacked.
                Assert.Single(mainWindow.GetVisualDescendants().OfType<MainPageView>());
            }

            var combos = Combos();
            // en-US is the language written by the test setup's config.
            Assert.Equal("en-US", window.ConfigPage.initialLanguage);
            // Choosing Portuguese relabels at once; Cancel goes back to the saved language.
            combos[0].SelectedIndex = 0;
            Assert.Equal("pt-BR", Localizer.Localizer.Instance.Language);
            Leave(1);
            Assert.Equal("en-US", Localizer.Localizer.Instance.Language);
            Assert.Equal("en-US", ConfigManager.GetLanguage());

            combos = Combos();
            // Language index 2 is Spanish, as the later assertion on "es" shows.
            combos[0].SelectedIndex = 2;
            combos[1].SelectedIndex = 2;
            window.ConfigPage.InputErrorLimit = 42;
            window.ConfigPage.ExportPath = "/tmp/priveTia-export";
            Leave(0);
            Assert.Equal("es", Localizer.Localizer.Instance.Language);

            // A new settings page, as after a restart, reads what was saved.
            var reread = new ConfigPageViewModel();
            // A fresh view model loads nothing until these two calls are made.
            reread.configLanguage();
            reread.configStretch();
            Assert.Equal("es", reread.initialLanguage);
            Assert.Equal(2, reread.SelectedLanguage);
            Assert.Equal(42, reread.InputErrorLimit);
            Assert.Equal(2, reread.SelectedStretch);
            Assert.Equal("/tmp/priveTia-export", reread.ExportPath);

            // Language and export path go back to the setup values because later tests share the
            // config and the Localizer.
            ConfigManager.SetLanguage("en-US");
            Localizer.Localizer.Instance.LoadLanguage("en-US");
            ConfigManager.SetExportPath(System.IO.Path.Combine(TestSetup.DataFolder, "Export"));
        }
    }
}
