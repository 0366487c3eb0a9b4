/*
 * Keeps one shared database context and converts between the coding codes stored in the database
 * and the zero-based indexes used by the coding page view model, in both directions. It also
 * builds Coding rows in 100-unit steps along a surveyed road from either a list of odometer log
 * entries or a densified map line, and attaches camera images found on disk to each row. The
 * per-field code tables are filled once by the static constructor and read by every mapping call.
 * The project builders add their rows to the shared context and save them in one call, detaching
 * the pending rows again if that save fails.
 */
using Serilog;
using Mapsui.Projections;
using Microsoft.EntityFrameworkCore;
using NetTopologySuite.Geometries;
using priveTia.Business;
using priveTia.DTO;
using priveTia.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace priveTia.Helper;

/// <summary>
/// All methods work on the single static context, so an entity loaded here stays tracked by that
/// context until RefreshContext replaces it.
/// </summary>
public static class CrudHelper
{
    /// <summary>
    /// Keyed by field name; each inner map goes from the code stored in the database to the view
    /// model's index, for example SpeedLimit maps stored 21 to index 2.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<int, int>> fieldMappings = new();
    /// <summary>
    /// Entities loaded before RefreshContext stay tracked by the old instance, so changes made to
    /// them are not saved through the new one.
    /// </summary>
    public static PersistenceContext dbCtx;
        

    /// <summary>
    /// Runs once before the first use of the class, so the mapping tables are filled exactly once;
    /// calling Add twice for the same field name would throw.
    /// </summary>
    static CrudHelper()
    {
        dbCtx = new();
        dbCtx.Database.SetCommandTimeout(TimeSpan.FromSeconds(55));
        InitializeMappings();
    }

    /// <summary>
    /// Creates a new context and gives it the same 55 second command timeout as the constructor,
    /// which it has to set again because the timeout belongs to the instance.
    /// </summary>
    public static void RefreshContext()
    {
        dbCtx = new();
        dbCtx.Database.SetCommandTimeout(TimeSpan.FromSeconds(55));
    }

