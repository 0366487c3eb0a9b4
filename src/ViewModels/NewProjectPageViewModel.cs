/*
 * Backs the new-project form: it holds the text and KM fields, builds an InputXML from the chosen
 * log file, and derives pulse, displacement and distance from it. Setting ProjXmlPath clears
 * isDistanceCalculated and calls LoadXmlProj, which parses the file once and caches the results
 * until the path is set again. The KM setters call LoadXmlProj to derive the opposite KM from the
 * cached distance. Each SaveProject overload adds a Project, creates its per-image records, moves
 * camera folders and saves again. ValidateNewProj builds a localized message that lists every
 * empty required field.
 */
using priveTia.Business;
using priveTia.DTO;
using priveTia.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Avalonia.Notification;
using CommunityToolkit.Mvvm.Input;
using NetTopologySuite.Geometries;
using Serilog;

namespace priveTia.ViewModels;

public partial class NewProjectPageViewModel : ViewModelBase
{
    [ObservableProperty] private INotificationMessageManager manager;

    public bool isNotLoading { get; set; } = true;
    /// <summary>
    /// Built by LoadXmlProj from projXmlPath, so a path must be set before either SaveProject runs,
    /// since both read its logs.
    /// </summary>
    public InputXML xmlLog;

    [ObservableProperty] private string projRoad;
    [ObservableProperty] private string projDescription;
    [ObservableProperty] private string projEncoder;
    [ObservableProperty] private string projPath;
    [ObservableProperty] private string projTrecho;

    /// <summary>
    /// Filled by OutputRepeatedCoordinatesError each time a non-empty XML path is set;
    /// hasCoordinateError holds that call's return value.
    /// </summary>
    public Dictionary<(decimal, decimal), List<int>> errorDictionary;
    public bool hasCoordinateError = false;

    /// <summary>
    /// Stops a KM setter's recomputation from bouncing back: setting ProjInitialKM to 10 runs
    /// LoadXmlProj(StartKM), which assigns ProjEndKM, and that setter then sees isUpdating and
    /// skips its own reload.
    /// </summary>
    private bool isUpdating = false;

    private decimal? projInitialKM = 0;

    public decimal? ProjInitialKM
    {
        get => projInitialKM;
        set
        {
            // The value is stored before LoadXmlProj runs, because LoadXmlProj reads ProjInitialKM
            // through the property.
            SetProperty(ref projInitialKM, value);
            if (!isUpdating && !string.IsNullOrEmpty(projXmlPath))
            {
                isUpdating = true;
                LoadXmlProj(LoadXmlOption.StartKM);
                isUpdating = false;
            }
        }
    }

    private decimal? projEndKM = 0;

    public decimal? ProjEndKM
    {
        get => projEndKM;
        set
        {
            SetProperty(ref projEndKM, value);
            if (!isUpdating && !string.IsNullOrEmpty(projXmlPath))
            {
                isUpdating = true;
                LoadXmlProj(LoadXmlOption.EndKM);
                isUpdating = false;
            }
        }
    }

    [ObservableProperty] private decimal projDisplacement;
    [ObservableProperty] private decimal projPulse;
    [ObservableProperty] private bool isPhotosNotSelected = true;
    private bool isPulseNegative;

    public bool IsPulseNegative
    {
        get => isPulseNegative;
        set
        {
            SetProperty(ref isPulseNegative, value);
            if (projXmlPath != "" && projXmlPath != null)
            {
                LoadXmlProj(LoadXmlOption.StartKM);
            }
        }
    }

    public String firstImage;
    public String lastImage;
    private String projXmlPath;
    public bool isDistanceCalculated = false;

    public String ProjXmlPath
    {
        get => projXmlPath;
        set
        {
            // The KM fields are recomputed from the new file only when the path is neither null
            // nor empty, so clearing the path leaves them as they are.
            SetProperty(ref projXmlPath, value);
            if (projXmlPath != "" && projXmlPath != null)
            {
                // Forces LoadXmlProj to build a new InputXML for this path instead of reusing the
                // previous file's cached values.
                isDistanceCalculated = false;
                LoadXmlProj(LoadXmlOption.StartKM);
                hasCoordinateError = xmlLog.OutputRepeatedCoordinatesError(xmlLog.logs, out this.errorDictionary);
            }
        }
    }

