/*
 * Tests the projects page: listing and selecting, editing a project and filling its codings from a
 * sheet, and CSV import. Further tests cover deleting after a confirmation dialog, exporting a
 * sheet, a CSV and a zip, and importing a zip back. MakeProject builds each project, its codings
 * and its photo files directly through CrudHelper.dbCtx. Stored reads codings back untracked in
 * CodingId order, which the position-by-position checks rely on. Every test works in the same
 * shared database and data folder, so project names differ between tests.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using priveTia.Business;
using priveTia.DTO;
using priveTia.Helper;
using priveTia.ViewModels;
using priveTia.Views;
using Xunit;
using static priveTia.Tests.TestSetup;

namespace priveTia.Tests
{
    public class ProjectsTests
    {
        // A project named after the test, with photos in "CAM 1"/"CAM 2"; the first `coded` codings are coded.
        static Project MakeProject(string name, int count, int coded)
        {
            var folder = Path.Combine(TestSetup.DataFolder, "photos", name);
            // Each coding covers 100 m from 10, so count codings make an end mark of 10 + count /
            // 10; three codings give 10.3.
            var p = new Project { ProjectDescription = name, Road = "R-" + name, CoderName = "Ana", Section = name, KmStart = 10m, KmEnd = 10m + count / 10m, ProjectPath = folder };
            CrudHelper.dbCtx.Add(p);
            CrudHelper.dbCtx.SaveChanges();
            for (var i = 0; i < count; i++)
            {
                // Only the first coded codings get an UpdateDate, and only these count as coded,
                // so only these are exported.
                var c = new Coding { ProjectId = p.ProjectId.Value, CoderName = "Ana", CodingDate = new DateTime(2024, 5, 2), RoadSurveyDate = new DateTime(2024, 5, 1), InitialKm = 10m + i / 10m, FinalKm = 10.1m + i / 10m, Landmark = "mark" + i, UpdateDate = i < coded ? DateTime.Now : null };
                for (var cam = 1; cam <= 2; cam++)
                {
                    // Each camera folder gets one photo per coding, named by the coding index
                    // padded to ten digits.
                    Directory.CreateDirectory(Path.Combine(folder, "CAM " + cam));
                    File.WriteAllBytes(Path.Combine(folder, "CAM " + cam, $"{i:0000000000}.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
                    // The image row's Type is the camera number and its Sequence the coding index.
                    c.ImagesCam.Add(new CodingImage { Sequence = i, Type = cam, ImageName = $"{i:0000000000}.png", FileDate = new DateTime(2024, 5, 1) });
                }
                CrudHelper.dbCtx.Add(c);
            }
            CrudHelper.dbCtx.SaveChanges();
            return p;
        }

        /// <summary>
        /// AsNoTracking returns what the database holds, not entities changed in memory but not yet
        /// saved.
        /// </summary>
        static Coding[] Stored(int projectId) =>
            CrudHelper.dbCtx.Codings.AsNoTracking().Where(c => c.ProjectId == projectId).OrderBy(c => c.CodingId).ToArray();


        static MainWindow Show(MainWindowViewModel vm)
        {
            var window = new MainWindow { DataContext = vm };
            window.Show();
            return window;
        }

        [AvaloniaFact]
        public void ProjectsPage_ListsProjects_AndSelectingOneSetsSelecProject()
        {
            var p = MakeProject("ListA", 2, 1);
            var vm = new MainWindowViewModel();
            var window = Show(vm);
            vm.Projects();
            // Running queued UI work lets the list be built and filled before it is read.
            Dispatcher.UIThread.RunJobs();

            var list = window.GetVisualDescendants().OfType<ProjectsPageView>().Single().GetVisualDescendants().OfType<ListBox>().Single();
            // The list shows every project in the shared database, not just this test's.
            Assert.Equal(CrudHelper.dbCtx.Projects.Count(), list.ItemCount);
            // Selecting in the ListBox must reach SelecProject through its binding.
            list.SelectedItem = vm.ProjectsPage.Projects.Single(x => x.ProjectId == p.ProjectId);
            Assert.Equal(p.ProjectId, vm.ProjectsPage.SelecProject.ProjectId);
        }

        [AvaloniaFact]
        public void EditProject_ShowsSelected_SaveStoresFieldsAndFillsEveryCodingFromSheet()
        {
            var p = MakeProject("EditA", 3, 2);
            // An upper-case extension is a sheet too.
            var sheet = Path.Combine(TestSetup.DataFolder, "edit.XLSX");
            using (var wb = new XLWorkbook())
            {
                var ws = wb.Worksheets.Add("s");
                // One row per coding under the header, in the column layout of the sheet export.
                for (var r = 2; r <= 4; r++)
                {
                    // Column 1 is the coder, 2 the coding date, 3 the survey date, 7 to 10 hold 1,
                    // 11 the landmark and 13 to 78 the codes. Each code cell holds its row number,
                    // so row 2 goes to the first coding.
                    ws.Cell(r, 1).Value = "coder" + r;
                    ws.Cell(r, 2).Value = new DateTime(2024, 6, 1);
                    ws.Cell(r, 3).Value = new DateTime(2024, 5, 1);
                    for (var col = 7; col <= 10; col++) ws.Cell(r, col).Value = 1;
                    ws.Cell(r, 11).Value = "sheet" + r;
                    for (var col = 13; col <= 78; col++) ws.Cell(r, col).Value = r;
                }
                wb.SaveAs(sheet);
            }

            var vm = new MainWindowViewModel();
            var window = Show(vm);
            vm.Projects();
            vm.ProjectsPage.SelecProject = vm.ProjectsPage.Projects.Single(x => x.ProjectId == p.ProjectId);
            vm.EditProject();
            Dispatcher.UIThread.RunJobs();
            // The edit screen is built after SetContext, so it shows the selected project.
            var boxes = window.GetVisualDescendants().OfType<EditProjectPageView>().Single().GetVisualDescendants().OfType<TextBox>().Select(b => b.Text).ToArray();
            // The first four text boxes show description, road, coder and section.
            Assert.Equal(new[] { "EditA", "R-EditA", "Ana", "EditA" }, boxes.Take(4));

            vm.EditProjectPage.ProjDescription = "EditA2";
            vm.EditProjectPage.ProjRoad = "R2";
            vm.EditProjectPage.ProjEncoder = "Bia";
            vm.EditProjectPage.ProjTrecho = "EditA-2";
            vm.EditProjectPage.XlsxFile = sheet;
            // Saving applies sheet rows to codings in order, so the uncoded third coding is filled
            // too.
            vm.EditProjectSave();

            Assert.Same(vm.ProjectsPage, vm.Content);
            var saved = CrudHelper.dbCtx.Projects.AsNoTracking().Single(x => x.ProjectId == p.ProjectId);
            Assert.Equal(("EditA2", "R2", "Bia", "EditA-2"), (saved.ProjectDescription, saved.Road, saved.CoderName, saved.Section));
            Assert.Equal(new[] { "sheet2", "sheet3", "sheet4" }, Stored(p.ProjectId.Value).Select(c => c.Landmark));
            Assert.Equal(new int?[] { 2, 3, 4 }, Stored(p.ProjectId.Value).Select(c => c.SchoolZoneCrossingSupervisor));
        }

        [AvaloniaFact]
        public void CsvLines_FillCodingsByPosition_AndLeaveTheRestAlone()
        {
            var p = MakeProject("CsvA", 3, 0);
            var csv = Path.Combine(TestSetup.DataFolder, "codings.csv");
            // Twelve leading fields separated by semicolons, then 66 codes of 7. The second field
            // is the coding date with its time, read month first.
            var line = (string landmark) => string.Join(";", new[] { "Bia", "6/1/2024 10:00", "5/1/2024 8:00", "", "R", "S", "1", "1", "1", "1", landmark, "" }.Concat(Enumerable.Repeat("7", 66)));
            // A header line and only two data lines for a three-coding project.
            File.WriteAllLines(csv, new[] { "header", line("csv0"), line("csv1") });

            XlsxHandler.InputCsv(p.ProjectId.Value, csv);

            var stored = Stored(p.ProjectId.Value);
            // Lines fill codings by position; the third coding keeps its landmark and its null
            // codes.
            Assert.Equal(new[] { "csv0", "csv1", "mark2" }, stored.Select(c => c.Landmark));
            Assert.Equal(new DateTime(2024, 6, 1, 10, 0, 0), stored[1].CodingDate);
            Assert.Equal(new int?[] { 7, 7, null }, stored.Select(c => c.CarriageWay));
        }

        [AvaloniaFact]
        public void DeleteProject_AsksThenRemovesProjectCodingsAndImages()
        {
            var p = MakeProject("DelA", 2, 1);
            var codingIds = Stored(p.ProjectId.Value).Select(c => c.CodingId).ToList();
            var vm = new MainWindowViewModel();
            Show(vm);
            vm.Projects();
            var page = vm.ProjectsPage;
            Window dialog = null;
            // Any window that opens other than the main one is taken as the dialog; disposing the
            // handler at the end of the test removes it.
            using var opened = Window.WindowOpenedEvent.AddClassHandler(typeof(Window), (s, e) => { if (s is not MainWindow) dialog = (Window)s; });

            page.SelecProject = page.Projects.Single(x => x.ProjectId == p.ProjectId);
            page.DeleteProject();
            Until(() => dialog != null);
            // The confirm button is found by its localized text.
            var yes = dialog.GetVisualDescendants().OfType<Button>().First(b => b.Content as string == Localizer.Localizer.Instance["Yes"]);
            // The button is invoked through its automation peer, as a click would invoke it.
            ControlAutomationPeer.CreatePeerForElement(yes).GetProvider<IInvokeProvider>().Invoke();
            // Loading must be done and the project gone from the list before storage is checked.
            Until(() => page.IsNotLoading && page.Projects.All(x => x.ProjectId != p.ProjectId));

            Assert.False(CrudHelper.dbCtx.Projects.AsNoTracking().Any(x => x.ProjectId == p.ProjectId));
            Assert.Empty(Stored(p.ProjectId.Value));
            // Images are checked by the coding ids collected before the delete, since the codings
            // themselves are gone.
            Assert.False(CrudHelper.dbCtx.CodingImages.AsNoTracking().Any(i => codingIds.Contains(i.CodingId)));
        }

        [AvaloniaFact]
        public void ExportProj_WritesSheetCsvAndZip_UnderTheSettingsExportFolder()
        {
            var p = MakeProject("ExpA", 3, 2);
            // A slash in the section is dropped from the names, as a backslash is.
            p.Section = "Exp/A";
            // Every code set, a comment the CSV has to quote, and a coding date with minutes: the
            // exported sheet and CSV read back unchanged.
            foreach (var c in CrudHelper.dbCtx.Codings.Where(c => c.ProjectId == p.ProjectId))
            {
                // Every nullable int code, leaving out the id properties, is set to 1.
                foreach (var code in typeof(Coding).GetProperties().Where(f => f.PropertyType == typeof(int?) && !f.Name.EndsWith("Id")))
                    code.SetValue(c, 1);
                (c.Distance, c.Comments, c.CodingDate, c.Latitude, c.Longitude) = (10m, "left; \"right\"", new DateTime(2024, 5, 2, 14, 35, 0), -23.5m, -46.6m);
            }
            CrudHelper.dbCtx.SaveChanges();
            // Coding 0's photos are missing: the zip still carries the others.
            File.Delete(Path.Combine(p.ProjectPath, "CAM 1", "0000000000.png"));
            File.Delete(Path.Combine(p.ProjectPath, "CAM 2", "0000000000.png"));
            // Any folder but the default one: the zip must still carry the photos.
            var export = Path.Combine(TestSetup.DataFolder, "OtherExport");
            // The export folder is changed for this test and restored in the finally block, so
            // later tests find exports in the default Export folder.
            ConfigManager.SetExportPath(export);
            var vm = new MainWindowViewModel();
            vm.Projects();
            var page = vm.ProjectsPage;
            page.SelecProject = page.Projects.Single(x => x.ProjectId == p.ProjectId);
            try
            {
                // A second zip export replaces the first.
                foreach (var kind in new[] { "sheet", "csv", "zip", "zip" })
                {
                    page.ExportProj(kind);
                    // Each export finishes before the next one starts.
                    Until(() => page.IsNotLoading);
                }
            }
            finally
            {
                ConfigManager.SetExportPath(Path.Combine(TestSetup.DataFolder, "Export"));
            }

            // The export folder name holds the description, the start and end marks and the survey
            // date.
            var folder = Path.Combine(export, "ExpA-10-10.3-01-05-2024");
            // Only the two coded codings are written, under the header.
            using (var wb = new XLWorkbook(Path.Combine(folder, "ExpA-10-10.3.xlsx")))
                Assert.Equal(3, wb.Worksheets.First().LastRowUsed().RowNumber());
            Assert.Equal(3, File.ReadAllLines(Path.Combine(folder, "ExpA-10-10.3.csv")).Length);
            // No folder named like the zip is left beside it.
            Assert.False(Directory.Exists(Path.Combine(export, "ExpA-10-10.3")));
            using var zip = ZipFile.OpenRead(Path.Combine(export, "ExpA-10-10.3.zip"));
            // Entry names are normalized to forward slashes and sorted, so the check does not
            // depend on how the zip stores paths.
            var entries = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n).ToArray();
            // Coding 0's photos are absent, codings 1 and 2 carry theirs, and the three JSON files
            // hold the project, codings and image list.
            Assert.Equal(new[] { "CAM 1/0000000001.png", "CAM 1/0000000002.png", "CAM 2/0000000001.png", "CAM 2/0000000002.png", "codingImagesList.json", "codingList.json", "project.json" }, entries);

            // This snapshot of the stored codings is what each import must bring back.
            var exported = Stored(p.ProjectId.Value);
            foreach (var file in new[] { "ExpA-10-10.3.xlsx", "ExpA-10-10.3.csv" })
            {
                // Four fields are cleared and saved first, so the import has to restore them.
                foreach (var c in CrudHelper.FindCodingsByProject(p.ProjectId.Value, true))
                    (c.Distance, c.Comments, c.CodingDate, c.SchoolZoneCrossingSupervisor) = (null, null, DateTime.Today, null);
                CrudHelper.dbCtx.SaveChanges();
                if (file.EndsWith(".csv")) XlsxHandler.InputCsv(p.ProjectId.Value, Path.Combine(folder, file));
                else XlsxHandler.InputXlsx(p.ProjectId.Value, Path.Combine(folder, file));
                // Import must bring back the distance, the quoted comment, the coding date with
                // minutes and a code field.
                Assert.Equal(exported.Select(c => (c.Distance, c.Comments, c.CodingDate, c.SchoolZoneCrossingSupervisor)), Stored(p.ProjectId.Value).Select(c => (c.Distance, c.Comments, c.CodingDate, c.SchoolZoneCrossingSupervisor)));
            }
        }

        [AvaloniaFact]
        public async System.Threading.Tasks.Task ImportZip_BringsBackProjectWithCodingsImagesAndPhotos()
        {
            var p = MakeProject("ImpA", 3, 2);
            // The zip is written to the default Export folder, the path the import reads next.
            await new ExportImportHandler().ExecuteExport(p.ProjectId.Value);
            var vm = new MainWindowViewModel();
            vm.Projects();
            var page = vm.ProjectsPage;
            var before = page.Projects.Count;

            page.ImportZip(Path.Combine(TestSetup.DataFolder, "Export", "ImpA-10-10.3.zip"));
            // Until waits for loading to end and for the list to grow by one.
            Until(() => page.IsNotLoading && page.Projects.Count == before + 1);

            // The imported project is the last in the list and gets a new id.
            var copy = page.Projects.Last();
            Assert.NotEqual(p.ProjectId, copy.ProjectId);
            Assert.Equal(("ImpA", "R-ImpA", 10.3m), (copy.ProjectDescription, copy.Road, copy.KmEnd));
            // The listed project points at its photos in the program's Projects folder.
            Assert.Equal(Path.Combine(TestSetup.DataFolder, "Projects", "ImpA-10.0-10.3-01-05-2024"), copy.ProjectPath);
            Assert.True(File.Exists(Path.Combine(copy.ProjectPath, "CAM 2", "0000000002.png")));
            var (source, imported) = (Stored(p.ProjectId.Value), Stored(copy.ProjectId.Value));
            // Landmarks and coded state must match coding by coding, in order.
            Assert.Equal(source.Select(c => (c.Landmark, c.UpdateDate != null)), imported.Select(c => (c.Landmark, c.UpdateDate != null)));
            // Each coding's images are joined as type plus file name, ordered by type, so the two
            // projects can be compared as one string.
            string Images(Coding[] codings) => string.Join(",", codings.SelectMany(c => CrudHelper.dbCtx.CodingImages.AsNoTracking().Where(i => i.CodingId == c.CodingId).OrderBy(i => i.Type).Select(i => i.Type + i.ImageName)));
            Assert.Equal(Images(source), Images(imported));
        }
    }
}