    /// <summary>
    /// Each table has distinct keys and distinct values, which lets UnMapCoding find a single key
    /// for a value by scanning.
    /// </summary>
    private static void InitializeMappings()
        {
            // Basic flow mapping - Direct Setup
            fieldMappings.Add("UpgradeCost", new Dictionary<int, int>
            {
                { 1, 0 },
                { 2, 1 },
                { 3, 2 },
            });

            fieldMappings.Add("RoadWorks", new Dictionary<int, int>
            {
                { 3, 2 },
                { 2, 1 },
                { 1, 0 },
            });

            fieldMappings.Add("AreaType", new Dictionary<int, int>
            {
                { 2, 0 },
                { 1, 1 }
            });

            fieldMappings.Add("SoilUse", new Dictionary<int, int>
            {
                { 6, 4 },
                { 4, 3 },
                { 7, 5 },
                { 3, 2 },
                { 2, 1 },
                { 1, 0 },
                { 5, 6 }
            });

            // Odd stored codes run in reverse: 25 becomes index 0 and 1 becomes index 12, so
            // MapCoding("SpeedLimit", 19) gives 3.
            fieldMappings.Add("SpeedLimit", new Dictionary<int, int>
            {
                { 25, 0 },
                { 23, 1 },
                { 21, 2 },
                { 19, 3 },
                { 17, 4 },
                { 15, 5 },
                { 13, 6 },
                { 11, 7 },
                { 9, 8 },
                { 7, 9 },
                { 5, 10 },
                { 3, 11 },
                { 1, 12 }
            });

            // One table serves five flow fields in SaveRemappedCoding: motorcycle, bicycle,
            // pedestrian crossing, and pedestrian along the road on the driver and passenger
            // sides.
            fieldMappings.Add("ObservedFlow", new Dictionary<int, int>
        {
            { 1, 0 },
            { 2, 1 },
            { 3, 2 },
            { 4, 3 },
            { 5, 4 },
            { 6, 5 }
        });

            fieldMappings.Add("PropertyAccessPoints", new Dictionary<int, int>
        {
            { 4, 3 },
            { 1, 0 },
            { 2, 1 },
            { 3, 2 },
        });

            fieldMappings.Add("CarriageWay", new Dictionary<int, int>
        {
            { 1, 0 },
            { 2, 1 },
            { 3, 2 },
            { 4, 3 },
            { 5, 4 },
        });


            fieldMappings.Add("NumberLanes", new Dictionary<int, int>
        {
            { 4, 3 },
            { 3, 2 },
            { 6, 5 },
            { 2, 1 },
            { 5, 4 },
            { 1, 0 },
        });

            fieldMappings.Add("MedianType", new Dictionary<int, int>
        {
            { 11, 0 },
            { 14, 1 },
            { 10, 2 },
            { 8, 3 },
            { 9, 4 },
            { 7, 5 },
            { 6, 6 },
            { 5, 7 },
            { 2, 10 },
            { 1, 11 },
            { 12, 12 },
            { 15, 13 },
            { 4, 8 },
            { 3, 9 },
            { 13, 14 },
        });

            fieldMappings.Add("LaneWidth", new Dictionary<int, int>
        {
            { 3, 2 },
            { 2, 1 },
            { 1, 0 },
        });

            fieldMappings.Add("PavedShoulder", new Dictionary<int, int>
        {
            { 4, 3 },
            { 3, 2 },
            { 2, 1 },
            { 1, 0 },
        });

            fieldMappings.Add("RoadsideSeverityObject", new Dictionary<int, int>
        {
            { 10, 0 },
            { 11, 1 },
            { 12, 2 },
            { 15, 4 },
            { 5, 6 },
            { 6, 8 },
            { 8, 7 },
            { 9, 9 },
            { 16, 5 },
            { 13, 3 },
            { 14, 11 },
            { 2, 12 },
            { 1, 13 },
            { 4, 15 },
            { 3, 14 },
            { 7, 10 },
            { 17, 16 },
        });

            fieldMappings.Add("SkidResistanceGrip", new Dictionary<int, int>
        {
            { 5, 0 },
            { 4, 1 },
            { 3, 2 },
            { 2, 3 },
            { 1, 4 },
        });

            fieldMappings.Add("SchoolZoneWarning", new Dictionary<int, int>
        {
            { 3, 2 },
            { 2, 1 },
            { 1, 0 },
            { 4, 3 },
        });

            fieldMappings.Add("Sidewalk", new Dictionary<int, int>
        {
            { 5, 0 },
            { 4, 3 },
            { 3, 4 },
            { 2, 5 },
            { 1, 6 },
            { 7, 1 },
            { 6, 2 },
        });

            fieldMappings.Add("PedestrianCrossing", new Dictionary<int, int>
        {
            { 1, 10 },
            { 2, 9 },
            { 3, 8 },
            { 4, 4 },
            { 5, 2 },
            { 6, 1 },
            { 14, 7 },
            { 15, 6 },
            { 16, 5 },
            { 17, 3 },
            { 7, 0 },
        });

            fieldMappings.Add("FacilitiesMotorisedTwoWheelers", new Dictionary<int, int>
        {
            { 6, 0 },
            { 5, 1 },
            { 2, 2 },
            { 1, 5 },
            { 4, 3 },
            { 3, 4 },
        });

            fieldMappings.Add("BicycleFacility", new Dictionary<int, int>
        {
            { 4, 0 },
            { 5, 2 },
            { 3, 3 },
            { 7, 4 },
            { 2, 5 },
            { 1, 6 },
            { 6, 1 },
        });
            // Only three stored codes are present, so UnMapCoding("Grade", 3) finds no match and
            // returns 3 unchanged.
            fieldMappings.Add("Grade", new Dictionary<int, int>
        {
            { 5, 0 },
            { 4, 1 },
            { 1, 2 },
        });

            fieldMappings.Add("IntersectionType", new Dictionary<int, int>
        {
            { 8, 0 },
            { 17, 5 },
            { 7, 1 },
            { 10, 2 },
            { 13, 10 },
            { 4, 3 },
            { 9, 7 },
            { 6, 6 },
            { 3, 4 },
            { 5, 8 },
            { 14, 12 },
            { 2, 9 },
            { 1, 11 },
            { 15, 13 },
            { 16, 14 },
            { 12, 15 },
        });

    }