    private decimal CalculatedDistance;
    private decimal CalculatedPulse;
    private decimal CalculatedDisplacement;

    [ObservableProperty]
    private ObservableCollection<string> xmlFiles;

    public RelayCommand loadXmlProj { get; }
    public RelayCommand saveXmlProj { get; }

    public RelayCommand reloadPage { get; }

    public NewProjectPageViewModel()
    {
        reloadPage = new RelayCommand(ReloadPage);
    }

    private void ReloadPage()
    {
        // ProjXmlPath is cleared last: while the old path is still set, the KM assignments still
        // run LoadXmlProj on the cached values, and the later assignments then overwrite what it
        // produced.
        ProjRoad = "";
        ProjDescription = "";
        ProjEncoder = "";
        ProjPath = "";
        ProjTrecho = "";
        ProjInitialKM = 0;
        ProjEndKM = 0;
        ProjDisplacement = 0;
        ProjPulse = 0;
        ProjXmlPath = "";
    }

    public enum LoadXmlOption
    {
        StartKM,
        EndKM
    }

    /// <summary>
    /// Builds InputXML and runs calculatePulse only while isDistanceCalculated is false. It then
    /// derives one KM from the other using the cached distance, truncating to one decimal. Finally
    /// it clamps both KMs at zero and publishes displacement and pulse.
    /// </summary>
    public void LoadXmlProj(LoadXmlOption StartOrEnd)
    {
        if (!isDistanceCalculated)
        {
            xmlLog = new InputXML(this.projXmlPath);
            // With no photos selected the bounds are 0 and 0. Otherwise each image name's part
            // before the first '.' is parsed as an int, so "1234.jpg" gives 1234; Int32.Parse
            // throws if that part is not numeric.
            if (IsPhotosNotSelected)
            {
                xmlLog.calculatePulse(xmlLog.logs, 0, 0, out CalculatedDisplacement, out CalculatedPulse,
                    out CalculatedDistance);
            }
            else
            {
                xmlLog.calculatePulse(xmlLog.logs, Int32.Parse(this.firstImage.Split('.')[0]),
                    Int32.Parse(this.lastImage.Split('.')[0]), out CalculatedDisplacement, out CalculatedPulse,
                    out CalculatedDistance);
            }

            // Later KM, pulse-sign or photo-selection changes reuse these values until ProjXmlPath
            // is set again.
            isDistanceCalculated = true;
        }

        switch (StartOrEnd)
        {
            case LoadXmlOption.StartKM:
                if (!IsPulseNegative)
                {
                    // Truncation rounds toward zero at one decimal: start 12.0 plus distance 3.47
                    // gives 15.47, then 154.7, truncated to 154, so the end is 15.4.
                    ProjEndKM = Math.Truncate((this.ProjInitialKM + CalculatedDistance).Value * 10) / 10;
                }
                else
                {
                    // A negative pulse means KM decreases along the log, so the distance is
                    // subtracted. Start 2.0 with distance 3.47 gives -1.4, which the clamp below
                    // turns into 0.
                    ProjEndKM = Math.Truncate((this.ProjInitialKM - CalculatedDistance).Value * 10) / 10;
                }

                break;
            case LoadXmlOption.EndKM:
                if (!IsPulseNegative)
                {
                    // The inverse of the StartKM case: the start is derived from the end,
                    // subtracting for a positive pulse and adding for a negative one.
                    ProjInitialKM = Math.Truncate((this.ProjEndKM - CalculatedDistance).Value * 10) / 10;
                }
                else
                {
                    ProjInitialKM = Math.Truncate((this.ProjEndKM + CalculatedDistance).Value * 10) / 10;
                }

                break;
        }

        ProjDisplacement = this.CalculatedDisplacement / 1000;
        ProjPulse = this.CalculatedPulse;
        // The clamps assign through the properties, so their setters can trigger a further
        // recomputation while the path is set.
        if (ProjInitialKM < 0)
        {
            ProjInitialKM = 0;
        }

        if (ProjEndKM < 0)
        {
            ProjEndKM = 0;
        }

        // The sign is flipped only for display; both SaveProject overloads pass
        // Math.Abs(ProjPulse).
        if (IsPulseNegative)
        {
            ProjPulse = -ProjPulse;
        }
    }


