/*
 * Code-behind for a user control that lets the user pick a single file through the window's
 * storage provider. When the picked file is a spreadsheet or CSV file, its full local path is
 * stored in the XlsxFile property of the view model set as DataContext.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using priveTia.ViewModels;
using System;
using System.IO;
using System.Linq;

namespace priveTia.Views
{
    public partial class EditProjectPageView : UserControl
    {
        public EditProjectPageView()
        {
            InitializeComponent();
        }
        private async void FolderButtonClick(object? sender, RoutedEventArgs e)
        {
            var window = TopLevel.GetTopLevel(this);
            var files = await window!.StorageProvider.OpenFilePickerAsync(new Avalonia.Platform.Storage.FilePickerOpenOptions
            {
                Title = "Open xlsx file",
                AllowMultiple = false
            });
            // An empty selection leaves the view model untouched.
            if (files.Count >= 1)
            {
                EditProjectPageViewModel? viewModel = DataContext as EditProjectPageViewModel;
                // Only names ending in ".xlsx" or ".csv", in any case, are accepted; any other
                // choice leaves XlsxFile unchanged.
                if (files.ElementAt(0).Name.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) || files.ElementAt(0).Name.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                {
                    // GetFullPath stores the local path in absolute form.
                    string? filePath = files.ElementAt(0).TryGetLocalPath();
                    viewModel!.XlsxFile = Path.GetFullPath(filePath!);
                }
            }
        }
    }
}