    /// <summary>
    /// Returns null when the input is null, when the field name has no table, or when the code is
    /// not in it; MapCoding("AreaType", 2) gives 0.
    /// </summary>
    public static int? MapCoding(string fieldName, int? input)
    {
        if (input.HasValue && fieldMappings.ContainsKey(fieldName))
        {
            var fieldMap = fieldMappings[fieldName];
            if (fieldMap.ContainsKey(input.Value))
            {
                return fieldMap[input.Value];
            }
        }
        return null;
    }

    /// <summary>
    /// Reverses MapCoding by scanning the table for the value, so it is linear in the table size.
    /// </summary>
    public static int? UnMapCoding(string fieldName, int? mappedValue)
    {
        if (fieldMappings.ContainsKey(fieldName))
        {
            // Comparing an int key to a null int? is false, so a null mappedValue never matches
            // and comes back as null.
            foreach (var kvp in fieldMappings[fieldName])
            {
                if (kvp.Value == mappedValue)
                {
                    return kvp.Key;
                }
            }
        }
        // An unknown field name or a value not in the table is passed through as is rather than
        // turned into null, unlike MapCoding.
        return mappedValue;
    }


    /// <summary>
    /// Copies every field from the view model back onto the stored row and saves it, either through
    /// the tables or, for fields without a table, by rule: booleans become 1 for false and 2 for
    /// true, and zero-based indexes get 1 added.
    /// </summary>
    public static Coding SaveRemappedCoding(CodingPageViewModel origin, bool updateCode)
    {
        // The row must already exist and is loaded and tracked by the shared context, so
        // SaveChanges below writes these assignments as an update.
        var coding = dbCtx.Codings.Find(origin.codingId);

        coding.CarriageWay = UnMapCoding("CarriageWay", origin.CarriageWay);
        coding.UpgradeCost = UnMapCoding("UpgradeCost", origin.UpgradeCost);
        coding.MotorcycleObserveredFlow = UnMapCoding("ObservedFlow", origin.MotorcycleFlow);
        coding.BicycleObservedFlow = UnMapCoding("ObservedFlow", origin.BicycleFlow);
        coding.PedestrianObservedFlow = UnMapCoding("ObservedFlow", origin.PedestrianRoadFlow);
        coding.PedestrianObservedAlongRoadDriver = UnMapCoding("ObservedFlow", origin.PedestrianDriverFlow);
        coding.PedestrianObservedAlongRoadPassenger = UnMapCoding("ObservedFlow", origin.PedestrianPassengerFlow);
        coding.LandUseDrivers = UnMapCoding("SoilUse", origin.SoilDriver);
        coding.LandUsePassenger = UnMapCoding("SoilUse", origin.SoilPassenger);
        coding.AreaType = UnMapCoding("AreaType", origin.AreaType);
        coding.SpeedLimit = UnMapCoding("SpeedLimit", origin.CarSpeedLimit);
        coding.MotorcycleSpeedLimit = UnMapCoding("SpeedLimit", origin.MotorcycleSpeedLimit);
        coding.TruckSpeedLimit = UnMapCoding("SpeedLimit", origin.TruckSpeedLimit);
        // A null DifferentialSpeed leaves the stored value as it was, while the plain ternaries
        // below treat anything but false as 2.
        if (origin.DifferentialSpeed == false || origin.DifferentialSpeed == true)
            coding.DifferentialSpeeds = origin.DifferentialSpeed == false ? 1 : 2;
        coding.MedianType = UnMapCoding("MedianType", origin.MedianType);
        coding.CentrelineRumbleStrips = origin.SoundMiddle == false ? 1 : 2;
        // Index 0 on the page becomes stored code 1, so index 3 is saved as 4.
        coding.IntersectionQuality = origin.IntersectionQuality + 1;
        coding.RoadsideSeverityDriversSideDistance = origin.SeverityDistanceDriver + 1;
        coding.RoadsideSeverityDriversSideObject = UnMapCoding("RoadsideSeverityObject", origin.SeverityObjectDriver);
        coding.RoadsideSeverityPassengerSideDistance = origin.SeverityDistancePassenger + 1;
        coding.RoadsideSeverityPassengerSideObject = UnMapCoding("RoadsideSeverityObject", origin.SeverityObjectPassenger);
        coding.ShoulderRumbleStrips = origin.SoundLandUse == false ? 1 : 2;
        coding.PavedShoulderDriversSide = UnMapCoding("PavedShoulder", origin.LandUseWidthDriver);
        coding.PavedShoulderPassengerSide = UnMapCoding("PavedShoulder", origin.LandUseWidthPassenger);
        coding.IntersectionType = UnMapCoding("IntersectionType", origin.IntersectionType);
        coding.IntersectionChannelisation = origin.IntersectionChanneling == false ? 1 : 2;
        coding.IntersectingRoadVolume = origin.TrafficVolumeTransversal + 1;
        coding.PropertyAccessPoints = UnMapCoding("PropertyAccessPoints", origin.PropertyAccess);
        coding.NumberLanes = UnMapCoding("NumberLanes", origin.LaneNumber);
        coding.LaneWidth = UnMapCoding("LaneWidth", origin.LaneWidth);
        coding.Curvature = origin.Curvature + 1;
        coding.QualityCurve = origin.CurvatureQuality + 1;
        coding.Grade = UnMapCoding("Grade", origin.Incline);
        coding.RoadCondition = origin.RoadQuality + 1;
        coding.SkidResistanceGrip = UnMapCoding("SkidResistanceGrip", origin.SkidResistance);
        // Reversed compared with the other flags: false is stored as 2 and true as 1.
        coding.Delineation = origin.Delineation == false ? 2 : 1;
        coding.StreetLighting = origin.PublicLighthing == false ? 1 : 2;
        coding.PedestrianCrossingInspectedRoad = UnMapCoding("PedestrianCrossing", origin.PedCrossInspected);
        coding.PedestrianCrossingQuality = origin.CrossingQuality + 1;
        coding.PedestrianCrossingFacilitiesSideRoad = UnMapCoding("PedestrianCrossing", origin.PedCrossTransversal);
        coding.PedestrianFencing = origin.PedChanneling == false ? 1 : 2;
        coding.SpeedManagementTrafficCalming = origin.SpeedControl == false? 1 : 2;
        coding.VehicleParking = origin.VehicleParking + 1;
        coding.SidewalkDriversSide  = UnMapCoding("Sidewalk", origin.SideWalkDriver);
        coding.SidewalkPassengerSide = UnMapCoding("Sidewalk", origin.SideWalkPassenger);
        coding.ServiceRoad = origin.MarginRoad == false ? 1 : 2; 
        coding.FacilitiesMotorisedTwoWheelers = UnMapCoding("FacilitiesMotorisedTwoWheelers", origin.InfraMotorcycle);
        coding.BicycleFacility = UnMapCoding("BicycleFacility", origin.InfraBicycle);
        coding.Roadworks = UnMapCoding("RoadWorks", origin.RoadWork);
        coding.SightDistance = origin.VisibilityDistance + 1;
        coding.SchoolZoneWarning = UnMapCoding("SchoolZoneWarning", origin.SchoolWarn);
        coding.SchoolZoneCrossingSupervisor = origin.SchoolSupervisor + 1;

        // UpdateDate is what FindCodingsByProject checks when onlyCodified is set, so saving with
        // updateCode false does not make a row count as coded.
        if (updateCode) coding.UpdateDate = DateTime.Now;


        // Saves every pending change in the shared context, not just this row.
        dbCtx.SaveChanges();
        return coding;
    }