    /// <summary>
    /// First replaces the loaded logs with the given list. The project is saved once before the
    /// image records are built so that ProjectId is available for the lookup below. Any exception
    /// in the try block is logged, and the method returns false.
    /// </summary>
    public async Task<bool> SaveProject(List<LogXML> logsXml)
    {
        this.xmlLog.logs = logsXml;
        Project CreatedProject = new Project();
        CreatedProject.ProjectPath = this.projPath;
        CreatedProject.ProjectDescription = this.projDescription;
        CreatedProject.Road = this.projRoad;
        CreatedProject.CoderName = this.projEncoder;
        CreatedProject.Section = this.projTrecho;
        CreatedProject.Status = 0;
        CreatedProject.KmStart = projInitialKM!.Value;
        CreatedProject.KmEnd = projEndKM!.Value;
        CreatedProject.SurveySheetName = Path.GetFileName(ProjXmlPath);
        try
        {
            CrudHelper.dbCtx.Projects.Add(CreatedProject);
            CrudHelper.dbCtx.SaveChanges();
            // The ID range covers either the whole log or the first logs whose Odometro equals the
            // first and last image numbers. If no log matches, First throws, the outer catch runs,
            // and false is returned, but only after the project row has already been saved.
            if (isPhotosNotSelected)
            {
                int idInicial = this.xmlLog.logs.First().Id;
                int idFinal = this.xmlLog.logs.Last().Id;
                // Images are placed under "CAM 1" and "CAM 2" inside the project path.
                CrudHelper.CreateProjectXml(this.xmlLog, CreatedProject, idInicial, idFinal,
                    System.IO.Path.Combine(projPath, "CAM 1"),
                    System.IO.Path.Combine(projPath, "CAM 2"), Math.Abs(this.ProjPulse));
            }
            else
            {
                int idInicial = this.xmlLog.logs
                    .Where(log => Int32.Parse(this.firstImage.Split('.')[0]) == log.Odometro).First()
                    .Id;
                int idFinal = this.xmlLog.logs.Where(
                    log => Int32.Parse(this.lastImage.Split('.')[0]) == log.Odometro
                ).First().Id;

                CrudHelper.CreateProjectXml(this.xmlLog, CreatedProject, idInicial, idFinal,
                    System.IO.Path.Combine(projPath, "CAM 1"),
                    System.IO.Path.Combine(projPath, "CAM 2"), Math.Abs(this.ProjPulse));
            }

            List<CodingImage> findPhotosOfProject;
            // A failed image lookup is swallowed: the folder export is skipped, yet the project is
            // still saved and true is returned.
            try
            {
                findPhotosOfProject =
                    await CrudHelper.FindCodingImagesByProjectId((int)CreatedProject.ProjectId);
            }
            catch (Exception e)
            {
                findPhotosOfProject = null;
            }

            if (findPhotosOfProject != null)
            {
                // The project path is replaced by the folder that OutputCamFolders returns, and
                // the final SaveChanges persists it.
                CreatedProject.ProjectPath =
                    await ExportImportHandler.OutputCamFolders(findPhotosOfProject,
                        ExportImportHandler.CamFolderOption.OptionImport, CreatedProject);
            }

            CrudHelper.dbCtx.SaveChanges();
            return true;
        }
        catch (Exception e)
        {
            Log.Error(e,"Error Creating Project");
            return false;
        }
    }

