/*
 * Moves the road-survey codings of one project between the database and spreadsheet files, reading
 * and writing both XLSX and semicolon-separated CSV. The two imports pair each data row with the
 * coding at the same position in the project's stored list, overwrite that coding's fields, and
 * save once through CrudHelper.dbCtx; they only update existing codings, ignore extra rows, and
 * log failures instead of throwing. The two exports run on a worker task and write a header plus
 * one row per coding, adding each row's end coordinates from the next coding. They save into a
 * folder under the configured export path named from the project's section, km range and first
 * survey date, replacing a file of the same name. All four methods share one column order, so a
 * column added or moved in one must be changed in the others.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Microsoft.VisualBasic.FileIO;
using priveTia.DTO;
using priveTia.Helper;
using Serilog;

namespace priveTia.Business;

/// <summary>
/// This class handles the spreadsheet import/export operations
/// </summary>
internal static class XlsxHandler
{
    /// <summary>
    /// Supposed to read an Excel spreadsheet and output the data to the current project as codings
    /// </summary>
    /// <param name="projectId"></param>
    /// <param name="filename"></param>
    public static void InputXlsx(int projectId, string filename)
    {
        // Any exception raised inside this block, from opening the file to saving, ends up in the
        // catch below, so a failed import leaves this call without reaching SaveChanges.
        try 
        {
            // The using declaration disposes the workbook when the try block ends, whether the
            // import succeeds or throws.
            using var workbook = new XLWorkbook(filename);
            // Only the first worksheet is read; First throws when the workbook has none, which the
            // catch logs.
            var worksheet = workbook.Worksheets.First();

            // Get the coding records from the database to fill with the imported data
            // Set track changes to true to ensure those can be saved
            var codings = CrudHelper.FindCodingsByProject(projectId, false);
            
            // The code will iterate through the rows of the spreadsheet. It needs to have a max value, but because
            // it can have empty rows it is unreliable. The last row read is the smaller of the last used row and the
            // row of the last coding (codings.Count + 1, below the header).
            var maxRows = Math.Min(worksheet.LastRowUsed()!.RowNumber(), codings.Count + 1);
            // Row 1 holds the headers that ExecuteOutput writes, so coding data starts on row 2.
            const int startingRow = 2;

            // Select pairs each coding with its zero-based position, so the coding at index i is
            // read from sheet row i + 2.
            foreach (var (coding, i) in codings.Select((value, i) => (value, i)))
            {
                // Example: 5 codings and a last used row of 4 give maxRows 4; indexes 0 to 2 read
                // rows 2 to 4, and index 3 would need row 5, so the loop stops and the last two
                // codings keep their stored values.
                if (i + startingRow > maxRows) break;
                
                // Columns follow the header order of ExecuteOutput; column 4, the image reference
                // list, is never read back.
                coding.CoderName = worksheet.Cell(i + startingRow, 1).GetValue<string>();
                // Both dates are read as DateTime values from their cells, not parsed from text
                // with a fixed format as InputCsv does.
                coding.CodingDate = worksheet.Cell(i + startingRow, 2).GetValue<DateTime>();
                coding.RoadSurveyDate = worksheet.Cell(i + startingRow, 3).GetValue<DateTime>();
                coding.RoadName = worksheet.Cell(i + startingRow, 5).GetValue<string>();
                coding.Section = worksheet.Cell(i + startingRow, 6).GetValue<string>();
                // The sheet holds the absolute km (see ExecuteOutput); the coding keeps the offset
                // from its InitialKm.
                coding.Distance = worksheet.Cell(i + startingRow, 7).GetValue<decimal>() - coding.InitialKm;
                // Length is taken from the sheet as is, though ExecuteOutput writes it as the
                // absolute difference between InitialKm and FinalKm.
                coding.Length = worksheet.Cell(i + startingRow, 8).GetValue<decimal>();
                // Latitude and longitude are read as decimals; the eight-decimal number format set
                // on export only affects display.
                coding.Latitude = worksheet.Cell(i + startingRow, 9).GetValue<decimal>();
                coding.Longitude = worksheet.Cell(i + startingRow, 10).GetValue<decimal>();
                coding.Landmark = worksheet.Cell(i + startingRow, 11).GetValue<string>();
                coding.Comments = worksheet.Cell(i + startingRow, 12).GetValue<string>();
                // From here to column 62 every column is read without an emptiness check, unlike
                // the block that starts at column 63.
                coding.CarriageWay = worksheet.Cell(i + startingRow, 13).GetValue<int>();
                coding.UpgradeCost = worksheet.Cell(i + startingRow, 14).GetValue<int>();
                coding.MotorcycleObserveredFlow = worksheet.Cell(i + startingRow, 15).GetValue<int>();
                coding.BicycleObservedFlow = worksheet.Cell(i + startingRow, 16).GetValue<int>();
                coding.PedestrianObservedFlow = worksheet.Cell(i + startingRow, 17).GetValue<int>();
                coding.PedestrianObservedAlongRoadDriver = worksheet.Cell(i + startingRow, 18).GetValue<int>();
                coding.PedestrianObservedAlongRoadPassenger = worksheet.Cell(i + startingRow, 19).GetValue<int>();
                coding.LandUseDrivers = worksheet.Cell(i + startingRow, 20).GetValue<int>();
                coding.LandUsePassenger = worksheet.Cell(i + startingRow, 21).GetValue<int>();
                coding.AreaType = worksheet.Cell(i + startingRow, 22).GetValue<int>();
                coding.SpeedLimit = worksheet.Cell(i + startingRow, 23).GetValue<int>();
                coding.MotorcycleSpeedLimit = worksheet.Cell(i + startingRow, 24).GetValue<int>();
                coding.TruckSpeedLimit = worksheet.Cell(i + startingRow, 25).GetValue<int>();
                coding.DifferentialSpeeds = worksheet.Cell(i + startingRow, 26).GetValue<int>();
                coding.MedianType = worksheet.Cell(i + startingRow, 27).GetValue<int>();
                coding.CentrelineRumbleStrips = worksheet.Cell(i + startingRow, 28).GetValue<int>();
                coding.RoadsideSeverityDriversSideDistance = worksheet.Cell(i + startingRow, 29).GetValue<int>();
                coding.RoadsideSeverityDriversSideObject = worksheet.Cell(i + startingRow, 30).GetValue<int>();
                coding.RoadsideSeverityPassengerSideDistance = worksheet.Cell(i + startingRow, 31).GetValue<int>();
                coding.RoadsideSeverityPassengerSideObject = worksheet.Cell(i + startingRow, 32).GetValue<int>();
                coding.ShoulderRumbleStrips = worksheet.Cell(i + startingRow, 33).GetValue<int>();
                coding.PavedShoulderDriversSide = worksheet.Cell(i + startingRow, 34).GetValue<int>();
                coding.PavedShoulderPassengerSide = worksheet.Cell(i + startingRow, 35).GetValue<int>();
                coding.IntersectionType = worksheet.Cell(i + startingRow, 36).GetValue<int>();
                coding.IntersectionChannelisation = worksheet.Cell(i + startingRow, 37).GetValue<int>();
                coding.IntersectingRoadVolume = worksheet.Cell(i + startingRow, 38).GetValue<int>();
                coding.IntersectionQuality = worksheet.Cell(i + startingRow, 39).GetValue<int>();
                coding.PropertyAccessPoints = worksheet.Cell(i + startingRow, 40).GetValue<int>();
                coding.NumberLanes = worksheet.Cell(i + startingRow, 41).GetValue<int>();
                coding.LaneWidth = worksheet.Cell(i + startingRow, 42).GetValue<int>();
                coding.Curvature = worksheet.Cell(i + startingRow, 43).GetValue<int>();
                coding.QualityCurve = worksheet.Cell(i + startingRow, 44).GetValue<int>();
                coding.Grade = worksheet.Cell(i + startingRow, 45).GetValue<int>();
                coding.RoadCondition = worksheet.Cell(i + startingRow, 46).GetValue<int>();
                coding.SkidResistanceGrip = worksheet.Cell(i + startingRow, 47).GetValue<int>();
                coding.Delineation = worksheet.Cell(i + startingRow, 48).GetValue<int>();
                coding.StreetLighting = worksheet.Cell(i + startingRow, 49).GetValue<int>();
                coding.PedestrianCrossingInspectedRoad = worksheet.Cell(i + startingRow, 50).GetValue<int>();
                coding.PedestrianCrossingQuality = worksheet.Cell(i + startingRow, 51).GetValue<int>();
                coding.PedestrianCrossingFacilitiesSideRoad = worksheet.Cell(i + startingRow, 52).GetValue<int>();
                coding.PedestrianFencing = worksheet.Cell(i + startingRow, 53).GetValue<int>();
                coding.SpeedManagementTrafficCalming = worksheet.Cell(i + startingRow, 54).GetValue<int>();
                coding.VehicleParking = worksheet.Cell(i + startingRow, 55).GetValue<int>();
                coding.SidewalkDriversSide = worksheet.Cell(i + startingRow, 56).GetValue<int>();
                coding.SidewalkPassengerSide = worksheet.Cell(i + startingRow, 57).GetValue<int>();
                coding.ServiceRoad = worksheet.Cell(i + startingRow, 58).GetValue<int>();
                coding.FacilitiesMotorisedTwoWheelers = worksheet.Cell(i + startingRow, 59).GetValue<int>();
                coding.BicycleFacility = worksheet.Cell(i + startingRow, 60).GetValue<int>();
                coding.Roadworks = worksheet.Cell(i + startingRow, 61).GetValue<int>();
                coding.SightDistance = worksheet.Cell(i + startingRow, 62).GetValue<int>();
                
                // Columns 63 to 75 are optional: an empty cell leaves the coding's current value
                // in place instead of assigning anything.
                if (!worksheet.Cell(i + startingRow, 63).IsEmpty())
                    coding.VehicleFlow = worksheet.Cell(i + startingRow, 63).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 64).IsEmpty())
                    coding.MotorcyclePercentual = worksheet.Cell(i + startingRow, 64).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 65).IsEmpty())
                    coding.PedestrianPeakHourFlowAcrossRoad = worksheet.Cell(i + startingRow, 65).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 66).IsEmpty())
                    coding.PedestrianPeakHourFlowAlongRoadDriver = worksheet.Cell(i + startingRow, 66).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 67).IsEmpty())
                    coding.PedestrianPeakHourFlowAlongRoadPassenger = worksheet.Cell(i + startingRow, 67).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 68).IsEmpty())
                    coding.BicyclePeakHourlyFlow = worksheet.Cell(i + startingRow, 68).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 69).IsEmpty())
                    coding.OperatingSpeed85thPercentile = worksheet.Cell(i + startingRow, 69).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 70).IsEmpty())
                    coding.OperatingSpeedMean = worksheet.Cell(i + startingRow, 70).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 71).IsEmpty())
                    coding.RoadsCarsRead = worksheet.Cell(i + startingRow, 71).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 72).IsEmpty())
                    coding.CarStarRatingPolicyTarget = worksheet.Cell(i + startingRow, 72).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 73).IsEmpty())
                    coding.MotorcycleStarRatingPolicyTarget = worksheet.Cell(i + startingRow, 73).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 74).IsEmpty())
                    coding.PedestrianStarRatingPolicyTarget = worksheet.Cell(i + startingRow, 74).GetValue<int>();
                
                if (!worksheet.Cell(i + startingRow, 75).IsEmpty())
                    coding.BicycleStarRatingPolicyTarget = worksheet.Cell(i + startingRow, 75).GetValue<int>();
                
                // Columns 76 to 78 are read unconditionally; the end latitude and longitude in
                // columns 79 and 80 are export-only and ignored here.
                coding.AnnualFatalityGrowthMultiplier = worksheet.Cell(i + startingRow, 76).GetValue<int>();
                coding.SchoolZoneWarning = worksheet.Cell(i + startingRow, 77).GetValue<int>();
                coding.SchoolZoneCrossingSupervisor = worksheet.Cell(i + startingRow, 78).GetValue<int>();

            }
            
            // A single SaveChanges after the loop persists every updated coding at once; it is
            // reached only when no row has thrown.
            CrudHelper.dbCtx.SaveChanges();
            Log.Debug("Successfully imported codings");
        }
        catch (Exception e)
        {
            // The error is logged and not rethrown, so the caller gets no exception and no return
            // value telling it the import failed.
            Log.Error(e, "Failed to open xlsx file for input");
        }
    }

    /// <summary>
    /// Supposed to read an CSV file and output the data to the current project as codings
    /// </summary>
    /// <param name="projectId"></param>
    /// <param name="filename"></param>
    public static void InputCsv(int projectId, string filename)
    {
        // Failures from the parser, from parsing any field, or from saving are all handled by the
        // catch at the end of the method.
        try
        {
            // Read all lines of the file at once, split by semicolons; a field in quotes may hold
            // semicolons, quotes and line breaks, as ExecuteOutputCSV writes them.
            using var parser = new TextFieldParser(filename) { Delimiters = new[] { ";" }, HasFieldsEnclosedInQuotes = true, TrimWhiteSpace = false };
            // All records are read into memory before the database is queried, so a malformed file
            // fails before any coding is touched.
            var lines = new List<string[]>();
            // ReadFields returns one record's fields at a time; a quoted field that spans line
            // breaks still counts as one record.
            while (!parser.EndOfData)
                lines.Add(parser.ReadFields());

            // Get the coding records from the database to fill with the imported data
            // Set track changes to true to ensure those can be saved
            var codings = CrudHelper.FindCodingsByProject(projectId, false);

            // The code will iterate through the rows of the CSV. It needs to have a max value, but because
            // it can have empty rows it is unreliable. The minimum value between the rows and the codings counts is the max.
            var maxRows = Math.Min(lines.Count - 1, codings.Count);
            // Index 0 is the header record. Example: a header plus 3 data records and 5 codings
            // give maxRows min(3, 5) = 3, so records 1 to 3 update codings 0 to 2.
            const int startingRow = 1;

            // maxRows is lines.Count - 1 at most, so lines[i] stays in range. Empty lines are
            // skipped by the parser.
            for (var i = startingRow; i <= maxRows; i++)
            {
                // The csv line's fields
                var lineData = lines[i];

                // Map the data to the coding properties
                var coding = codings[i - startingRow];
                // Field indexes are the XLSX column numbers minus one, so field 6 here is column 7
                // in InputXlsx; field 3, the image reference list, is skipped.
                coding.CoderName = lineData[0];
                // ParseExact requires exactly the "M/d/yyyy H:mm" pattern that ExecuteOutputCSV
                // writes; an empty field, such as an exported null RoadSurveyDate, throws a
                // FormatException and ends the import.
                coding.CodingDate = DateTime.ParseExact(lineData[1], "M/d/yyyy H:mm",  CultureInfo.InvariantCulture);
                coding.RoadSurveyDate = DateTime.ParseExact(lineData[2], "M/d/yyyy H:mm",  CultureInfo.InvariantCulture);
                  // Road name and section are taken as the raw text the parser returned, with any
                  // surrounding quotes already removed and doubled quotes collapsed.
                  coding.RoadName = lineData[4];
                  coding.Section = lineData[5];
                  // decimal.Parse and int.Parse use the current culture, so the decimal separator
                  // expected here depends on the machine's regional settings.
                  // Field 6 holds the absolute km, as in InputXlsx.
                  coding.Distance = decimal.Parse(lineData[6]) - coding.InitialKm;
                  coding.Length = decimal.Parse(lineData[7]);
                  // Latitude and longitude are parsed with the same culture-dependent rules as
                  // distance and length.
                  coding.Latitude = decimal.Parse(lineData[8]);
                  coding.Longitude = decimal.Parse(lineData[9]);
                  coding.Landmark = lineData[10];
                  coding.Comments = lineData[11];
                  // From here to field 61 each value goes through int.Parse with no emptiness
                  // check, so an empty or non-integer field throws a FormatException.
                  coding.CarriageWay = int.Parse(lineData[12]);
                  coding.UpgradeCost = int.Parse(lineData[13]);
                  coding.MotorcycleObserveredFlow = int.Parse(lineData[14]);
                  coding.BicycleObservedFlow = int.Parse(lineData[15]);
                  coding.PedestrianObservedFlow = int.Parse(lineData[16]);
                  coding.PedestrianObservedAlongRoadDriver = int.Parse(lineData[17]);
                  coding.PedestrianObservedAlongRoadPassenger = int.Parse(lineData[18]);
                  coding.LandUseDrivers = int.Parse(lineData[19]);
                  coding.LandUsePassenger = int.Parse(lineData[20]);
                  coding.AreaType = int.Parse(lineData[21]);
                  coding.SpeedLimit = int.Parse(lineData[22]);
                  coding.MotorcycleSpeedLimit = int.Parse(lineData[23]);
                  coding.TruckSpeedLimit = int.Parse(lineData[24]);
                  coding.DifferentialSpeeds = int.Parse(lineData[25]);
                  coding.MedianType = int.Parse(lineData[26]);
                  coding.CentrelineRumbleStrips = int.Parse(lineData[27]);
                  coding.RoadsideSeverityDriversSideDistance = int.Parse(lineData[28]);
                  coding.RoadsideSeverityDriversSideObject = int.Parse(lineData[29]);
                  coding.RoadsideSeverityPassengerSideDistance = int.Parse(lineData[30]);
                  coding.RoadsideSeverityPassengerSideObject = int.Parse(lineData[31]);
                  coding.ShoulderRumbleStrips = int.Parse(lineData[32]);
                  coding.PavedShoulderDriversSide = int.Parse(lineData[33]);
                  coding.PavedShoulderPassengerSide = int.Parse(lineData[34]);
                  coding.IntersectionType = int.Parse(lineData[35]);
                  coding.IntersectionChannelisation = int.Parse(lineData[36]);
                  coding.IntersectingRoadVolume = int.Parse(lineData[37]);
                  coding.IntersectionQuality = int.Parse(lineData[38]);
                  coding.PropertyAccessPoints = int.Parse(lineData[39]);
                  coding.NumberLanes = int.Parse(lineData[40]);
                  coding.LaneWidth = int.Parse(lineData[41]);
                  coding.Curvature = int.Parse(lineData[42]);
                  coding.QualityCurve = int.Parse(lineData[43]);
                  coding.Grade = int.Parse(lineData[44]);
                  coding.RoadCondition = int.Parse(lineData[45]);
                  coding.SkidResistanceGrip = int.Parse(lineData[46]);
                  coding.Delineation = int.Parse(lineData[47]);
                  coding.StreetLighting = int.Parse(lineData[48]);
                  coding.PedestrianCrossingInspectedRoad = int.Parse(lineData[49]);
                  coding.PedestrianCrossingQuality = int.Parse(lineData[50]);
                  coding.PedestrianCrossingFacilitiesSideRoad = int.Parse(lineData[51]);
                  coding.PedestrianFencing = int.Parse(lineData[52]);
                  coding.SpeedManagementTrafficCalming = int.Parse(lineData[53]);
                  coding.VehicleParking = int.Parse(lineData[54]);
                  coding.SidewalkDriversSide = int.Parse(lineData[55]);
                  coding.SidewalkPassengerSide = int.Parse(lineData[56]);
                  coding.ServiceRoad = int.Parse(lineData[57]);
                  coding.FacilitiesMotorisedTwoWheelers = int.Parse(lineData[58]);
                  coding.BicycleFacility = int.Parse(lineData[59]);
                  coding.Roadworks = int.Parse(lineData[60]);
                  coding.SightDistance = int.Parse(lineData[61]);
                  
                  // Fields 62 to 74 are optional: a blank or whitespace-only field keeps the
                  // coding's current value.
                  if (!string.IsNullOrWhiteSpace(lineData[62]))
                      coding.VehicleFlow = int.Parse(lineData[62]);
                  if (!string.IsNullOrWhiteSpace(lineData[63]))
                      coding.MotorcyclePercentual = int.Parse(lineData[63]);
                  if (!string.IsNullOrWhiteSpace(lineData[64]))
                      coding.PedestrianPeakHourFlowAcrossRoad = int.Parse(lineData[64]);
                  if (!string.IsNullOrWhiteSpace(lineData[65]))
                      coding.PedestrianPeakHourFlowAlongRoadDriver = int.Parse(lineData[65]);
                  if (!string.IsNullOrWhiteSpace(lineData[66]))
                      coding.PedestrianPeakHourFlowAlongRoadPassenger = int.Parse(lineData[66]);
                  if (!string.IsNullOrWhiteSpace(lineData[67]))
                      coding.BicyclePeakHourlyFlow = int.Parse(lineData[67]);
                  if (!string.IsNullOrWhiteSpace(lineData[68]))
                      coding.OperatingSpeed85thPercentile = int.Parse(lineData[68]);
                  if (!string.IsNullOrWhiteSpace(lineData[69]))
                      coding.OperatingSpeedMean = int.Parse(lineData[69]);
                  if (!string.IsNullOrWhiteSpace(lineData[70]))
                      coding.RoadsCarsRead = int.Parse(lineData[70]);
                  if (!string.IsNullOrWhiteSpace(lineData[71]))
                      coding.CarStarRatingPolicyTarget = int.Parse(lineData[71]);
                  if (!string.IsNullOrWhiteSpace(lineData[72]))
                      coding.MotorcycleStarRatingPolicyTarget = int.Parse(lineData[72]);
                  if (!string.IsNullOrWhiteSpace(lineData[73]))
                      coding.PedestrianStarRatingPolicyTarget = int.Parse(lineData[73]);
                  if (!string.IsNullOrWhiteSpace(lineData[74]))
                      coding.BicycleStarRatingPolicyTarget = int.Parse(lineData[74]);
                  
                  // Fields 75 to 77 are required; a record with fewer than 78 fields throws an
                  // IndexOutOfRangeException here, which the catch logs. Fields 78 and 79 hold the
                  // end coordinates and are not read.
                  coding.AnnualFatalityGrowthMultiplier = int.Parse(lineData[75]);
                  coding.SchoolZoneWarning = int.Parse(lineData[76]);
                  coding.SchoolZoneCrossingSupervisor = int.Parse(lineData[77]);

            }
            
            // One save for all updated codings, reached only if every record before it parsed
            // without error.
            CrudHelper.dbCtx.SaveChanges();
            Log.Debug("Successfully imported codings");
        }
        catch (Exception e)
        {
            // As in InputXlsx, the failure is only logged, so the caller cannot tell a failed
            // import from a successful one.
            Log.Error(e, "Failed to open CSV file for input");
        }
    }

    #region Export Data
    /// <summary>
    /// Starts a task to export an XLSX file to the given project. Returns the path of the new file as a string
    /// </summary>
    /// <param name="idProjeto"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static async Task<string> ExecuteOutput(int idProjeto, int exportType)
    {
        // The project is loaded on the calling thread before the worker task starts; its Road
        // names the sheet and its Section and km range build the output paths.
        var proj = CrudHelper.GetProjectById(idProjeto);
        // The body runs on a thread-pool task; unlike the imports, exceptions here are not caught
        // and reach the caller through the awaited task.
        return await Task.Run(async () =>
        {
            // Create a new workbook for the file to be exported to
            using var workbook = new XLWorkbook();
            // The worksheet takes the project's road as its tab name.
            var ws = workbook.Worksheets.Add(proj.Road);
            // Row 1 gets the 80 header labels; columns 1 to 78 match what InputXlsx reads by
            // position, and 79 to 80 hold the end coordinates.
            ws.Cell(1, 1).Value = "Coder name";
            ws.Cell(1, 2).Value = "Coding date";
            ws.Cell(1, 3).Value = "Road survey date";
            ws.Cell(1, 4).Value = "Image reference";
            ws.Cell(1, 5).Value = "Road Name";
            ws.Cell(1, 6).Value = "Section";
            ws.Cell(1, 7).Value = "Distance";
            ws.Cell(1, 8).Value = "Length";
            ws.Cell(1, 9).Value = "Latitude";
            ws.Cell(1, 10).Value = "Longitude";
            ws.Cell(1, 11).Value = "Landmark";
            ws.Cell(1, 12).Value = "Comments";
            ws.Cell(1, 13).Value = "Carriageway";
            ws.Cell(1, 14).Value = "Upgrade cost";
            ws.Cell(1, 15).Value = "Motorcycle obsevered flow";
            ws.Cell(1, 16).Value = "Bicycle observed flow";
            ws.Cell(1, 17).Value = "Pedestrian obsevered flow across the road";
            ws.Cell(1, 18).Value = "Pedestrian obsevered flow along the road driver-side";
            ws.Cell(1, 19).Value = "Pedestrian obsevered flow along the road passenger side";
            ws.Cell(1, 20).Value = "Land use - drivers side";
            ws.Cell(1, 21).Value = "Land use - passenger side";
            ws.Cell(1, 22).Value = "Area type";
            ws.Cell(1, 23).Value = "Speed limit";
            ws.Cell(1, 24).Value = "Motorcycle speed limit";
            ws.Cell(1, 25).Value = "Truck speed limit";
            ws.Cell(1, 26).Value = "Differential speeds";
            ws.Cell(1, 27).Value = "Median type";
            ws.Cell(1, 28).Value = "Centreline rumble strips";
            ws.Cell(1, 29).Value = "Roadside severity - drivers side distance";
            ws.Cell(1, 30).Value = "Roadside severity - drivers side object";
            ws.Cell(1, 31).Value = "Roadside severity - passenger side distance";
            ws.Cell(1, 32).Value = "Roadside severity - passenger side object";
            ws.Cell(1, 33).Value = "Shoulder rumble strips";
            ws.Cell(1, 34).Value = "Paved shoulder - drivers side";
            ws.Cell(1, 35).Value = "Paved shoulder - passenger side";
            ws.Cell(1, 36).Value = "Intersection type";
            ws.Cell(1, 37).Value = "Intersection channelisation";
            ws.Cell(1, 38).Value = "Intersecting road volume";
            ws.Cell(1, 39).Value = "Intersection quality";
            ws.Cell(1, 40).Value = "Property access points";
            ws.Cell(1, 41).Value = "Number of lanes";
            ws.Cell(1, 42).Value = "Lane width";
            ws.Cell(1, 43).Value = "Curvature";
            ws.Cell(1, 44).Value = "Quality of curve";
            ws.Cell(1, 45).Value = "Grade";
            ws.Cell(1, 46).Value = "Road condition";
            ws.Cell(1, 47).Value = "Skid resistance / grip";
            ws.Cell(1, 48).Value = "Delineation";
            ws.Cell(1, 49).Value = "Street lighting";
            ws.Cell(1, 50).Value = "Pedestrian crossing - inspected road";
            ws.Cell(1, 51).Value = "Pedestrian crossing quality";
            ws.Cell(1, 52).Value = "Pedestrian crossing facilities - side road";
            ws.Cell(1, 53).Value = "Pedestrian fencing";
            ws.Cell(1, 54).Value = "Speed management / traffic calming";
            ws.Cell(1, 55).Value = "Vehicle parking";
            ws.Cell(1, 56).Value = "Sidewalk - drivers side";
            ws.Cell(1, 57).Value = "Sidewalk - passenger side";
            ws.Cell(1, 58).Value = "Service road";
            ws.Cell(1, 59).Value = "Facilities for motorised two wheelers";
            ws.Cell(1, 60).Value = "Bicycle facility";
            ws.Cell(1, 61).Value = "Roadworks";
            ws.Cell(1, 62).Value = "Sight distance";
            ws.Cell(1, 63).Value = "Vehicle flow (AADT)";
            ws.Cell(1, 64).Value = "Motorcycle %";
            ws.Cell(1, 65).Value = "Pedestrian peak hour flow across the road";
            ws.Cell(1, 66).Value = "Pedestrian peak hour flow along the road driver-side";
            ws.Cell(1, 67).Value = "Pedestrian peak hour flow along the road passenger-side";
            ws.Cell(1, 68).Value = "Bicycle peak hourly flow";
            ws.Cell(1, 69).Value = "Operating Speed (85th percentile)";
            ws.Cell(1, 70).Value = "Operating Speed (mean)";
            ws.Cell(1, 71).Value = "Roads that cars can read";
            ws.Cell(1, 72).Value = "Car Star Rating Policy Target";
            ws.Cell(1, 73).Value = "Motorcycle Star Rating Policy Target";
            ws.Cell(1, 74).Value = "Pedestrian Star Rating Policy Target";
            ws.Cell(1, 75).Value = "Bicycle Star Rating Policy Target";
            ws.Cell(1, 76).Value = "Annual Fatality Growth Multiplier";
            ws.Cell(1, 77).Value = "School zone warning";
            ws.Cell(1, 78).Value = "School zone crossing supervisor";
            ws.Cell(1, 79).Value = "Latitude - end";
            ws.Cell(1, 80).Value = "Longitude - end";
            
            // We'll use the track changes false version of the codings for output
            var codings = CrudHelper.FindCodingsByProject(idProjeto, true);
            // Images for the whole project are fetched once and then filtered per coding below,
            // instead of a query for each coding.
            var codingImages = new List<CodingImage>(await CrudHelper.FindCodingImagesByProjectId(idProjeto));

            // With no codings the loop is skipped and a workbook holding only the header row is
            // still saved.
            if (codings != null && codings.Count > 0)
            {
                // The counter starts at 1 and is incremented before any write, so the first coding
                // lands on row 2, right under the headers.
                var i = 1;
                foreach (Coding? rapLoop in codings)
                {
                    i++;
                    
                    ws.Cell(i, 1).Value = rapLoop.CoderName;
                    ws.Cell(i, 2).Value = rapLoop.CodingDate;
                    ws.Cell(i, 3).Value = rapLoop.RoadSurveyDate;
                    // Each image name of this coding is appended to the cell followed by a comma,
                    // so two images give "a.jpg,b.jpg," with a trailing comma.
                    foreach (var codImage in codingImages.Where(codImage => codImage.CodingId == rapLoop.CodingId))
                        ws.Cell(i, 4).Value = ws.Cell(i, 4).Value + codImage.ImageName + ",";

                    ws.Cell(i, 5).Value = rapLoop.RoadName;
                    ws.Cell(i, 6).Value = rapLoop.Section;
                    // The distance column gets the absolute position, InitialKm plus Distance; the
                    // imports subtract InitialKm again to get back the offset.
                    ws.Cell(i, 7).Value = rapLoop.InitialKm + rapLoop.Distance;
                    // Length is derived, not stored: InitialKm 12.5 and FinalKm 12.3 give |0.2| =
                    // 0.2; .Value throws when either km is null.
                    ws.Cell(i, 8).Value = Math.Abs(rapLoop.InitialKm.Value - rapLoop.FinalKm.Value);
                    ws.Cell(i, 9).Value = rapLoop.Latitude;
                    // The format shows eight decimal places in the sheet without changing the
                    // stored value.
                    ws.Cell(i, 9).Style.NumberFormat.Format = "0.00000000";
                    ws.Cell(i, 10).Value = rapLoop.Longitude;
                    ws.Cell(i, 10).Style.NumberFormat.Format = "0.00000000";
                    ws.Cell(i, 11).Value = rapLoop.Landmark;
                    ws.Cell(i, 12).Value = rapLoop.Comments;
                    ws.Cell(i, 13).Value = rapLoop.CarriageWay;
                    ws.Cell(i, 14).Value = rapLoop.UpgradeCost;
                    ws.Cell(i, 15).Value = rapLoop.MotorcycleObserveredFlow;
                    ws.Cell(i, 16).Value = rapLoop.BicycleObservedFlow;
                    ws.Cell(i, 17).Value = rapLoop.PedestrianObservedFlow;
                    ws.Cell(i, 18).Value = rapLoop.PedestrianObservedAlongRoadDriver;
                    ws.Cell(i, 19).Value = rapLoop.PedestrianObservedAlongRoadPassenger;
                    ws.Cell(i, 20).Value = rapLoop.LandUseDrivers;
                    ws.Cell(i, 21).Value = rapLoop.LandUsePassenger;
                    ws.Cell(i, 22).Value = rapLoop.AreaType;
                    ws.Cell(i, 23).Value = rapLoop.SpeedLimit;
                    ws.Cell(i, 24).Value = rapLoop.MotorcycleSpeedLimit;
                    ws.Cell(i, 25).Value = rapLoop.TruckSpeedLimit;
                    ws.Cell(i, 26).Value = rapLoop.DifferentialSpeeds;
                    ws.Cell(i, 27).Value = rapLoop.MedianType;
                    ws.Cell(i, 28).Value = rapLoop.CentrelineRumbleStrips;
                    ws.Cell(i, 29).Value = rapLoop.RoadsideSeverityDriversSideDistance;
                    ws.Cell(i, 30).Value = rapLoop.RoadsideSeverityDriversSideObject;
                    ws.Cell(i, 31).Value = rapLoop.RoadsideSeverityPassengerSideDistance;
                    ws.Cell(i, 32).Value = rapLoop.RoadsideSeverityPassengerSideObject;
                    ws.Cell(i, 33).Value = rapLoop.ShoulderRumbleStrips;
                    ws.Cell(i, 34).Value = rapLoop.PavedShoulderDriversSide;
                    ws.Cell(i, 35).Value = rapLoop.PavedShoulderPassengerSide;
                    ws.Cell(i, 36).Value = rapLoop.IntersectionType;
                    ws.Cell(i, 37).Value = rapLoop.IntersectionChannelisation;
                    ws.Cell(i, 38).Value = rapLoop.IntersectingRoadVolume;
                    ws.Cell(i, 39).Value = rapLoop.IntersectionQuality;
                    ws.Cell(i, 40).Value = rapLoop.PropertyAccessPoints;
                    ws.Cell(i, 41).Value = rapLoop.NumberLanes;
                    ws.Cell(i, 42).Value = rapLoop.LaneWidth;
                    ws.Cell(i, 43).Value = rapLoop.Curvature;
                    ws.Cell(i, 44).Value = rapLoop.QualityCurve;
                    ws.Cell(i, 45).Value = rapLoop.Grade;
                    ws.Cell(i, 46).Value = rapLoop.RoadCondition;
                    ws.Cell(i, 47).Value = rapLoop.SkidResistanceGrip;
                    ws.Cell(i, 48).Value = rapLoop.Delineation;
                    ws.Cell(i, 49).Value = rapLoop.StreetLighting;
                    ws.Cell(i, 50).Value = rapLoop.PedestrianCrossingInspectedRoad;
                    ws.Cell(i, 51).Value = rapLoop.PedestrianCrossingQuality;
                    ws.Cell(i, 52).Value = rapLoop.PedestrianCrossingFacilitiesSideRoad;
                    ws.Cell(i, 53).Value = rapLoop.PedestrianFencing;
                    ws.Cell(i, 54).Value = rapLoop.SpeedManagementTrafficCalming;
                    ws.Cell(i, 55).Value = rapLoop.VehicleParking;
                    ws.Cell(i, 56).Value = rapLoop.SidewalkDriversSide;
                    ws.Cell(i, 57).Value = rapLoop.SidewalkPassengerSide;
                    ws.Cell(i, 58).Value = rapLoop.ServiceRoad;
                    ws.Cell(i, 59).Value = rapLoop.FacilitiesMotorisedTwoWheelers;
                    ws.Cell(i, 60).Value = rapLoop.BicycleFacility;
                    ws.Cell(i, 61).Value = rapLoop.Roadworks;
                    ws.Cell(i, 62).Value = rapLoop.SightDistance;
                    ws.Cell(i, 63).Value = rapLoop.VehicleFlow;
                    ws.Cell(i, 64).Value = rapLoop.MotorcyclePercentual;
                    ws.Cell(i, 65).Value = rapLoop.PedestrianPeakHourFlowAcrossRoad;
                    ws.Cell(i, 66).Value = rapLoop.PedestrianPeakHourFlowAlongRoadDriver;
                    ws.Cell(i, 67).Value = rapLoop.PedestrianPeakHourFlowAlongRoadPassenger;
                    ws.Cell(i, 68).Value = rapLoop.BicyclePeakHourlyFlow;
                    ws.Cell(i, 69).Value = rapLoop.OperatingSpeed85thPercentile;
                    ws.Cell(i, 70).Value = rapLoop.OperatingSpeedMean;
                    ws.Cell(i, 71).Value = rapLoop.RoadsCarsRead;
                    ws.Cell(i, 72).Value = rapLoop.CarStarRatingPolicyTarget;
                    ws.Cell(i, 73).Value = rapLoop.MotorcycleStarRatingPolicyTarget;
                    ws.Cell(i, 74).Value = rapLoop.PedestrianStarRatingPolicyTarget;
                    ws.Cell(i, 75).Value = rapLoop.BicycleStarRatingPolicyTarget;
                    ws.Cell(i, 76).Value = rapLoop.AnnualFatalityGrowthMultiplier;
                    ws.Cell(i, 77).Value = rapLoop.SchoolZoneWarning;
                    ws.Cell(i, 78).Value = rapLoop.SchoolZoneCrossingSupervisor;
                    // Row i holds coding i - 2, so codings[i - 1] is the next coding. Example with
                    // 3 codings: rows 2 and 3 get the coordinates of codings 1 and 2, and row 4 (i
                    // = 4 > 3) gets no end coordinates.
                    if (i <= codings.Count)
                    {
                        ws.Cell(i, 79).Value = codings[i - 1].Latitude;
                        ws.Cell(i, 80).Value = codings[i - 1].Longitude;                        
                    }
                }
            }

            // The folder name is "<section>-<KmStart>-<KmEnd>-<survey date as dd-MM-yyyy>", where
            // the date comes from the first coding; an empty project or a null RoadSurveyDate
            // leaves the date empty.
            var exportPath = ConfigManager.GetExportPath();
            // Example: Section "S.1", KmStart 10 and KmEnd 20 give a folder named "S,1-10-20-"
            // followed by the formatted date. This runs a second query for the project's codings
            // only to read the first survey date.
            var outputFolder =
                Path.Combine(exportPath,
                    $"{SanitizePath(proj.Section)}-{proj.KmStart}-{proj.KmEnd}-{CrudHelper.FindCodingsByProject(proj.ProjectId.Value, false).Select(coding => coding.RoadSurveyDate).FirstOrDefault()?.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)}");

            // CreateDirectory also creates any missing parent folders of the export path.
            if (!Directory.Exists(outputFolder))
            {
                // An existing folder is reused, so repeated exports of the same project and date
                // write into the same place.
                Directory.CreateDirectory(outputFolder);
            }

            // The file name passes Section through SanitizePath, as the folder name does.
            var outputPath = Path.Combine(outputFolder, $"{SanitizePath(proj.Section)}-{proj.KmStart}-{proj.KmEnd}" + ".xlsx");
            
            // Check if file exists
            if (File.Exists(outputPath))
            {
                // An earlier export with the same name is removed so this export replaces it.
                File.Delete(outputPath);
            }
            
            // The throwing branch is taken only if the file is still present after the delete
            // above.
            if (!File.Exists(outputPath))
            {
                // The workbook is written only after the folder exists and any old file is gone.
                workbook.SaveAs(outputPath);
                // The full path of the new file is the result of the returned task.
                return outputPath;
            }
            else
            {
                // Thrown inside the task, so it reaches the caller when the task is awaited.
                throw new Exception($"Arquivo '{outputPath}' já existe e não pode ser sobrescrito.");
            }
        });
    }
    
    /// <summary>
    /// Starts a task to export an CSV file to the given project
    /// </summary>
    /// <param name="idProjeto"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static async Task<string> ExecuteOutputCSV(int idProjeto, int exportType)
    {
        // As in ExecuteOutput, the project is read before the task starts and supplies the path
        // parts.
        var proj = CrudHelper.GetProjectById(idProjeto);
        // Exceptions raised inside this task are not caught here and reach the caller when it
        // awaits the result.
        return await Task.Run(async () =>
        {
            // Dates are written as InputCsv reads them; decimals follow the current culture. A text
            // field holding a semicolon, quote or line break is quoted, so no column shifts.
            var sb = new StringBuilder();
            // The header holds the same 80 labels as the XLSX export, joined by semicolons;
            // InputCsv skips this first record.
            sb.AppendLine(
                "Coder name;Coding date;Road survey date;Image reference;Road Name;Section;Distance;Length;Latitude;Longitude;Landmark;Comments;Carriageway;Upgrade cost;Motorcycle obsevered flow;Bicycle observed flow;Pedestrian obsevered flow across the road;Pedestrian obsevered flow along the road driver-side;Pedestrian obsevered flow along the road passenger side;Land use - drivers side;Land use - passenger side;Area type;Speed limit;Motorcycle speed limit;Truck speed limit;Differential speeds;Median type;Centreline rumble strips;Roadside severity - drivers side distance;Roadside severity - drivers side object;Roadside severity - passenger side distance;Roadside severity - passenger side object;Shoulder rumble strips;Paved shoulder - drivers side;Paved shoulder - passenger side;Intersection type;Intersection channelisation;Intersecting road volume;Intersection quality;Property access points;Number of lanes;Lane width;Curvature;Quality of curve;Grade;Road condition;Skid resistance / grip;Delineation;Street lighting;Pedestrian crossing - inspected road;Pedestrian crossing quality;Pedestrian crossing facilities - side road;Pedestrian fencing;Speed management / traffic calming;Vehicle parking;Sidewalk - drivers side;Sidewalk - passenger side;Service road;Facilities for motorised two wheelers;Bicycle facility;Roadworks;Sight distance;Vehicle flow (AADT);Motorcycle %;Pedestrian peak hour flow across the road;Pedestrian peak hour flow along the road driver-side;Pedestrian peak hour flow along the road passenger-side;Bicycle peak hourly flow;Operating Speed (85th percentile);Operating Speed (mean);Roads that cars can read;Car Star Rating Policy Target;Motorcycle Star Rating Policy Target;Pedestrian Star Rating Policy Target;Bicycle Star Rating Policy Target;Annual Fatality Growth Multiplier;School zone warning;School zone crossing supervisor;Latitude - end;Longitude - end");

            // We'll use the track changes false version of the codings for output
            var codings = CrudHelper.FindCodingsByProject(idProjeto, true);
            // All of the project's images are loaded once and filtered per coding inside the loop.
            var codingImages = new List<CodingImage>(await CrudHelper.FindCodingImagesByProjectId(idProjeto));
            // With no codings the file holds only the header line.
            if (codings != null && codings.Count > 0)
            {
                // i is the zero-based index of the current coding, used to find the next coding
                // for the end coordinates.
                var i = 0;
                foreach (Coding? rapLoop in codings)
                {
                    // The image names of this coding become one comma-joined field with no
                    // trailing comma, quoted by CsvField only if a name holds a semicolon, quote
                    // or line break.
                    var codImgs = codingImages
                        .Where(codImage => codImage.CodingId == rapLoop.CodingId)
                        .Select(img => img.ImageName)
                        .ToList();

                    // Text fields pass through CsvField; numbers are written with plain
                    // interpolation, and a null RoadSurveyDate leaves its field empty. Distance
                    // and length are derived the same way as in ExecuteOutput.
                    sb.Append(
                        $"{CsvField(rapLoop.CoderName)};{rapLoop.CodingDate.ToString("M/d/yyyy H:mm", CultureInfo.InvariantCulture)};{rapLoop.RoadSurveyDate?.ToString("M/d/yyyy H:mm", CultureInfo.InvariantCulture)};{CsvField(string.Join(",", codImgs))};{CsvField(rapLoop.RoadName)};{CsvField(rapLoop.Section)};{rapLoop.InitialKm + rapLoop.Distance};{Math.Abs(rapLoop.InitialKm.Value - rapLoop.FinalKm.Value)};{rapLoop.Latitude};{rapLoop.Longitude};{CsvField(rapLoop.Landmark)};{CsvField(rapLoop.Comments)};{rapLoop.CarriageWay};{rapLoop.UpgradeCost};{rapLoop.MotorcycleObserveredFlow};{rapLoop.BicycleObservedFlow};{rapLoop.PedestrianObservedFlow};{rapLoop.PedestrianObservedAlongRoadDriver};{rapLoop.PedestrianObservedAlongRoadPassenger};{rapLoop.LandUseDrivers};{rapLoop.LandUsePassenger};{rapLoop.AreaType};{rapLoop.SpeedLimit};{rapLoop.MotorcycleSpeedLimit};{rapLoop.TruckSpeedLimit};{rapLoop.DifferentialSpeeds};{rapLoop.MedianType};{rapLoop.CentrelineRumbleStrips};{rapLoop.RoadsideSeverityDriversSideDistance};{rapLoop.RoadsideSeverityDriversSideObject};{rapLoop.RoadsideSeverityPassengerSideDistance};{rapLoop.RoadsideSeverityPassengerSideObject};{rapLoop.ShoulderRumbleStrips};{rapLoop.PavedShoulderDriversSide};{rapLoop.PavedShoulderPassengerSide};{rapLoop.IntersectionType};{rapLoop.IntersectionChannelisation};{rapLoop.IntersectingRoadVolume};{rapLoop.IntersectionQuality};{rapLoop.PropertyAccessPoints};{rapLoop.NumberLanes};{rapLoop.LaneWidth};{rapLoop.Curvature};{rapLoop.QualityCurve};{rapLoop.Grade};{rapLoop.RoadCondition};{rapLoop.SkidResistanceGrip};{rapLoop.Delineation};{rapLoop.StreetLighting};{rapLoop.PedestrianCrossingInspectedRoad};{rapLoop.PedestrianCrossingQuality};{rapLoop.PedestrianCrossingFacilitiesSideRoad};{rapLoop.PedestrianFencing};{rapLoop.SpeedManagementTrafficCalming};{rapLoop.VehicleParking};{rapLoop.SidewalkDriversSide};{rapLoop.SidewalkPassengerSide};{rapLoop.ServiceRoad};{rapLoop.FacilitiesMotorisedTwoWheelers};{rapLoop.BicycleFacility};{rapLoop.Roadworks};{rapLoop.SightDistance};{rapLoop.VehicleFlow};{rapLoop.MotorcyclePercentual};{rapLoop.PedestrianPeakHourFlowAcrossRoad};{rapLoop.PedestrianPeakHourFlowAlongRoadDriver};{rapLoop.PedestrianPeakHourFlowAlongRoadPassenger};{rapLoop.BicyclePeakHourlyFlow};{rapLoop.OperatingSpeed85thPercentile};{rapLoop.OperatingSpeedMean};{rapLoop.RoadsCarsRead};{rapLoop.CarStarRatingPolicyTarget};{rapLoop.MotorcycleStarRatingPolicyTarget};{rapLoop.PedestrianStarRatingPolicyTarget};{rapLoop.BicycleStarRatingPolicyTarget};{rapLoop.AnnualFatalityGrowthMultiplier};{rapLoop.SchoolZoneWarning};{rapLoop.SchoolZoneCrossingSupervisor}");

                    // Example with 3 codings: indexes 0 and 1 append the next coding's latitude
                    // and longitude as fields 78 and 79, while index 2 ends the line after field
                    // 77.
                    if (i < codings.Count - 1)
                    {
                        sb.Append($";{codings[i + 1].Latitude};");
                        sb.Append($"{codings[i + 1].Longitude}");
                    }
                    // AppendLine ends each record with the platform's newline, after the optional
                    // end coordinates.
                    sb.AppendLine();

                    // The counter advances after the row is complete, so codings[i + 1] above
                    // always refers to the next coding in list order.
                    i++;
                }
            }

            // The folder naming matches ExecuteOutput, so both exports of the same project land in
            // the same dated folder.
            var exportPath = ConfigManager.GetExportPath();
            var outputFolder =
                Path.Combine(exportPath,
                    $"{SanitizePath(proj.Section)}-{proj.KmStart}-{proj.KmEnd}-{CrudHelper.FindCodingsByProject(proj.ProjectId.Value, false).Select(coding => coding.RoadSurveyDate).FirstOrDefault()?.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)}");

            if (!Directory.Exists(outputFolder))
            {
                Directory.CreateDirectory(outputFolder);
            }

            // The file name is the folder name without the date, with a .csv extension instead of
            // .xlsx.
            var outputPath = Path.Combine(outputFolder, $"{SanitizePath(proj.Section)}-{proj.KmStart}-{proj.KmEnd}" + ".csv");
            
            // Check if file exists
            if (File.Exists(outputPath))
            {
                // Removing an older file first lets each export replace the previous one.
                File.Delete(outputPath);
            }
            
            // The throwing branch is only reached when the file is still present after the delete.
            if (!File.Exists(outputPath))
            {
                // WriteAllTextAsync writes the whole buffer at once using UTF-8 without a byte
                // order mark.
                await File.WriteAllTextAsync(outputPath, sb.ToString());
                
                // The path of the written file is the result of the returned task.
                return outputPath;
            }
            else
            {
                // Thrown inside the task, so the caller sees it when awaiting the export.
                throw new Exception($"File '{outputPath}' already exists and cannot be overwritten.");
            }
        });
    }

    /// <summary>
    /// Remove characters that can't be part of in a file path
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static string SanitizePath(string path)
    {
        // Only three replacements are made: "S.1/North" becomes "S,1North"; other characters pass
        // through, and a null path throws a NullReferenceException.
        return path.Replace(".", ",").Replace("\\", "").Replace("/", "");
    }

    /// <summary>
    /// A CSV field as InputCsv reads it: in quotes, with its quotes doubled, when it holds a
    /// semicolon, a quote or a line break
    /// </summary>
    private static string CsvField(string field)
    {
        // Example: a;b becomes "a;b" and say "hi" becomes "say ""hi"""; a field with none of these
        // characters is returned unchanged, and null stays null, which interpolation writes as an
        // empty field.
        return field != null && field.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0 ? "\"" + field.Replace("\"", "\"\"") + "\"" : field;
    }
    #endregion
}
