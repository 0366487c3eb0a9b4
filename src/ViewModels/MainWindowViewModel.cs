/*
 * Drives page navigation: one view model per page is built at start, and each public method moves
 * data between pages as needed and sets Content to the next page. The window opens on the login
 * page, and a successful login leads to the main page. New projects go from the new-project page
 * through image selection and input correction; there the chosen track is saved and the project
 * list reloaded. Opening a project loads its codings, images and segment grid before the coding
 * page is shown. All pages share the database context taken from CrudHelper.dbCtx.
 */
using Avalonia.Notification;
using CommunityToolkit.Mvvm.ComponentModel;
using priveTia.DTO;
using priveTia.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using MsBox.Avalonia.Enums;
using Avalonia.Controls;
using Microsoft.EntityFrameworkCore;
using priveTia.Business;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia;
using MsBox.Avalonia.Models;

namespace priveTia.ViewModels
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The same context object as CrudHelper.dbCtx, used here for project and coding-image
        /// queries.
        /// </summary>
        public PersistenceContext PersistentCtx;

        [ObservableProperty]
        public ViewModelBase _content;

        public NewProjectPageViewModel NewProjectPage;
        public MainPageViewModel MainPage;
        public ConfigPageViewModel ConfigPage;
        public LoginPageViewModel LoginPage;
        public CodingPageViewModel CodingPage;
        public ProjectsPageViewModel ProjectsPage;
        public ImageSelectionPageViewModel ImageSelectionPage;
        public EditProjectPageViewModel EditProjectPage;
        public InputCorrectionPageViewModel InputCorrectionPage;

        public RelayCommand<string> codingHotkeyManager { get; }
        public MainWindowViewModel()
        {
            PersistentCtx = CrudHelper.dbCtx;
            // Built once here so bindings keep one command object; it passes the hotkey string to
            // CodingHotkeyManager.
            codingHotkeyManager = new RelayCommand<string>(CodingHotkeyManager);
            InitializeViews(PersistentCtx);

            Content = LoginPage;
        }

        public void InitializeViews(PersistenceContext ctx)
        {
            // Any exception is only logged, so pages built before the failure stay set and the
            // rest remain null.
            try
            {
                NewProjectPage = new NewProjectPageViewModel();
                MainPage = new MainPageViewModel();
                ConfigPage = new ConfigPageViewModel();
                LoginPage = new LoginPageViewModel(ctx.Users);
                CodingPage = new CodingPageViewModel();
                ProjectsPage = new ProjectsPageViewModel(ctx.Projects);
                ImageSelectionPage = new ImageSelectionPageViewModel();
                EditProjectPage = new EditProjectPageViewModel();
                InputCorrectionPage = new InputCorrectionPageViewModel();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error Initializing Views");
            }
        }

        //These methods set the content of the window to the page the called
        public void Projects()
        {
            // Replaces the earlier view model object with a new one built from the current
            // Projects set.
            ProjectsPage = new ProjectsPageViewModel(PersistentCtx.Projects);
            ProjectsPage.Manager = new NotificationMessageManager();
            Content = ProjectsPage;
        }
        /// <summary>
        /// MainView repeats the login check with the stored credentials; neither call is awaited,
        /// so Coding starts without waiting for MainView to finish.
        /// </summary>
        public void ProjectsDoubleTap()
        {
            MainView();
            Coding();
        }
        public void ProjectsReload()
        {
            // Unlike Projects, keeps the same view model object and only replaces its collection
            // and notification manager.
            ProjectsPage.Projects = new ObservableCollection<Project>(PersistentCtx.Projects);
            ProjectsPage.Manager = new NotificationMessageManager();

            Content = ProjectsPage;
        }
        public void EditProjectSave()
        {
            // Saves first so the reloaded list already shows the edit.
            EditProjectPage.SaveProjEdit();
            ProjectsReload();
        }

        public void EditProject()
        {
            if (ProjectsPage.SelecProject != null)
            {
                EditProjectPage.SetContext((int)ProjectsPage.SelecProject.ProjectId);
                Content = EditProjectPage;
            }
            else
            {
                // The dialog task is not awaited, and Content stays on the current page.
                DialogHelper.ShowOkDialog("NoProjectSelected", "SelectProject", Icon.Error);
            }
        }


        public async void SaveSelectionImagePage()
        {
            // Both the first and the last photo must be picked before the new-project page can
            // continue.
            if (ImageSelectionPage.isFirstPhotoSelected && ImageSelectionPage.isLastPhotoSelected)
            {
                NewProjectPage.IsPhotosNotSelected = false;
                NewProjectPage.lastImage = ImageSelectionPage.LastImage;
                NewProjectPage.firstImage = ImageSelectionPage.FirstImage;
                NewProjectPage.isDistanceCalculated = false;
                // isDistanceCalculated is reset before the log is reloaded for the new first and
                // last images.
                NewProjectPage.LoadXmlProj(NewProjectPageViewModel.LoadXmlOption.StartKM);
                Content = NewProjectPage;
            }
            else
            {
                var warningMessage = "";
                // The text for each missing photo is appended in order with no separator, so with
                // neither picked both texts run together.
                if (!ImageSelectionPage.isFirstPhotoSelected)
                {
                    warningMessage += Localizer.Localizer.Instance["FirstPhotoNotSelected"];
                }
                if (!ImageSelectionPage.isLastPhotoSelected)
                {
                    warningMessage += Localizer.Localizer.Instance["LastPhotoNotSelected"];
                }

                var msg = new MessageBoxCustomParams
                {
                    ButtonDefinitions = new List<ButtonDefinition>
                    {
                        new ButtonDefinition
                        {
                            Name = "Ok"
                        }
                    },
                    ContentTitle = Localizer.Localizer.Instance["Warning"],
                    ContentMessage = warningMessage,
                    Icon = MsBox.Avalonia.Enums.Icon.Error,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    CanResize = false,
                    MaxWidth = 500,
                    MaxHeight = 800,
                    SizeToContent = SizeToContent.Width
                };

                msg.ShowInCenter = true;
                msg.Topmost = false;

                var box = MessageBoxManager.GetMessageBoxCustom(msg);

                await box.ShowAsync();
            }
        }
        public async void Coding()
        {
            try
            {
                // With no project selected nothing happens and Content is unchanged.
                if (ProjectsPage?.SelecProject != null)
                {
                    // Resets the coding page to its first segment before the project's data is
                    // loaded.
                    CodingPage.segment = 0;
                    CodingPage.SegmentCurrent = 1;
                    MainPage.IsNotLoading = false;
                    DialogHelper.ShowLoadingQueryNotification(Localizer.Localizer.Instance["LoadingCodings"], Localizer.Localizer.Instance["ChangeToCodings"], MainPage.Manager);
                    // loadCodingContext logs and swallows its own errors, so the coding page is
                    // still shown after a failed load.
                    await loadCodingContext();
                    await DialogHelper.DismissLoadingNotification(MainPage.Manager);
                    MainPage.IsNotLoading = true;
                    Content = CodingPage;

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Entering coding without selecting a project");
            }
        }

        public void Config()
        {
            ConfigPage.configLanguage();
            ConfigPage.configStretch();

            ConfigPage.ExportPath = ConfigManager.GetExportPath();

            Content = ConfigPage;
        }

        public void CancelConfig()
        {
            // Reloads ConfigPage.initialLanguage so a language changed on the config page does not
            // stay in effect after cancelling; the returned task is discarded.
            _ = Localizer.Localizer.Instance.LoadLanguage(ConfigPage.initialLanguage);
            Content = MainPage;
        }

        public void SaveConfig()
        {
            ConfigManager.SetLanguage(ConfigPage.language);
            ConfigManager.SetInputErrorLimit((int)ConfigPage.InputErrorLimit);
            ConfigManager.SetStretchType(ConfigPage.currentStretch);
            ConfigManager.SetExportPath(ConfigPage.ExportPath);

            Content = MainPage;
        }

        public async void MainView()
        {
            // Each entry into the main page checks the login again; a failed check leaves Content
            // as it is.
            if (await LoginPage.TryLogin())
            {
                MainPage.Manager = new NotificationMessageManager();
                Content = MainPage;
            }
        }

        public void ImageSelect()
        {
            // With no project log path chosen, the click does nothing.
            if (NewProjectPage.ProjXmlPath != null)
            {
                // A "CAM 1" folder without photos is refused as a missing one is: there is nothing to pick.
                if (!System.IO.Path.Exists(System.IO.Path.Combine(NewProjectPage.ProjPath, "CAM 1")) || !Directory.EnumerateFiles(System.IO.Path.Combine(NewProjectPage.ProjPath, "CAM 1")).Any())
                {
                    DialogHelper.ShowOkDialog("Error", "NoPhotoFolder", Icon.Error);
                }
                else
                {
                    // An empty path passes the outer check but still leads nowhere here.
                    if (NewProjectPage.ProjXmlPath != null && NewProjectPage.ProjXmlPath != "")
                    {
                        ImageSelectionPage.loadPhotosList(System.IO.Path.Combine(NewProjectPage.ProjPath, "CAM 1"));
                        Content = ImageSelectionPage;
                    }
                }
            }
        }

        public void NewProject()
        {
            NewProjectPage.Manager = new NotificationMessageManager();
            Content = NewProjectPage;
        }

        public void NewProjectReload()
        {
            NewProjectPage = new NewProjectPageViewModel();
            ImageSelectionPage = new ImageSelectionPageViewModel();

            NewProjectPage.Manager = new NotificationMessageManager();

            Content = NewProjectPage;
        }

        public void NewProjectNextButton()
        {
            try
            {

                // The validation message is shown only when validation fails.
                if (NewProjectPage.ValidateNewProj(out string localizedMsgValidationReturn))
                {
                    // A project description already stored in the database blocks creation.
                    if (CrudHelper.dbCtx.Projects.Where(p => p.ProjectDescription == NewProjectPage.ProjDescription).Count() <= 0)
                    {
                        InputCorrectionPage.errorDic = NewProjectPage.errorDictionary;
                        InputCorrectionPage.xmlLogs = NewProjectPage.xmlLog.logs;
                        // Interpolation changes its own copies, so the recorded logs stay as read.
                        InputCorrectionPage.xmlInterpolatedLogs = NewProjectPage.xmlLog.logs.Select(log => log.Copy()).ToList();
                        // Must run after the three fields above are set, since it reads errorDic
                        // and xmlLogs and writes into xmlInterpolatedLogs.
                        InputCorrectionPage.interpolateXml();

                        InputCorrectionPage.Manager = new NotificationMessageManager();

                        Content = InputCorrectionPage;
                    }
                    else
                    {
                        DialogHelper.ShowOkDialog("Error", "ProjectAlreadyExists", Icon.Error);
                    }
                }
                else
                {
                    DialogHelper.ShowOkDialog("InvalidFields", "", Icon.Error, localizedMsgValidationReturn);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Erro na criação de projeto");
                DialogHelper.ShowOkDialog("Warning", "CheckLogs", Icon.Error);
            }
        }

        public async void InputCorrectionUseButton(string parameter)
        {
            // The loading notification and IsNotUpdating are restored both on success and in the
            // catch, so the page is not left busy after an exception.
            DialogHelper.ShowLoadingQueryNotification(Localizer.Localizer.Instance["CreateProject"], Localizer.Localizer.Instance["CreatingProject"], InputCorrectionPage.Manager);

            InputCorrectionPage.IsNotUpdating = false;

            try
            {
                bool validated;
                // "xml" saves the logs as recorded, "interpolated" saves the corrected copies, and
                // any other value saves the KML line resampled by DensifyLineString.
                if (parameter == "xml")
                {
                    validated = await NewProjectPage.SaveProject(InputCorrectionPage.xmlLogs);
                    // When SaveProject reports false, the project list is not reloaded and Content
                    // stays on input correction.
                    if (validated)
                    {
                        ProjectsReload();
                    }
                }
                else if (parameter == "interpolated")
                {
                    validated = await NewProjectPage.SaveProject(InputCorrectionPage.xmlInterpolatedLogs);
                    if (validated)
                    {
                        ProjectsReload();
                    }
                }
                else
                {
                    var lineStringKml = InputCorrectionPage.DensifyLineString(InputCorrectionPage.LineStringKml);
                    validated = await NewProjectPage.SaveProject(lineStringKml);
                    if (validated)
                    {
                        ProjectsReload();
                    }
                }

                await DialogHelper.DismissLoadingNotification(InputCorrectionPage.Manager);
                InputCorrectionPage.IsNotUpdating = true;
            }
            catch (Exception ex)
            {
                await DialogHelper.DismissLoadingNotification(InputCorrectionPage.Manager);
                InputCorrectionPage.IsNotUpdating = true;

                Log.Error(ex, "Error Creating Project");
            }
        }

        public async void NewProjectSaveButton()
        {
        }

        private async Task loadCodingContext()
        {
            try
            {
                // The selected project's id, record and folder are copied before its codings are
                // fetched.
                CodingPage.projectId = (int)ProjectsPage.SelecProject.ProjectId;
                CodingPage.currentProject = CrudHelper.GetProjectById((int)ProjectsPage.SelecProject.ProjectId);
                CodingPage.projPath = ProjectsPage.SelecProject.ProjectPath;
                CodingPage.ImageStretch = ConfigManager.GetStretchType();
                CodingPage.codingCtx = await CrudHelper.LoadProjectCodings((int)ProjectsPage.SelecProject.ProjectId);

                var listCodingId = CodingPage.codingCtx.Select(c => c.CodingId).ToList();
                // Fetches only the coding images whose CodingId belongs to one of this project's
                // codings.
                CodingPage.codingImagesCtx = await PersistentCtx.CodingImages.Where(codingImage => listCodingId.Any(id => id == codingImage.CodingId)).ToListAsync();

                // Runs only after every field above has been filled from the selected project.
                CodingPage.SetContext();
                CodingPage.PopulateGridSegData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Loading coding context error.");
            }
        }

        public void CodingHotkeyManager(string hotkey)
        {
            // Hotkeys are ignored unless the coding page is showing.
            if (Content.Equals(CodingPage))
            {
                // F1 to F8 select tabs 0 to 7; the switch has no default arm, so any other string
                // throws a SwitchExpressionException.
                CodingPage.SelectedTab = hotkey switch
                {
                    "F1" => 0,
                    "F2" => 1,
                    "F3" => 2,
                    "F4" => 3,
                    "F5" => 4,
                    "F6" => 5,
                    "F7" => 6,
                    "F8" => 7
                };
            }
        }

    }
}
