/*
 * Holds three maps and two parallel lists of logged GPS fixes for the input-correction page, and
 * offers two ways to repair a track. interpolateXml rewrites flagged runs in the copied list along
 * a straight line between fixes read from the untouched list. DensifyLineString resamples a line
 * at unit spacing. errorDic, xmlLogs and xmlInterpolatedLogs must all be set before interpolateXml
 * runs.
 */
using Avalonia.Notification;
using CommunityToolkit.Mvvm.ComponentModel;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using priveTia.Business;
using System;
using System.Collections.Generic;
using System.Linq;

namespace priveTia.ViewModels
{
    public partial class InputCorrectionPageViewModel : ViewModelBase
    {
        [ObservableProperty]
        INotificationMessageManager _manager = new NotificationMessageManager();
        [ObservableProperty]
        Mapsui.Map _defaultMap;
        [ObservableProperty]
        Mapsui.Map _interpolatedMap;
        [ObservableProperty]
        Mapsui.Map _kmlMap;
        public LineString LineStringKml { get; set; }
        /// <summary>
        /// Maps a coordinate to the log indices recorded for it; interpolateXml treats each list as
        /// one run of positions in the logs.
        /// </summary>
        public Dictionary<(decimal lon, decimal lat), List<int>> errorDic;
        public List<LogXML> xmlLogs = new List<LogXML>();
        public List<LogXML> xmlInterpolatedLogs = new List<LogXML>();
        [ObservableProperty]
        bool _isNotUpdating = true;

        public InputCorrectionPageViewModel()
        {
        }

        public void interpolateXml()
        {
            if (errorDic is not null)
            {
                // Only runs of 20 or more indices are rewritten; shorter runs keep their logged
                // coordinates.
                foreach (var list in errorDic.Where(list => list.Value.Count >= 20))
                {
                    // Keeps the end fix, read at Last() + 2, inside the list; a run ending within
                    // two entries of the end is skipped.
                    if (list.Value.Last() < xmlInterpolatedLogs.Count - 2)
                    {
                        // One more slot than the run has indices: slot 0 holds the start fix and
                        // the last slot the end fix. With 20 indices, totalPoints is 21 and t
                        // steps by 1/20.
                        int totalPoints = list.Value.Count + 1;
                        (decimal lon, decimal lat) startCoord = xmlLogs[list.Value.First() - 1].LonLatGPGGA;
                        (decimal lon, decimal lat) endCoord = xmlLogs[list.Value.Last() + 2].LonLatGPGGA;

                        var lonLatCoord = new Coordinate[totalPoints];
                        lonLatCoord[0] = new Coordinate((double)startCoord.lon, (double)startCoord.lat);
                        lonLatCoord[totalPoints - 1] = new Coordinate((double)endCoord.lon, (double)endCoord.lat);

                        for (int i = 1; i < (totalPoints - 1); i++)
                        {
                            double t = (double)i / (totalPoints - 1);
                            double lon = (double)startCoord.lon + t * (double)(endCoord.lon - startCoord.lon);
                            double lat = (double)startCoord.lat + t * (double)(endCoord.lat - startCoord.lat);
                            lonLatCoord[i] = new Coordinate(lon, lat);
                        }

                        // Run index k takes slot k, so the first listed log gets the start fix and
                        // the end-fix slot is never written.
                        for (int index = 0; index < list.Value.Count; index++)
                        {
                            xmlInterpolatedLogs[list.Value[index] - 1].LonLatGPGGA = ((decimal)lonLatCoord[index].X, (decimal)lonLatCoord[index].Y);
                        }
                    }
                }
            }
        }
        public LineString DensifyLineString(LineString lineString)
        {
            // Spacing is in the line's own units: length 2.5 gives segments 3 and samples at 0, 1,
            // 2 and 2.5, clamped at the end.
            double spacing = 1;
            double length = lineString.Length;
            int segments = (int)Math.Ceiling(length / spacing);
            List<Coordinate> densifiedCoords = new List<Coordinate>();
            var lengthIndexedLine = new LengthIndexedLine(lineString);

            for (int i = 0; i <= segments; i++)
            {
                double distance = i;
                if (distance > length)
                {
                    distance = length;
                }

                var coord = lengthIndexedLine.ExtractPoint(distance);
                densifiedCoords.Add(coord);
            }

            return new LineString(densifiedCoords.ToArray());
        }
    }
}