    /// <summary>
    /// Looks up the camera image file for a position and returns a new unsaved CodingImage for it,
    /// or null when the file does not exist.
    /// </summary>
    public static CodingImage GenerateCodingImage(string pathCamera, int imageFileName, int cameraType, Coding coding)
    {
        // The number is zero-padded to ten digits, so 1235 becomes 0000001235.jpg.
        var imageName = string.Format("{0:0000000000}{1}", imageFileName, ".jpg");
        var fileName = string.Format("{0}{1}{2}", pathCamera, Path.DirectorySeparatorChar, imageName);
        // The new image takes the coding's id only when it has one; codings built by the project
        // methods below have none before they are saved.
        if (fileName != null && File.Exists(fileName))
        {
           
                CodingImage img = new CodingImage();
            if (coding.CodingId != null)
                img.CodingId = coding.CodingId.Value;
            img.FileDate = File.GetCreationTime(fileName);
            img.ImageName = imageName;
            img.Type = cameraType;
            return img;
        }
        return null;
    }

    /// <summary>
    /// Each int divided by 5 leaves a remainder of 0 to 4, so there is never a tie: 12 gives 2.4
    /// and becomes 10, while 13 gives 2.6 and becomes 15.
    /// </summary>
    public static int RoundToNearestMultipleOfFive(int number)
    {
        return (int)(Math.Round((double)number / 5) * 5);
    }

