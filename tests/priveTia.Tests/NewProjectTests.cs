/*
 * Tests the new-project flow and the log and coding arithmetic behind it. A generated survey and
 * XML log go through the new-project page, photo selection and input correction until a project,
 * its codings and its copied photos are saved. Other tests call InputXML directly: pulse size and
 * rebasing on the first photo, and the check for repeated GPS positions. CrudHelper's XML and KML
 * project creation, which cuts 100 m codings and names photos by odometer metres, is tested the
 * same way. Every project goes into the shared CrudHelper.dbCtx, so each gets a description no
 * other project uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Mapsui.Nts.Extensions;
using Mapsui.Projections;
using Mapsui.UI.Avalonia;
using Microsoft.EntityFrameworkCore;
using NetTopologySuite.Geometries;
using priveTia.Business;
using priveTia.DTO;
using priveTia.Helper;
using priveTia.ViewModels;
using priveTia.Views;
using SharpKml.Dom;
using SharpKml.Engine;
using Xunit;
using static priveTia.Tests.TestSetup;

namespace priveTia.Tests
{
    public class NewProjectTests
    {
        // A KML file: a point placemark, then two line tracks; the first goes 244 m north.
        static string MakeKml(string name)
        {
            // The file is written under the test data folder; the folder is created first in case
            // it does not exist.
            var path = Path.Combine(TestSetup.DataFolder, "surveys", name + ".kml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The point placemark comes first and the wanted line sits inside a Folder, so the
            // reader has to flatten the tree and skip non-line geometry. A second line exists so
            // that taking the first one is actually tested. Coordinates are longitude,latitude
            // with optional altitude, separated by spaces or newlines.
            File.WriteAllText(path, "<kml xmlns='http://www.opengis.net/kml/2.2'><Document>" +
                "<Placemark><Point><coordinates>-46.63,-23.55,0</coordinates></Point></Placemark>" +
                "<Folder><Placemark><LineString><coordinates>-46.63,-23.55,0\n -46.63,-23.549,0 -46.63,-23.5478</coordinates></LineString></Placemark></Folder>" +
                "<Placemark><LineString><coordinates>0,0 1,1</coordinates></LineString></Placemark></Document></kml>");
            return path;
        }

        // The first line track of a KML file, as InputCorrectionPageView's KML button reads it.
        static IList<Vector> FirstTrack(string path)
        {
            using var stream = File.OpenRead(path);
            // Flatten walks into nested containers, which is how the line inside the Folder is
            // found; OfType keeps only placemarks.
            var placemarks = KmlFile.Load(stream).Root.Flatten().OfType<Placemark>();
            // ElementAt(0) throws if the file holds no line string.
            return placemarks.Select(pm => pm.Geometry).OfType<SharpKml.Dom.LineString>().ElementAt(0).Coordinates;
        }

        // Fills the new-project page as a user does: fields, project folder, XML log.
        static void Fill(NewProjectPageViewModel page, string description, string folder)
        {
            page.ProjDescription = description;
            page.ProjRoad = "SP-280";
            page.ProjEncoder = "Ana";
            page.ProjTrecho = "S" + description;
            page.ProjPath = folder;
            // The XML path is set last; tests that call Fill read pulse and end marks computed
            // from the log as soon as it returns.
            page.ProjXmlPath = Path.Combine(folder, "log.xml");
        }


        [AvaloniaFact]
        public void NewProject_XmlLogGivesMarksAndPulse_NextListsMissingFieldsAndRefusesUsedDescription()
        {
            var folder = MakeSurvey("NewProj", 250);
            var vm = new MainWindowViewModel();
            vm.NewProject();
            var page = vm.NewProjectPage;
            Assert.Same(page, vm.Content);

            // The XML log is chosen before any photo: the whole log, 249 m at about 1 m per pulse.
            Fill(page, "", folder);
            // The pulse is measured GPS distance over odometer pulses, here about 249 m over 249
            // pulses.
            Assert.InRange(page.ProjPulse, 0.999m, 1.001m);
            // The end mark counts only whole 100 m: 249 m from start 0 gives 0.2, not 0.249.
            Assert.Equal(0.2m, page.ProjEndKM);
            page.ProjInitialKM = 12m;
            // Changing the start mark moves the end with it, keeping the length: 12 becomes 12.2.
            Assert.Equal(12.2m, page.ProjEndKM);
            page.ProjEndKM = 13m;
            Assert.Equal(12.7m, page.ProjInitialKM);
            // A negative-pulse flag flips the sign of the pulse; it is cleared again so that later
            // steps use a positive pulse.
            page.IsPulseNegative = true;
            Assert.True(page.ProjPulse < 0);
            page.IsPulseNegative = false;

            // An empty description is listed as missing and Next stays on the page.
            Assert.False(page.ValidateNewProj(out var missing));
            Assert.Contains(Localizer.Localizer.Instance["InvalidDesc"], missing);
            Assert.DoesNotContain(Localizer.Localizer.Instance["InvalidRoad"], missing);
            // A failed validation keeps Next on the new-project page.
            vm.NewProjectNextButton();
            Assert.Same(page, vm.Content);

            // A project stored directly with the next description makes that description already
            // in use.
            CrudHelper.dbCtx.Projects.Add(new Project { ProjectDescription = "NewProj used", Road = "R", CoderName = "Ana", Section = "S", ProjectPath = folder, SurveySheetName = "log.xml" });
            CrudHelper.dbCtx.SaveChanges();
            page.ProjDescription = "NewProj used";
            vm.NewProjectNextButton();
            Assert.Same(page, vm.Content);

            page.ProjDescription = "NewProj fresh";
            vm.NewProjectNextButton();
            // Only valid fields and an unused description let Next reach input correction.
            Assert.Same(vm.InputCorrectionPage, vm.Content);

            // Clear resets the page.
            page.reloadPage.Execute(null);
            Assert.Equal("", page.ProjDescription);
            Assert.Equal("", page.ProjXmlPath);
            Assert.Equal(0m, page.ProjInitialKM);
            Assert.Equal(0m, page.ProjEndKM);

            // A log whose positions each repeat 20 times: Next interpolates a copy, and the
            // recorded track stays as read.
            var gaps = MakeSurvey("NewProjGaps", 500, 20);
            // NewProjectReload gives the window a fresh page, so Fill has to target
            // vm.NewProjectPage, not the cleared page above.
            vm.NewProjectReload();
            Fill(vm.NewProjectPage, "NewProj gaps", gaps);
            vm.NewProjectNextButton();
            // The log is read again from disk as the reference for what was recorded.
            var recorded = new InputXML(Path.Combine(gaps, "log.xml")).logs;
            // With each position repeated 20 times, entries 20 to 39 share one position. Entry 25
            // lies inside that run, so only the interpolated copy moves it, while xmlLogs keeps
            // the value as read.
            Assert.Equal(recorded[25].LonLatGPGGA, vm.InputCorrectionPage.xmlLogs[25].LonLatGPGGA);
            Assert.NotEqual(recorded[25].LonLatGPGGA, vm.InputCorrectionPage.xmlInterpolatedLogs[25].LonLatGPGGA);
        }

        [AvaloniaFact]
        public void PhotoSelection_BrowsesSortedCam1_SavingFirstAndLastRecomputesMarks()
        {
            // A 250 m survey gives 50 CAM 1 photos, one every 5 m, each named by its odometer
            // metres.
            var folder = MakeSurvey("PhotoSel", 250);
            var vm = new MainWindowViewModel();
            vm.NewProjectReload();
            Fill(vm.NewProjectPage, "PhotoSel", folder);
            vm.NewProjectPage.ProjInitialKM = 3m;

            vm.ImageSelect();
            var sel = vm.ImageSelectionPage;
            Assert.Same(sel, vm.Content);
            Assert.Equal(50, sel.photoList.Count);
            // The list is sorted by name, so index 1 is the photo at 5 m.
            Assert.Equal("0000000005.jpg", sel.photoList[1].fileName);

            // Clicking a photo in the list shows it; the buttons set the first and last.
            var shown = sel.MainImage;
            // Both the index and the photo are set, as a click in the list sets both.
            sel.SelectedIndex = 10;
            sel.SelectedPhoto = sel.photoList[10];
            Assert.NotSame(shown, sel.MainImage);
            // The first image is the photo at index 10, 50 m; the last is index 40, 200 m.
            sel.SetFirstImage();
            sel.SelectedPhoto = sel.photoList[40];
            sel.SetLastImage();
            Assert.Equal("0000000200.jpg", sel.LastImage);

            // Saving the selection returns to the new-project page and marks photos as selected.
            vm.SaveSelectionImagePage();
            Assert.Same(vm.NewProjectPage, vm.Content);
            Assert.False(vm.NewProjectPage.IsPhotosNotSelected);
            // 50 m before the first photo, 150 m from the first to the last.
            Assert.Equal(50 * vm.NewProjectPage.ProjPulse / 1000, vm.NewProjectPage.ProjDisplacement);
            // 150 m from the first photo to the last is one whole 100 m, so start 3 gives end 3.1.
            Assert.Equal(3.1m, vm.NewProjectPage.ProjEndKM);

            // A "CAM 1" folder without photos is refused, as a missing one is.
            var empty = MakeSurvey("PhotoSelEmpty", 10);
            foreach (var photo in Directory.GetFiles(Path.Combine(empty, "CAM 1")))
                File.Delete(photo);
            vm.NewProjectReload();
            Fill(vm.NewProjectPage, "PhotoSelEmpty", empty);
            // With no CAM 1 photos, ImageSelect must stay on the new-project page.
            vm.ImageSelect();
            Assert.Same(vm.NewProjectPage, vm.Content);
        }

        [AvaloniaFact]
        public void InputCorrection_MapsGetLayers_EachUseSavesProjectWithCodingsAndPhotos()
        {
            var folder = MakeSurvey("InputCorr", 250);
            var kml = MakeKml("InputCorr");
            var vm = new MainWindowViewModel();
            var window = new MainWindow { DataContext = vm };
            // The window is shown so that the input correction view and its map controls are
            // really built.
            window.Show();

            // Each way of using the track saves its own project under its own description.
            foreach (var use in new[] { "xml", "interpolated", "kml" })
            {
                // A fresh page each round keeps the previous round's values from leaking in.
                vm.NewProjectReload();
                Fill(vm.NewProjectPage, "InputCorr " + use, folder);
                vm.NewProjectPage.ProjInitialKM = 5m;
                vm.NewProjectNextButton();
                Assert.Same(vm.InputCorrectionPage, vm.Content);
                // Running queued UI work builds the input correction view before its maps are
                // inspected.
                Dispatcher.UIThread.RunJobs();

                var view = window.GetVisualDescendants().OfType<InputCorrectionPageView>().Single();
                Assert.Equal(2, view.FindControl<MapControl>("DefaultMap").Map.Layers.Count);
                Assert.Equal(2, view.FindControl<MapControl>("InterpolatedMap").Map.Layers.Count);
                // The KML button's line, in the maps' projection.
                vm.InputCorrectionPage.LineStringKml = new NetTopologySuite.Geometries.LineString(FirstTrack(kml)
                    .Select(c => SphericalMercator.FromLonLat(c.Longitude, c.Latitude).ToCoordinate()).ToArray());

                // The chosen track is used to save the project, and the window then moves to the
                // projects list; Until waits for that switch.
                vm.InputCorrectionUseButton(use);
                Until(() => vm.Content == vm.ProjectsPage);
                // The window has left the input correction page for the projects list.
                Assert.Same(vm.ProjectsPage, window.Presenter.Child.DataContext);

                // AsNoTracking reads the saved row itself rather than an entity kept in memory.
                var project = CrudHelper.dbCtx.Projects.AsNoTracking().Single(p => p.ProjectDescription == "InputCorr " + use);
                // Start 5 and 249 m of log give two whole 100 m, so the end is 5.2.
                Assert.Equal((5m, 5.2m), (project.KmStart, project.KmEnd));
                Assert.Contains(vm.ProjectsPage.Projects, p => p.ProjectId == project.ProjectId);
                var codings = CrudHelper.FindCodingsByProject(project.ProjectId.Value, false);
                // The first coding starts at the project's start mark.
                Assert.Equal(5m, codings.Min(c => c.InitialKm));
                // The project is stored under the program's Projects folder, not in the survey
                // folder it came from.
                Assert.Equal(Path.Combine(TestSetup.DataFolder, "Projects"), Path.GetDirectoryName(project.ProjectPath));
                // Two codings of five photos a camera.
                Assert.Equal(10, Directory.GetFiles(Path.Combine(project.ProjectPath, "CAM 1")).Length);
                Assert.Equal(10, Directory.GetFiles(Path.Combine(project.ProjectPath, "CAM 2")).Length);
            }
        }

        [Fact]
        public void Pulse_SpreadsGpsDistanceOverOdometer_AndRebasesOnTheFirstPhoto()
        {
            // Eleven logs 10 pulses apart, each about 11 m further north.
            var xml = new InputXML(Path.Combine(MakeSurvey("Pulse", 1), "log.xml"));
            // Eleven logs 10 odometer pulses apart give 100 pulses over ten steps of 0.0001
            // degrees of latitude each.
            var logs = Enumerable.Range(0, 11).Select(i => new LogXML { Id = i + 1, Odometro = i * 10, LonLatGPGGA = (-46.63m, -23.55m + i * 0.0001m) }).ToList();
            // The expected distance is the sum of the Vincenty distances between neighbouring
            // logs, the same formula InputXML uses.
            var metres = Enumerable.Range(0, 10).Sum(i => InputXML.GetVincentyDistance((double)logs[i].LonLatGPGGA.Lat, -46.63, (double)logs[i + 1].LonLatGPGGA.Lat, -46.63));

            // With no first or last photo (0, 0), the pulse is metres over 100 pulses, the
            // displacement is 0, and the length is all 100 pulses in kilometres.
            xml.calculatePulse(logs, 0, 0, out var displacement, out var pulse, out var km);
            Assert.Equal((decimal)(metres / 100), pulse);
            Assert.Equal((0m, pulse * 100 / 1000), (displacement, km));

            // First photo at 20, last at 80: 20 pulses before the start, 60 from start to end.
            xml.calculatePulse(logs, 20, 80, out displacement, out pulse, out km);
            // The displacement is the 20 pulses before the first photo, in metres.
            Assert.Equal(pulse * 20, displacement);
            Assert.Equal(pulse * 60 / 1000, km);
            // Odometer values are rebased on the first photo: the last log's 100 pulses minus 20
            // leave 80.
            Assert.Equal(pulse * 80, logs[^1].OdometroTrecho);
        }

        [Fact]
        public void RepeatedCoordinates_ReportedWhenMoreThan20PositionsRepeat20Times()
        {
            // Entry i gets position i / 20 by integer division, so each position repeats exactly
            // 20 times and the Ids of position k run from 20k + 1 to 20k + 20.
            List<LogXML> Logs(int positions) => Enumerable.Range(0, positions * 20)
                .Select(i => new LogXML { Id = i + 1, LonLatGPGGA = (-46m, -23m - i / 20 * 0.001m) }).ToList();
            var xml = new InputXML(Path.Combine(MakeSurvey("Repeat", 1), "log.xml"));

            // 21 repeated positions are over the limit: the check returns true and reports all 21.
            Assert.True(xml.OutputRepeatedCoordinatesError(Logs(21), out var errors));
            Assert.Equal(21, errors.Count);
            // The second position's key maps to Ids 21 to 40.
            Assert.Equal(Enumerable.Range(21, 20), errors[(-46m, -23.001m)]);

            // At exactly 20 repeated positions nothing is reported and errors is null.
            Assert.False(xml.OutputRepeatedCoordinatesError(Logs(20), out errors));
            Assert.Null(errors);
        }

        [AvaloniaFact]
        public void Codings_Every100m_WithPhotosNamedByOdometerMetres()
        {
            // A 260 m survey; its photos are named by odometer metres.
            var folder = MakeSurvey("Segments", 260);
            var log = new InputXML(Path.Combine(folder, "log.xml"));
            // The first photo is at 50 m (log Id 51), as after a photo selection.
            log.calculatePulse(log.logs, 50, 0, out _, out _, out _);
            var project = new Project { ProjectDescription = "Segments", Road = "R", CoderName = "Ana", Section = "Seg", KmStart = 5m, KmEnd = 5.2m, ProjectPath = folder, SurveySheetName = "log.xml" };
            CrudHelper.dbCtx.Projects.Add(project);
            CrudHelper.dbCtx.SaveChanges();

            // The coding range runs from log Id 51, the first photo, to 260, which leaves 209 m.
            CrudHelper.CreateProjectXml(log, project, 51, 260, Path.Combine(folder, "CAM 1"), Path.Combine(folder, "CAM 2"), 1m);

            var codings = CrudHelper.dbCtx.Codings.AsNoTracking().Include(c => c.ImagesCam).Where(c => c.ProjectId == project.ProjectId).OrderBy(c => c.CodingId).ToList();
            // 209 m make two 100 m codings; the last 9 m are no coding.
            Assert.Equal(new (decimal?, decimal?)[] { (5m, 5.1m), (5.1m, 5.2m) }, codings.Select(c => (c.InitialKm, c.FinalKm)));
            // A photo each 20 m, at most five a coding; CAM 2's sequence starts at 7.
            Assert.Equal(new[] { "0000000050.jpg", "0000000070.jpg", "0000000090.jpg", "0000000110.jpg", "0000000130.jpg" },
                codings[0].ImagesCam.Where(i => i.Type == 1).OrderBy(i => i.Sequence).Select(i => i.ImageName));
            Assert.Equal(new[] { 7, 8, 9, 10, 11 }, codings[0].ImagesCam.Where(i => i.Type == 2).Select(i => i.Sequence).Order());
            // The second coding's first CAM 1 photo is at 150 m, 100 m after the first coding's 50
            // m.
            Assert.Equal("0000000150.jpg", codings[1].ImagesCam.Single(i => i.Type == 1 && i.Sequence == 1).ImageName);

            // A line of 1 km, but the end mark at 350 m: three codings, none past the end.
            var line = new InputCorrectionPageViewModel().DensifyLineString(new NetTopologySuite.Geometries.LineString(new[] { new Coordinate(0, 0), new Coordinate(0, 1000) }));
            var lineProject = new Project { ProjectDescription = "Segments line", Road = "R", CoderName = "Ana", Section = "Seg", KmStart = 5m, KmEnd = 6m, ProjectPath = folder, SurveySheetName = "log.xml" };
            CrudHelper.dbCtx.Projects.Add(lineProject);
            CrudHelper.dbCtx.SaveChanges();
            // The end mark of 350 allows codings 0–100, 100–200 and 200–300; the remaining 50 m
            // makes none, although the line and KmEnd go further.
            CrudHelper.CreateProjectKml(line, lineProject, 0, 350, Path.Combine(folder, "CAM 1"), Path.Combine(folder, "CAM 2"), DateTime.Today);
            Assert.Equal(3, CrudHelper.FindCodingsByProject(lineProject.ProjectId.Value, false).Count);
        }
    }
}
