using CommunityToolkit.Mvvm.ComponentModel;
using Avalonia.Media;
using priveTia.Helper;

namespace priveTia.ViewModels
{
    /**
     * <summary>
     *
     * Configuration Page View Model
     *
     * <para>
     *
     * As the name indicates, this view model is used to manage the configuration page.
     *
     * It will allow the user to set the language and the stretch for the application.
     *
     *</para>
     *</summary>
     */
    public partial class ConfigPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Language the application will be in.
        /// </summary>
        public string? initialLanguage { get; set; }

        /// <summary>
        /// Language the application will be in.
        /// </summary>
        public string? language { get; set; }

        /// <summary>
        /// Mode of stretch the application will be in.
        /// </summary>
        public string? currentStretch { get; set; }

        [ObservableProperty]
        private int selectedLanguage;

        [ObservableProperty]
        private int selectedStretch;

        [ObservableProperty]
        private string exportPath;

        [ObservableProperty]
        private double inputErrorLimit;

        /**
        * <summary>
        *
        * Configure language tue user have choose before during the initializing of the apllication
        *
        * </summary>
        */
        public void configLanguage()
        {
            // Loads the saved configuration on each call, so the index reflects what is stored now
            // rather than any unsaved choice on this page.
            initialLanguage = ConfigManager.LoadConfig().GlobalConfig.Language;
            // Maps the stored culture code to the language list position: "pt-BR" is 0, "en-US" is
            // 1, and any other value, including null, falls to 2.
            if (initialLanguage == "pt-BR")
            {
                // Writes the backing field directly, so no property change is raised and a bound
                // selector will not update from this call alone.
                selectedLanguage = 0;
            }
            else if (initialLanguage == "en-US")
            {
                selectedLanguage = 1;
            }
            else
            {
                selectedLanguage = 2;
            }
        }


        /**
        * <summary>
        *
        * Configure stretch and run the settings of the system based on the users choices
        *
        * </summary>
        */
        public void configStretch()
        {
            Stretch stretch = ConfigManager.GetStretchType();

            // Positions 0 to 3 follow the order None, Fill, Uniform, UniformToFill; any other
            // value leaves SelectedStretch unchanged.
            switch (stretch)
            {
                case Stretch.None:
                    SelectedStretch = 0;
                    break;
                case Stretch.Fill:
                    SelectedStretch = 1;
                    break;
                case Stretch.Uniform:
                    SelectedStretch = 2;
                    break;
                case Stretch.UniformToFill:
                    SelectedStretch = 3;
                    break;
            }
        }

        public ConfigPageViewModel()
        {
            // Both values are read once at construction, so later changes to the stored
            // configuration are not picked up by an existing instance.
            InputErrorLimit = ConfigManager.GetInputErrorLimit();
            ExportPath = ConfigManager.GetExportPath();
        }
    }
}
