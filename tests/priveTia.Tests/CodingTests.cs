/*
 * Tests for the coding screen. A project is first saved through NewProjectPageViewModel from a
 * generated survey. Its codings are then loaded into CodingPageViewModel, edited through
 * view-model properties or the controls, and saved. Each test checks the result in the page, in
 * codingCtx, after reopening, or in the sheet from XlsxHandler.ExecuteOutput. All projects live in
 * the shared CrudHelper.dbCtx, so each test gives its project a description no other test uses.
 * OpenCoding needs SelecProject set before Coding is called.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using ClosedXML.Excel;
using priveTia.Business;
using priveTia.DTO;
using priveTia.Helper;
using priveTia.ViewModels;
using priveTia.Views;
using Xunit;

namespace priveTia.Tests
{
    public class CodingTests
    {
        /// <summary>
        /// A project made by the new-project flow from a survey of 350 m: three 100 m segments,
        /// with photos in both cameras.
        /// </summary>
        public static async Task<Project> NewProject(string name)
        {
            var folder = TestSetup.MakeSurvey(name, 350);
            var xmlPath = Path.Combine(folder, "log.xml");

            var newProject = new NewProjectPageViewModel
            {
                IsPhotosNotSelected = true, ProjInitialKM = 0, ProjPath = folder,
                ProjDescription = name, ProjRoad = "BR-101", ProjEncoder = "tester", ProjTrecho = name,
            };
            // The log is read through ProjXmlPath, and SaveProject is then handed the entries of
            // xmlLog.logs, so the path has to be set before that call.
            newProject.ProjXmlPath = xmlPath;
            Assert.True(await newProject.SaveProject(newProject.xmlLog.logs));
            // The project is found again by its description; Single throws if a second project in
            // the shared context has the same one.
            return CrudHelper.dbCtx.Projects.Single(p => p.ProjectDescription == name);
        }

        private static async Task OpenCoding(MainWindowViewModel window, Project project)
        {
            // Coding opens whatever project is selected on the projects page, so the selection
            // comes first.
            window.ProjectsPage.SelecProject = project;
            window.Coding();
            // Polls at most 300 times at 20 ms, about six seconds, because the page may be swapped
            // in after Coding returns; the Assert.Same below fails the test if it never is.
            for (int i = 0; i < 300 && window.Content != window.CodingPage; i++)
                await Task.Delay(20);
            Assert.Same(window.CodingPage, window.Content);
        }

        [AvaloniaFact]
        public async Task Coding_FromTheWindow_SavesTwoSegments_ThatReopenAndExportAsStoredCodes()
        {
            var project = await NewProject("coding-job");
            var window = new MainWindowViewModel();
            window.LoginPage.txtLogin = "admin";
            window.LoginPage.txtPassword = "admin";
            window.MainView();
            // A real window is shown so that the key press below travels through the view's key
            // handling.
            var mainWindow = new MainWindow { DataContext = window };
            mainWindow.Show();

            await OpenCoding(window, project);
            var page = window.CodingPage;
            Assert.Equal(3, page.Segments.Count);
            // segment is the zero-based index of the current segment and SegmentCurrent its
            // one-based number.
            Assert.Equal((0, 1), (page.segment, page.SegmentCurrent));
            Assert.Contains(page.Photos, p => p.Camera == "CAM 1");
            Assert.Contains(page.Photos, p => p.Camera == "CAM 2");
            // Runs queued UI work so that the view is built before a key is sent to it.
            Dispatcher.UIThread.RunJobs();
            // F3 must select the third tab, index 2, both in the view model and in the TabControl
            // on screen.
            mainWindow.KeyPressQwerty(PhysicalKey.F3, RawInputModifiers.None);
            Assert.Equal(2, page.SelectedTab);
            Assert.Equal(2, mainWindow.GetLogicalDescendants().OfType<TabControl>().Single().SelectedIndex);

            // Segment 1: speed limit 25, curvature 2, no delineation; next saves and moves on.
            page.CarSpeedLimit = 0;
            // Screen values are list indexes, not stored codes: speed index 0 exports as 25 and
            // curvature index 1 as 2, as the sheet checks below show.
            page.Curvature = 1;
            page.Delineation = false;
            // NextSegment stores segment 1 before moving, which marks it coded.
            page.NextSegment();
            // Segment 2: median 11, sight distance 2.
            page.MedianType = 0;
            page.VisibilityDistance = 1;
            // Segment 2 is saved in place, so segment 3 stays uncoded.
            page.SaveCoding();
            Assert.Equal(new[] { true, true, false }, page.Segments.Select(s => s.Coded));

            // Leaving for the projects list and reopening reloads from storage, so the checks that
            // follow read saved values, not ones held in memory.
            window.Projects();
            await OpenCoding(window, project);
            Assert.Equal((0, 1, false), (page.CarSpeedLimit, page.Curvature, page.Delineation));
            Assert.Equal(new[] { true, true, false }, page.Segments.Select(s => s.Coded));
            // Selecting index 1 must load segment 2's values and move the index and the number
            // together.
            page.SelectedSegment = 1;
            Assert.Equal((1, 2, 0, 1), (page.segment, page.SegmentCurrent, page.MedianType, page.VisibilityDistance));

            // Only coded segments are exported.
            var sheet = new XLWorkbook(await XlsxHandler.ExecuteOutput(project.ProjectId.Value, 0)).Worksheet(1);
            Assert.Equal((25, 2, 2), (sheet.Cell(2, 23).GetValue<int>(), sheet.Cell(2, 43).GetValue<int>(), sheet.Cell(2, 48).GetValue<int>()));
            Assert.Equal((11, 2), (sheet.Cell(3, 27).GetValue<int>(), sheet.Cell(3, 62).GetValue<int>()));
            // Segment 2's lists were left empty: moving there must not store the cleared lists.
            Assert.True(sheet.Cell(3, 23).IsEmpty() && sheet.Cell(3, 43).IsEmpty());
            // Row 4 stays empty because the uncoded third segment is not exported.
            Assert.True(sheet.Cell(4, 1).IsEmpty());
            mainWindow.Close();
        }

        [AvaloniaFact]
        public async Task StoredCodes_ShowAsScreenValues_AndSaveBackUnchanged()
        {
            var project = await NewProject("coding-read");
            // The page is fed stored codings directly, with no window or view.
            var page = new CodingPageViewModel { codingCtx = await CrudHelper.LoadProjectCodings(project.ProjectId.Value) };
            page.PopulateGridSegData();
            var c = page.codingCtx[0];
            // Codes are written straight onto the stored coding, and some are left null, to test
            // translation in both directions.
            c.SpeedLimit = 1; c.MedianType = 2; c.Curvature = 3; c.SightDistance = null;
            c.CentrelineRumbleStrips = 2; c.StreetLighting = 1; c.Delineation = 1; c.DifferentialSpeeds = null;

            // SetContext turns stored codes into screen values: speed code 1 becomes list index
            // 12, median 2 becomes 10, curvature 3 becomes 2, and null stays null.
            page.SetContext();
            Assert.Equal((12, 10, 2, null), (page.CarSpeedLimit, page.MedianType, page.Curvature, page.VisibilityDistance));
            // Rumble strips 2 and delineation 1 show as ticked, lighting 1 as unticked: check
            // boxes treat 2 as ticked, except delineation, which uses 1.
            Assert.Equal((true, false, true, null), (page.SoundMiddle, page.PublicLighthing, page.Delineation, page.DifferentialSpeed));

            // Saving with no edit must map each screen value back to the same code, nulls
            // included.
            page.SaveCoding();
            Assert.Equal((1, 2, 3, null), (c.SpeedLimit, c.MedianType, c.Curvature, c.SightDistance));
            Assert.Equal((2, 1, 1, null), (c.CentrelineRumbleStrips, c.StreetLighting, c.Delineation, c.DifferentialSpeeds));
        }

        /// <summary>
        /// Through the screen: choosing a list's last item stores exactly one field, with the code
        /// the item shows; ticking a check box stores its field as 2 (Delineation as 1).
        /// </summary>
        [AvaloniaFact]
        public async Task EachListItem_StoresTheCodeItShows_EachCheckBoxItsField()
        {
            var project = await NewProject("coding-screen");
            var page = new CodingPageViewModel { codingCtx = await CrudHelper.LoadProjectCodings(project.ProjectId.Value) };
            // Values are loaded before the view exists, so its bindings pick them up when it is
            // built.
            page.SetContext();
            page.PopulateGridSegData();
            var view = new CodingPageView { DataContext = page };
            new Window { Content = view }.Show();
            Assert.Equal(8, view.GetLogicalDescendants().OfType<TabItem>().Count());
            // A first save puts into the baseline whatever saving writes for untouched controls;
            // without it, the first comparison would see many fields change at once.
            page.SaveCoding();

            var c = page.codingCtx[0];
            // Every nullable int property of Coding is treated as a code field and compared by
            // reflection.
            var fields = typeof(Coding).GetProperties().Where(p => p.PropertyType == typeof(int?)).ToArray();
            var before = fields.Select(f => f.GetValue(c)).ToArray();
            (string Name, int? Value) SaveAndGetChanged()
            {
                // Each call saves, compares every field with the last snapshot and moves the
                // snapshot on, so each control is judged only by its own change. Assert.Single
                // fails if no field or more than one field changed.
                page.SaveCoding();
                var now = fields.Select(f => f.GetValue(c)).ToArray();
                var changed = Enumerable.Range(0, fields.Length).Where(i => !Equals(before[i], now[i])).ToArray();
                before = now;
                return Assert.Single(changed.Select(i => (fields[i].Name, (int?)now[i])));
            }

            var lists = view.GetLogicalDescendants().OfType<ComboBox>().Distinct().ToList();
            Assert.Equal(43, lists.Count);
            foreach (var list in lists)
            {
                // Choosing the last item must change a field. If a list already showed its last
                // item, nothing would change and Assert.Single would fail. The item's content is
                // parsed as the expected code, so every item must be a ComboBoxItem with numeric
                // string content.
                list.SelectedIndex = list.ItemCount - 1;
                Assert.Equal(int.Parse((string)((ComboBoxItem)list.Items[^1]).Content), SaveAndGetChanged().Value);
            }
            foreach (var box in view.GetLogicalDescendants().OfType<CheckBox>().Distinct())
            {
                // Ticking an already ticked box would change nothing and fail the single-change
                // check.
                box.IsChecked = true;
                var (name, value) = SaveAndGetChanged();
                Assert.Equal(name == "Delineation" ? 1 : 2, value);
            }
        }
    }
}