    /// <summary>
    /// Follows the same flow as the list overload but builds the records from the densified line
    /// string. It keeps the loaded logs unchanged and uses them only for the ID range and the first
    /// log's DataHora.
    /// </summary>
    public async Task<bool> SaveProject(LineString densifiedLineString)
    {
        Project CreatedProject = new Project();
        CreatedProject.ProjectPath = this.projPath;
        CreatedProject.ProjectDescription = this.projDescription;
        CreatedProject.Road = this.projRoad;
        CreatedProject.CoderName = this.projEncoder;
        CreatedProject.Section = this.projTrecho;
        CreatedProject.Status = 0;
        CreatedProject.KmStart = projInitialKM!.Value;
        CreatedProject.KmEnd = projEndKM!.Value;
        CreatedProject.SurveySheetName = Path.GetFileName(ProjXmlPath);
        try
        {
            CrudHelper.dbCtx.Projects.Add(CreatedProject);
            CrudHelper.dbCtx.SaveChanges();
            if (isPhotosNotSelected)
            {
                int idInicial = this.xmlLog.logs.First().Id;
                int idFinal = this.xmlLog.logs.Last().Id;
                CrudHelper.CreateProjectKml(densifiedLineString, CreatedProject, idInicial, idFinal,
                    System.IO.Path.Combine(projPath, "CAM 1"),
                    System.IO.Path.Combine(projPath, "CAM 2"), this.xmlLog.logs[0].DataHora);
            }
            else
            {
                int idInicial = this.xmlLog.logs
                    .Where(log => Int32.Parse(this.firstImage.Split('.')[0]) == log.Odometro).First()
                    .Id;
                int idFinal = this.xmlLog.logs.Where(
                    log => Int32.Parse(this.lastImage.Split('.')[0]) == log.Odometro
                ).First().Id;

                CrudHelper.CreateProjectKml(densifiedLineString, CreatedProject, idInicial, idFinal,
                    System.IO.Path.Combine(projPath, "CAM 1"),
                    System.IO.Path.Combine(projPath, "CAM 2"), this.xmlLog.logs[0].DataHora);
            }

            List<CodingImage> findPhotosOfProject;
            try
            {
                findPhotosOfProject =
                    await CrudHelper.FindCodingImagesByProjectId((int)CreatedProject.ProjectId);
            }
            catch (Exception e)
            {
                findPhotosOfProject = null;
            }

            if (findPhotosOfProject != null)
            {
                CreatedProject.ProjectPath =
                    await ExportImportHandler.OutputCamFolders(findPhotosOfProject,
                        ExportImportHandler.CamFolderOption.OptionImport, CreatedProject);
            }

            CrudHelper.dbCtx.SaveChanges();
            return true;
        }
        catch (Exception e)
        {
            Log.Error(e, "Error Creating Project");
            return false;
        }
    }

    /// <summary>
    /// Appends one localized fragment per empty field, in a fixed order, to the header message. The
    /// message is returned even when every field is valid, in which case it holds just the header.
    /// Only null or "" counts as empty, so whitespace-only text passes.
    /// </summary>
    public bool ValidateNewProj(out string invalidFields)
    {
        var invalidFieldsMsgToReturn =  Localizer.Localizer.Instance["InvalidFieldsMsg"];
        var validFields = true;
        if (this.ProjPath is null or "")
        {
            invalidFieldsMsgToReturn += Localizer.Localizer.Instance["InvalidPath"];
            validFields = false;
        }

        if (this.ProjDescription is null or "")
        {
            invalidFieldsMsgToReturn +=  Localizer.Localizer.Instance["InvalidDesc"];
            validFields = false;
        }

        if (this.ProjEncoder is null or "")
        {
            invalidFieldsMsgToReturn +=  Localizer.Localizer.Instance["InvalidCoder"];
            validFields = false;
        }

        if (this.ProjRoad is null or "")
        {
            invalidFieldsMsgToReturn +=  Localizer.Localizer.Instance["InvalidRoad"];
            validFields = false;
        }

        if (this.ProjTrecho is null or "")
        {
            invalidFieldsMsgToReturn +=  Localizer.Localizer.Instance["InvalidTrecho"];
            validFields = false;
        }

        if (this.ProjXmlPath is null or "")
        {
            invalidFieldsMsgToReturn += Localizer.Localizer.Instance["InvalidXmlPath"];
            validFields = false;
        }

        invalidFields = invalidFieldsMsgToReturn;

        return validFields;
    }
}
