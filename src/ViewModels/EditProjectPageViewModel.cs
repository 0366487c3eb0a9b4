using System;
using CommunityToolkit.Mvvm.ComponentModel;
using priveTia.DTO;
using priveTia.Helper;
using priveTia.Business;

namespace priveTia.ViewModels;

/**
* <summary>
*
* Edit Project Page View Model
*
* <para>
*
* As the name indicates, this view model is used to manage the edit project page.
*
* It will allow the user to edit the project information.
*
*</para>
*</summary>
*/

public partial class EditProjectPageViewModel : ViewModelBase
{
    Project? proj;

    [ObservableProperty]
    private string? projRoad;

    [ObservableProperty]
    private string? projDescription;

    [ObservableProperty]
    private string? projEncoder;

    [ObservableProperty]
    private string? xlsxFile;

    [ObservableProperty]
    private string? projTrecho;

    [ObservableProperty]
    private decimal projInitialKM;

    [ObservableProperty]
    private decimal projEndKM;

    [ObservableProperty]
    private int projDisplacement;

    [ObservableProperty]
    private decimal projPulse;

    [ObservableProperty]
    private string? projXmlPath;

    public void SetContext(int projId)
    {
        // Must run before SaveProjEdit, which writes back into this same project instance and then
        // saves the shared context.
        proj = CrudHelper.GetProjectById(projId);

        // Assigning the backing fields raises no change notification, so bound inputs show these
        // values only if they are read after this call.
        projRoad = proj.Road;
        projDescription = proj.ProjectDescription;
        projEncoder = proj.CoderName;
        // Km, displacement, pulse and XML path are not loaded from the project here and keep their
        // defaults.
        projTrecho = proj.Section;
    }

    public void SaveProjEdit()
    {
        proj.Road = ProjRoad;
        proj.ProjectDescription = projDescription;
        proj.CoderName = projEncoder;
        proj.Section = projTrecho;
        // An empty path skips the import, and only names ending in ".xlsx" or ".csv" are imported;
        // any other extension is ignored without notice.
        if (!string.IsNullOrEmpty(XlsxFile))
        {
            // The suffix check ignores case, so "DATA.XLSX" matches too.
            if (xlsxFile.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                XlsxHandler.InputXlsx(proj.ProjectId.Value, XlsxFile);
            }
            else if (xlsxFile.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
            {
                XlsxHandler.InputCsv(proj.ProjectId.Value, XlsxFile);
            }
        }

        // Runs after the import, so the edited fields and whatever the import tracked in the
        // shared context are committed together.
        CrudHelper.dbCtx.SaveChanges();
    }
}
