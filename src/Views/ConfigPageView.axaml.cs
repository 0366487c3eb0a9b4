/*
 * Code-behind for a settings page that maps combo box selections to a language code and a stretch
 * mode name on its ConfigPageViewModel, and lets the user pick an export folder. The language
 * choice also reloads the localizer. Both selection handlers do nothing unless the DataContext is
 * that view model.
 */
using Avalonia.Controls;
using priveTia.ViewModels;
using Avalonia.Platform.Storage;

namespace priveTia.Views
{
    public partial class ConfigPageView : UserControl
    {
        public ConfigPageView()
        {
            InitializeComponent();
        }
        private void OnLanguageChanged(object sender, SelectionChangedEventArgs args)
        {
            // A page being left has no settings view model: its selection changes switch nothing.
            if (this.DataContext is not ConfigPageViewModel vm) return;
            var comboBox = sender as ComboBox;

            // Indexes other than 0 to 2, such as -1 when the selection is cleared, leave this
            // empty, and the empty code is still loaded and stored.
            string newLanguage = string.Empty;
            switch (comboBox.SelectedIndex)
            {
                case 0:
                    newLanguage = "pt-BR";
                    break;
                case 1:
                    newLanguage = "en-US";
                    break;
                case 2:
                    newLanguage = "es";
                    break;
               
            }

            Localizer.Localizer.Instance.LoadLanguage(newLanguage);
            vm.language = newLanguage;

        }

        private async void FolderButtonClick(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            var topLevel = TopLevel.GetTopLevel(this);

            // With AllowMultiple false, at most one folder comes back, so only index 0 is read
            // below.
            var folders = await topLevel.StorageProvider.OpenFolderPickerAsync(new FolderPickerOpenOptions
            {
                Title = "Export Path",
                AllowMultiple = false
            });

            var vm = this.DataContext as ConfigPageViewModel;

            // Cancelling the picker yields an empty list, so ExportPath keeps its previous value.
            if (folders.Count > 0)
            {
                // TryGetLocalPath gives null for storage without a local file path, and that null
                // is stored as is.
                string path = folders[0].TryGetLocalPath();
                vm.ExportPath = path;
            }

        }
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext is not ConfigPageViewModel vm) return;
            var comboBox = sender as ComboBox;
            string stretch = string.Empty;
            // The strings match Avalonia's Stretch member names in index order; any other index
            // stores an empty string.
            switch (comboBox.SelectedIndex)
            {
                case 0:
                    stretch = "None";
                    break;
                case 1:
                    stretch = "Fill";
                    break;
                case 2:
                    stretch = "Uniform";
                    break;
                case 3:
                    stretch = "UniformToFill";
                    break;

            }
            vm.currentStretch = stretch;
        }

    }
}
