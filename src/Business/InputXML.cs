/*
 * Reads a log XML file into LogXML records and derives distances from the NMEA GPS sentences
 * stored in each record. The constructor walks every Logs/Log element and fills camera, frame and
 * GPS values by position. It turns the $GPRMC and $GPGGA sentences into signed decimal degrees
 * through ExtractCoordinates and the two coordinate parsers, and keeps the records in the public
 * logs list. OutputRepeatedCoordinatesError groups a list of records by their GPGGA position.
 * calculatePulse sums Vincenty distances between consecutive GPGGA positions to rescale each
 * record's odometer into metres from a start photo.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace priveTia.Business
{
    public class InputXML
    {
        /// <summary>
        /// Filled by the constructor in document order; a Log element that fails to parse is logged
        /// and left out, so indexes here need not match positions in the file.
        /// </summary>
        public List<LogXML> logs;

        #region Functions
        /// <summary>
        /// Converts an NMEA longitude in dddmm.mmmm form to decimal degrees: the first three
        /// characters are whole degrees and the rest are minutes divided by 60. For example
        /// "04630.1234" gives 46 + 30.1234 / 60 = 46.502057 after rounding to six places. The
        /// result carries no sign; ExtractCoordinates applies the hemisphere.
        /// </summary>
        public decimal LongitudeParser(string lon)
        {
            // Substring throws on a field shorter than three characters, such as an empty one, and
            // the minutes use an explicit dot separator so the machine's culture does not matter.
            var intPlace = int.Parse(lon.Substring(0, 3));
            var decPlace = decimal.Parse(lon[3..], new NumberFormatInfo() { NumberDecimalSeparator = "." });
            return Math.Round(intPlace + decPlace / 60, 6);
        }

        /// <summary>
        /// Same conversion for ddmm.mmmm latitudes with two degree digits: "2330.5000" gives 23 +
        /// 30.5 / 60 = 23.508333.
        /// </summary>
        public decimal LatitudeParser(string lat)
        {
            var intPlace = int.Parse(lat.Substring(0, 2));
            var decPlace = decimal.Parse(lat[2..], new NumberFormatInfo() { NumberDecimalSeparator = "." });
            return Math.Round(intPlace + decPlace / 60, 6);
        }

        /// <summary>
        /// Returns (longitude, latitude) in that order, which is also the order of the dictionary
        /// keys in OutputRepeatedCoordinatesError. Any hemisphere letter other than E or N makes
        /// the value negative.
        /// </summary>
        public (decimal lon, decimal lat) ExtractCoordinates(string NMEAsentence)
        {
            if (NMEAsentence.StartsWith("$GPRMC"))
            {
                var splited = NMEAsentence.Split(',');
                // In $GPRMC the fields after the tag are time and status, so latitude sits at
                // index 3 with its N/S letter at 4, and longitude at 5 with E/W at 6.
                var lon = splited[6] == "E" ? LongitudeParser(splited[5]) : -LongitudeParser(splited[5]);
                var lat = splited[4] == "N" ? LatitudeParser(splited[3]) : -LatitudeParser(splited[3]);

                return (lon, lat);
            }
            else if (NMEAsentence.StartsWith("$GPGGA"))
            {
                // $GPGGA has no status field, so every index is one lower than in $GPRMC.
                var splited = NMEAsentence.Split(',');
                var lon = splited[5] == "E" ? LongitudeParser(splited[4]) : -LongitudeParser(splited[4]);
                var lat = splited[3] == "N" ? LatitudeParser(splited[2]) : -LatitudeParser(splited[2]);

                return (lon, lat);
            }
            // Any other sentence type ends here; in the constructor this exception drops the whole
            // record.
            throw new Exception("Failed to Read NMEASentence");
        }
        /// <summary>
        /// Great-circle distance in metres on a sphere: 12745.6 is twice a 6372.8 km radius, so the
        /// arcsine term times it gives kilometres and the factor of 1000 converts to metres.
        /// </summary>
        public static double CalculateHaversine(double lat1, double lon1, double lat2, double lon2)
        {
            double rad(double angle)
            {
                return angle * (Math.PI / 180);
            }

            double havf(double diff)
            {
                return Math.Pow(Math.Sin(rad(diff) / 2), 2);
            }
            return 12745.6 * Math.Asin(Math.Sqrt(havf(lat2 - lat1) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * havf(lon2 - lon1))) * 1000;
        }

        /// <summary>
        /// Ellipsoidal distance in metres by Vincenty's iterative inverse method, using the WGS-84
        /// semi-axes below; arguments are degrees with latitude first. Coincident points return 0,
        /// and so does a run that does not settle within 100 iterations.
        /// </summary>
        public static double GetVincentyDistance(double lat1, double lon1, double lat2, double lon2)
        {
            double equatorialEarthRadius = 6378137.0;
            double polarEarthRadius = 6356752.314245;
            double flattening = (equatorialEarthRadius - polarEarthRadius) / equatorialEarthRadius;
            // Latitudes are moved onto the auxiliary sphere through the flattening before the
            // loop; they stay fixed while only the longitude difference is iterated.
            double apparentSphereLat1 = Math.Atan(Math.Tan(Math.PI / 180 * lat1) / (1 - flattening));
            double apparentSphereLat2 = Math.Atan(Math.Tan(Math.PI / 180 * lat2) / (1 - flattening));

            double sinApparentLat1 = Math.Sin(apparentSphereLat1);
            double cosApparentLat1 = Math.Cos(apparentSphereLat1);
            double sinApparentLat2 = Math.Sin(apparentSphereLat2);
            double cosApparentLat2 = Math.Cos(apparentSphereLat2);
            double angularDifferenceLongitude = Math.PI / 180 * (lon2 - lon1);

            double angularDifferenceLongitudeInApparentSphere = angularDifferenceLongitude, angularDifferenceLongitudeInApparentSpherePrev;
            double sinAngularDifferenceLongitude, cosAngularDifferenceLongitude, sinDistanceInMeanSphere, cosDistanceInMeanSphere, angularDistanceInMeanSphere;
            double sinAzimuthBetweenNodes, sinSquaredAzimuthBetweenNodes, cosSquaredAzimuthBetweenNodes;
            double cosAngularDistanceInMeanSernosCenter, flatteningAzimuthComponent, cosSquaredAzimuthBetweenNodesBasedCalc, distanceInMeanSphereSquaredAzimuthCalc;
            // Caps the loop at 100 passes; the counter is decremented only after the convergence
            // check, so it reaches 0 only when every pass failed to converge.
            int behaviourProtectionForEndlessCycles = 100;

            do
            {
                sinAngularDifferenceLongitude = Math.Sin(angularDifferenceLongitudeInApparentSphere);
                cosAngularDifferenceLongitude = Math.Cos(angularDifferenceLongitudeInApparentSphere);

                sinDistanceInMeanSphere = Math.Sqrt(
                  cosApparentLat2 * sinAngularDifferenceLongitude *
                  (cosApparentLat2 * sinAngularDifferenceLongitude) +
                  (cosApparentLat1 * sinApparentLat2 - sinApparentLat1 * cosApparentLat2 * cosAngularDifferenceLongitude) *
                  (cosApparentLat1 * sinApparentLat2 - sinApparentLat1 * cosApparentLat2 * cosAngularDifferenceLongitude));

                // A zero sine of the angular distance means the points coincide, and returning
                // here also avoids dividing by it on the next lines.
                if (sinDistanceInMeanSphere == 0)
                    return 0;

                cosDistanceInMeanSphere =
                  sinApparentLat1 * sinApparentLat2 + cosApparentLat1 * cosApparentLat2 * cosAngularDifferenceLongitude;
                angularDistanceInMeanSphere = Math.Atan2(sinDistanceInMeanSphere, cosDistanceInMeanSphere);
                sinAzimuthBetweenNodes = cosApparentLat1 * cosApparentLat2 * sinAngularDifferenceLongitude / sinDistanceInMeanSphere;
                sinSquaredAzimuthBetweenNodes = 1 - sinAzimuthBetweenNodes * sinAzimuthBetweenNodes;
                cosAngularDistanceInMeanSernosCenter =
                  cosDistanceInMeanSphere - 2 * sinApparentLat1 * sinApparentLat2 / sinSquaredAzimuthBetweenNodes;
                flatteningAzimuthComponent =
                  flattening / 16 * sinSquaredAzimuthBetweenNodes * (4 + flattening * (4 - 3 * sinSquaredAzimuthBetweenNodes));

                angularDifferenceLongitudeInApparentSpherePrev = angularDifferenceLongitudeInApparentSphere;
                angularDifferenceLongitudeInApparentSphere =
                  angularDifferenceLongitude + (1 - flatteningAzimuthComponent) * flattening * sinAzimuthBetweenNodes *
                  (angularDistanceInMeanSphere + flatteningAzimuthComponent * sinDistanceInMeanSphere *
                  (cosAngularDistanceInMeanSernosCenter + flatteningAzimuthComponent * cosDistanceInMeanSphere *
                  (-1 + 2 * cosAngularDistanceInMeanSernosCenter * cosAngularDistanceInMeanSernosCenter)));

                // Stops once the longitude estimate changes by no more than 1e-12 radians; because
                // it is written as a negated greater-than, a NaN difference also ends the loop.
                if (!(Math.Abs(angularDifferenceLongitudeInApparentSphere - angularDifferenceLongitudeInApparentSpherePrev) > 1e-12))
                    break;
                behaviourProtectionForEndlessCycles -= 1;
            } while (behaviourProtectionForEndlessCycles > 0);

            if (behaviourProtectionForEndlessCycles == 0)
                return 0.0;

            // After convergence the squared term is scaled by (a² − b²) / b² into the series
            // variable for the two polynomials below, the first scaling the distance and the
            // second correcting the angular distance.
            cosSquaredAzimuthBetweenNodesBasedCalc = sinSquaredAzimuthBetweenNodes *
              (equatorialEarthRadius * equatorialEarthRadius -
              polarEarthRadius * polarEarthRadius) / (polarEarthRadius * polarEarthRadius);

            distanceInMeanSphereSquaredAzimuthCalc =
              1 + cosSquaredAzimuthBetweenNodesBasedCalc / 16384 * (4096 + cosSquaredAzimuthBetweenNodesBasedCalc *
              (-768 + cosSquaredAzimuthBetweenNodesBasedCalc * (320 - 175 * cosSquaredAzimuthBetweenNodesBasedCalc)));

            double distanceCorrectionDueToSphereFlattening = cosSquaredAzimuthBetweenNodesBasedCalc / 1024 * (256 + cosSquaredAzimuthBetweenNodesBasedCalc *
              (-128 + cosSquaredAzimuthBetweenNodesBasedCalc * (74 - 47 * cosSquaredAzimuthBetweenNodesBasedCalc)));

            double DCFSF = distanceCorrectionDueToSphereFlattening * sinDistanceInMeanSphere * (
              cosAngularDistanceInMeanSernosCenter + distanceCorrectionDueToSphereFlattening / 4 * (
              cosDistanceInMeanSphere * (-1 + 2 * cosAngularDistanceInMeanSernosCenter * cosAngularDistanceInMeanSernosCenter) -
              distanceCorrectionDueToSphereFlattening / 6 * cosAngularDistanceInMeanSernosCenter * (-3 + 4 * sinDistanceInMeanSphere * sinDistanceInMeanSphere) * (-3 + 4 * cosAngularDistanceInMeanSernosCenter * cosAngularDistanceInMeanSernosCenter)));

            // Polar radius times the scale factor times the corrected angular distance gives
            // metres.
            return polarEarthRadius * distanceInMeanSphereSquaredAzimuthCalc * (angularDistanceInMeanSphere - DCFSF);
        }
        /// <summary>
        /// Attributes and child nodes are read by position, not by name, so the file must list them
        /// in exactly the expected order; attribute 3 of each Log is not read.
        /// </summary>
        public InputXML(string xmlFileName)
        {
            logs = new List<LogXML>();

            var PTBrNumberFormat = new NumberFormatInfo() { NumberDecimalSeparator = "," };
            var US_NumberFormat = new NumberFormatInfo() { NumberDecimalSeparator = "." };

            XmlDocument doc = new XmlDocument();
            // A missing or malformed file throws from here to the caller, since only the
            // per-record work below is inside the try.
            doc.Load(xmlFileName);

            XmlNodeList logPoints = doc.SelectNodes("//Logs/Log");

            for (int i = 0; i < logPoints.Count; i++)
            {
                // Every field of one record is parsed inside this try, so a bad value, a missing
                // node or an unknown NMEA sentence skips only that record.
                try
                {
                    LogXML t = new LogXML();
                    FrameCamera frm = new FrameCamera();
                    TempoCamera tmp = new TempoCamera();
                    GPS gps = new GPS();

                    t.Id = int.Parse(logPoints[i].Attributes[0].Value);
                    t.Odometro = int.Parse(logPoints[i].Attributes[1].Value);
                    t.Velocidade = int.Parse(logPoints[i].Attributes[2].Value);
                    // OdometroTrecho starts as the raw odometer reading; calculatePulse later
                    // overwrites it with a distance in metres.
                    t.OdometroTrecho = t.Odometro;
                    t.ExtLog = int.Parse(logPoints[i].Attributes[4].Value);
                    // DateTime.Parse uses the current culture, so the same file can parse
                    // differently on machines with other date settings.
                    t.DataHora = DateTime.Parse(logPoints[i].Attributes[5].Value);
                    t.TempoLog = int.Parse(logPoints[i].Attributes[6].Value);

                    // Tempo Camera
                    tmp.Frente = decimal.Parse(logPoints[i].ChildNodes[0].Attributes[0].Value.Replace(".", string.Empty), PTBrNumberFormat);
                    // As with Frente above, dots are removed before parsing with a comma
                    // separator, so "1.234,5" becomes "1234,5" and parses as 1234.5.
                    tmp.Tras = decimal.Parse(logPoints[i].ChildNodes[0].Attributes[1].Value.Replace(".", string.Empty), PTBrNumberFormat);
                    t.TmpCamera = tmp;

                    // Frame Camera
                    frm.Frente = int.Parse(logPoints[i].ChildNodes[1].Attributes[0].Value);
                    frm.Tras = int.Parse(logPoints[i].ChildNodes[1].Attributes[1].Value);
                    t.FrmCamera = frm;

                    // GPS
                    gps.Velocidade = decimal.Parse(logPoints[i].ChildNodes[2].Attributes[0].Value, US_NumberFormat);
                    gps.Odometro = int.Parse(logPoints[i].ChildNodes[2].Attributes[1].Value);
                    // Coordinates and speed use a dot separator, unlike the camera times above.
                    gps.Y = decimal.Parse(logPoints[i].ChildNodes[2].Attributes[2].Value, US_NumberFormat);
                    gps.X = decimal.Parse(logPoints[i].ChildNodes[2].Attributes[3].Value, US_NumberFormat);
                    gps.Z = decimal.Parse(logPoints[i].ChildNodes[2].Attributes[4].Value, US_NumberFormat);
                    gps.Azi = logPoints[i].ChildNodes[2].Attributes[5].Value;
                    gps.Erro = int.Parse(logPoints[i].ChildNodes[2].Attributes[6].Value);
                    gps.Sat = int.Parse(logPoints[i].ChildNodes[2].Attributes[7].Value);
                    gps.GPRMC = logPoints[i].ChildNodes[2].Attributes[8].Value;
                    gps.GPGGA = logPoints[i].ChildNodes[2].Attributes[9].Value;
                    gps.GPGSA = logPoints[i].ChildNodes[2].Attributes[10].Value;

                    t.GPS = gps;
                    // Both sentences go through ExtractCoordinates; only the GPGGA pair is used by
                    // the grouping and distance methods below.
                    t.LonLatGPRMC = ExtractCoordinates(t.GPS.GPRMC);
                    t.LonLatGPGGA = ExtractCoordinates(t.GPS.GPGGA);

                    logs.Add(t);
                }
                catch (Exception ex)
                {
                    // The record is dropped after logging and the loop continues with the next Log
                    // element.
                    Log.Error(ex, "Error Reading XML file");
                }
            }
        }
        /// <summary>
        /// Groups log ids by their GPGGA (longitude, latitude) pair, keeping ids in list order. It
        /// returns true with the full grouping, every coordinate and not only repeated ones, when
        /// more than 20 distinct coordinates each hold 20 or more ids; otherwise errorDictionary is
        /// null.
        /// </summary>
        public bool OutputRepeatedCoordinatesError(List<LogXML> logs, out Dictionary<(decimal, decimal), List<int>> errorDictionary)
        {
            Dictionary<(decimal, decimal), List<int>> coordinatesAndLogId = new Dictionary<(decimal, decimal), List<int>>();
            foreach (var item in logs)
            {
                // Decimal tuples compare by exact value, so positions that differ only in the
                // sixth decimal place fall into separate groups.
                if (coordinatesAndLogId.TryGetValue(item.LonLatGPGGA, out List<int> logList))
                    logList.Add(item.Id);
                else
                {
                    logList = new List<int>();
                    logList.Add(item.Id);
                    coordinatesAndLogId.Add(item.LonLatGPGGA, logList);
                }
            }
            var errorStringBuilder = new StringBuilder();
            foreach (var item in coordinatesAndLogId.Values)
            {
                if (item.Count >= 20)
                {
                    errorStringBuilder.Append("Log IDs:");
                    errorStringBuilder.Append(item[0].ToString() + " - " + item.Last().ToString());
                    errorStringBuilder.AppendLine();
                }
            }


            // With 21 coordinates each repeated 20 times the count is 21 and the check passes;
            // with exactly 20 such coordinates it returns false.
            if (coordinatesAndLogId.Where((list) => list.Value.Count >= 20).Count() > 20)
            {
                errorDictionary = coordinatesAndLogId;
                return true;
            }
            errorDictionary = null;
            return false;
        }
        /// <summary>
        /// Fits a scale factor that turns odometer readings into metres and expresses every
        /// record's OdometroTrecho as metres from the startPhoto record. Expects a non-empty list
        /// in travel order whose last Odometro is non-zero; startPhoto, and endPhoto when not 0,
        /// must match some record's Odometro or First throws.
        /// </summary>
        public void calculatePulse(List<LogXML> logs, int startPhoto, int endPhoto, out decimal displacement, out decimal pulse, out decimal endingKm)
        {
            // LastOrDefault on an empty list gives null, so reading Odometro throws here.
            var lastOdometer = logs.LastOrDefault().Odometro;
            double total = 0;
            for (int i = 0; i < logs.Count - 1; i++)
            {
                var (lastLon, lastLat) = logs[i].LonLatGPGGA;
                var (Lon, Lat) = logs[i + 1].LonLatGPGGA;

                // Consecutive GPGGA fixes are summed as straight segments into a path length in
                // metres; the tuples are (lon, lat) while the distance method takes latitude
                // first.
                total += GetVincentyDistance((double)lastLat, (double)lastLon, (double)Lat, (double)Lon);
            }

            // Metres per odometer unit: 1500 m over a last reading of 3000 gives 0.5. A zero
            // reading makes the double infinite or NaN, and the cast to decimal throws
            // OverflowException.
            pulse = (decimal)(total / lastOdometer);

            foreach (var log in logs)
                log.OdometroTrecho = pulse * log.Odometro;
            // The start's value is kept before the loop: the loop sets the start log itself to zero.
            var startingTrecho = logs.Where((log) => log.Odometro == startPhoto).First().OdometroTrecho;

            // Shifts every value so the start record reads 0 and earlier records read negative;
            // with pulse 0.5, a first reading of 100 (50 m) and a start reading of 500 (250 m),
            // the first record ends at −200.
            foreach (var log in logs)
                log.OdometroTrecho -= startingTrecho;

            // The negated first value is how far before the start the log begins: 200 m in that
            // example.
            displacement = -logs.First().OdometroTrecho;
            // An endPhoto of 0 means the last record; either way the value is converted from
            // metres to kilometres.
            if (endPhoto != 0)
                endingKm = logs.Where((log) => log.Odometro == endPhoto).First().OdometroTrecho / 1000;
            else
                endingKm = logs.Last().OdometroTrecho / 1000;
        }

        #endregion
    }
}
