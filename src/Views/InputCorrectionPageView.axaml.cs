/*
 * Shows three maps: the recorded GPS track, an interpolated track, and a track loaded from a KML
 * file. When a view model arrives, each map is rebuilt and centred on the middle log. The raw and
 * interpolated logs are drawn as lines, and each long run of flagged errors is drawn two ways: as
 * a straight error segment on the default map, and as evenly spaced points on the interpolated
 * map. The folder button reads a KML file, stores its first line string on the view model as
 * LineStringKml, and draws it on the KML map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Mapsui;
using Mapsui.Extensions;
using Mapsui.Nts.Extensions;
using Mapsui.Projections;
using Mapsui.Tiling;
using NetTopologySuite.Geometries;
using priveTia.Business;
using priveTia.Helper;
using priveTia.ViewModels;
using SharpKml.Dom;
using SharpKml.Engine;

namespace priveTia.Views
{
    public partial class InputCorrectionPageView : UserControl
    {
        public InputCorrectionPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each control gets a fresh Map, so layers from an earlier data context are dropped before
        /// the tile layer is added.
        /// </summary>
        private void InitializeMaps(MPoint point)
        {
            InterpolatedMap.Map = new Map();
            DefaultMap.Map = new Map();
            KmlMap.Map = new Map();

            DefaultMap.Map.Layers.Add(OpenStreetMap.CreateTileLayer("zendarex-iRAP"));
            InterpolatedMap.Map.Layers.Add(OpenStreetMap.CreateTileLayer("zendarex-iRAP"));
            KmlMap.Map.Layers.Add(OpenStreetMap.CreateTileLayer("zendarex-iRAP"));

            // Each map is centred on the given point at resolution 10.
            DefaultMap.Map.Navigator.CenterOnAndZoomTo(point, 10);
            DefaultMap.Map.Refresh();
            DefaultMap.Refresh();

            InterpolatedMap.Map.Navigator.CenterOnAndZoomTo(point, 10);
            InterpolatedMap.Map.Refresh();
            InterpolatedMap.Refresh();

            KmlMap.Map.Navigator.CenterOnAndZoomTo(point, 10);
            KmlMap.Map.Refresh();
            KmlMap.Refresh();
        }

        private void UserControl_DataContextChanged(object sender, EventArgs e)
        {
            var dC = DataContext as InputCorrectionPageViewModel;
            // The page being left gets the next page's view model (or none) as it goes.
            if (dC == null)
                return;

            // The centre is the middle log by position; with 10 logs it is index 5.
            LogXML log = dC.xmlLogs[dC.xmlLogs.Count / 2];
            // The decimal lon/lat is cast to double and projected to spherical mercator metres,
            // the coordinate system the tile layers use.
            var point = SphericalMercator.FromLonLat((double)log.LonLatGPGGA.Lon, (double)log.LonLatGPGGA.Lat).ToMPoint();

            InitializeMaps(point);

            DefaultMap.Map.Layers.Add(MapHelper.CreateLineStringLayer(dC.xmlLogs.Select(log => SphericalMercator.FromLonLat((double)log.LonLatGPGGA.Lon, (double)log.LonLatGPGGA.Lat).ToCoordinate()).ToArray(), MapHelper.CreateLineStringStyle()));
            InterpolatedMap.Map.Layers.Add(MapHelper.CreateLineStringLayer(dC.xmlInterpolatedLogs.Select(log => SphericalMercator.FromLonLat((double)log.LonLatGPGGA.Lon, (double)log.LonLatGPGGA.Lat).ToCoordinate()).ToArray(), MapHelper.CreateLineStringStyle()));

            if (dC.errorDic != null)
            {
                // Only error entries with at least 19 indices are drawn; shorter runs are skipped.
                foreach (var list in dC.errorDic.Where(list => list.Value.Count >= 19))
                {
                    // This keeps Last() + 2 inside xmlLogs: with 100 logs, Last() must be at most
                    // 97, so index 99 is the furthest read.
                    if (list.Value.Last() < dC.xmlLogs.Count - 2)
                    {
                        List<Coordinate> coordinates = new List<Coordinate>();

                        // The segment is anchored one log before the first flagged index and two
                        // logs after the last, so it bridges the flagged run.
                        LogXML logFirst = dC.xmlLogs[list.Value.First() - 1];
                        Coordinate coordinateFirst = SphericalMercator.FromLonLat((double)logFirst.LonLatGPGGA.Lon, (double)logFirst.LonLatGPGGA.Lat).ToCoordinate();

                        LogXML logLast = dC.xmlLogs[list.Value.Last() + 2];
                        Coordinate coordinateLast = SphericalMercator.FromLonLat((double)logLast.LonLatGPGGA.Lon, (double)logLast.LonLatGPGGA.Lat).ToCoordinate();

                        coordinates.Add(coordinateFirst);
                        coordinates.Add(coordinateLast);

                        DefaultMap.Map.Layers.Add(MapHelper.CreateLineStringLayer(coordinates.ToArray(), MapHelper.CreateLineStringErrorStyle()));

                        // One more point than flagged indices: 19 indices give 20 points, which
                        // are the two anchors and 18 points in between.
                        int quantity = list.Value.Count + 1;
                        (decimal lon, decimal lat) firstTuple = dC.xmlLogs[list.Value.First() - 1].LonLatGPGGA;
                        (decimal lon, decimal lat) lastTuple = dC.xmlLogs[list.Value.Last() + 2].LonLatGPGGA;
                        Coordinate[] coordinate = new Coordinate[quantity];
                        coordinate[0] = SphericalMercator.FromLonLat((double)firstTuple.lon, (double)firstTuple.lat).ToCoordinate();
                        coordinate[quantity - 1] = SphericalMercator.FromLonLat((double)lastTuple.lon, (double)lastTuple.lat).ToCoordinate();

                        for (int i = 1; i < quantity - 1; i++)
                        {
                            // With quantity 20, t runs from 1/19 to 18/19. Interpolation is linear
                            // in degrees, and each point is projected afterwards.
                            double t = (double)i / (quantity - 1);

                            double lon = (double)firstTuple.lon + t * (double)(lastTuple.lon - firstTuple.lon);
                            double lat = (double)firstTuple.lat + t * (double)(lastTuple.lat - firstTuple.lat);

                            coordinate[i] = SphericalMercator.FromLonLat(lon, lat).ToCoordinate();
                        }

                        InterpolatedMap.Map.Layers.Add(MapHelper.CreateLineStringLayer(coordinate, MapHelper.CreateLineStringInterpolatedStyle()));
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens if the picker is cancelled or the chosen name does not end in .kml.
        /// </summary>
        private async void FolderButtonClick(object sender, RoutedEventArgs e)
        {
            var topLevel = TopLevel.GetTopLevel(this);
            var storageProvider = topLevel.StorageProvider;

            var options = new FilePickerOpenOptions
            {
                Title = "Pick kml file",
                AllowMultiple = false
            };

            var files = await storageProvider.OpenFilePickerAsync(options);

            // The extension check ignores case, so a name ending in ".KML" is read too.
            if (files.Count > 0 && files.ElementAt(0).Name.EndsWith(".kml", StringComparison.OrdinalIgnoreCase))
            {
                // Opened for reading only, so a read-only file or one open in another program is read too.
                using var stream = System.IO.File.Open(files.ElementAt(0).TryGetLocalPath(), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);

                KmlFile kml = KmlFile.Load(stream);
                // Flatten walks the whole KML tree, so placemarks nested in folders or documents
                // are found too.
                IEnumerable<Placemark> placemarks = kml.Root.Flatten().OfType<Placemark>();
                IEnumerable<SharpKml.Dom.LineString> lineStrings = placemarks.Select(pm => pm.Geometry).OfType<SharpKml.Dom.LineString>();

                var viewModel = DataContext as InputCorrectionPageViewModel;

                // Only the first LineString is used, and its lon/lat degrees are projected like
                // the logs so it lines up with the tiles.
                NetTopologySuite.Geometries.LineString lineString = new NetTopologySuite.Geometries.LineString(lineStrings.ElementAt(0).Coordinates.Select(coord => SphericalMercator.FromLonLat(coord.Longitude, coord.Latitude).ToCoordinate()).ToArray());
                viewModel.LineStringKml = lineString;

                // Each load adds another layer. Earlier KML tracks stay on the map until the data
                // context changes and the maps are rebuilt.
                KmlMap.Map.Layers.Add(MapHelper.CreateLineStringLayer(lineString, MapHelper.CreateLineStringStyle()));
            }
        }
    }
}