    /// <summary>
    /// Walks the log entries from logStartTrechoId up to but not including logEndTrechoId, adding
    /// pulse per entry to both a segment counter and an image counter. Each time the segment
    /// counter reaches 100, the current coding is closed as a 0.1 km section and a new one begins.
    /// </summary>
    public static void CreateProjectXml(InputXML XmlLog, Project CreatedProject, int logStartTrechoId, int logEndTrechoId, string pathCam1, string pathCam2, decimal pulse)
    {
        List<Coding> list = new();
        // Any excess over 100 is carried into the next section instead of being dropped.
        decimal distanceProgressive = 0;
        int accLengthImages = 0;
        decimal imagePULSE = 0;
        int imageSequence = 1;
        decimal Kmnum = CreatedProject.KmStart;
        Coding coding = new();
        // Rows are only added when a section closes, so the coding still being filled when the
        // loop ends is not added to the list.
        for (int i = logStartTrechoId; i < logEndTrechoId; i++)
        {



            // Because && binds tighter than ||, an image pair is taken at the start of each
            // section when imagePULSE is 0, then every 20 units while accLengthImages is at most
            // 80. That gives up to five pairs per section: the first raises accLengthImages to 20,
            // and the fifth raises it to 100.
            if (imagePULSE >= 20 && accLengthImages <= 80 || imagePULSE == 0)
            {
                // The file number is pulse times the entry's odometer value, rounded to the
                // nearest 5; with pulse 0.2 and odometer 6170 that is 1234, which becomes 1235.
                CodingImage image = CrudHelper.GenerateCodingImage(pathCam1, CrudHelper.RoundToNearestMultipleOfFive((int)Math.Round(pulse * XmlLog.logs[i].Odometro)),1, coding);
                if (image != null)
                {
                    image.Sequence = imageSequence;
                    coding.ImagesCam.Add(image);
                }
                image = CrudHelper.GenerateCodingImage(pathCam2, CrudHelper.RoundToNearestMultipleOfFive((int)Math.Round(pulse * XmlLog.logs[i].Odometro)), 2, coding);
                if (image != null)
                {
                    // Camera 2 images are numbered 6 above camera 1, so with at most five pairs
                    // per section the two ranges do not overlap.
                    image.Sequence = imageSequence+6;

                    coding.ImagesCam.Add(image);
                }
                accLengthImages += 20;
                imagePULSE = 0;
                imageSequence++;
            }

            
            // The check comes after image capture, so images taken in the same step belong to the
            // coding that closes here.
            if (distanceProgressive >= 100)
            {
                coding.ProjectId = CreatedProject.ProjectId.Value;
                coding.CoderName = CreatedProject.CoderName;
                coding.RoadName = CreatedProject.Road;
                coding.Section = CreatedProject.Section;

                coding.RoadSurveyDate = XmlLog.logs[i].DataHora;
                coding.InitialKm = Kmnum;
                // FinalKm is always InitialKm plus 0.1 whichever way Kmnum moves, and Distance
                // keeps the whole kilometre, so 12.3 is stored as 12.
                coding.FinalKm = Kmnum + 0.1m;
                coding.Distance = Math.Truncate(Kmnum);
                coding.Longitude = XmlLog.logs[i].LonLatGPGGA.Item1;
                coding.Latitude = XmlLog.logs[i].LonLatGPGGA.Item2;
                coding.CodingDate = DateTime.Now;




                list.Add(coding);
                coding = new ();
                if (CreatedProject.KmStart > CreatedProject.KmEnd)
                    Kmnum -= 0.1m;
                else Kmnum += 0.1m;
                // The step length is added after the 100 is subtracted, but imagePULSE stays at 0,
                // so the next step starts a new image series.
                distanceProgressive -= 100;
                accLengthImages = 0;
                imagePULSE = 0;
                imageSequence = 1;

                distanceProgressive += pulse;

            }
            else
            {
                
                imagePULSE += pulse;

                distanceProgressive += pulse;
            }



        }

        // Add and save to DB the XML Codings
        try
        {
            // A failure while adding is only logged and the save is still attempted.
            dbCtx.Codings.AddRange(list);
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Add");
        }

        // If the save throws, the rows are logged, detached and the exception is rethrown to the
        // caller.
        try
        {
            dbCtx.SaveChanges();
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Save Error");
            DiscardAdded();
            throw;
        }


    }

