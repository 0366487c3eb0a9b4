using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using priveTia.ViewModels;

namespace priveTia.Views
{
    public partial class NewProjectPageView : UserControl
    {
        public NewProjectPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The project folder is the one holding "CAM 1" and "CAM 2".
        /// </summary>
        private async void FolderButtonClick(object sender, RoutedEventArgs e)
        {
            var folders = await TopLevel.GetTopLevel(this).StorageProvider.OpenFolderPickerAsync(new FolderPickerOpenOptions
            {
                Title = "Project folder",
                AllowMultiple = false
            });

            // A cancelled picker returns an empty list, which leaves ProjPath unchanged.
            if (folders.Count > 0)
                (DataContext as NewProjectPageViewModel).ProjPath = folders[0].TryGetLocalPath();
        }

        private async void XmlButtonClick(object sender, RoutedEventArgs e)
        {
            var files = await TopLevel.GetTopLevel(this).StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Open xml file",
                AllowMultiple = false,
                FileTypeFilter = new[] { new FilePickerFileType("XML") { Patterns = new[] { "*.xml" } } }
            });

            // Setting ProjXmlPath reads the log and computes the marks, pulse and displacement.
            if (files.Count > 0)
                (DataContext as NewProjectPageViewModel).ProjXmlPath = files[0].TryGetLocalPath();
        }
    }
}
