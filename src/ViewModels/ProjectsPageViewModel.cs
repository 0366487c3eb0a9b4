/*
 * Backs a page that lists projects and can import, export or delete them. The list starts as a
 * copy of the projects passed to the constructor, and the view sets which project is selected.
 * Import, export and delete share one pattern: set IsNotLoading to false, show a loading
 * notification through Manager, do the work, then dismiss the notification and set IsNotLoading
 * back to true. They do this on success and again in their catch blocks. Delete works through the
 * shared database context on CrudHelper and only changes the list after the save succeeds.
 */
using Avalonia.Notification;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using priveTia.Business;
using priveTia.DTO;
using priveTia.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.EntityFrameworkCore;



namespace priveTia.ViewModels;

public partial class ProjectsPageViewModel : ViewModelBase
{
    /// <summary>
    /// Add and Remove on this collection notify the view, so imports and deletes show up in the
    /// list without reloading it.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<Project> projects;
    /// <summary>
    /// Plain property with no change notification; export and delete read it and show a
    /// "NoProjectSelected" dialog when it is null.
    /// </summary>
    public Project SelecProject { get; set; }

    public RelayCommand deleteProject { get; }
    public RelayCommand<string> exportProj { get; }
    public RelayCommand Json { get; set; }

    /// <summary>
    /// Generated property that notifies when replaced, so the view sees the new manager that
    /// ExportProj creates.
    /// </summary>
    [ObservableProperty]
    INotificationMessageManager manager = new NotificationMessageManager();
    public List<INotificationMessage> Messages { get; } = new();


    /// <summary>
    /// True while idle; each operation sets it false for the length of its work.
    /// </summary>
    [ObservableProperty]
    bool isNotLoading = true;
    public ProjectsPageViewModel(IEnumerable<Project> projects)
    {
        deleteProject = new RelayCommand(DeleteProject);
        exportProj = new RelayCommand<string>(ExportProj);

        Projects = new ObservableCollection<Project>(projects);
    }

    /// <summary>
    /// Async void, so callers cannot await the import, and the try block keeps failures from
    /// escaping the method.
    /// </summary>
    public async void ImportZip(string zipFilePath)
    {
        try
        {
            ExportImportHandler exportImportHandler = new();
            IsNotLoading = false;
            DialogHelper.ShowLoadingQueryNotification(Localizer.Localizer.Instance["Importing"], Localizer.Localizer.Instance["ImportingProject"]??"", this.Manager);
            Project localProject = await exportImportHandler.Import(zipFilePath);
            // A null result means the import failed, so the error dialog appears before the
            // loading notification is dismissed.
            if (localProject != null)
            {
                Projects.Add(localProject);
            }
            else
            {
                await DialogHelper.ShowOkDialog("Warning", "CheckLogs", MsBox.Avalonia.Enums.Icon.Error);
            }
            await DialogHelper.DismissLoadingNotification(this.Manager);
            IsNotLoading = true;

        }

        catch (Exception ex)
        {
            Log.Error(ex, "Error Importing Zip ProjectsPage");
            await DialogHelper.DismissLoadingNotification(this.Manager);
            IsNotLoading = true;
            await DialogHelper.ShowOkDialog("Warning", "CheckLogs", MsBox.Avalonia.Enums.Icon.Error);
        }

    }

    public async void ExportProj(string ExportType)
    {
        if (SelecProject == null)
        {
            await DialogHelper.ShowOkDialog("NoProjectSelected", "SelectProject", MsBox.Avalonia.Enums.Icon.Error);
            return;
        }

        // Each export shows its loading notification on a fresh manager instead of the one used by
        // import and delete.
        Manager = new NotificationMessageManager();
        try
        {
            IsNotLoading = false;
            DialogHelper.ShowLoadingQueryNotification(Localizer.Localizer.Instance["Exporting"], Localizer.Localizer.Instance["ExportingProject"] + " - " + SelecProject.Road, this.Manager);
            // The three checks are independent. Any ExportType other than "sheet", "zip" or "csv"
            // runs no export, and the notification is simply dismissed.
            if (ExportType == "sheet")
            {
                // ProjectId.Value throws when the id is null; the catch below turns that into the
                // export error dialog.
                await XlsxHandler.ExecuteOutput(SelecProject.ProjectId.Value, 0);
            }
            if (ExportType == "zip")
            {
                ExportImportHandler exportImportHandler = new();
                await exportImportHandler.ExecuteExport(SelecProject.ProjectId.Value);
            }
            if (ExportType == "csv")
            {
                await XlsxHandler.ExecuteOutputCSV(SelecProject.ProjectId.Value, 0);
            }
            await DialogHelper.DismissLoadingNotification(this.Manager);
            IsNotLoading = true;
        }
        catch (Exception ex)
        {
            await DialogHelper.DismissLoadingNotification(this.Manager);
            IsNotLoading = true;
            await DialogHelper.ShowOkDialog("Error", "ExportError", MsBox.Avalonia.Enums.Icon.Error);
            Log.Error(ex, "Error Exporting Project");
        }
    }


    public async void DeleteProject()
    {
        if(SelecProject != null)
        {
            if(await DialogHelper.ShowYesNoDialog("Warning", "AskDelete", MsBox.Avalonia.Enums.Icon.Info))
            {
                try
                {
                    IsNotLoading = false;
                    DialogHelper.ShowLoadingQueryNotification(Localizer.Localizer.Instance["Deleting"], Localizer.Localizer.Instance["DeletingProject"]+" - "+SelecProject.Road, this.Manager);
                    // Both calls only mark the codings and the project as deleted, so the single
                    // SaveChangesAsync below writes them together.
                    CrudHelper.dbCtx.RemoveRange(CrudHelper.FindCodingsByProject(SelecProject.ProjectId.Value, false));
                    CrudHelper.dbCtx.Remove(SelecProject);
                    await CrudHelper.dbCtx.SaveChangesAsync();
                    // Runs only after the save succeeds, so a failed delete leaves the project
                    // listed.
                    Projects.Remove(SelecProject);
                    await DialogHelper.DismissLoadingNotification(this.Manager);
                    IsNotLoading = true;
                }
                catch (Exception ex)
                {
                    // The project and codings marked for removal are kept, so no later save deletes them.
                    foreach (var entry in CrudHelper.dbCtx.ChangeTracker.Entries().Where(e => e.State == EntityState.Deleted).ToList())
                        entry.State = EntityState.Unchanged;
                    await DialogHelper.DismissLoadingNotification(this.Manager);
                    await DialogHelper.ShowOkPopUp("Error", "ErrorDeleting", MsBox.Avalonia.Enums.Icon.Error);
                    IsNotLoading = true;
                    Log.Error(ex, "Error Deleting Project");
                }
            }
        }
        else
        {
            await DialogHelper.ShowOkDialog("NoProjectSelected", "SelectProject", MsBox.Avalonia.Enums.Icon.Error);
        }
    }
}