    /// <summary>
    /// Works like CreateProjectXml but walks the points of a line instead of log entries. Here
    /// logStartTrechoId and logEndTrechoId are distances along the line, and the step length is the
    /// average distance between points.
    /// </summary>
    public static void CreateProjectKml(LineString densifiedLineString, Project CreatedProject, int logStartTrechoId, int logEndTrechoId, string pathCam1, string pathCam2, DateTime surveyDate)
    {
        decimal distinctDistanceSum = 0;
        // Calculate the distance using SphericalMercator between each conjugated of lat/lng, and divide by the number of coordinates of the linestring
        for (int i = 0; i < densifiedLineString.Coordinates.Count() - 1; i++)
        {
            var coordinate1 = SphericalMercator.ToLonLat(densifiedLineString.Coordinates[i].X, densifiedLineString.Coordinates[i].Y);
            var coordinate2 = SphericalMercator.ToLonLat(densifiedLineString.Coordinates[i + 1].X, densifiedLineString.Coordinates[i + 1].Y);
            distinctDistanceSum += (decimal) InputXML.GetVincentyDistance(coordinate1.lat, coordinate1.lon, coordinate2.lat, coordinate2.lon);
        }

        // The sum covers Count minus 1 gaps but is divided by Count. An empty line makes this
        // division throw, and a line with one point gives 0, which makes the index division below
        // throw.
        decimal avgDistance = distinctDistanceSum / densifiedLineString.Coordinates.Count();

        // Start and end metres converted to point indexes. For example, 500 m with a 50 m step
        // gives index 10. The end stops at the line's last point.
        int startIndex = (int) Math.Round(logStartTrechoId / avgDistance);
        int endIndex = Math.Min((int)Math.Round(logEndTrechoId / avgDistance), densifiedLineString.Coordinates.Count());

        // Tracks the distance along the line from the starting distance and gives the image file
        // number; starting at 500 with a 50 step, the first pair is 0000000500.jpg and the next is
        // 0000000550.jpg.
        decimal progressiveLength = logStartTrechoId;


        List<Coding> list = new();
        decimal distanceProgressive = 0;
        int accLengthImages = 0;
        decimal imagePULSE = 0;
        int imageSequence = 1;
        decimal Kmnum = CreatedProject.KmStart;
        Coding coding = new();
        // endIndex is capped at the point count, so Coordinates[i] stays in range.
        for (int i = startIndex; i < endIndex; i++)
        {



            if (imagePULSE >= 20 && accLengthImages <= 80 || imagePULSE == 0)
            {
                CodingImage image = CrudHelper.GenerateCodingImage(pathCam1, CrudHelper.RoundToNearestMultipleOfFive((int)Math.Round(progressiveLength)), 1, coding);
                if (image != null)
                {
                    image.Sequence = imageSequence;
                    coding.ImagesCam.Add(image);
                }
                image = CrudHelper.GenerateCodingImage(pathCam2, CrudHelper.RoundToNearestMultipleOfFive((int)Math.Round(progressiveLength)), 2, coding);
                if (image != null)
                {
                    image.Sequence = imageSequence + 6;

                    coding.ImagesCam.Add(image);
                }
                accLengthImages += 20;
                imagePULSE = 0;
                imageSequence++;
            }


            if (distanceProgressive >= 100)
            {
                coding.ProjectId = CreatedProject.ProjectId.Value;
                coding.CoderName = CreatedProject.CoderName;
                coding.RoadName = CreatedProject.Road;
                coding.Section = CreatedProject.Section;

                coding.RoadSurveyDate = surveyDate;
                coding.InitialKm = Kmnum;
                coding.FinalKm = Kmnum + 0.1m;
                coding.Distance = Math.Truncate(Kmnum);

                // The closed section takes the position of the point where it ends, converted from
                // spherical Mercator to longitude and latitude.
                var coordinate1 = SphericalMercator.ToLonLat(densifiedLineString.Coordinates[i].X, densifiedLineString.Coordinates[i].Y);

                coding.Longitude = (decimal) coordinate1.lon;
                coding.Latitude = (decimal)coordinate1.lat;
                coding.CodingDate = DateTime.Now;




                list.Add(coding);
                coding = new();
                if (CreatedProject.KmStart > CreatedProject.KmEnd)
                    Kmnum -= 0.1m;
                else Kmnum += 0.1m;
                distanceProgressive -= 100;
                accLengthImages = 0;
                imagePULSE = 0;
                imageSequence = 1;

                // Both counters move on by the same step in each branch, so file numbers keep
                // increasing across sections.
                distanceProgressive += avgDistance;
                progressiveLength += avgDistance;


            }
            else
            {
                imagePULSE += avgDistance;

                distanceProgressive += avgDistance;
                progressiveLength += avgDistance;
            }



        }

        // Add and save to DB the KML Codings
        try
        {
            dbCtx.Codings.AddRange(list);
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Add");
        }

        try
        {
            dbCtx.SaveChanges();
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Save Error");
            DiscardAdded();
            throw;
        }

    }

