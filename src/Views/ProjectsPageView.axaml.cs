/*
 * Forwards two user actions to view models. A double tap on the list calls ProjectsDoubleTap on
 * the window's MainWindowViewModel, reached through the top-level window's data context rather
 * than this control's. The import click lets the user pick one .zip file and passes its local path
 * to this control's ProjectsPageViewModel.ImportZip.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using priveTia.ViewModels;
using System.Linq;

namespace priveTia.Views
{
    public partial class ProjectsPageView : UserControl
    {
        public ProjectsPageView()
        {
            InitializeComponent();
        }

        // A double tap on the list opens the selected project's codings.
        private void ProjectDoubleTapped(object? sender, TappedEventArgs e)
        {
            (TopLevel.GetTopLevel(this)?.DataContext as MainWindowViewModel)?.ProjectsDoubleTap();
        }

        private async void ImportZipClick(object? sender, RoutedEventArgs e)
        {
            var window = TopLevel.GetTopLevel(this);
            // Assumes the control sits in a window, since TopLevel.GetTopLevel gives null for a
            // detached control.
            var files = await window!.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Open zip file",
                AllowMultiple = false,
                FileTypeFilter = new[] { new FilePickerFileType("zip") { Patterns = new[] { "*.zip" } } }
            });
            // A cancelled picker returns an empty list, so nothing is imported.
            if (files.Count >= 1)
            {
                (DataContext as ProjectsPageViewModel)!.ImportZip(files.ElementAt(0).TryGetLocalPath()!);
            }
        }
    }
}
