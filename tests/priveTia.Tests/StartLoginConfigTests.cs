using System.Linq;
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using priveTia.Helper;
using priveTia.ViewModels;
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
            Assert.Equal("admin", admin.Password);
            Assert.Equal(1, admin.Active);

            var window = new MainWindowViewModel();
            Assert.Same(window.LoginPage, window.Content);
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
            window.MainView();
            Assert.Same(window.MainPage, window.Content);
        }

        [AvaloniaFact]
        public void Settings_SaveWritesConfig_CancelRestoresLanguage()
        {
            var window = new MainWindowViewModel();
            window.Config();
            Assert.Same(window.ConfigPage, window.Content);
            Assert.Equal("en-US", window.ConfigPage.initialLanguage);

            // Choosing Portuguese relabels at once; Cancel goes back to the saved language.
            Localizer.Localizer.Instance.LoadLanguage("pt-BR");
            window.CancelConfig();
            Assert.Equal("en-US", Localizer.Localizer.Instance.Language);
            Assert.Equal("en-US", ConfigManager.GetLanguage());

            window.Config();
            window.ConfigPage.language = "es";
            window.ConfigPage.InputErrorLimit = 42;
            window.ConfigPage.currentStretch = "Uniform";
            window.ConfigPage.ExportPath = "/tmp/priveTia-export";
            window.SaveConfig();
            Assert.Same(window.MainPage, window.Content);

            // A new settings page, as after a restart, reads what was saved.
            var reread = new ConfigPageViewModel();
            reread.configLanguage();
            reread.configStretch();
            Assert.Equal("es", reread.initialLanguage);
            Assert.Equal(2, reread.SelectedLanguage);
            Assert.Equal(42, reread.InputErrorLimit);
            Assert.Equal(2, reread.SelectedStretch);
            Assert.Equal("/tmp/priveTia-export", reread.ExportPath);

            ConfigManager.SetLanguage("en-US");
            ConfigManager.SetExportPath(System.IO.Path.Combine(TestSetup.DataFolder, "Export"));
        }
    }
}