    /// <summary>
    /// After a failed save, stops tracking the rows that were to be added, so no later save of
    /// the shared context stores them.
    /// </summary>
    private static void DiscardAdded()
    {
        foreach (var entry in dbCtx.ChangeTracker.Entries().Where(e => e.State == EntityState.Added).ToList())
            entry.State = EntityState.Detached;
    }


    /// <summary>
    /// Runs a separate query against the shared context each time it is called; it is not a cached
    /// list.
    /// </summary>
    public static async Task<List<Coding>>   LoadProjectCodings(int projId)
    {
        return await dbCtx.Codings.Where(p => p.ProjectId == projId).ToListAsync();
    }

    /// <summary>
    /// Find first checks entities the context already tracks, so a project loaded earlier comes
    /// back without a new query. It returns null when no project has that id.
    /// </summary>
    public static Project GetProjectById(int projectId)
    {
        return dbCtx.Projects.Find(projectId);
    }


    //method to return List of Coding With a specific ProjectId
    public static List<Coding> FindCodingsByProject(int projectId,bool onlyCodified)
    {
        // The query is built in steps and runs only at ToList, so the optional UpdateDate filter
        // is part of the same database call.
        var query = dbCtx.Codings.Where(coding => coding.ProjectId == projectId);



        // A coding counts as coded once SaveRemappedCoding has run with updateCode set, because
        // only that sets UpdateDate.
        if (onlyCodified)
        {
            query = query.Where(coding => coding.UpdateDate != null);
        }

        return query.ToList();
    }
    
    
    public static async Task<List<CodingImage>> FindCodingImagesByProjectId(int projID)
    {
        // Uses two queries: one loads the project's codings, and the other loads the images whose
        // CodingId appears in the id list taken from them.
        var codings = await LoadProjectCodings(projID);
        
        // Extract a list of CodingIDs from the Codings
        List<int?> codingIDList = codings.Select(c => c.CodingId).ToList();

        // Retrieve the CodingImages that have a CodingID in the extracted list
        return await dbCtx.CodingImages.Where(codingImage => codingIDList.Any(id => id == codingImage.CodingId)).ToListAsync();

    }
}
